/*
 * Extends the shared global definitions with audio and character-animation helpers. The static
 * constructor caches the scene character's transforms from the main controller and makes sure an
 * idle animation player is present. The audio overloads honour the music setting and load clips
 * from Resources by name. The animation helpers pause the idle player while a specific clip plays,
 * and the one-shot variant can resume it afterwards. The file also holds a store-info wait and
 * PlayerPrefs boolean helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using UnityEngine;

public class GameGlobalDefs : TallenorGlobalDefs
{
    private static Transform mCharacterRootTrans;
    private static Transform mCharacterTrans;

    private static TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer = null;

    /// <summary>
    /// Runs on first use of the class, so the main controller's scene character must exist by then.
    /// </summary>
    static GameGlobalDefs()
    {
        if (mCharacterRootTrans == null)
        {
            mCharacterRootTrans = GameMainController.SharedController.SceneCharacterRootTrans;
        }

        if (mCharacterTrans == null)
        {
            mCharacterTrans = GameMainController.SharedController.SceneCharacterTrans;
        }

        if (mCharacterAnimationPlayer == null && mCharacterTrans != null)
        {
            mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
            if (mCharacterAnimationPlayer == null)
            {
                mCharacterAnimationPlayer = mCharacterTrans.gameObject.AddComponent<TallenorRoleIdleAnimationPlayer>();
            }
        }
    }

    #region 播放设备声音接口
    // 播放1次。音源一定要有定义，这里是控制是否播放音源
    public static void PlayAudioSource(GameObject pObject)
    {
        // 播放音乐
        if (!Settings_MusicIsOn)
        {
            return;
        }

        if (pObject.GetComponent<AudioSource>() != null)
        {
            pObject.GetComponent<AudioSource>().Play();
        }
    }

    // 播放1次。音源根据pAudioName的定义播放
    public static void PlayAudioSource(GameObject pObject, string pAudioName, bool pLoop)
    {
        // 如果没有指定音源，自动添加一个
        AudioSource pCurAudio = pObject.GetComponent<AudioSource>();
        if (pCurAudio == null)
        {
            pCurAudio = pObject.AddComponent<AudioSource>();
            pCurAudio.playOnAwake = false;
        }

        PlayAudioSource(pCurAudio, pAudioName, pLoop);
    }

    // 播放1次。音源根据pAudioName的定义播放
    public static void PlayAudioSource(AudioSource pAudioSource, string pAudioName, bool pLoop)
    {
        // 播放音乐
        if (!Settings_MusicIsOn)
        {
            return;
        }

        // 播放为空？
        if (string.IsNullOrEmpty(pAudioName))
        {
            return;
        }

        if (pAudioSource == null || !pAudioSource.enabled)
        {
            return;
        }

        // 如果已经播放中，且为循环且已经设置了循环，不管
        if (pAudioSource.clip != null
            && pAudioSource.clip.name == pAudioName)
        {
            if (pAudioSource.loop && pLoop)
            {
                return;
            }

            if (pAudioSource.loop)
            {
                pAudioSource.loop = false;
            }
            else if (pLoop)
            {
                pAudioSource.loop = true;
                if (!pAudioSource.isPlaying)
                {
                    pAudioSource.Play();
                }
            }
        }

        // The name is a Resources path, and a missing clip logs an error.
        AudioClip pAudioClip = Resources.Load(pAudioName, typeof(AudioClip)) as AudioClip;
        if (pAudioClip == null)
        {
            Debug.LogError(pAudioName + " is missed.");
            return;
        }

        // 播放
        if (pLoop)
        {
            pAudioSource.clip = pAudioClip;
            pAudioSource.loop = pLoop;
            pAudioSource.Play();
        }
        else
        {
            pAudioSource.PlayOneShot(pAudioClip);
        }
    }

    // 停止播放
    public static void StopAudioSource(GameObject pObject)
    {
        // 停止音乐
        if (!Settings_MusicIsOn)
        {
            return;
        }

        AudioSource pCurAudio = pObject.GetComponent<AudioSource>();
        if (pCurAudio != null)
        {
            pCurAudio.Stop();
        }
    }

    // 停止播放
    public static void StopAudioSource(GameObject pObject, string pAudioName)
    {
        AudioSource pCurAudio = pObject.GetComponent<AudioSource>();
        if (pCurAudio == null)
        {
            return;
        }

        if (!pCurAudio.isPlaying)
        {
            return;
        }

        StopAudioSource(pCurAudio, pAudioName);
    }

    public static void StopAudioSource(AudioSource pAudioSource, string pAudioName)
    {
        if (pAudioSource == null)
        {
            return;
        }

        if (!pAudioSource.isPlaying)
        {
            return;
        }

        // 播放为空？
        if (string.IsNullOrEmpty(pAudioName))
        {
            return;
        }

        // Stops only when the named clip is the source's assigned clip, so clips started with
        // PlayOneShot are not matched. The asset is unloaded and the reference cleared.
        if (pAudioSource.clip != null && pAudioSource.clip.name == pAudioName)
        {
            pAudioSource.Stop();
            Resources.UnloadAsset(pAudioSource.clip);
            pAudioSource.clip = null;
        }
    }
    #endregion

    /// <summary>
    /// Returns at once if the clip is already playing. The wait is the clip length divided by
    /// speed, e.g. 2 s at speed 2 waits 1 s. When pSwitchAnim is false the idle player stays
    /// disabled, and pAction runs after the switch.
    /// </summary>
    public static IEnumerator PlayCharacterAnimationOnce(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1f, bool pSwitchAnim = true, Action pAction = null)
    {
        if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(pAnimData.AnimName))
        {
            yield break;
        }

        mCharacterAnimationPlayer.StopAnimation();
        mCharacterAnimationPlayer.enabled = false;

        // 角色会说话
        if (pAnimData.AnimAudioData != null)
        {
            PlayAudioSource(mCharacterTrans.gameObject, pAnimData.AnimAudioData.AudioResourceName, pAnimData.AnimAudioData.AudioIsLoop);
        }

        mCharacterTrans.GetComponent<Animation>()[pAnimData.AnimName].speed = pAnimSpeed;
        mCharacterTrans.gameObject.GetComponent<Animation>().Play(pAnimData.AnimName);

        float animDuration = CalcAnimationClipLength(pAnimData, pAnimSpeed);
        yield return new WaitForSeconds(animDuration);

        if (pSwitchAnim)
        {
            mCharacterAnimationPlayer.enabled = true;
            mCharacterAnimationPlayer.SwitchAnimation(true);
        }

        if (pAction != null)
        {
            pAction();
        }
    }

    /// <summary>
    /// Sets the clip itself to loop and crossfades to it; the idle player is left disabled until
    /// something enables it again.
    /// </summary>
    public static void PlayCharacterAnimationLoop(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1f)
    {
        if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(pAnimData.AnimName))
        {
            return;
        }

        mCharacterAnimationPlayer.StopAnimation();
        mCharacterAnimationPlayer.enabled = false;

        // 角色会说话
        if (pAnimData.AnimAudioData != null)
        {
            PlayAudioSource(mCharacterTrans.gameObject, pAnimData.AnimAudioData.AudioResourceName, pAnimData.AnimAudioData.AudioIsLoop);
        }

        AnimationClip pClip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimData.AnimName);
        pClip.wrapMode = WrapMode.Loop;
        mCharacterTrans.GetComponent<Animation>()[pAnimData.AnimName].speed = pAnimSpeed;
        mCharacterTrans.GetComponent<Animation>().CrossFade(pAnimData.AnimName);
    }

    /// <summary>
    /// Returns 0 for null data or a clip the character's Animation does not have.
    /// </summary>
    public static float CalcAnimationClipLength(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1f)
    {
        if (pAnimData == null)
        {
            return 0f;
        }

        AnimationClip pAnimClip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimData.AnimName);
        if (pAnimClip == null)
        {
            return 0f;
        }

        return pAnimClip.length / pAnimSpeed;
    }

    /// <summary>
    /// Waits for the store product info update, run on the main controller, if it has not
    /// completed; the callback then receives true.
    /// </summary>
    public static IEnumerator CheckStoreLimit(Action<bool> pAction)
    {
        bool canEntered = false;
        GamePluginManager pluginManager = GamePluginManager.ShareManager;
        if (!pluginManager.StoreProductInfoIsUpdated)
        {
            yield return GameMainController.SharedController.StartCoroutine(pluginManager.StoreKitUpdateProductInfos());
        }

        canEntered = true;

        if (pAction != null)
        {
            pAction(canEntered);
        }
    }

    public static bool GetBool(string key)
    {
        // A missing key reads as 0, and any stored value other than 1 reads as false.
        return PlayerPrefs.GetInt(key) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
