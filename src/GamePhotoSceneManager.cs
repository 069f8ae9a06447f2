/*
 * Runs the photo scene: it places the dressed character, and optionally a groom under a shared
 * parent, in front of a background that is either a still image (preloaded or picked from the
 * album) or a live device camera feed. The base class calls the Init*, Clean* and Play* overrides,
 * and PlayUpdate loops single or double pose animations. Mode changes run as coroutines that hold
 * the background controller in ModeSwitch. SceneIsIdling turns that state into blocked touches,
 * and the gesture handlers then move, scale or rotate the character or pan and swipe the
 * background. Button clicks handle screenshots, effects, album picks, camera switching and the
 * single/double toggle. A camera permission result is passed to LateUpdate through a locked flag,
 * and LateUpdate starts the camera switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;
using UnityEngine;

/// <summary>
/// Overrides GameSceneManagerBase's lifecycle hooks, gesture handlers and button handling for the
/// photo scene; the shared fields such as mCharacterTrans, mMainCamera and mGameMainController come
/// from the base.
/// </summary>
public class GamePhotoSceneManager : GameSceneManagerBase
{
    #region Private Objects

    private GamePluginManager mPluginManager;
    private GameData mData;

    private GamePhotoSceneBgController mBackgroundController;

    private TallenorRoleIdleAnimationPlayer mCharacterIdleAnimPlayer;
    /// <summary>
    /// Chooses which dress effect the Common_Effect button shows next; PlayStart sets it to true,
    /// so the first press shows the suit effect, and each press flips it.
    /// </summary>
    private bool mIsDressedEffectIsShowed;

    #endregion

    #region Public Properties & Functions

    #region Tips
    private GameObject mMoveBackgroundTips;
    /// <summary>
    /// Copy of the "moveBackgroundTip" PlayerPrefs value, where 1 means the tip was dismissed and
    /// stays hidden.
    /// </summary>
    private int mMoveBackgroundFlags;
    #endregion

    /// <summary>
    /// Resources path of the screenshot capture prefab, instantiated when Common_Shoot is clicked.
    /// </summary>
    public string screenshotCaptureObjectPrefabName = "common_screenshot_capture";

    /// <summary>
    /// Init passes these to the background controller, and CleanUI clears them.
    /// </summary>
    public Shader backCameraShader;
    public Shader frontCameraShader;

    /// <summary>
    /// After the base stores the controller, the idle animation player is fetched from the
    /// character; Init uses mCharacterIdleAnimPlayer without a null check, so this setter has to
    /// run before Init.
    /// </summary>
    public override ITallenorSceneManagerController MainController
    {
        set
        {
            base.MainController = value;
            if (mGameMainController != null)
            {
                mCharacterIdleAnimPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
            }
        }
    }

    #endregion

    #region Protected Objects

    GameScreenshotCapture mGameScreenshotCapture;
    /// <summary>
    /// True from the Common_Shoot click until OnScreenshotProcessFinished; while set, scene and UI
    /// touches are refused and the back event goes to the capture object.
    /// </summary>
    bool mScreenshotIsProcessing;

    /// <summary>
    /// Drag and pinch share these: for a character drag they hold the grab point and its offset
    /// from the root; for a background drag, the last local hit point and the per-frame delta; for
    /// a pinch, the zoom pivot and the root's offset from it.
    /// </summary>
    protected Vector3 mHitPointPos;
    protected Vector3 mHitPointOffset;
    protected bool mIsDragCharacter;

    GameUISpriteIDButton mImageAlbumButton;
    GameUISpriteIDButton mCameraSwitchButton;
    GameUISwitchSpriteIDButton mModeSwitchButton;

    /// <summary>
    /// Shared dress controller; InitContent refreshes the style items through it, and HasStick
    /// reads its dressed items.
    /// </summary>
    TallenorDressController mDressController;

    /// <summary>
    /// Tween on the tap focus marker; its onFinished hides the marker again.
    /// </summary>
    TweenScale mFocusEffectTweenScale;

    #endregion

    #region Protected Properties & Functions

    protected override void Init()
    {
        base.Init();

        mPluginManager = GamePluginManager.ShareManager;
        mData = GameData.SharedData;

        mDressController = TallenorDressController.SharedController;

        // The background controller is looked up once and given this scene's prefab, root
        // transform and shaders before it is first used.
        if(mBackgroundController == null)
        {
            mBackgroundController = GetComponent<GamePhotoSceneBgController>();
            if(mBackgroundController != null)
            {
                mBackgroundController.sceneBackgroundObjectPrefab = sceneBackgroundObjectPrefab;
				mBackgroundController.mBackgroundRootTrans = mBackgroundRootTrans;
                mBackgroundController.backCameraShader = backCameraShader;
                mBackgroundController.frontCameraShader = frontCameraShader;
            }
        }
        // Starting in Non keeps SceneIsIdling false, which blocks touches until SwitchToImageMode
        // reaches ImageMode; the controller is used here without a null check, so the component
        // must be present.
        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.Non;
        mBackgroundController.InitFirstImageBackground();

        // Set character idle animation parameter.
        mCharacterIdleAnimPlayer.gameObject.transform.localRotation = Quaternion.identity;
    }

    protected override void InitBackground()
    {
        base.InitBackground();

        // Runs as a coroutine because the switch waits for the end of the frame and animates a
        // flip; because the mode is still Non, only the flip-in of the image background runs.
        StartCoroutine(SwitchToImageMode());
    }

    protected override void CleanBackground()
    {
        // Stops any mode-switch coroutine still running, so it cannot rebuild a background after
        // the cleanup below.
        StopAllCoroutines();
        mBackgroundController.CleanImageBackground();
        mBackgroundController.CleanCameraBackground();
        base.CleanBackground();
    }

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();
        // Marks UI, content and background as owned by this scene, added to whatever flags the
        // base already set.
        mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content | SceneElementType.Background;
    }

    /// <summary>
    /// The tagged particle object found in InitContent, with its ParticleSystem kept in
    /// mPhotoSceneEffect for the Photo_Effect button.
    /// </summary>
    GameObject photoSceneEffect;
    ParticleSystem mPhotoSceneEffect;

    protected override void InitContent()
    {
        base.InitContent();
        
        mCharacterRootTrans.gameObject.SetActive(true);
        mCharacterTrans.gameObject.SetActive(true);

        // Reapplies the current dress items to the character before it is posed.
        mDressController.UpdateStyleItems(true, true, true);
        mDressController.StopCharacterIdleAnimation(false);
        // The idle player is turned off because PlayUpdate drives the pose clips directly;
        // CleanContent turns it back on.
        mCharacterIdleAnimPlayer.enabled = false;
		if(mCharacterRootTrans != null)
		{
            // Raises the root slightly, clears its rotation and scales it to 0.85, the starting
            // size that pinching later changes between 0.5 and the controller's maximum ratio.
            mCharacterRootTrans.transform.localPosition = Vector3.up * 0.03f;
			mCharacterRootTrans.transform.eulerAngles = Vector3.zero;
			mCharacterRootTrans.transform.localScale = Vector3.one * 0.85f;
			mCharacterTrans.transform.localEulerAngles = Vector3.zero;
		}

        // Puts the camera at (0, 0.3, 1.2) with a 180° yaw so it looks back at the character.
        mMainCamera.transform.localPosition = new Vector3(0.0f, 0.3f, 1.2f);
        mMainCamera.transform.eulerAngles = new Vector3(0.0f, -180.0f, 0.0f);

        // The effect object must exist in the scene, because its component is read with no null
        // check; it stays stopped until the Photo_Effect button plays it.
        photoSceneEffect = GameObject.FindWithTag("Scene_Character_ParticleEffect");
        mPhotoSceneEffect = photoSceneEffect.GetComponent<ParticleSystem>();
        mPhotoSceneEffect.Stop();

        // The character's shadow is hidden in this scene, and CleanContent shows it again.
        mCharacterShadow = mCharacterRootTrans.GetComponentInChildren<TallenorSceneObjectShadow>();
        if (mCharacterShadow != null)
        {
            mCharacterShadow.gameObject.SetActive(false);
        }

        // Init character animation.
        InitCharacter();
    }

    /// <summary>
    /// Undoes InitContent and InitCharacter before calling the base: shadow, idle player, character
    /// parent, double-parent object, double mode and root activity.
    /// </summary>
    protected override void CleanContent()
    {
        if (mCharacterShadow != null)
        {
            mCharacterShadow.gameObject.SetActive(true);
        }

        if (mCharacterIdleAnimPlayer != null)
        {
            mCharacterIdleAnimPlayer.enabled = true;
        }

        if (mCharacterTrans != null)
        {
            // The character has to move back under its root before the double parent is destroyed
            // below; otherwise it would be destroyed along with it as a child.
            mCharacterTrans.parent = mCharacterRootTrans;
            mCharacterTrans.gameObject.SetActive(false);
            mCharacterTrans.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        }

        // Uninit character animation.
        if (mDoubleParentTrans != null)
        {
            // The shared parent is detached here and destroyed with its groom.
            mDoubleParentTrans.parent = null;
            Destroy(mDoubleParentTrans.gameObject);
        }

        // The scene leaves in single mode, with the character's collider narrowed back.
        if (mIsDoubleMode)
        {
            mIsDoubleMode = false;
            // 0.1 is the single-mode radius also used by the Photo_SingleToDouble toggle.
            mPlayerCapsuleCollider.radius = 0.1f;
        }

        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.gameObject.SetActive(false);
        }

        if (photoSceneEffect != null)
        {
            photoSceneEffect = null;
        }

        // Clean scene.
        base.CleanContent();
    }

    protected override void InitUI()
    {
        base.InitUI();

        // Renames the shared UI root so the photo scene's instance can be told apart in the
        // hierarchy.
        mUiRootTrans.gameObject.name = "UI Root (2D) - Photo";

        // Init "move background" tips.
        UpdateMoveBackgroundTips(true);

        // Init buttons.
        foreach (var button in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
        {
            // Every sprite button reports clicks and presses to this scene; InitButtonSettings
            // then keeps references to the ones the photo scene drives directly.
            button.onWidgetClicked += OnSpriteButtonClicked;
            button.onWidgetPressed += OnSpriteButtonPressed;

            InitButtonSettings(button);
        }

        // Init switch buttons.
        foreach (var button in mUiRootTrans.GetComponentsInChildren<GameUISwitchSpriteIDButton>())
        {
            // Switch buttons are wired the same way; the mode switch and single/double toggle are
            // among them.
            button.onWidgetClicked += OnSwitchSpriteButtonClicked;
            button.onWidgetPressed += OnSwitchSpriteButtonPressed;

            InitButtonSettings(button);
        }

        // Init gestures.
        mGameMainController.GesturePromptResetIcons(SceneId, new TallenorGestureType[] {
            TallenorGestureType.Drag,
            TallenorGestureType.TwoFingerDrag,
            TallenorGestureType.Pinch
        });

        // The focus marker starts hidden; ProcessSceneTapAfterBase shows it and plays the tween,
        // and OnFocusEffectFinished resets it.
        var focusEffect = GameObject.FindGameObjectWithTag("Photo_Focus_Effect");
        if (focusEffect != null)
        {
            focusEffect.SetActive(false);

            mFocusEffectTweenScale = focusEffect.GetComponent<TweenScale>();
            if (mFocusEffectTweenScale != null)
            {
                EventDelegate.Add(mFocusEffectTweenScale.onFinished, OnFocusEffectFinished);
            }
        }
    }

    protected override void CleanUI()
    {
        backCameraShader = null;
        frontCameraShader = null;

        // Releases the textures held by the UI root before the base removes the UI.
        CleanUIRootTextures();
        base.CleanUI();
    }

    void InitCharacter()
    {
        // A new parent is created at the character's local position and the character moves under
        // it, so two-finger drags that rotate this parent turn the bride and the groom together.
        mDoubleParentTrans = new GameObject("DoubleCharacterParentTrans").transform;
        mDoubleParentTrans.parent = mCharacterRootTrans;
        mDoubleParentTrans.localPosition = mCharacterTrans.localPosition;
        mDoubleParentTrans.localScale = Vector3.one;
        mCharacterTrans.parent = mDoubleParentTrans;

        // The groom prefab is chosen by indexing the groom data list with CurrentGroomDress; it
        // sits at the parent's origin and stays hidden until double mode is turned on.
        mGroomTrans = AddDynamicChildObject<Transform>(mDoubleParentTrans.gameObject, Resources.Load(mData.GetGroomDatas()[mData.CurrentGroomDress].groomPerfab) as GameObject);
        mGroomTrans.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        mGroomTrans.localScale = Vector3.one;
        mGroomTrans.name = "groom";
        mGroomTrans.gameObject.SetActive(false);
        // Tilts the shared parent 10 degrees about the x axis.
        mDoubleParentTrans.localEulerAngles = Vector3.right * 10;

        // The collider whose radius the single/double toggle switches between 0.1 and 0.3.
        mPlayerCapsuleCollider = mCharacterRootTrans.GetComponentInChildren<CapsuleCollider>();

        // Plays "breathe" as a placeholder; mSingleAnimEndTime starts at 0, so the first
        // PlayUpdate replaces it with a random single pose.
        mCharacterTrans.GetComponent<Animation>().Play("breathe");
    }

	protected override void InitBackgroundDistance()
	{
		base.InitBackgroundDistance();
		// Brings the background closer by a factor of 1.5, for example from 6 to 4 units.
		mBackgroundDistance /= 1.5f;
	}

    public override void SwitchSceneSound(bool pEnabled)
    {
        base.SwitchSceneSound(pEnabled);
    }

    protected override void PlayStart()
    {
        base.PlayStart();

        // Starts the background music shared by the photo and role scenes, passing true to the
        // player.
        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.PhotoAndRole), true);

        mIsDressedEffectIsShowed = true;
    }

    protected override void PlayEnd()
    {
        // Setting Non before the base runs makes SceneIsIdling false, so touches stay blocked
        // while the scene ends.
        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.Non;

        base.PlayEnd();
    }

    bool mIsDoubleMode;
    /// <summary>
    /// Time.time at which the current double pose ends; 0 makes the next double-mode frame start a
    /// pose.
    /// </summary>
    float mDoubleAnimEndTime;
    float mSingleAnimEndTime = 0;

    /// <summary>
    /// Each frame keeps the camera texture oriented, then restarts a pose clip when the previous
    /// one has run its length.
    /// </summary>
    protected override void PlayUpdate()
    {
        base.PlayUpdate();

        // Called on every play frame, whether or not the camera background is active.
        mBackgroundController.UpdateCameraBackgroundTextureDirection();

        if(mIsDoubleMode)
        {
            if(mDoubleAnimEndTime < Time.time)
            {
                var doublePoseAnim = mData.GamePhotoSceneDoubleBrideAnimDatas();
                // The next end time is now plus the clip length, so a 3-second clip started at
                // Time.time 10 ends at 13; the bride and the groom play the same clip so they stay
                // in step.
                mDoubleAnimEndTime = Time.time + mCharacterTrans.GetComponent<Animation>()[doublePoseAnim.TargetAnimName].length ;
                mCharacterTrans.GetComponent<Animation>().Play(doublePoseAnim.TargetAnimName);
                mGroomTrans.GetComponent<Animation>().Play(doublePoseAnim.TargetAnimName);
            }
        }
        else
        {
            if(mSingleAnimEndTime < Time.time)
            {
                List<GameSceneSimpleAnimData> singlePoseAnims = mData.GameScenePlayerAnimDatas(GameCharacterAnimType.Photo_SinglePos);
                // The int overload of Random.Range excludes the upper bound, so the index is 0 to
                // Count-1; the list needs at least one entry, because Range(0, 0) returns 0.
                int index = UnityEngine.Random.Range(0, singlePoseAnims.Count);
                mSingleAnimEndTime = Time.time + mCharacterTrans.GetComponent<Animation>()[singlePoseAnims[index].TargetAnimName].length;
                mCharacterTrans.GetComponent<Animation>().Play(singlePoseAnims[index].TargetAnimName);
            }
        }
    }

    /// <summary>
    /// Returns true when the back event was consumed, trying in order the base, an active
    /// screenshot, then the scene itself; the event is left unhandled only while the background
    /// mode is still Non.
    /// </summary>
    public override bool ProcessBackEvent()
    {
        if (base.ProcessBackEvent())
        {
            return true;
        }

        if (mScreenshotIsProcessing)
        {
            if (mGameScreenshotCapture != null)
            {
                mGameScreenshotCapture.ProcessBackEvent();
            }
            return true;
        }

        if (mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.Non)
        {
            return false;
        }

        // On the first exit after the groom scene was first locked and the invitation first
        // opened, the flags are cleared and the lock flag is saved, so this happens only once.
        if(mData.isFristLockGroomScene && mData.isFristOpenInvitation)
        {
            mData.FirstFromCover = true;
            mData.isFristLockGroomScene = false;
            PlayerPrefs.SetInt("isFristLockGroomScene", 0);
        }

        // The back event leads to the map scene, while the on-screen Common_Back button leads to
        // the main scene.
        mGameMainController.WillSwitchNextScene(GameSceneId.Map);
        PlayEnd();
        return true;
    }

    /// <summary>
    /// Flips the camera background out and the image background in, each as a 1-second rotation
    /// between 0° and 90° about x; ModeSwitch stays set the whole time, which blocks touches.
    /// </summary>
    IEnumerator SwitchToImageMode()
    {
        yield return new WaitForEndOfFrame();

        var needCleaned = mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.CameraMode;
        var eulerAngle = Vector3.zero;
        var middleEulerAngle = Vector3.zero;
        middleEulerAngle.x = 90.0f;

        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.ModeSwitch;
        // The camera-switch button applies only to the camera feed, so it is hidden before the
        // flip starts.
        mCameraSwitchButton.gameObject.SetActive(false);

        if (needCleaned)
        {
            // Rotates the camera background edge-on (0° to 90°) before cleaning it, so the swap is
            // hidden mid-flip.
            yield return StartCoroutine(mBackgroundController.RotateBackground(mBackgroundController.CurrCameraBackgroundTrans, 1.0f, eulerAngle, middleEulerAngle));
            mBackgroundController.CleanCameraBackground();
        }

        mBackgroundController.InitPreloadedImageBackground();
        yield return StartCoroutine(mBackgroundController.RotateBackground(mBackgroundController.CurrImageBackgroundTrans, 1.0f, middleEulerAngle, eulerAngle));

        mImageAlbumButton.gameObject.SetActive(true);
        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.ImageMode;

        // Sets the toggle to its image-mode state to match the mode now in effect.
        mModeSwitchButton.IsOn = true;
    }

    void SwitchToCameraMode()
    {
        // With the camera permission already granted, the switch starts at once; otherwise it runs
        // only after a granted request result.
        if (AndroidPermissionsWrapper.Instance.CheckSelfPermission("android.permission.CAMERA"))
        {
            StartCoroutine(SwitchToCameraModeCoroutine());
        }
        else
        {
            RequestCameraPermissions();
        }
    }


    void RequestCameraPermissions()
    {
        // The handler is subscribed before the request is made so the result is caught; the
        // handler removes itself on the first result.
        AndroidPermissionsWrapper.Instance.OnRequestPermissionsResultEvent += HandlePermissionRequest;
        AndroidPermissionsWrapper.Instance.RequestPermissions(new string[] { "android.permission.CAMERA" });
    }

    void HandlePermissionRequest(string[] permissions, bool[] isGranted)
    {
        // Unsubscribing first makes the handler one-shot, so repeated requests do not pile up
        // callbacks.
        AndroidPermissionsWrapper.Instance.OnRequestPermissionsResultEvent -= HandlePermissionRequest;
        
        if (WasPermissionGranted("android.permission.CAMERA", permissions, isGranted))
        {
            // Only a flag is set here, under lock, and LateUpdate starts the coroutine.
            lock (this)
            {
                _switchToCameraModeOnNextUpdate = true;
            }
        }
    }

    void LateUpdate()
    {
        bool switchModeOnNextUpdate = false;

        // The flag is read and cleared under the same lock the callback writes it with, so each
        // grant starts exactly one switch.
        lock (this)
        {
            switchModeOnNextUpdate = _switchToCameraModeOnNextUpdate;
            _switchToCameraModeOnNextUpdate = false;
        }

        if (switchModeOnNextUpdate)
        {
            StartCoroutine(SwitchToCameraModeCoroutine());
        }
    }

    /// <summary>
    /// Searches the parallel arrays for the permission and returns its grant value; for {"X",
    /// CAMERA} with {true, false} the result is false, and a permission not in the list also gives
    /// false.
    /// </summary>
    bool WasPermissionGranted(string permission, string[] permissions, bool[] isGranted)
    {
        for (int i = 0; i < permissions.Length; i++)
        {
            if (permissions[i] == permission)
            {
                return isGranted[i];
            }
        }

        return false;
    }

    bool _switchToCameraModeOnNextUpdate;

    /// <summary>
    /// Mirrors SwitchToImageMode for the camera feed; with no camera device it shows an alert and
    /// leaves the mode unchanged.
    /// </summary>
    IEnumerator SwitchToCameraModeCoroutine()
    {
        yield return new WaitForEndOfFrame();

        if (!TallenorPlatformSpecialSettings.CameraDeviceIsAvailable)
        {
            yield return StartCoroutine(
                mPluginManager.AlertViewShow(
                Localization.Get("txt_prompt_title_info"), 
                Localization.Get("txt_prompt_info_camera_not_available"), 
                Localization.Get("txt_prompt_button_ok")));
            // Stops after the alert, so the mode stays as it was and the background is not
            // touched.
            yield break;
        }

        var needCleaned = mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.ImageMode;
        var eulerAngle = Vector3.zero;
        var middleEulerAngle = Vector3.zero;
        middleEulerAngle.x = 90.0f;

        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.ModeSwitch;
        // The album button applies only to image mode, so it is hidden for the camera feed.
        mImageAlbumButton.gameObject.SetActive(false);

        if (needCleaned)
        {
            yield return StartCoroutine(mBackgroundController.RotateBackground(mBackgroundController.CurrImageBackgroundTrans, 1.0f, eulerAngle, middleEulerAngle));
            // The preloaded image is released once the image background has flipped edge-on.
            mBackgroundController.CleanPreloadedImageBackground();
        }

        mBackgroundController.InitCameraBackground();
        // Starts the camera feed, passing 2.0 and true to SwitchCamera, and waits for it to finish
        // before the mode is marked CameraMode.
        yield return StartCoroutine(mBackgroundController.SwitchCamera(2.0f, true));
        
        // The front/back switch button appears only when the controller reports that both cameras
        // can be used.
        if (mBackgroundController.CanSwitchCamera)
        {
            mCameraSwitchButton.gameObject.SetActive(true);
        }
        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.CameraMode;

        mModeSwitchButton.IsOn = false;
    }

    // UI.

    void UpdateMoveBackgroundTips(bool bInit, bool bActive = true)
    {
        // The tip object is found by tag on first use; if there is no such object, the call does
        // nothing.
        if (mMoveBackgroundTips == null)
        {
            mMoveBackgroundTips = GameObject.FindWithTag("Tips_MoveBackground");
        }
        if (mMoveBackgroundTips == null)
        {
            return;
        }

        if (bInit)
        {
            // GetInt returns 0 for an unset key, so the tip shows until a background drag saves 1.
            mMoveBackgroundFlags = PlayerPrefs.GetInt("moveBackgroundTip");
            if (mMoveBackgroundFlags == 1)
            {
                mMoveBackgroundTips.SetActive(false);
            }
        }
        else
        {
            // Stores the inverse of bActive (0 when shown, 1 when hidden) and saves the record
            // before showing or hiding the tip.
            PlayerPrefs.SetInt("moveBackgroundTip", bActive ? 0 : 1);
            mData.SaveRecord();
            mMoveBackgroundTips.SetActive(bActive);
        }
    }

    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();

        // Init scene gesture types.
        mValidGestureTypes |= TallenorGestureType.Down;
        // Adds Down, Tap and Swipe to the gestures the base allows for this scene.
        mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Swipe;
    }

    protected override void InitSceneGestureMaps()
    {
        base.InitSceneGestureMaps();

        // Init scene gesture maps.
        mInferiorityGestureMaps.Add(TallenorGestureType.Pinch, new TallenorGestureType[] { 
            TallenorGestureType.TwoFingerDrag 
        });
        mInferiorityGestureMaps.Add(TallenorGestureType.Swipe, new TallenorGestureType[] { 
            TallenorGestureType.Drag 
        });
    }

    /// <summary>
    /// Each tap the base does not consume moves the focus marker to the tap's world position, seen
    /// through its own UI layer camera, and replays its tween; the method then always reports the
    /// tap as handled.
    /// </summary>
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        if (base.ProcessSceneTapAfterBase(pTapGesture))
        {
            return true;
        }

        if (mFocusEffectTweenScale != null)
        {
            var camera = NGUITools.FindCameraForLayer(mFocusEffectTweenScale.gameObject.layer);
            if (camera != null)
            {
                mFocusEffectTweenScale.gameObject.transform.position = camera.ScreenToWorldPoint(pTapGesture.Position);
            }
            mFocusEffectTweenScale.gameObject.SetActive(true);
            mFocusEffectTweenScale.PlayForward();
        }

        return true;
    }

    /// <summary>
    /// The object picked when the drag starts decides its meaning: the character root gets moved,
    /// anything else pans the background; the method returns true only for character drags.
    /// </summary>
    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        if (base.ProcessSceneDragAfterBase(pDragGesture))
        {
            return true;
        }

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                var pickedObject = TallenorGlobalDefs.PickObject(mMainCamera, pDragGesture.Position, mMainCamera.cullingMask);
                // Only a hit on the root object itself counts; a hit on any other collider pans
                // the background.
                mIsDragCharacter = ((pickedObject == mCharacterRootTrans.gameObject));
                if (mIsDragCharacter)
                {
					mHitPointPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mContentRootTrans.position.z);
					// Keeping the grab offset stops the character from jumping so its root lies
					// under the finger.
					mHitPointOffset = mHitPointPos - mCharacterRootTrans.position;
                }
                else
                {
                    mBackgroundController.OnGestureStartDrag();
                    mHitPointPos = mBackgroundRootTrans.InverseTransformPoint(
                        TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mBackgroundRootTrans.position.z));
                    // The background hit point is kept in the background root's local space with z
                    // cleared, so the drag deltas are planar.
                    mHitPointPos.z = 0.0f;
                }
                break;
            case ContinuousGesturePhase.Updated:
                if (mIsDragCharacter)
                {
					// The character follows the finger on the content plane, keeping the offset
					// recorded at start.
					mCharacterRootTrans.position = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mContentRootTrans.position.z) - mHitPointOffset;
                }
                else
                {
                    var dragPos = mBackgroundRootTrans.InverseTransformPoint(TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mBackgroundRootTrans.position.z));
                    dragPos.z = 0.0f;
                    // Fixing y to the starting value allows only horizontal panning; moving from x
                    // 0.2 to 0.5 gives a per-frame offset of (0.3, 0, 0) for the controller.
                    dragPos.y = mHitPointPos.y;
                    mHitPointOffset = dragPos - mHitPointPos;
                    mHitPointPos = dragPos;
                    mBackgroundController.OnGestureDraging(mHitPointOffset);
                }
                break;
            case ContinuousGesturePhase.Ended:
                if (mIsDragCharacter)
                {
                    mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
                }
                else
                {
                    mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
                    mBackgroundController.OnGestureEndDrag();
                    // After a first background drag, the tip is hidden and marked as dismissed in
                    // PlayerPrefs.
                    UpdateMoveBackgroundTips(false, false);
                }
                break;
        }
        return mIsDragCharacter;
    }

    /// <summary>
    /// Pinching scales the character root about a pivot under the fingers and always reports the
    /// gesture as handled.
    /// </summary>
    protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
    {
        if (base.ProcessScenePinchAfterBase(pPinchGesture))
        {
            return true;
        }

        switch (pPinchGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                mHitPointPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pPinchGesture.Position, mCharacterRootTrans.position.z);
                // The pivot's x is set to the content root's x, so zooming stays centred
                // horizontally and only the vertical pinch point is followed.
                mHitPointPos.x = mContentRootTrans.position.x;
                mHitPointOffset = mHitPointPos - mCharacterRootTrans.position;
                break;
            case ContinuousGesturePhase.Updated:
                // The new scale is the current one times (1 + Delta × 0.008), clamped between 0.5
                // and the controller's maximum; at 0.85 with a Delta of 25 it becomes 1.02.
                var scale = Mathf.Clamp(mCharacterRootTrans.localScale.x * (1.0f + pPinchGesture.Delta * 0.008f),
                    0.5f, mGameMainController.SceneContentScaleMaxRatio);
                // The offset grows in the same ratio as the scale and the root is placed at pivot
                // minus offset, so the point under the fingers stays in place.
                mHitPointOffset *= scale / mCharacterRootTrans.localScale.x;
                mCharacterRootTrans.localScale = Vector3.one * scale;
                mCharacterRootTrans.position = mHitPointPos - mHitPointOffset;
                break;
            case ContinuousGesturePhase.Ended:
                mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Pinch);
                break;
        }

        return true;
    }

    protected override bool ProcessSceneSwipeAfterBase(SwipeGesture pSwipeGesture)
    {
        if (base.ProcessSceneSwipeAfterBase(pSwipeGesture))
        {
            return true;
        }

        // A swipe counts only when it starts on the background root itself and no character drag
        // is active; left and right go to the controller, and up and down are consumed without any
        // action.
        var pickedObject = TallenorGlobalDefs.PickObject(mMainCamera, pSwipeGesture.StartPosition, mMainCamera.cullingMask);
        if (pickedObject != mMainController.SceneBackgroundRootTrans.gameObject)
        {
            return false;
        }
        if (mIsDragCharacter)
        {
            return false;
        }

        switch (pSwipeGesture.Direction)
        {
            case FingerGestures.SwipeDirection.Left:
            case FingerGestures.SwipeDirection.Right:
                mBackgroundController.OnGestureSwip(mMainCamera, pSwipeGesture);
                break;
        }
        return true;
    }

    protected override bool ProcessSceneTwoFingerDragAfterBase(DragGesture pDragGesture)
    {
        if (base.ProcessSceneTwoFingerDragAfterBase(pDragGesture))
        {
            return true;
        }

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Updated:
                // Turns the shared parent about y by minus half the horizontal move; a DeltaMove.x
                // of 40 rotates bride and groom by -20 degrees.
                mDoubleParentTrans.Rotate(0,-pDragGesture.DeltaMove.x / 2.0f,0);
                break;
            case ContinuousGesturePhase.Ended:
                mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.TwoFingerDrag);
                break;
        }

        return true;
    }

    protected override bool AllowSceneTouch
    {
        get
        {
            // Scene gestures need the play state, no screenshot in progress and an idle scene
            // before the base's own checks are asked.
            if (mSceneStatus != SceneStatus.ScenePlay || mScreenshotIsProcessing)
            {
                return false;
            }
            if (!SceneIsIdling)
            {
                return false;
            }
            return base.AllowSceneTouch;
        }
    }

    /// <summary>
    /// Keeps references to the buttons the scene drives by id; the casts expect each id to be on
    /// the matching button type.
    /// </summary>
    protected void InitButtonSettings(IGameUIButtonIdentifier pButton)
    {
        switch (pButton.ButtonId)
        {
            case GameButtonId.Photo_CameraSwitch:
                mCameraSwitchButton = (GameUISpriteIDButton)pButton;
                break;
            case GameButtonId.Photo_ImageAlbum:
                mImageAlbumButton = (GameUISpriteIDButton)pButton;
                break;
            case GameButtonId.Photo_ModeSwitch:
                mModeSwitchButton = (GameUISwitchSpriteIDButton)pButton;
                break;
            case GameButtonId.Photo_SingleToDouble:
                // For the single/double toggle, only its UISprite is kept, so the icon can be
                // changed on click.
                mSingleToDoubleSprite = ((GameUISwitchSpriteIDButton)pButton).gameObject.GetComponent<UISprite>();
                break;
        }
    }

    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        // Ids not handled here fall through to the base's click handling.
        bool ret = true;
        
        switch (pButton.ButtonId)
        {
            case GameButtonId.Common_Back:
                mGameMainController.WillSwitchNextScene(GameSceneId.Main);
                PlayEnd();
                break;
            case GameButtonId.Photo_ImageAlbum:
                // Album picking is ignored while the plugin is saving to the album.
                if (!mPluginManager.IsSavingToAlbum)
                {
                    SelectImageFromAlbum();
                }
                break;
            case GameButtonId.Photo_ModeSwitch:
                // The mode switch acts only in ImageMode or CameraMode; clicks during Non or
                // ModeSwitch do nothing.
                switch (mBackgroundController.CurrBackgroundMode)
                {
                    case GamePhotoSceneBgController.BackgroundMode.ImageMode:
                        SwitchToCameraMode();
                        break;
                    case GamePhotoSceneBgController.BackgroundMode.CameraMode:
                        StartCoroutine(SwitchToImageMode());
                        break;
                }
                break;
            case GameButtonId.Common_Effect:
                if (mIsDressedEffectIsShowed)
                {
                    TallenorDressController.SharedController.DressShowPhotoSuitEffect();
                }
                else
                {
                    TallenorDressController.SharedController.DressShowPhotoDressedEffect();
                }
                mIsDressedEffectIsShowed = !mIsDressedEffectIsShowed;
                break;
            case GameButtonId.Common_Shoot:
                // Only one capture runs at a time; OnScreenshotProcessFinished clears the
                // reference so another shot can start.
                if (mGameScreenshotCapture != null)
                {
                    break;
                }
                var screenshotCaptureObj = Instantiate(Resources.Load(screenshotCaptureObjectPrefabName)) as GameObject;
                if (screenshotCaptureObj != null)
                {
                    mGameScreenshotCapture = screenshotCaptureObj.GetComponent<GameScreenshotCapture>();
                    mGameScreenshotCapture.onScreenshotProcessFinished += OnScreenshotProcessFinished;
                    mScreenshotIsProcessing = true;
                }
                break;
            case GameButtonId.Photo_ImagePrev:
                mBackgroundController.SelectNextImage(false);
                break;
            case GameButtonId.Photo_ImageNext:
                mBackgroundController.SelectNextImage(true);
                break;
            case GameButtonId.Photo_CameraSwitch:
                // Asks the controller to switch cameras, passing 2.0 and false.
                StartCoroutine(mBackgroundController.SwitchCamera(2.0f, false));
                break;
            case GameButtonId.Common_Next:
                EnterGameScene(GameSceneId.GroomDress);
                break;
            case GameButtonId.Photo_Effect:
                photoSceneEffectController(pButton);
                break;
            case GameButtonId.Photo_SingleToDouble:
                // The timer of the mode being left is cleared, so that mode starts a fresh pose on
                // its first frame when it is entered again.
                mDoubleAnimEndTime = mIsDoubleMode ? 0 : mDoubleAnimEndTime;
                mSingleAnimEndTime = mIsDoubleMode ? mSingleAnimEndTime : 0;
                mIsDoubleMode = !mIsDoubleMode;

                // The icon is set to the mode a further click would switch to, and
                // MakePixelPerfect resizes it to the new sprite.
                mSingleToDoubleSprite.spriteName = mIsDoubleMode ? "bride_photo_single" : "bride_photo_double";
                mSingleToDoubleSprite.MakePixelPerfect();

                mGroomTrans.gameObject.SetActive(mIsDoubleMode);
                // The wider 0.3 radius gives the pair a larger collider than the 0.1 used for the
                // character alone.
                mPlayerCapsuleCollider.radius = mIsDoubleMode ? 0.3f : 0.1f;
                break;
            default:
                ret = false;
                break;
        }

        if (!ret)
        {
            ret = base.ProcessButtonClick(pButton);
        }

        return ret;
    }

    /// <summary>
    /// Plays the scene particle effect, but for user group B it first goes through the button's
    /// UnlockableButton: a locked button offers a rewarded ad when IsGetFreeShowed is set and the
    /// mini store otherwise; a group B button with no UnlockableButton does nothing.
    /// </summary>
    private void photoSceneEffectController(IGameUIButtonIdentifier pButton)
    {

        if (GameData.SharedData.Group == UserGroup.B)
        {
            TallenorUIWidget<TallenorUISpriteButtonData> ButtonB = (TallenorUIWidget<TallenorUISpriteButtonData>)pButton;

            var unlockableButton = ButtonB.GetComponent<UnlockableButton>();
            if (unlockableButton != null)
            {
                if (unlockableButton.Locked)
                {
                    if (unlockableButton.IsGetFreeShowed)
                    {
                        // The effect is unlocked and played only when the ad callback reports
                        // success.
                        StartCoroutine(unlockableButton.GetController().ShowRewardAdsUnlockItem((pResult) =>
                        {
                            if (pResult)
                            {
                                unlockableButton.Locked = false;
                                unlockableButton.ShowRV();
                                mPhotoSceneEffect.Play();
                            }
                        }));
                    }
                    else
                    {
                        StartCoroutine(mStoreController.UpdateProductInfosAndShowMiniStore(GameStoreProductId.Unlock_All, true));
                    }
                }
                else
                {
                    mPhotoSceneEffect.Play();
                }
            }
        }
        else
        {
            mPhotoSceneEffect.Play();
        }
    }

    public void SelectImageFromAlbum()
    {
        // The flag keeps SceneIsIdling false until ImageBackgroundPickedFromPhotoAlbum clears it.
        mBackgroundController.AlbumPictureIsProcessing = true;

        var worldPos = Vector2.zero;
        if (mImageAlbumButton != null)
        {
            var camera = NGUITools.FindCameraForLayer(mImageAlbumButton.gameObject.layer);
            if (camera != null)
            {
                // The album button's screen position is passed as the anchor for the picker; it
                // stays at zero if the button or its camera is not found.
                worldPos = camera.WorldToScreenPoint(mImageAlbumButton.transform.position);
            }
        }
        StartCoroutine(GamePluginManager.ShareManager.PhotoAlbumPickImage(worldPos, ImageBackgroundPickedFromPhotoAlbum));
    }

    /// <summary>
    /// Album pick callback: puts the chosen texture on the image background and clears the
    /// processing flag set in SelectImageFromAlbum.
    /// </summary>
    void ImageBackgroundPickedFromPhotoAlbum(TallenorTextureRefData pTextureData)
    {
        mBackgroundController.SetImage(pTextureData);
        mBackgroundController.AlbumPictureIsProcessing = false;
    }

    bool CanSwitchCamera
    {
        get
        {
            // True only when the plugin reports both a back and a front webcam device name.
            return !string.IsNullOrEmpty(mPluginManager.BackWebCamDeviceName) && !string.IsNullOrEmpty(mPluginManager.ForeWebCamDeviceName);
        }
    }

    void OnScreenshotProcessFinished()
    {
        mGameScreenshotCapture = null;
        // Asks the controller to clean up assets once the screenshot process has finished.
        mGameMainController.RequestCleanAssets();
        mScreenshotIsProcessing = false;
    }

    protected override bool AllowUITouch
    {
        get
        {
            // UI touches need the same conditions as scene touches, checked in a different order,
            // before the base's checks.
            if (!SceneIsIdling)
            {
                return false;
            }
            if (mSceneStatus != SceneStatus.ScenePlay || mScreenshotIsProcessing)
            {
                return false;
            }
            return base.AllowUITouch;
        }
    }

    protected override bool IsSceneReadyForInitialization
    {
        get
        {
            if (mBackgroundController != null)
            {
                // While the controller exists, scene initialization waits until its background
                // image is updated.
                if (!mBackgroundController.BackgroundImageIsUpdated)
                {
                    return false;
                }
            }
            return base.IsSceneReadyForInitialization;
        }
    }

    bool SceneIsIdling
    {
        get
        {
            // Non and ModeSwitch both count as busy; idling also needs no store update, album pick
            // or camera switch in progress.
            if (mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.Non ||
                mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.ModeSwitch)
            {
                return false;
            }
            if (mStoreController.StoreProductInfoIsUpdating || mBackgroundController.AlbumPictureIsProcessing || mBackgroundController.CameraIsSwitching)
            {
                return false;
            }
            return true;
        }
    }

    void OnFocusEffectFinished()
    {
        if (mFocusEffectTweenScale != null)
        {
            // Rewinding the tween lets the next tap play the focus marker from its starting scale.
            mFocusEffectTweenScale.ResetToBeginning();
            mFocusEffectTweenScale.gameObject.SetActive(false);
        }
    }

    #region DressUp

    /// <summary>
    /// Turns the idle player back on with the photo pose data from GameData, passing true for both
    /// update flags.
    /// </summary>
    void UpdateIdleAnimation()
    {
        var animData = mData.CharacterPhotoPoseAnimPlayerData;
        mCharacterIdleAnimPlayer.enabled = true;
        mCharacterIdleAnimPlayer.UpdateAnimationDatas(animData, true, true);
    }

    /// <summary>
    /// Kept between InitContent and CleanContent so the shadow hidden on entry is shown again on
    /// exit.
    /// </summary>
    TallenorSceneObjectShadow mCharacterShadow;						// Character shadow.
    /// <summary>
    /// The groom instance under mDoubleParentTrans, shown only in double mode.
    /// </summary>
    Transform mGroomTrans;
    /// <summary>
    /// Shared parent of bride and groom; two-finger drags rotate it, and CleanContent destroys it.
    /// </summary>
    Transform mDoubleParentTrans;
    UISprite mSingleToDoubleSprite;
    CapsuleCollider mPlayerCapsuleCollider;

    /// <summary>
    /// Returns true if any dressed category's current item belongs to the Stick subcategory of the
    /// Dressup category; categories with no current item are skipped.
    /// </summary>
    bool HasStick()
    {
        var stickCategory = mData.DressUISubCategoryInfos(GameDressMainCategory.Dressup);
        foreach (var styleKV in mDressController.mDressedSytleItemLinkedRenderers)
        {
            var category = styleKV.Key;
            var item = mDressController.CurrStyleItemData(category);
            if (item == null)
            {
            }
            else if (item.StyleItemInfo.category == stickCategory[GameDressSubCategory.Stick])
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #endregion
}
