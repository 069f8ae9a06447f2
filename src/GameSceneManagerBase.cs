/*
 * Shared behaviour for game scenes: it links a scene to the main controller's character, root and
 * camera transforms, decides whether the scene is still locked and shows a lock-mask prefab, and
 * blocks UI and scene touches while locked. Sprite-button callbacks pass through the AllowUITouch
 * gate and are routed to ProcessButtonClick and ProcessButtonPress, which subclasses extend.
 * PlayStart starts the lock check. The first PlayUpdate opens a timed analytics event whose name
 * ends in a locked or unlocked suffix, and PlayEnd closes that event and sets the per-scene
 * "entered" flag. EnterGameScene announces the next scene and then runs PlayEnd. It also tracks
 * dynamically added children that Clean destroys, saves and restores the initial transforms, and
 * plays role audio on its own AudioSource.
 */
using TabTale;
using TallenorCommon.GlobalCommon;
using System;
using System.Collections.Generic;
using UnityEngine;
using TallenorCommon.SceneManagement;
using System.Collections;

/// <summary>
/// 游戏共有部分需要说明一下：
/// 可以通过AddDynamicChildObject的方式往一些节点加东西
/// </summary>
public abstract class GameSceneManagerBase : TallenorSceneManagerBase {
    /// <summary>
    /// Key for every GameData lookup made here: the lock check, the analytics event name and the
    /// entered flag set in EndScene.
    /// </summary>
    public GameSceneId SceneId { get; set; }

    /// <summary>
    /// Write-only override: after the base stores the value, the character, root and animation
    /// references are cached only when it is a GameMainController. The store controller is cached
    /// for any value, and AllowUITouch dereferences it, so this setter must run before touches
    /// arrive.
    /// </summary>
    public override ITallenorSceneManagerController MainController {
        set {
            base.MainController = value;

            if (mMainController != null && mMainController is GameMainController) {
                mGameMainController = (GameMainController)mMainController;
                mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
                mCharacterTrans = mGameMainController.SceneCharacterTrans;
                mSceneRootTrans = mGameMainController.SceneRootTrans;
                // GetComponent gives null when the character has no idle animation player.
                mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
            }

            mStoreController = GameStoreController.SharedController;
        }
    }

    protected GameMainController mGameMainController;
    protected GameStoreController mStoreController;
    private GameSceneLockMask mGameSceneLockMask;

    protected string sceneLockMaskObjectPrefabName = "common_scene_lock_mask";
    public string mSceneName;

    protected Transform mCharacterRootTrans;
    protected Transform mCharacterTrans;
    protected Transform mSceneRootTrans;
    protected TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;

    /// <summary>
    /// Both flags are reset on every Init, so the analytics start in PlayUpdate fires once per
    /// scene run. The scene also counts as unlocked until CheckCreateSceneLockMask evaluates it.
    /// </summary>
    protected override void Init() {
        base.Init();

        mRecordedActivitiesTimeCount = false;
        mSceneIsLocking = false;
    }

