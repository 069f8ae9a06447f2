/*
 * Drives a legacy Animation component and an AudioSource on this object for one character, turning
 * GameCharacterAnimType values into clip and sound names through GameData.SharedData.
 * InitAnimationCompoment must run first to set the Animation and data references. The public play
 * methods then either cross-fade a single clip or start coroutines that walk a clip list randomly,
 * in order, or once, waiting out each clip's length. Each entry point stops the coroutines it
 * competes with before starting its own. mCurAnimName records the last single clip so it can be
 * rewound when another clip replaces it. Sounds are loaded from Resources by name and played only
 * while music is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GameAnimPlayerController : MonoBehaviour
{
    /// <summary>
    /// Set only by InitAnimationCompoment. Several play methods return early while it is null, but
    /// PlayCharacterOneAnim, StopCharacterAnim, the list methods and the query methods use it
    /// without a check.
    /// </summary>
    private Animation mCharacterAnimation = null;
    private GameData mData = null;
    /// <summary>
    /// Working copy of the clip list being played. Each list coroutine replaces it with a new List,
    /// so the Clear in AutoPlayAnims never touches the lists held by GameData.
    /// </summary>
    private List<GameSceneSimpleAnimData> mCurAnimNameList = null;

    private int mCurAnimIndex = 0;
    /// <summary>
    /// Loop gate for PlayListAnims and PlaySingleListAnims: set true when they start and cleared by
    /// StopCharacterAnim, so their while loops exit at the next check.
    /// </summary>
    private bool mIsNeedLoop = false;
    /// <summary>
    /// Copied from PlayCharacterAnimsQueue. It decides whether AutoPlayAnims cycles the end list
    /// forever or plays it once and holds its last clip.
    /// </summary>
    private bool mIsLoopList = true;
    /// <summary>
    /// Shared by AutoPlayAnims and PlaySingleListAnims. AutoPlayAnims reads it only after its
    /// opening wait, so a PlayAnimationList call in between changes the mode it uses.
    /// </summary>
    private AnimListPlayMode mPlayMode;
    /// <summary>
    /// Pass counter for PlayLoopAnimAndAudio. Starting at 3, the first pass plays the sound and
    /// leaves the counter at 1; the next passes raise it to 2 and then 3; the fourth pass plays
    /// again. Sound therefore plays on passes 1, 4, 7 and so on.
    /// </summary>
    private int mPlayAniNum = 0;
    /// <summary>
    /// When true, the next PlayCharacterAnim stops every clip and plays without a cross-fade, then
    /// clears the flag, so it affects one call only.
    /// </summary>
    public bool IsStopAll = false;
    /// <summary>
    /// Last clip started by PlayCharacterAnim or PlayCharacterOneAnim; empty until then.
    /// AutoPlayAnims polls it to know when the lead clip has ended.
    /// </summary>
    private string mCurAnimName = string.Empty;
    /// <summary>
    /// Null until PlayCharacterAnimListToList first runs. After that it keeps the last handle, even
    /// once that coroutine has ended.
    /// </summary>
    private Coroutine mListToListRoutine = null;

    #region MonoBehaviour methods

    void Start()
    {
        // AutoPlayAnims calls Clear on this list before replacing it, so it relies on Start having
        // run.
        mCurAnimNameList = new List<GameSceneSimpleAnimData>();
    }

    #endregion

    /// <summary>
    /// 必须调用的函数，因为根据pTargetTrans获取到相应的父类gameobject的animation的component，
    /// 否则没办法获取到相应的animation的组件，从而无法给此animation赋值动画的相应属性
    /// </summary>
    /// <param name="pTargetTrans"></param>
    public void InitAnimationCompoment(Transform pTargetTrans = null)
    {
        // With no target, the Animation on this GameObject is used; otherwise the one on
        // pTargetTrans. Both paths also take GameData.SharedData, which every type lookup below
        // needs.
        if (pTargetTrans == null)
        {
            mCharacterAnimation = GetComponent<Animation>();
            mData = GameData.SharedData;
            Debug.LogWarning("XXX");
            return;
        }
        mCharacterAnimation = pTargetTrans.GetComponent<Animation>();
        mData = GameData.SharedData;
    }

    public void PlayCharacterAnim(GameCharacterAnimType pCharacterAnimType, WrapMode pCharacterAnimWrapMode = WrapMode.Once)
    {
        if (mCharacterAnimation == null)
        {
            return;
        }
        #region 协程
        // Stopping AutoPlayAnims here means a newer call cancels an end clip still queued by
        // PlayCharacterAnimsQueue.
        StopCoroutine("AutoPlayAnims");
        StopCoroutine("PlayLoopAnimAndAudio");
        #endregion

        // The type must map to a single-clip entry, since the result is read directly.
        GameSceneSimpleAnimData tAnimData = mData.GameSceneAnimDatas(pCharacterAnimType);

        string pTargetName = tAnimData.TargetAnimName;

        #region 动画声音
        string pTargetAudioName = tAnimData.TargetAudionName;
        #endregion

        // The wrap mode is set before playing so it governs the run about to start.
        mCharacterAnimation[pTargetName].wrapMode = pCharacterAnimWrapMode;
        if (IsStopAll)
        {
            mCharacterAnimation.Stop();
            mCharacterAnimation.Play(pTargetName, PlayMode.StopAll);
            IsStopAll = false;
        }
        else
        {
            mCharacterAnimation.CrossFade(pTargetName, 0.1f);
        }
        
        PlayAnimTargetAudio(pTargetAudioName);

        // When a different clip takes over, the previous one goes back to Once and is rewound, so
        // it won't keep a Loop mode or its playback time. Example: A was looping and B starts; A
        // becomes Once with its time reset to 0.
        if (mCurAnimName != string.Empty && mCurAnimName != pTargetName)
        {
            this.mCharacterAnimation[mCurAnimName].wrapMode = WrapMode.Once;
            this.mCharacterAnimation.Rewind(mCurAnimName);
        }
        mCurAnimName = pTargetName;
    }
    /// <summary>
    /// 播放某个特殊的动画片段,外界可以通过此接口来播放所有的动画片段
    /// </summary>
    /// <param name="pTargetname"></param>
    /// <param name="pWrapMode"></param>
    public void PlayCharacterOneAnim(string pTargetname, WrapMode pWrapMode = WrapMode.Once)
    {
        #region 协程
        // Unlike PlayCharacterAnim, this ignores IsStopAll and always cross-fades.
        StopCoroutine("AutoPlayAnims");
        StopCoroutine("PlayLoopAnimAndAudio");
        #endregion

        mCharacterAnimation[pTargetname].wrapMode = pWrapMode;
        mCharacterAnimation.CrossFade(pTargetname, 0.1f);

        #region 动画声音
        // The clip name doubles as the sound's Resources path here, not the data's audio name. No
        // sound plays unless a clip of that name exists.
        PlayAnimTargetAudio(pTargetname);
        #endregion

        if (mCurAnimName != string.Empty && mCurAnimName != pTargetname)
        {
            this.mCharacterAnimation[mCurAnimName].wrapMode = WrapMode.Once;
            this.mCharacterAnimation.Rewind(mCurAnimName);
        }
        mCurAnimName = pTargetname;
    }

    /// <summary>
    /// 播放动作序列，可通过选择将第二个动作设置为循环，若第一个动作为空，将无法进行操作
    /// </summary>
    /// <param name="pCharacterAnimType"></param>
    /// <param name="pEndAnimType"></param>
    /// <param name="pIsLoopSecond"></param>
    /// <param name="pMode"></param>
    public void PlayCharacterAnimsQueue(GameCharacterAnimType pCharacterAnimType, GameCharacterAnimType pEndAnimType, bool pIsLoopSecond = true, AnimListPlayMode pMode = AnimListPlayMode.RandomList)
    {
        if (mCharacterAnimation == null)
        {
            return;
        }
        // Stored in fields because AutoPlayAnims reads them only after the first clip ends.
        mIsLoopList = pIsLoopSecond;
        mPlayMode = pMode;

        #region 协程
        StopCoroutine("AutoPlayAnims");
        StopCoroutine("PlayLoopAnimAndAudio");
        #endregion

        // The lead clip is forced to Once so it finishes and AutoPlayAnims can move on.
        PlayCharacterAnim(pCharacterAnimType, WrapMode.Once);
        // This must start after PlayCharacterAnim, because that call stops any AutoPlayAnims; in
        // the reverse order the new coroutine would be stopped at once.
        StartCoroutine("AutoPlayAnims", pEndAnimType);
    }

    /// <summary>
    /// 播放循环的动作，动作播放长度为60帧
    /// </summary>
    /// <param name="pCharacterAnimType"></param>
    public void PlayCharacterAnimLoop(GameCharacterAnimType pCharacterAnimType)
    {
        if (mCharacterAnimation == null)
        {
            return;
        }
        // Preset to 3 so the first pass plays the sound.
        mPlayAniNum = 3;
        #region 协程
        StopCoroutine("AutoPlayAnims");
        StopCoroutine("PlayLoopAnimAndAudio");
        #endregion

        StartCoroutine("PlayLoopAnimAndAudio", pCharacterAnimType);
    }

    /// <summary>
    /// 循环播放动作
    /// </summary>
    /// <param name="pCharacterAnimType"></param>
    /// <returns></returns>
    IEnumerator PlayLoopAnimAndAudio(GameCharacterAnimType pCharacterAnimType)
    {
        while (true)
        {
            GameSceneSimpleAnimData pAnimData = mData.GameSceneAnimDatas(pCharacterAnimType);
            //有动画名就播放，没有动画名的话，使用过渡动画，过渡动画一直是第一个动作
            string pAnimName = pAnimData.TargetAnimName;
            //获取动画对应的声音
            string pAudioName = pAnimData.TargetAudionName;
            if (mPlayAniNum == 3)
            {
                PlayAnimTargetAudio(pAudioName);
                mPlayAniNum = 0;
            }
            mPlayAniNum++;
            mCharacterAnimation.CrossFade(pAnimName, 0.1f);
            // The next pass begins only when the clip stops playing. A clip whose wrap mode keeps
            // it playing holds this wait open.
            while (mCharacterAnimation.IsPlaying(pAnimName))
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public void StopLoopAnimAndAudio()
    {
        // Stops the cycle and its sound but leaves the current clip running.
        StopCoroutine("PlayLoopAnimAndAudio");
        StopAnimTargetAudio();
    }

    public void StopCharacterAnim()
    {
        // Every sequence is stopped, so none starts a clip again after the Stop below.
        mIsNeedLoop = false;
        StopCoroutine("AutoPlayAnims");
        StopCoroutine("PlayLoopAnimAndAudio");
        StopCoroutine("PlaySingleListAnims");
        if (mListToListRoutine != null)
        {
            StopCoroutine(mListToListRoutine);
        }
        // Runs after the coroutines are stopped, so none of them cross-fades a clip back in.
        mCharacterAnimation.Stop();
        StopTargetAudio();
    }

    private IEnumerator AutoPlayAnims(GameCharacterAnimType pEndType)
    {
        // Waits for the lead clip, which PlayCharacterAnimsQueue started as Once.
        while (mCharacterAnimation.IsPlaying(mCurAnimName))
        {
            yield return new WaitForEndOfFrame();
        }
        // None ends the sequence after the lead clip.
        if (pEndType == GameCharacterAnimType.None)
        {
            yield break;
        }

        // The end type may exist as a single clip, as a clip list, or both; a list, if present,
        // takes over, and the single clip is played looping only when there is none
        // (PlayCharacterAnim stops this coroutine).
        if (mData.GameSceneAnimDatas(pEndType) != null && mData.GameScenePlayerAnimDatas(pEndType) == null)
        {
            PlayCharacterAnim(pEndType, WrapMode.Loop);
        }

        if (mData.GameScenePlayerAnimDatas(pEndType) != null)
        {
            mCurAnimNameList.Clear();
            mCurAnimNameList = new List<GameSceneSimpleAnimData>(mData.GameScenePlayerAnimDatas(pEndType));

            #region 循环多个动作列表片段
            // The random and cycle loops never exit on their own, so the once-through block below
            // runs only when mIsLoopList is false.
            if (mIsLoopList)
            {
                switch (mPlayMode)
                {
                    case AnimListPlayMode.RandomList:
                        while (true)
                        {
                            // The integer Random.Range excludes its maximum, giving indices 0 to
                            // Count-1; the same clip can repeat back to back.
                            int pTempIndex = Random.Range(0, mCurAnimNameList.Count);

                            // Audio
                            string pAudioName = mCurAnimNameList[pTempIndex].TargetAudionName;
                            PlayAnimTargetAudio(pAudioName);

                            // The wait uses the clip's length, which does not reflect a speed set
                            // through SetCharacterAnimSpeed.
                            float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pTempIndex].TargetAnimName).length;

                            mCharacterAnimation.CrossFade(mCurAnimNameList[pTempIndex].TargetAnimName, 0.1f);
                            yield return new WaitForSeconds(pAnimTime);
                        }
                    case AnimListPlayMode.OneByOneCycle:
                        int pCurIndex = 0;
                        while (true)
                        {
                            float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pCurIndex].TargetAnimName).length;

                            // Audio
                            string pAudioName = mCurAnimNameList[pCurIndex].TargetAudionName;
                            PlayAnimTargetAudio(pAudioName);

                            mCharacterAnimation.CrossFade(mCurAnimNameList[pCurIndex].TargetAnimName, 0.1f);
                            // The index wraps: with 3 clips it plays 0, 1, 2, 0, 1 and so on.
                            pCurIndex++;
                            if (pCurIndex == mCurAnimNameList.Count)
                            {
                                pCurIndex = 0;
                            }
                            yield return new WaitForSeconds(pAnimTime);
                        }
                    default:
                        yield break;
                }
            }
            #endregion

            #region 第一次播动画列表
            int pIndex = 0;
            // All clips but the last play once, timed by length, then the last is left looping.
            // With Count 3, indices 0 and 1 play and index 2 loops. With Count 1, the single clip
            // loops at once.
            int pTotalAnimNum = mCurAnimNameList.Count - 1;

            while (pIndex < pTotalAnimNum)
            {
                // Audio
                string pAudioName = mCurAnimNameList[pIndex].TargetAudionName;
                PlayAnimTargetAudio(pAudioName);

                float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pIndex].TargetAnimName).length;

                mCharacterAnimation.CrossFade(mCurAnimNameList[pIndex].TargetAnimName, 0.1f);
                yield return new WaitForSeconds(pAnimTime);
                pIndex++;
            }
            string pEndName = mCurAnimNameList[pTotalAnimNum].TargetAnimName;
            // mCurAnimName is not updated here, so a later PlayCharacterAnim rewinds only the clip
            // it recorded, not this looping one.
            mCharacterAnimation[pEndName].wrapMode = WrapMode.Loop;
            mCharacterAnimation.CrossFade(mCurAnimNameList[pTotalAnimNum].TargetAnimName, 0.1f);

            string pEndAudioName = mCurAnimNameList[pTotalAnimNum].TargetAudionName;
            PlayAnimTargetAudio(pEndAudioName);
            #endregion
        }
    }
    /// <summary>
    /// 重头动画列表到尾部动画列表，尾部列表动画无法完成,自动循环，第二个动画列表为随机列表
    /// </summary>
    /// <param name="pFirstList"></param>
    /// <param name="pEndList"></param>
    public void PlayCharacterAnimListToList(GameCharacterAnimType pFirstList, GameCharacterAnimType pEndList)
    {
        // The sequences it competes with are stopped first; PlayListAnims is started by reference,
        // so it is kept to be stopped here and by StopCharacterAnim.
        StopCoroutine("AutoPlayAnims");
        StopCoroutine("PlayLoopAnimAndAudio");
        StopCoroutine("PlaySingleListAnims");
        if (mListToListRoutine != null)
        {
            StopCoroutine(mListToListRoutine);
        }
        // Set before starting so PlayListAnims' loops run until StopCharacterAnim clears it.
        mIsNeedLoop = true;
        mListToListRoutine = StartCoroutine(PlayListAnims(pFirstList, pEndList));
    }

    private IEnumerator PlayListAnims(GameCharacterAnimType pFirstListAnim, GameCharacterAnimType pEndListAnim)
    {
        // Both types must have clip lists in GameData.
        mCurAnimNameList = new List<GameSceneSimpleAnimData>(mData.GameScenePlayerAnimDatas(pFirstListAnim));

        int pNum = 0;
        // 第一次播放动画
        while (pNum < mCurAnimNameList.Count && mIsNeedLoop)
        {
            // Audio
            PlayAnimTargetAudio(mCurAnimNameList[pNum].TargetAudionName);

            float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pNum].TargetAnimName).length;

            mCharacterAnimation.CrossFade(mCurAnimNameList[pNum].TargetAnimName, 0.1f);
            yield return new WaitForSeconds(pAnimTime);
            pNum++;
        }

        // If stopped during the first list, the end list never starts.
        if (!mIsNeedLoop)
        {
            yield break;
        }

        mCurAnimNameList = new List<GameSceneSimpleAnimData>(mData.GameScenePlayerAnimDatas(pEndListAnim));
        // 反复播放结束动画
        while (mIsNeedLoop)
        {
            // The end list plays random clips back to back until stopped.
            int pTempIndex = Random.Range(0, mCurAnimNameList.Count);
            float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pTempIndex].TargetAnimName).length;
            mCharacterAnimation.CrossFade(mCurAnimNameList[pTempIndex].TargetAnimName, 0.1f);

            // Audio
            PlayAnimTargetAudio(mCurAnimNameList[pTempIndex].TargetAudionName);

            yield return new WaitForSeconds(pAnimTime);
        }
    }
    /// <summary>
    /// 播放单个动作列表
    /// </summary>
    /// <param name="pAnimList"></param>
    /// <param name="pPlayMode"></param>
    public void PlayAnimationList(GameCharacterAnimType pAnimList, AnimListPlayMode pPlayMode)
    {
        // Read at once, because StartCoroutine runs the coroutine up to its first yield before
        // returning. This does not stop AutoPlayAnims or the loop coroutine.
        mPlayMode = pPlayMode;
        StopCoroutine("PlaySingleListAnims");
        StartCoroutine("PlaySingleListAnims", mData.GameScenePlayerAnimDatas(pAnimList));
    }
    public void PlayAnimationList(List<GameSceneSimpleAnimData> pTempList, AnimListPlayMode pPlayMode)
    {
        mPlayMode = pPlayMode;
        StopCoroutine("PlaySingleListAnims");
        StartCoroutine("PlaySingleListAnims", pTempList);
    }
    private IEnumerator PlaySingleListAnims(List<GameSceneSimpleAnimData> pTempList)
    {
        mCurAnimNameList = new List<GameSceneSimpleAnimData>(pTempList);
        // Also reopens the gate for any other list coroutine still running.
        mIsNeedLoop = true;

        switch (mPlayMode)
        {
            case AnimListPlayMode.RandomList:
                // Random and cycle modes run while mIsNeedLoop is true; it is set as this list
                // starts and cleared by StopCharacterAnim.
                while (mIsNeedLoop)
                {
                    int pTempIndex = Random.Range(0, mCurAnimNameList.Count);
                    float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pTempIndex].TargetAnimName).length;
                    // Each step goes through PlayCharacterOneAnim, which stops AutoPlayAnims and
                    // the loop coroutine, records mCurAnimName, rewinds the previous clip and
                    // plays sound by clip name.
                    PlayCharacterOneAnim(mCurAnimNameList[pTempIndex].TargetAnimName);
                    yield return new WaitForSeconds(pAnimTime);
                }
                break;
            case AnimListPlayMode.OneByOneCycle:
                int pCurIndex = 0;
                while (mIsNeedLoop)
                {
                    float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pCurIndex].TargetAnimName).length;
                    PlayCharacterOneAnim(mCurAnimNameList[pCurIndex].TargetAnimName);

                    pCurIndex++;
                    if (pCurIndex == mCurAnimNameList.Count)
                    {
                        pCurIndex = 0;
                    }
                    yield return new WaitForSeconds(pAnimTime);
                }
                break;
            // Plays each clip once. The frame check starts the next clip once Time.time passes the
            // previous start plus its length. Example: clips of 2 s and 1 s, the first started at
            // t=10, the second starts on the first frame after t=12. The coroutine ends right
            // after starting the last clip, ignores mIsNeedLoop and plays no sound.
            case AnimListPlayMode.OneByOneOnce:
                int pIndex = 0;
                float pTime = 0;
                while (pIndex < mCurAnimNameList.Count)
                {
                    if (pTime < Time.time)
                    {
                        float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pIndex].TargetAnimName).length;
                        mCharacterAnimation.CrossFade(mCurAnimNameList[pIndex].TargetAnimName, 0.1f);
                        Debug.LogWarning(" anim num " + mCurAnimNameList[pIndex].TargetAnimName + " time " + pAnimTime);
                        pIndex ++;
                        pTime = Time.time + pAnimTime;
                    }
                    yield return new WaitForEndOfFrame();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 根据动画播放声音
    /// </summary>
    /// <param name="pTempName"></param>
    void PlayAnimTargetAudio(string pTempName)
    {
        // An empty name means no sound.
        if (pTempName == string.Empty)
        {
            return;
        }
        if (!GameMainController.SharedController.MusicIsOn)
        {
            return;
        }
        // One AudioSource is shared by all audio methods here, added on first use, so each new
        // clip replaces the previous one.
        AudioSource tAudioSource = transform.GetComponent<AudioSource>();
        if (tAudioSource == null)
        {
            tAudioSource = gameObject.AddComponent<AudioSource>();
        }
        // A path missing from Resources loads null, and the call stays silent.
        AudioClip tClip = Resources.Load(pTempName,
                       typeof(AudioClip)) as AudioClip;

        if (tClip == null)
        {
            return;
        }
        tAudioSource.loop = false;
        tAudioSource.clip = tClip;
        tAudioSource.Play();
    }

    void StopAnimTargetAudio()
    {
        AudioSource tAudioSource = transform.GetComponent<AudioSource>();
        if (tAudioSource == null)
        {
            tAudioSource = gameObject.AddComponent<AudioSource>();
        }
        tAudioSource.Stop();
    }
    /// <summary>
    /// 判断某个动画是否正在播放，需要给动画Aniamtion组件赋值,若此action不存在则为false
    /// </summary>
    /// <param name="pAniName"></param>
    /// <returns></returns>
    public bool IsPlayingAnimation(string pAniName)
    {
        // A missing clip is logged and reported as not playing.
        if (mCharacterAnimation.GetClip(pAniName) == null)
        {
            Debug.LogError("GameAnimPlayerController find animation clip error !");
            return false;
        }
        return mCharacterAnimation.IsPlaying(pAniName);
    }

    /// <summary>
    /// 获取某个动画片段的长度，需要给动画Aniamtion组件赋值,若此action不存在则为100.0f
    /// </summary>
    /// <param name="pAniName"></param>
    /// <returns></returns>
    public float TargetAnimClipLength(string pAniName)
    {
        if (mCharacterAnimation.GetClip(pAniName) == null)
        {
            Debug.LogError("GameAnimPlayerController find animation clip error !");
            return 100f;
        }
        return mCharacterAnimation.GetClip(pAniName).length;
    }

    void SetListCurAnim()
    {
    }

    void RandomIndex(bool pIsDefferent = false)
    {
        // Draws again until the index differs from mCurAnimIndex, then stores it.
        int pRandom = UnityEngine.Random.Range(0, mCurAnimNameList.Count);
        if (pRandom == mCurAnimIndex)
        {
            RandomIndex(true);
        }
        else
        {
            mCurAnimIndex = pRandom;
        }
    }

    public void SetCharacterAnimSpeed(GameCharacterAnimType pCharacterAnimType,float pAnimSpeedValue)
    {
        if (mCharacterAnimation == null)
        {
            return;
        }
        // Sets the speed of the type's AnimationState, where 1 is normal and 2 doubles it.
        string pTargetName = mData.GameSceneAnimDatas(pCharacterAnimType).TargetAnimName;
        mCharacterAnimation[pTargetName].speed = pAnimSpeedValue;
    }

    public void PlayTargetAudio(AudioClip pAudioClip, bool pIsLoop = false, bool pIsOneShot = false, float pVolume = 1f)
    {
        AudioSource pAudioSource = transform.GetComponent<AudioSource>();
        if (pAudioSource == null)
        {
            pAudioSource = gameObject.AddComponent<AudioSource>();
        }
        if (pAudioClip == null)
        {
            return;
        }

        // A one-shot layers over the source without changing its clip, loop or volume. The other
        // path replaces the clip and leaves the volume set for later PlayAnimTargetAudio calls.
        if (pIsOneShot)
        {
            pAudioSource.PlayOneShot(pAudioClip, pVolume);
        }
        else
        {
            pAudioSource.volume = pVolume;
            pAudioSource.loop = pIsLoop;
            pAudioSource.clip = pAudioClip;
            pAudioSource.Play();
        }
    }
    
    public void StopTargetAudio()
    {
        AudioSource pAudioSource = transform.GetComponent<AudioSource>();
        if (pAudioSource == null)
        {
            pAudioSource = gameObject.AddComponent<AudioSource>();
        }
        pAudioSource.Stop();
    }

    public float GetTargetAudioClipLength()
    {
        return 1;
    }

    public float GetTargetAnimListLength(List<GameSceneSimpleAnimData> pListData)
    {
        float pTempNum = 0.0f;

        foreach (var item in pListData)
        {
            // Sums the clip lengths, so 1.5 s and 2 s give 3.5. A name with no clip makes GetClip
            // return null, and reading its length throws.
            pTempNum += this.mCharacterAnimation.GetClip(item.TargetAnimName).length;
        }
        return pTempNum;
    }
}