    /// <summary>
    /// 在退出场景之前，做标记
    /// </summary>
    protected void EndScene() {
        // Only the first matching branch runs. Spa, Role and Photo are flagged only when
        // IsSceneReleasedAllowEnter agrees, while Dress, Makeup and PlayerChoose are flagged
        // unconditionally. Any other SceneId sets nothing.
        if (SceneId == GameSceneId.Spa && GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Spa)) {
            GameData.SharedData.isEnterSpa = true;
        } else if (SceneId == GameSceneId.Dress) {
            GameData.SharedData.isEnterDressUp = true;
        } else if (SceneId == GameSceneId.Makeup) {
            GameData.SharedData.isEnterMakeup = true;
        } else if (SceneId == GameSceneId.PlayerChoose) {
            GameData.SharedData.isEnterChooseBride = true;
        }
        else if (SceneId == GameSceneId.Role && GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Role)) {
            GameData.SharedData.isEnterRole = true;
        } else if (SceneId == GameSceneId.Photo && GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Photo)) {
            GameData.SharedData.isEnterPhoto = true;
        }
    }

    protected override void Clean() {
        // Tracked dynamic children are destroyed before the base cleanup runs.
        CleanDynamicChildObjects();
        base.Clean();
    }

    protected override void CleanUI() {
        base.CleanUI();
    }

    public void CleanUIRootTextures() {
        if (mUiRootTrans != null) {
            var uiTextures = mUiRootTrans.GetComponentsInChildren<UITexture>();
            uiTextures = null;

            var uiSprites = mUiRootTrans.GetComponentsInChildren<UISprite>();
            uiSprites = null;
        }
    }

    /// <summary>
    /// UI buttons are ignored while the scene is locked or while the store is refreshing product
    /// info. Overrides can add more conditions.
    /// </summary>
    protected virtual bool AllowUITouch {
        get {
            if (mSceneIsLocking) {
                return false;
            }

            if (mStoreController.StoreProductInfoIsUpdating) {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Unlike AllowUITouch, a store refresh does not block scene touches; only the lock does, and
    /// after that the base rule decides.
    /// </summary>
    protected override bool AllowSceneTouch {
        get {
            if (mSceneIsLocking) {
                return false;
            }

            return base.AllowSceneTouch;
        }
    }

    /// <summary>
    /// The scene counts as locked whenever GameData says it cannot be entered yet. This is read at
    /// the start of CheckCreateSceneLockMask and again after a mini-store purchase.
    /// </summary>
    protected virtual bool ShouldLockScene {
        get {
            //已经解锁，可以进入
            return !(GameData.SharedData.IsSceneAllowEnter(SceneId));
        }
    }

    protected virtual bool SceneIsLocking {
        get {
            return mSceneIsLocking;
        }
    }

    /// <summary>
    /// Local-space snapshots written by RecordInitSceneInfos and read back by ResumeInitSceneInfos.
    /// A transform that was null at record time is also skipped on restore.
    /// </summary>
    private Vector3 mCharacterRootOriginPos;
    private Vector3 mCharacterRootOriginScale;
    private Quaternion mCharacterRootOriginRotation;
    private Vector3 mCharacterOriginPos;
    private Vector3 mCharacterOriginScale;
    private Quaternion mCharacterOriginRotation;
    private Vector3 mMainCameraOriginPos;
    private Vector3 mMainCameraOriginScale;
    private Quaternion mMainCameraOriginRotation;

    /// <summary>
    /// The base snapshot is taken first. Local values are stored, so a restore is relative to each
    /// object's current parent.
    /// </summary>
    protected override void RecordInitSceneInfos() {
        base.RecordInitSceneInfos();

        if (mCharacterRootTrans != null) {
            this.mCharacterRootOriginPos = mCharacterRootTrans.localPosition;
            this.mCharacterRootOriginScale = mCharacterRootTrans.localScale;
            this.mCharacterRootOriginRotation = mCharacterRootTrans.localRotation;
        }

        if (mCharacterTrans != null) {
            this.mCharacterOriginPos = mCharacterTrans.localPosition;
            this.mCharacterOriginScale = mCharacterTrans.localScale;
            this.mCharacterOriginRotation = mCharacterTrans.localRotation;
        }

        if (mMainCamera != null) {
            this.mMainCameraOriginPos = mMainCamera.transform.localPosition;
            this.mMainCameraOriginScale = mMainCamera.transform.localScale;
            this.mMainCameraOriginRotation = mMainCamera.transform.localRotation;
        }
    }

    /// <summary>
    /// These transforms are restored before the base restore, the reverse of the order used when
    /// recording.
    /// </summary>
    protected override void ResumeInitSceneInfos() {
        if (mCharacterRootTrans != null) {
            mCharacterRootTrans.localPosition = this.mCharacterRootOriginPos;
            mCharacterRootTrans.localScale = this.mCharacterRootOriginScale;
            mCharacterRootTrans.localRotation = this.mCharacterRootOriginRotation;
        }

        if (mCharacterTrans != null) {
            mCharacterTrans.localPosition = this.mCharacterOriginPos;
            mCharacterTrans.localScale = this.mCharacterOriginScale;
            mCharacterTrans.localRotation = this.mCharacterOriginRotation;
        }

        if (mMainCamera != null) {
            mMainCamera.transform.localPosition = this.mMainCameraOriginPos;
            mMainCamera.transform.localScale = this.mMainCameraOriginScale;
            mMainCamera.transform.localRotation = this.mMainCameraOriginRotation;
        }

        base.ResumeInitSceneInfos();
    }

    /// <summary>
    /// A click is dropped entirely when AllowUITouch is false. Buttons that do not implement
    /// IGameUIButtonIdentifier never reach ProcessButtonClick.
    /// </summary>
    protected virtual void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton) {
        if (!AllowUITouch) {
            return;
        }

        if (pButton is IGameUIButtonIdentifier) {
            ProcessButtonClick((IGameUIButtonIdentifier)pButton);
        }
    }

    /// <summary>
    /// The pressed visual is updated for any button type, but only after the touch gate. In a
    /// blocked scene the button keeps its previous pressed state.
    /// </summary>
    protected virtual void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown) {
        if (!AllowUITouch) {
            return;
        }

        if (pButton is IGameUIButtonIdentifier) {
            ProcessButtonPress((IGameUIButtonIdentifier)pButton, pIsDown);
        }
        pButton.Pressed = pIsDown;
    }

    protected virtual void OnSwitchSpriteButtonClicked(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pButton) {
        if (!AllowUITouch) {
            return;
        }

        if (pButton is IGameUIButtonIdentifier) {
            ProcessButtonClick((IGameUIButtonIdentifier)pButton);
        }
    }

    /// <summary>
    /// Switch buttons only update their pressed visual here; ProcessButtonPress is not called for
    /// them.
    /// </summary>
    protected virtual void OnSwitchSpriteButtonPressed(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pButton, bool pIsDown) {
        if (!AllowUITouch) {
            return;
        }

        pButton.Pressed = pIsDown;
    }

    /// <summary>
    /// Returns false for ids it does not handle, so an override can call the base first and handle
    /// its own ids when the result is false.
    /// </summary>
    protected virtual bool ProcessButtonClick(IGameUIButtonIdentifier pButton) {
        bool pSuccess = true;

        switch (pButton.ButtonId) {
            case GameButtonId.Common_Home:
                EnterGameScene(GameSceneId.Main);
                break;

            case GameButtonId.Common_Map:
                // On the first map visit after both first-time flags are set, FirstFromCover is
                // raised and the groom-lock flag is cleared. It is cleared both in memory and in
                // PlayerPrefs, so it stays cleared after a restart.
                if (GameData.SharedData.isFristLockGroomScene && GameData.SharedData.isFristOpenInvitation) {
                    GameData.SharedData.FirstFromCover = true;
                    GameData.SharedData.isFristLockGroomScene = false;
                    PlayerPrefs.SetInt("isFristLockGroomScene", 0);
                }

                EnterGameScene(GameSceneId.Map);
                break;

            case GameButtonId.Common_Store:
                // The store coroutine runs on this component. While it keeps
                // StoreProductInfoIsUpdating true, AllowUITouch rejects further UI input.
                StartCoroutine(mStoreController.UpdateProductInfosAndEnterStore(true));
                break;

            case GameButtonId.Common_Music:
                // After toggling, the click is counted under Cover_Page from the Main scene and
                // under Map from any other scene, with the new sound state as the value.
                mMainController.MusicIsOn = !mMainController.MusicIsOn;

                TallenorAdRewardController.SharedController.ActivitiesNumberCount(SceneId == GameSceneId.Main ? "Cover_Page" : "Map", new Dictionary<string, string> {
                    { "Clicks", mMainController.MusicIsOn ? "Sound_On" : "Sound_Off"}
                }
                );

                break;
            default:
                pSuccess = false;
                break;
        }

        return pSuccess;
    }

	public virtual void UpdateStoreProductItemPriceLabels() {
		mStoreController.UpdateStoreProductItemPriceLabels();
	}
	
    /// <summary>
    /// The base handles no presses and always returns false; the sprite-button press callback
    /// ignores the result.
    /// </summary>
    protected virtual bool ProcessButtonPress(IGameUIButtonIdentifier pButton, bool pIsPressDown) {
        return false;
    }

    protected bool IsUIButtonClick {
        get;
        set;
    }

    /// <summary>
    /// Back is handled in priority order: the Android SDK back handler, then the scene switch
    /// transition (back is swallowed while it runs), then an active lock mask, then the store, and
    /// only then the base. True means the event was consumed.
    /// </summary>
    public override bool ProcessBackEvent() {
        if (Application.platform == RuntimePlatform.Android && TabTale.Plugins.PSDK.PSDKMgr.Instance.OnBackPressed()) {
            return true;
        }

        if (!mGameMainController.SceneSwitchTransitionFinished) {
            return true;
        }

        if (mGameSceneLockMask != null && mGameSceneLockMask.SceneLockMaskIsProcessing) {
            mGameSceneLockMask.ProcessBackEvent();
            return true;
        }

        if (GameStoreController.SharedController.ProcessBackEvent()) {
            return true;
        }

        return base.ProcessBackEvent();
    }

    /// <summary>
    /// mSceneIsLocking is set by CheckCreateSceneLockMask and cleared only after a purchase unlocks
    /// the scene.
    /// </summary>
    private bool mRecordedActivitiesTimeCount = false;
    protected bool mSceneIsLocking = false;

    protected override void PlayStart() {
        base.PlayStart();

        // StartCoroutine runs the body synchronously up to its first yield. mSceneIsLocking is
        // therefore already decided when the first PlayUpdate reads it.
        StartCoroutine(CheckCreateSceneLockMask());
    }

    protected override void PlayUpdate() {
        base.PlayUpdate();

        // Runs once per Init. For example, a scene name "spa" gives "spa_duration_locked" while
        // the scene is locked and "spa_duration_unlocked" otherwise.
        if (!mRecordedActivitiesTimeCount) {
            mRecordedActivitiesTimeCount = true;

            // Scenes with no entry in the name table, or with an empty name, start no timed event.
            if (GameData.SharedData.mSceneName.ContainsKey(SceneId)) {
                mSceneName = GameData.SharedData.mSceneName[SceneId];
                if (!string.IsNullOrEmpty(mSceneName)) {
                    if (mSceneIsLocking) {
                        mSceneName += "_duration_locked";
                    } else {
                        mSceneName += "_duration_unlocked";
                    }

                    TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(mSceneName);
                }
            }
        }
    }

    protected override void PlayEnd() {
        base.PlayEnd();

        // The ended event uses the suffix for the current lock state. If a purchase unlocked the
        // scene mid-run, OnSceneLockMaskProcessFinished has already switched to the unlocked
        // event, so that is the one closed here. EndScene then sets the entered flag.
        GameData.SharedData.mSceneName.TryGetValue(SceneId, out mSceneName);

        if (GameData.SharedData.mSceneName.ContainsKey(SceneId)) {
            mSceneName = GameData.SharedData.mSceneName[SceneId];
            if (mSceneName != string.Empty) {
                if (mSceneIsLocking) {
                    mSceneName += "_duration_locked";
                } else {
                    mSceneName += "_duration_unlocked";
                }
                TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(mSceneName);
            }
        }

        EndScene();
    }

    /// <summary>
    /// Sets the lock state, then stops if the scene is unlocked or a subclass has already created
    /// its own mask. Otherwise it waits for the scene switch transition to finish. It then loops
    /// once per frame while mIsNeedCreatLockMask is true, creating a mask only when the scene is
    /// still not enterable and mNoLock is false.
    /// </summary>
    protected virtual IEnumerator CheckCreateSceneLockMask() {
        mSceneIsLocking = ShouldLockScene;

        if (!mSceneIsLocking) {
            yield break;
        }

        //部分子类需要自己创建mask
        if (mGameSceneLockMask != null) {
            yield break;
        }

        while (!mGameMainController.SceneSwitchTransitionFinished) {
            yield return new WaitForEndOfFrame();
        }

		mIsNeedCreatLockMask = true;

		while (mIsNeedCreatLockMask) {
			//检测是否刚好可解锁,就不需要消除遮罩了
			if (!GameData.SharedData.IsSceneAllowEnter(SceneId) && !mNoLock) {
                // mNoLock prevents a second mask while one is shown.
                // OnSceneLockMaskProcessFinished resets it, so a dismissed mask is recreated on
                // the next frame unless the loop flag was cleared.
                mNoLock = true;

                GameObject sceneLockMaskObject = Instantiate(Resources.Load(sceneLockMaskObjectPrefabName)) as GameObject;

                if (sceneLockMaskObject != null) {
                    mGameSceneLockMask = sceneLockMaskObject.GetComponent<GameSceneLockMask>();
                    // The mask learns which scene it locks, and its finish event reports back
                    // through OnSceneLockMaskProcessFinished.
                    mGameSceneLockMask.OwenerSceneId = SceneId;
                    mGameSceneLockMask.onSceneLockMaskProcessFinished += OnSceneLockMaskProcessFinished;
                }
            }

			yield return new WaitForEndOfFrame();
		}
    }
    /// <summary>
    /// Loop flag and one-mask-at-a-time guard shared by CheckCreateSceneLockMask and
    /// OnSceneLockMaskProcessFinished.
    /// </summary>
    bool mIsNeedCreatLockMask;
    bool mNoLock;

    /// <summary>
    /// Receives the button that closed the mask, drops the reference and asks the main controller
    /// to clean assets. Choosing Map ends the loop and leaves the scene. A purchase ends the loop
    /// only if the scene is now enterable. Any other button leaves the loop running, so a new mask
    /// appears.
    /// </summary>
    protected virtual void OnSceneLockMaskProcessFinished(GameButtonId pButtonId) {
        mGameSceneLockMask = null;

		mGameMainController.RequestCleanAssets();

        switch (pButtonId) {
            case GameButtonId.Common_Map:
                if (GameData.SharedData.isFristLockGroomScene && GameData.SharedData.isFristOpenInvitation) {
                    GameData.SharedData.FirstFromCover = true;
                    GameData.SharedData.isFristLockGroomScene = false;
                    PlayerPrefs.SetInt("isFristLockGroomScene", 0);
                }
				mIsNeedCreatLockMask = false;
                EnterGameScene(GameSceneId.Map);
                break;

            case GameButtonId.Store_Mini_BuySucceed:
                //解锁，自动消除锁
                if (!ShouldLockScene) {
                    mSceneIsLocking = false;
					mIsNeedCreatLockMask = false;

                    // The locked timed event is closed and an unlocked one is started, so the time
                    // after purchase is reported under the unlocked name.
                    GameData.SharedData.mSceneName.TryGetValue(SceneId, out mSceneName);

                    if (!string.IsNullOrEmpty(mSceneName)) {
                        mSceneName = GameData.SharedData.mSceneName[SceneId] + "_duration_locked";
                        TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(mSceneName);


                        mSceneName = GameData.SharedData.mSceneName[SceneId] + "_duration_unlocked";
                        TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(mSceneName);
                    }
                }
                break;
        }
		// Clearing the guard lets the still-running coroutine create a fresh mask if
		// mIsNeedCreatLockMask remains true.
		mNoLock = false;
    }

    /// <summary>
    /// The main controller is told the target scene before PlayEnd closes analytics and sets the
    /// entered flag. Overrides should keep this order.
    /// </summary>
    protected virtual void EnterGameScene(GameSceneId pSceneId) {
        GameMainController.SharedController.WillSwitchNextScene(pSceneId);

        PlayEnd();
    }

    private List<GameObject> mDynamicGenerateObjects;

    /// <summary>
    /// The list is created on first use. Each new child is tracked even when it has no T component,
    /// in which case null is returned. The first T found in the child or its descendants is
    /// returned.
    /// </summary>
    protected T AddDynamicChildObject<T>(GameObject pParent, GameObject pPrefab = null) where T : Component {
        if (mDynamicGenerateObjects == null) {
            mDynamicGenerateObjects = new List<GameObject>();
        }

        var pObject = TallenorGlobalDefs.AddChild(pParent, null, pPrefab);
        mDynamicGenerateObjects.Add(pObject);

        return pObject.GetComponentInChildren<T>();
    }

    /// <summary>
    /// Only objects created through AddDynamicChildObject are destroyed. Null or untracked objects
    /// are ignored without error.
    /// </summary>
    protected void RemoveDynamicChildObject(GameObject pObject) {
        if (pObject == null) {
            return;
        }

        if (mDynamicGenerateObjects == null) {
            return;
        }

        if (!mDynamicGenerateObjects.Contains(pObject)) {
            return;
        }

        mDynamicGenerateObjects.Remove(pObject);

        Destroy(pObject);
    }

    /// <summary>
    /// All tracked children are destroyed and the list is emptied, so later additions start a new
    /// set.
    /// </summary>
    protected void CleanDynamicChildObjects() {
        if (mDynamicGenerateObjects == null) {
            return;
        }

        foreach (var pObject in mDynamicGenerateObjects) {
            Destroy(pObject);
        }

        mDynamicGenerateObjects.Clear();
    }

    /// <summary>
    /// Nothing plays while music is off. The AudioSource is added lazily with playOnAwake disabled.
    /// If the same clip is already loaded and both the source and the data loop, the call returns.
    /// Otherwise, after any loop toggle, execution continues: the clip is reloaded by name, loop is
    /// set from the data and playback restarts.
    /// </summary>
    public void PlayAudio(TallenorRoleIdleAnimAudioData pAudioData) {

        if (!TallenorGlobalDefs.Settings_MusicIsOn) {
            return;
        }

        if (this.GetComponent<AudioSource>() == null) {
            this.gameObject.AddComponent<AudioSource>();

            this.GetComponent<AudioSource>().playOnAwake = false;
        }

        if (this.GetComponent<AudioSource>() == null || pAudioData == null || !this.GetComponent<AudioSource>().enabled) {
            return;
        }

        if (string.IsNullOrEmpty(pAudioData.AudioResourceName)) {
            return;
        }

        if (this.GetComponent<AudioSource>().clip != null && this.GetComponent<AudioSource>().clip.name == pAudioData.AudioResourceName) {
            if (this.GetComponent<AudioSource>().loop && pAudioData.AudioIsLoop) {
                return;
            } else {
                if (this.GetComponent<AudioSource>().loop) {
                    this.GetComponent<AudioSource>().loop = false;

                } else {
                    this.GetComponent<AudioSource>().loop = true;

                    if (!this.GetComponent<AudioSource>().isPlaying) {
                        this.GetComponent<AudioSource>().Play();
                    }
                }
            }
        }

        if (this.GetComponent<AudioSource>().clip != null) {
            this.GetComponent<AudioSource>().clip = null;
        }

        // If no AudioClip with this resource name exists, the source is left with no clip and
        // silent.
        AudioClip pAudioClip = Resources.Load(pAudioData.AudioResourceName, typeof(AudioClip)) as AudioClip;

        if (pAudioClip == null) {
            return;
        }

        this.GetComponent<AudioSource>().clip = pAudioClip;

        this.GetComponent<AudioSource>().loop = pAudioData.AudioIsLoop;

        this.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Stops only when the clip currently playing has the requested name. That clip asset is then
    /// unloaded and cleared, so the next PlayAudio loads it again.
    /// </summary>
    public void StopAudio(TallenorRoleIdleAnimAudioData pAudioData) {
        if (this.GetComponent<AudioSource>() == null || pAudioData == null) {
            return;
        }

        if (!this.GetComponent<AudioSource>().isPlaying) {
            return;
        }

        if (string.IsNullOrEmpty(pAudioData.AudioResourceName)) {
            return;
        }

        if (this.GetComponent<AudioSource>().clip.name == pAudioData.AudioResourceName) {
            this.GetComponent<AudioSource>().Stop();
            Resources.UnloadAsset(this.GetComponent<AudioSource>().clip);
            this.GetComponent<AudioSource>().clip = null;
        }
    }

    /// <summary>
    /// Assigned in the Inspector. If the prefab for a side is missing,
    /// GenerateMirrorBackgroundUiTexture returns null for that side.
    /// </summary>
    public GameObject sceneLeftMirrorBackgroundPrefab;
    public GameObject sceneRightMirrorBackgroundPrefab;

    /// <summary>
    /// 两面镜子展示效果
    /// </summary>
    protected UITexture GenerateMirrorBackgroundUiTexture(Vector3 pScale, int pDepth = 0, bool pLeft = true, string pTextureResName = null) {
        // Returns null if the prefab is missing, the child cannot be added or it has no UITexture.
        // mBackgroundRootTrans must already be set.
        var pPrefab = pLeft ? sceneLeftMirrorBackgroundPrefab : sceneRightMirrorBackgroundPrefab;

        if (pPrefab == null) {
            return null;
        }

        var pMirrorBackgroundGo = TallenorGlobalDefs.AddChild(mBackgroundRootTrans.gameObject, pPrefab);
        if (!pMirrorBackgroundGo) {
            return null;
        }

        //镜子都在一旁，所以要变化，而且镜面紧靠
        pScale.x *= (pLeft ? 1.0f : -1.0f);
        pMirrorBackgroundGo.transform.localScale = new Vector3(pScale.x / 2, pScale.y, pScale.z);

        var pUiTexture = pMirrorBackgroundGo.GetComponent<UITexture>();
        if (!pUiTexture) {
            return null;
        }

        pUiTexture.mainTexture = null;
        pUiTexture.depth = pDepth;

        // The 2×2 widget lets localScale set the final size: each half is 2 × pScale.x/2 =
        // pScale.x units wide.
        pUiTexture.width = 2;
        pUiTexture.height = 2;

        if (!string.IsNullOrEmpty(pTextureResName)) {
            var pTexture = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture>(pTextureResName);
            if (pTexture != null) {
                pUiTexture.mainTexture = pTexture;
                TallenorGlobalDefs.NormalizeUITextureUVRect(pUiTexture, false);
                // Offsets each half by half of pScale.x toward its own side. The offset is applied
                // only when a texture actually loaded.
                var dx = (pScale.x / 1) * -0.5f;
                pUiTexture.transform.localPosition = new Vector3(dx, 0, 0);
            }
        }

        return pUiTexture;
    }

    /// <summary>
    /// Releases texture and atlas references on the active UITexture and UISprite components under
    /// pGo, using the default GetComponentsInChildren overload.
    /// </summary>
    protected void CleanObjectTextures(GameObject pGo) {
        var uiTextures = pGo.GetComponentsInChildren<UITexture>();
        var uiSprites = pGo.GetComponentsInChildren<UISprite>();

        for (int i = 0; i < uiTextures.Length; i++) {
            uiTextures[i].mainTexture = null;
        }

        for (int i = 0; i < uiSprites.Length; i++) {
            uiSprites[i].atlas = null;
        }
    }


    /// <summary>
    /// FindChild searches by name below pParentTrans. The color is written to the first
    /// SkinnedMeshRenderer found in that node or its children. A missing node or renderer changes
    /// nothing.
    /// </summary>
    protected void SetSkinnedMeshRendererMainTextureColor(Transform pParentTrans, string pNodeName, Color pColor) {
        if (pParentTrans == null) {
            return;
        }

        if (string.IsNullOrEmpty(pNodeName)) {
            return;
        }

        var pSrcTrans = pParentTrans.gameObject.transform.FindChild(pNodeName);
        if (pSrcTrans != null) {
            var pSkinMeshRenderer = pSrcTrans.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            if (pSkinMeshRenderer != null) {
                pSkinMeshRenderer.material.color = pColor;
            }
        }
    }

    /// <summary>
    /// 动画场景加上统计项
    /// </summary>
    protected void PSDKAnimationScene(string pValName) {
        // An empty step name sends nothing. Otherwise one count is recorded under Animation_Scene,
        // with the name as the Steps value.
        Dictionary<string, string> pRecordDict = new Dictionary<string, string>();
        if (string.IsNullOrEmpty(pValName)) {
            return;
        }

        pRecordDict.Add("Steps", pValName);

        TallenorAdRewardController.SharedController.ActivitiesNumberCount("Animation_Scene", pRecordDict);
    }
}
