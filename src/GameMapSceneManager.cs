/*
 * Runs the map screen, where building buttons lead into other game scenes and the map panel can be
 * dragged and pinch-zoomed. InitUI loads the background, hooks the sprite buttons and the
 * invitation controller, measures the panel for gesture limits and starts its appear transition.
 * The transition's callback and PlayStart put mPlayStatus into Play, which every touch gate
 * requires. PlayStart then plays music and queues the first-launch tutorial or the rate-us prompt,
 * and PlayUpdate runs an idle timer and refreshes the phone badge each frame. Building clicks zoom
 * the panel toward the building before switching scenes, and CleanUI removes the handlers InitUI
 * added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;
using GlobalCommon = TallenorCommon.GlobalCommon;

[AddComponentMenu("Game/Global/Scene Manager - Map")]
public class GameMapSceneManager : GameSceneManagerBase
{
    public string backgroundResourceName = "princess_map_bg";
    /// <summary>
    /// Gates input: AllowUITouch, AllowSceneTouch, SceneIsIdling and ProcessBackEvent act only in
    /// Play. Animationing is set while a building zoom runs, and VerifyParentalGate while the
    /// parental check is open.
    /// </summary>
    private enum PlayStatus
    {
        None,
        Play,
        Animationing,
        VerifyParentalGate
    }

    /// <summary>
    /// Starts as None, so nothing is touchable until the map transition has appeared or PlayStart
    /// runs; PlayEnd returns it to None.
    /// </summary>
    private PlayStatus mPlayStatus = PlayStatus.None;

    private TallenorDressController mDressController;
    private GameData mData;

    /// <summary>
    /// Hidden in InitUI, shown once the map transition has appeared, and hidden again as soon as a
    /// building zoom starts.
    /// </summary>
    private GameUISpriteIDButton mForParentsButton;

    /// <summary>
    /// The appearing map panel; its transform is also the one that is dragged, pinched and zoomed
    /// through mFingerGestureTrans.
    /// </summary>
    private TallenorUITransitionPlayer mSceneTransPlayer;

    private GameInvitationController mInvitationController;

    private Transform mFingerGestureTrans;
    /// <summary>
    /// Screen-space size of the map panel as measured in InitFingerGesture, and the scales at which
    /// it would just cover the screen on each axis; UpdateFingerGestureTransform never lets the
    /// scale drop below the larger of the two.
    /// </summary>
    private float mLimitWidth;
    private float mLimitHeight;
    private float mClampScaleX;
    private float mClampScaleY;

    public GameObject firstGameTutorialPrefab;

    /// <summary>
    /// Stays false during the first launch; otherwise PlayUpdate sets it every frame, and a
    /// finished invitation also sets it. Both touch gates stay closed while it is false.
    /// </summary>
    private bool mPopupFinished = false;
    /// <summary>
    /// True from when the rate-us popup is created until it reports that it has finished; meanwhile
    /// back presses go to it and scene gestures are refused.
    /// </summary>
    private bool mRetausIsProcessing = false;
    private GameRetaus mGameRetaus;

    /// <summary>
    /// Seconds since the last accepted button click, counted only while no daily present is being
    /// handled; PlayUpdate compares it with IdleTimeoutTime.
    /// </summary>
    private float mOperationIntervalTime;
    /// <summary>
    /// Last screen position of the active drag or pinch, so each update moves the map by the delta
    /// since the previous frame rather than since the gesture began.
    /// </summary>
    private Vector3 mHitPointPos;

    public override ITallenorSceneManagerController MainController
    {
        set
        {
            base.MainController = value;
        }
    }

    protected override void Init()
    {
        base.Init();

        mDressController = TallenorDressController.SharedController;
        mData = GameData.SharedData;
    }
	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();
	
		mOwnedSceneElementTypes |= SceneElementType.UI;
	}
    protected override void InitUI()
    {
        base.InitUI();

		// Replaces the BackGround widget's texture with the device-matched version of
		// backgroundResourceName, shows the whole texture and fixes the widget at 1366 by 768; if
		// the load returns null, the widget keeps its current texture.
		Transform BackGround = GameObject.Find("BackGround").transform;
		if(BackGround!=null)
		{
			Texture bgTexture = GlobalCommon.TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture>(backgroundResourceName);
			if(bgTexture!=null)
			{
				BackGround.GetComponent<UITexture>().mainTexture = bgTexture;
				BackGround.GetComponent<UITexture>().uvRect = new Rect(0f,0f,1f,1f);
				BackGround.GetComponent<UITexture>().SetDimensions(1366,768);
			}
		}

        // The controller is initialised and subscribed before the button loop hands it the dance
        // button as its parent object and the remaining-label callback.
        mInvitationController = GetComponent<GameInvitationController>();
        mInvitationController.Init();
        mInvitationController.onInvitationFinished += OnInvitationFinished;

        // Every sprite button under the UI root routes clicks and presses to the base handlers.
        // The dance button also anchors the invitation, and the for-parents button stays hidden
        // until OnSceneTransitionAppeared.
        foreach(GameUISpriteIDButton button in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
        {
            switch(button.buttonId)
            {
                case GameButtonId.Map_Dance:
                    mInvitationController.InvitationParentObject = button.gameObject;
                    mInvitationController.onRemainingLabelFinished += OnRemainingLabelFinished;
                    break;
                case GameButtonId.Main_ForParents:
                    mForParentsButton = button.GetComponent<GameUISpriteIDButton>();
                    mForParentsButton.gameObject.SetActive(false);
                    break;
            }
            button.onWidgetClicked += OnSpriteButtonClicked;
			button.onWidgetPressed += OnSpriteButtonPressed;
        }

        // Tints the buildings whose scenes cannot be entered yet. It runs again after purchases,
        // when the remaining-time label finishes, after the tutorial, and when the idle timer
        // unlocks the groom scene.
        UpdateMapBuildingLockStatus();

        mSceneTransPlayer = mUiRootTrans.GetComponentInChildren<TallenorUITransitionPlayer>();
        if(mSceneTransPlayer != null)
        {
            mSceneTransPlayer.onUIAppeared += OnSceneTransitionAppeared;

            // Play status stays None until onUIAppeared fires, so the map ignores touches during
            // this appear animation.
            mSceneTransPlayer.Appear();
        }

        // The gesture limits are measured from the panel's current bounds, so this must follow
        // locating the transition player and come before any drag or pinch is handled.
        mFingerGestureTrans = mSceneTransPlayer.transform;
        InitFingerGesture();

        mCharacterRootTrans.gameObject.SetActive(true);
        mCharacterTrans.gameObject.SetActive(true);

        // Binds the character to the dress controller and refreshes its style items. The face
        // update requested next must return to Idle before ProcessButtonClick accepts clicks.
        mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);
        mDressController.UpdateStyleItems(false, false, true);
		
		GameFaceController.SharedController.ChangeFaceStatus = GameFaceController.PlayStatus.UpDate;

        mStoreController.onStoreEvent += OnStoreProcessEvent;

        // Both phone badge objects start hidden; CheckPhoneMessage, first called from PlayStart,
        // turns on one of them.
        HasNewsObj = GameObject.FindWithTag("Map_Phone_HasNews");
        NoNewsObj = GameObject.FindWithTag("Map_Phone_NoNews");
        if(HasNewsObj != null)
        {
			HasNewsObj.SetActive(false);
		}
		if(NoNewsObj != null)
		{
			NoNewsObj.SetActive(false);
		}

		StartCoroutine(InitMapScene());
    }
    /// <summary>
    /// Undoes InitUI: it unhooks the button, store and invitation callbacks added there, hides the
    /// character and releases UI root textures before the base cleanup runs.
    /// </summary>
    protected override void CleanUI()
    {
        if(mUiRootTrans != null)
        {
		    foreach(GameUISpriteIDButton button in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
		    {
                button.onWidgetClicked -= OnSpriteButtonClicked;
				button.onWidgetPressed -= OnSpriteButtonPressed;
            }
        }

        if(mCharacterRootTrans != null)
        {
            mCharacterRootTrans.gameObject.SetActive(false);
        }
        if(mCharacterTrans != null)
        {
            mCharacterTrans.gameObject.SetActive(false);
        }

        mStoreController.onStoreEvent -= OnStoreProcessEvent;
        mInvitationController.onInvitationFinished -= OnInvitationFinished;
        mInvitationController.onRemainingLabelFinished -= OnRemainingLabelFinished;

        CleanUIRootTextures();
		
        base.CleanUI();
    }
    protected override void PlayStart()
    {
        base.PlayStart();

        // Entering Play opens the touch gates, although the popup flag still blocks them until
        // PlayUpdate or a finished invitation sets it.
        mPlayStatus = PlayStatus.Play;

        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.CoverAndMap), true);

        GamePluginManager.ShareManager.ShowMoreApps(true);
        mGameMainController.ShowOrHideAppShelf(true);

		// The character is kept still on the map; PlayEnd re-enables the animation player when
		// leaving.
		mCharacterAnimationPlayer.enabled = false;

        CheckPhoneMessage();

        StartCoroutine(InitPopup());
    }

    /// <summary>
    /// Waits for the scene-switch transition, then shows at most one popup: the tutorial on first
    /// launch, or the rate-us dialog when the flag is set or IsShowRateus counts enough visits. The
    /// visit flags are cleared only when the dialog is shown, while canShowRetausPopup is cleared
    /// in every case.
    /// </summary>
    IEnumerator InitPopup()
    {
        while(mGameMainController.SceneSwitchTransitionFinished == false)
            yield return new WaitForEndOfFrame();

        if(mData.isFristOpenGame)
        {
            // On first launch without a chosen bride, the news badge's rotation tween is switched
            // off.
            if(!mData.IsSelectedBride && HasNewsObj!=null)
            {
                TweenRotation tweener = HasNewsObj.GetComponentInChildren<TweenRotation>();
                if (tweener != null)
                {
                    tweener.enabled = false;
                }
            }
            StartCoroutine(ShowFirstGameTutorial());
        }
        else if(mData.canShowRetausPopup || IsShowRateus()){
            showRateus();//调评星对话框
			ClearEnterSceneData();
        }
        mData.canShowRetausPopup = false;
    }

    /// <summary>
    /// Counts how many of the six scene-visit flags are set and returns true at three or more. For
    /// example, visits to Spa, Photo and DressUp give 3 and return true, while Spa and Role alone
    /// give 2 and return false.
    /// </summary>
    private bool IsShowRateus()
    {
        int number = 0;
        if(mData.isEnterSpa)
        {
            number += 1;
        }
        if (mData.isEnterRole)
        {
            number += 1;
        }
        if (mData.isEnterPhoto)
        {
            number += 1;
        }
        if (mData.isEnterMakeup)
        {
            number += 1;
        }
        if (mData.isEnterDressUp)
        {
            number += 1;
        }
        if (mData.isEnterChooseBride)
        {
            number += 1;
        }

        if(number>=3)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resets the six visit flags that IsShowRateus counts, so the next rate-us check starts from
    /// zero.
    /// </summary>
    private void ClearEnterSceneData()
    {
        mData.isEnterSpa = false;
        mData.isEnterRole = false;
        mData.isEnterPhoto = false;
        mData.isEnterMakeup = false;
        mData.isEnterDressUp = false;
        mData.isEnterChooseBride = false;
    }
    /// <summary>
    /// Started from InitUI; after the scene-switch transition ends, it disables the character
    /// animation player, as PlayStart also does.
    /// </summary>
    IEnumerator InitMapScene()
    {
        while(mGameMainController.SceneSwitchTransitionFinished == false)
            yield return new WaitForEndOfFrame();

		mCharacterAnimationPlayer.enabled = false;
	}

    /// <summary>
    /// Closing Play status before the base hook blocks further touches; the character is made
    /// active and animated again for the next scene.
    /// </summary>
    protected override void PlayEnd()
    {
        mPlayStatus = PlayStatus.None;

        mCharacterTrans.gameObject.SetActive(true);
		mCharacterAnimationPlayer.enabled = true;

        base.PlayEnd();
    }
    protected override void PlayUpdate()
    {
        base.PlayUpdate();

        // Everything here is skipped on first launch, so the idle timer, the popup flag and the
        // phone badge are left to the tutorial flow until that flag is cleared.
        if(!mData.isFristOpenGame)
        {
            mPopupFinished = true;

            if(!mInvitationController.DailyPresentIsProcessing)
            {
                mOperationIntervalTime += Time.deltaTime;
            }
            // The timer is not reset on timeout, so once past IdleTimeoutTime this branch repeats
            // every frame until ProcessButtonClick zeroes it. On the first pass with both
            // first-time flags set, it unlocks the groom scene, stores that in PlayerPrefs and
            // refreshes the lock tints; later passes only raise IdleTimeout.
            if(mOperationIntervalTime > mData.IdleTimeoutTime)
            {
                if(mData.isFristLockGroomScene && mData.isFristOpenInvitation)
                {
                    mData.FirstFromCover = true;

                    mData.isFristLockGroomScene = false;
                    PlayerPrefs.SetInt("isFristLockGroomScene", 0);

                    UpdateMapBuildingLockStatus();
                }
                else
                {
                    mData.IdleTimeout = true;
                }
            }
            // Called every frame; CheckPhoneMessage only switches badges when the message state
            // changes, so the alert sound plays once per change.
            CheckPhoneMessage();
        }

    }

    private GameObject HasNewsObj;
    private GameObject NoNewsObj;

    /// <summary>
    /// On first launch it forces the no-news badge. Otherwise it switches to the news badge only if
    /// that badge is not yet active, playing its sound when music is on, and back to the no-news
    /// badge only if that one is not yet active. Repeated calls with an unchanged message state do
    /// nothing.
    /// </summary>
    public void CheckPhoneMessage()
    {
        if (mData.isFristOpenGame)
        {
            HasNewsObj.SetActive(false);
            NoNewsObj.SetActive(true);
        }
        else if(HasNewsObj!=null && NoNewsObj!=null)
        {
            if(mData.HasNewMessage() && !HasNewsObj.activeSelf)
            {
                HasNewsObj.SetActive(true);
                NoNewsObj.SetActive(false);
                if(GlobalCommon.TallenorGlobalDefs.Settings_MusicIsOn)
                {
                    HasNewsObj.GetComponent<AudioSource>().Play();
                }
            }
            else if (!mData.HasNewMessage() && !NoNewsObj.activeSelf)
            {
                HasNewsObj.SetActive(false);
                NoNewsObj.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Order matters: the base gets the first chance, then nothing happens outside Play, then an
    /// open rate-us dialog handles it, then the invitation controller. If none consumes the event,
    /// it ends the tutorial wait if one is running and returns to the Main scene; in Play the event
    /// is always reported as handled.
    /// </summary>
    public override bool ProcessBackEvent()
    {
        if(base.ProcessBackEvent()) return true;
        if(mPlayStatus != PlayStatus.Play) return false;

        if(mRetausIsProcessing && mGameRetaus != null)
        {
            mGameRetaus.ProcessBackEvent();
            return true;
        }
        if(mInvitationController != null && mInvitationController.ProcessBackEvent()) return true;

        if(mFirstGameTutorialIsProcessing)
        {
            HideFirstGameTutorial();
        }
		
		EnterGameScene(GameSceneId.Main);
        return true;
    }

	/// <summary>
	/// Projects the panel's bottom-left and top-right corners to screen space to get its on-screen
	/// width and height. The clamp scales are the scales at which it would exactly fill the screen:
	/// a panel 1000 pixels wide on a 1500-pixel screen gives 1.5. UpdateFingerGestureTransform
	/// treats the measured size as the size at scale 1.
	/// </summary>
	private void InitFingerGesture()
	{
		Camera camera = NGUITools.FindCameraForLayer(mFingerGestureTrans.gameObject.layer);
		Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(mFingerGestureTrans);
		Vector3 leftBottom = new Vector3(mFingerGestureTrans.position.x - bounds.size.x / 2, mFingerGestureTrans.position.y - bounds.size.y / 2,0f);
		Vector3 orgScreenPosForLeftBottom = camera.WorldToScreenPoint(leftBottom);
		Vector3 rightTop = new Vector3(mFingerGestureTrans.position.x + bounds.size.x / 2, mFingerGestureTrans.position.y + bounds.size.y / 2,0f);
		Vector3 orgScreenPosForRightTop = camera.WorldToScreenPoint(rightTop);
		mLimitWidth = orgScreenPosForRightTop.x - orgScreenPosForLeftBottom.x;
		mLimitHeight = orgScreenPosForRightTop.y - orgScreenPosForLeftBottom.y;
		mClampScaleX = Screen.width / mLimitWidth;
		mClampScaleY = Screen.height / mLimitHeight;
	}
	/// <summary>
	/// Marks a locked building by tinting both the button sprite and its child named Sprite to 0.61
	/// grey, and restores white otherwise.
	/// </summary>
	private void ShowLockFlag(GameUISpriteIDButton pButton, bool pShow)
	{
		if(pShow)
        {
            pButton.GetComponent<UISprite>().color = new Color(0.61f,0.61f,0.61f);
            pButton.transform.Find("Sprite").GetComponent<UISprite>().color = new Color(0.61f,0.61f,0.61f);
        }
        else
        {
            pButton.GetComponent<UISprite>().color = new Color(1,1,1);
            pButton.transform.Find("Sprite").GetComponent<UISprite>().color = new Color(1,1,1);
        }
    }
    /// <summary>
    /// Clicks are ignored until the face controller is back to Idle (ready). The face update requested
    /// in InitUI must finish first.
    /// </summary>
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
        if(GameFaceController.SharedController.ChangeFaceStatus!=GameFaceController.PlayStatus.Idle)
        {
            return false;
        }
        // An accepted click restarts the idle timer that PlayUpdate reads.
        mOperationIntervalTime = 0;

        bool didProcess = true;
        // Building buttons pass a zoom scale to TransitionEnterScene; any id not listed here falls
        // through to the base handler.
        switch(pButton.ButtonId)
        {
            case GameButtonId.Map_PlayerChoose:
                mGameMainController.ShowOrHideAppShelf(false);
                EnterGameScene(GameSceneId.PlayerChoose);
                break;
            case GameButtonId.Map_SPA:
                StartCoroutine(TransitionEnterScene(GameSceneId.Spa,pButton,Vector3.one * 2f));
                break;
            case GameButtonId.Map_Makeup:
                StartCoroutine(TransitionEnterScene(GameSceneId.Makeup,pButton,Vector3.one * 2.3f));
                break;
            case GameButtonId.Map_Dressup:
                StartCoroutine(TransitionEnterScene(GameSceneId.Dress,pButton,Vector3.one * 2f));
                break;
            case GameButtonId.Map_Dance:
                StartCoroutine(TransitionEnterScene(GameSceneId.GroomDress,pButton, Vector3.one * 2f));
                break;
            case GameButtonId.Map_Role:
                StartCoroutine(TransitionEnterScene(GameSceneId.Role,pButton, Vector3.one * 2f));
                break;
            case GameButtonId.Map_Store:
                StartCoroutine(mStoreController.UpdateProductInfosAndEnterStore(true));
                break;
            case GameButtonId.Map_Photo:
                StartCoroutine(TransitionEnterScene(GameSceneId.Photo,pButton, Vector3.one * 2.4f));
                break;
            case GameButtonId.Main_ForParents:
                // The parental-gate action runs only if verification passes, while the click is
                // recorded for activity counting straight away.
                StartCoroutine(VerifyParentalGateAndProcessAction(GamePluginManager.ShareManager.ShowForParents));
                TallenorAdRewardController.SharedController.ActivitiesNumberCount("Map",
                            new Dictionary<string, string> {{ "Clicks","For_Parents"}});
                break;
            case GameButtonId.Map_PhoneNews:
                mInvitationController.ShowMessage();
                break;

            default:
                didProcess = false;
                break;
        }

        if(!didProcess)
        {
            didProcess = base.ProcessButtonClick(pButton);
        }

        return didProcess;
    }

    protected override void EnterGameScene(GameSceneId pSceneId)
    {
        base.EnterGameScene(pSceneId);
    }
	
	/// <summary>
	/// Hides the app shelf and the for-parents button, then, if map gestures are enabled, zooms the
	/// panel toward the tapped building before switching scenes; otherwise it switches at once. The
	/// target is the button's local position scaled by the negated zoom, with y clamped to ±384: a
	/// button at (200, -100) with scale 2 gives (-400, 200), or 270 for Photo and Makeup, which add
	/// 70.
	/// </summary>
	private IEnumerator TransitionEnterScene(GameSceneId pEnterSceneId, IGameUIButtonIdentifier pButton, Vector3 targetScale)
	{
        mGameMainController.ShowOrHideAppShelf(false);
        mForParentsButton.gameObject.SetActive(false);

        if(GamePluginManager.ShareManager.MapSceneAllowGesture)
        {
            mPlayStatus = PlayStatus.Animationing;

            float targetTime = 4;
            Vector3 targetPosition = Vector3.zero;

            if(pButton != null)
            {
                GameUISpriteIDButton buttonItem = (GameUISpriteIDButton)pButton;
                targetPosition = buttonItem.transform.localPosition;
                targetPosition.Scale(targetScale * -1);
                float backgroundHeight = 768f;
                if(pEnterSceneId == GameSceneId.Photo || pEnterSceneId == GameSceneId.Makeup)
                {
                    targetPosition.y = Mathf.Clamp(targetPosition.y + 70,-backgroundHeight/2,backgroundHeight/2);
                }
                else
                {
                    targetPosition.y = Mathf.Clamp(targetPosition.y,-backgroundHeight/2,backgroundHeight/2);
                }
            }

            // Each frame lerps from the current value with t = passedTime / 4, so the motion eases
            // out. Once four seconds have passed, t reaches 1, the scale equals the target and the
            // loop exits.
            float passedTime = 0f;
            while(mSceneTransPlayer.transform.localScale != targetScale)
            {
                passedTime += Time.deltaTime;

                Vector3 scale = Vector3.Lerp(mSceneTransPlayer.transform.localScale,targetScale,passedTime / targetTime);
                mSceneTransPlayer.transform.localScale = scale;

                Vector3 pos = Vector3.Lerp(mSceneTransPlayer.transform.localPosition,targetPosition,passedTime / targetTime);
                mSceneTransPlayer.transform.localPosition = pos;
                yield return new WaitForEndOfFrame();
            }
        }
        EnterGameScene(pEnterSceneId);
    }
    /// <summary>
    /// Maps each invitation button to its scene and hides the app shelf before switching. Any other
    /// id switches nothing but still marks the popup as finished, which opens the touch gates.
    /// </summary>
    void OnInvitationFinished(GameButtonId pButtonId)
    {
		switch(pButtonId)
		{
            case GameButtonId.Invitation_Dressup:
				mGameMainController.ShowOrHideAppShelf(false);
				EnterGameScene(GameSceneId.Dress);
                break;
            case GameButtonId.Invitation_Makeup:
				mGameMainController.ShowOrHideAppShelf(false); 
				EnterGameScene(GameSceneId.Makeup);
                break;
            case GameButtonId.Invitation_Photo:
				mGameMainController.ShowOrHideAppShelf(false);
                EnterGameScene(GameSceneId.Photo);
                break;
            case GameButtonId.Invitation_Stage:
				mGameMainController.ShowOrHideAppShelf(false);
                EnterGameScene(GameSceneId.GroomDress);  
                break;
            case GameButtonId.Invitation_SPA:
				mGameMainController.ShowOrHideAppShelf(false);
                EnterGameScene(GameSceneId.Spa); 
                break;
            case GameButtonId.Invitation_Home:
				mGameMainController.ShowOrHideAppShelf(false);
                EnterGameScene(GameSceneId.Role); 
                break;
        }
        mPopupFinished = true;
    }

    /// <summary>
    /// Blocks touches through the VerifyParentalGate status while the gate is shown. It runs the
    /// action only on verification, or straight away when the gate is disabled, then returns to
    /// Play whether or not the check passed. A null action exits before the status changes.
    /// </summary>
    IEnumerator VerifyParentalGateAndProcessAction(System.Action pAction)
    {
        if(pAction == null)
            yield break;

        mPlayStatus = PlayStatus.VerifyParentalGate;

        bool isVerifyed = false;

        if(!GamePluginManager.ShareManager.IsParentalGateEnabled)
        {
            isVerifyed = true;
        }
        else
        {
            yield return StartCoroutine(GamePluginManager.ShareManager.ShowParentalGate((bool pIsverified) => {
                isVerifyed = pIsverified;
            }));
        }

        if(isVerifyed)
        {
            pAction();
        }

        mPlayStatus = PlayStatus.Play;
    }

    /// <summary>
    /// UI buttons respond only in Play, with no daily present in progress, after the popup flag is
    /// set, and when the base also allows it.
    /// </summary>
    protected override bool AllowUITouch
    {
        get
        {
            if(mPlayStatus != PlayStatus.Play)
                return false;

            if(mInvitationController != null && mInvitationController.DailyPresentIsProcessing)
                return false;

            if(!mPopupFinished)
                return false;

            return base.AllowUITouch;
        }
    }
    /// <summary>
    /// Fired when the map panel finishes appearing: shows the for-parents button and the invitation
    /// card or remaining time, then enters Play.
    /// </summary>
    void OnSceneTransitionAppeared(TallenorUITransitionPlayer pPanel)
	{
        mForParentsButton.gameObject.SetActive(true);

        mInvitationController.ShowInvitationCardOrRemainTime();
        mPlayStatus = PlayStatus.Play;
    }


    /// <summary>
    /// True in Play while the store is not refreshing product info and no daily present is being
    /// handled.
    /// </summary>
    private bool SceneIsIdling
    {
        get
        {
            if(mPlayStatus != PlayStatus.Play)
                return false;

            if(mStoreController.StoreProductInfoIsUpdating)
                return false;

            if(mInvitationController != null && mInvitationController.DailyPresentIsProcessing)
                return false;
            
            return true;
        }
    }
    /// <summary>
    /// Adds tap, drag and pinch to the base gesture types so the map can be panned and zoomed.
    /// </summary>
    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();
        mValidGestureTypes = mValidGestureTypes | TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch;
    }
    /// <summary>
    /// Unlike AllowUITouch, it also refuses gestures while the rate-us dialog or a screen popup is
    /// up, and it does not consult the base.
    /// </summary>
    protected override bool AllowSceneTouch
    {
        get
        {
            if(mPlayStatus != PlayStatus.Play) return false;
            if(mInvitationController != null && mInvitationController.DailyPresentIsProcessing) return false;
            if(!mPopupFinished) return false;
            if(mRetausIsProcessing) return false;
            if (mGameMainController.ScreenPopupIsShowing)
            {
                return false;
            }
            return true;
        }
    }
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        if(base.ProcessSceneTapAfterBase(pTapGesture)) return true;

        return false;
    }

    /// <summary>
    /// Returns true even when gestures are disabled or a popup is showing, so the drag is consumed
    /// without moving the map. Updates move the panel by the screen delta since the last frame at
    /// its current scale, and Ended reports the drag to the gesture prompt.
    /// </summary>
    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        if(base.ProcessSceneDragAfterBase(pDragGesture)) return true;

        if(!GamePluginManager.ShareManager.MapSceneAllowGesture) return true;

        if (mGameMainController.ScreenPopupIsShowing)
        {
            return true;
        }
        switch(pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                mHitPointPos = pDragGesture.Position;
                break;
            case ContinuousGesturePhase.Updated:
                Vector3 movedPos = pDragGesture.Position;
                Vector3 offset = movedPos - mHitPointPos;
                mHitPointPos = movedPos;
                UpdateFingerGestureTransform(offset,mFingerGestureTrans.localScale.x);       
                break;
            case ContinuousGesturePhase.Ended:
                mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
                break;
        }
        return true;
    }
    protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
    {
        if(base.ProcessScenePinchAfterBase(pPinchGesture)) return true;

        if(!GamePluginManager.ShareManager.MapSceneAllowGesture) return true;

        switch(pPinchGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                mHitPointPos = pPinchGesture.Position;
                break;
            case ContinuousGesturePhase.Updated:
                // Delta changes the zoom by 0.2% per unit, clamped to 0.5..2. At scale 1, a delta
                // of 100 gives 1.2, and a delta of -300 gives 0.4, which is clamped to 0.5. The
                // pan offset is multiplied by this scale.
                float pinchMoveScale = Mathf.Clamp(mFingerGestureTrans.localScale.x * (1f + (pPinchGesture.Delta * 0.002f)), 0.5f, 2f);
                
                Vector3 movedPos = pPinchGesture.Position;
                Vector3 offset = (movedPos - mHitPointPos);
                mHitPointPos = movedPos;

                UpdateFingerGestureTransform(offset * pinchMoveScale,pinchMoveScale);
                break;
            case ContinuousGesturePhase.Ended:
                mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Pinch);
                break;
        }
        return true;
    }
    /// <summary>
    /// The applied scale is the largest of the requested scale and the two cover scales, so the
    /// panel always covers the screen. Its centre is then clamped so its edges stay outside the
    /// screen: on a 1024x768 screen with a 1024x768 panel at scale 1.5, x is clamped to 256..768
    /// and y to 192..576.
    /// </summary>
    private void UpdateFingerGestureTransform(Vector3 pOffset, float pScale)
    {
		Vector3 dragOffset = pOffset;
        Camera camera = NGUITools.FindCameraForLayer(mFingerGestureTrans.gameObject.layer);
		float finalScale = Mathf.Max(new float[]{pScale,mClampScaleX,mClampScaleY});
		float finalWidth = mLimitWidth * finalScale;
		float finalHeight = mLimitHeight * finalScale;
		Vector3 lowerLimit = new Vector3(Screen.width / 2 - (finalWidth - Screen.width) / 2,Screen.height / 2 - (finalHeight - Screen.height) / 2,0);
		Vector3 upperLimit = new Vector3(Screen.width / 2 + (finalWidth - Screen.width) / 2,Screen.height / 2 + (finalHeight - Screen.height) / 2,0);
        Vector3 posInScreen = camera.WorldToScreenPoint(mFingerGestureTrans.position) + dragOffset;
	    posInScreen.x = Mathf.Clamp(posInScreen.x,lowerLimit.x,upperLimit.x);
		posInScreen.y = Mathf.Clamp(posInScreen.y,lowerLimit.y,upperLimit.y);
		mFingerGestureTrans.localScale = Vector3.one * finalScale;
        mFingerGestureTrans.position = camera.ScreenToWorldPoint(posInScreen);
    }

    /// <summary>
    /// Freezing timeScale while paused stops the deltaTime-driven idle timer and zoom animation;
    /// resuming sets it back to 1.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if(paused)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// After a purchase or restore, the building locks and the invitation's remaining-time label
    /// are refreshed; other store events are ignored.
    /// </summary>
    void OnStoreProcessEvent(GameStoreController.EventState pState)
    {
        if(pState == GameStoreController.EventState.BuySuccessful || pState==GameStoreController.EventState.Restored)
        {
            UpdateMapBuildingLockStatus();
            mInvitationController.UpdateRemainingTimeLabelStatus();
        }
    }

    /// <summary>
    /// Reuses the purchase refresh, so price updates also refresh the lock tints and the
    /// remaining-time label.
    /// </summary>
    public override void UpdateStoreProductItemPriceLabels()
    {
        base.UpdateStoreProductItemPriceLabels();

        OnStoreProcessEvent(GameStoreController.EventState.BuySuccessful);
    }
    /// <summary>
    /// Makeup, Dressup and Store are always shown unlocked. Photo, SPA, Dance (the groom scene) and
    /// Role are tinted when GameData says their scene cannot be entered.
    /// </summary>
    private void UpdateMapBuildingLockStatus()
    {
		bool isAllowEnter = false;
        GameUISpriteIDButton[] buttons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach(GameUISpriteIDButton button in buttons)
        {
            switch(button.buttonId)
            {
                case GameButtonId.Map_Makeup:
                case GameButtonId.Map_Dressup:
                case GameButtonId.Map_Store:
                    ShowLockFlag(button, false);
                    break;
                case GameButtonId.Map_Photo:
                  isAllowEnter =  GameData.SharedData.IsSceneAllowEnter(GameSceneId.Photo);
                    ShowLockFlag(button, !isAllowEnter);
                    break;
                case GameButtonId.Map_SPA:
                    isAllowEnter =  GameData.SharedData.IsSceneAllowEnter(GameSceneId.Spa);
                    ShowLockFlag(button, !isAllowEnter);
                    break;
                case GameButtonId.Map_Dance:
                    isAllowEnter = GameData.SharedData.IsSceneAllowEnter(GameSceneId.GroomDress);
                    ShowLockFlag(button, !isAllowEnter);
                    break;
                case GameButtonId.Map_Role:
                    isAllowEnter = GameData.SharedData.IsSceneAllowEnter(GameSceneId.Role);
                    ShowLockFlag(button, !isAllowEnter);
                    break;
            }
        }
    }
    /// <summary>
    /// Raised by the invitation controller when its remaining-time label finishes; the lock states
    /// are refreshed then.
    /// </summary>
    void OnRemainingLabelFinished()
    {
        UpdateMapBuildingLockStatus();
    }
    
	/// <summary>
	/// Set while the tutorial overlay waits. A tutorial button click clears it and records the
	/// button in mTutorialClickedButtonId; HideFirstGameTutorial clears it without recording
	/// anything.
	/// </summary>
	bool mFirstGameTutorialIsProcessing = false;
	GameButtonId mTutorialClickedButtonId;
	/// <summary>
	/// Runs only one tutorial at a time. It instantiates the tutorial under the screen root and
	/// hooks its buttons. On first launch it keeps only the select-role button before a bride is
	/// chosen, and only the phone-news button after. A half-black mask with its collider on sits in
	/// front until the flag clears; then the mask is restored, the overlay destroyed, and the
	/// stored button id decides the follow-up.
	/// </summary>
	IEnumerator ShowFirstGameTutorial()
    {
        if(mFirstGameTutorialIsProcessing)
            yield break;

        mFirstGameTutorialIsProcessing = true;

		GameObject selectFaceButton = null;
		GameObject phoneNewsButton = null;

       //显示选择Button
        GameObject tutorialObj = GlobalCommon.TallenorGlobalDefs.AddChild(mGameMainController.ScreenRootTrans.gameObject, firstGameTutorialPrefab);
        foreach(GameUISpriteIDButton button in tutorialObj.GetComponentsInChildren<GameUISpriteIDButton>())
        {
            if(button.buttonId == GameButtonId.Map_Tutorial_SelectRole)
            {
                selectFaceButton = button.gameObject;
            }
            else if(button.buttonId == GameButtonId.Map_Tutorial_PhoneNews)
            {
                phoneNewsButton = button.gameObject;
            }
            button.onWidgetClicked += OnTutorialButtonClicked;
            button.onWidgetPressed += OnTutorialButtonPressed;
            UIPlaySound buttonSound = button.gameObject.GetComponent<UIPlaySound>();
            if (buttonSound != null)
            {
                // Button sounds follow the music setting.
                buttonSound.enabled = mMainController.MusicIsOn;
            }
        }
        if(mData.isFristOpenGame)
		{
			if(!mData.IsSelectedBride)
			{
			    phoneNewsButton.SetActive(false);
			}
			else
			{
			    selectFaceButton.SetActive(false);
			}
		}
        mGameMainController.MainScreenMask.ColliderEnabled = true;
		// The mask's position is saved so it can be put back after the tutorial.
		Vector3 savedScreenMaskPos = mGameMainController.MainScreenMask.transform.localPosition;
        mGameMainController.MainScreenMask.transform.localPosition = new Vector3(0,0,0.01f);
        mGameMainController.ScreenFadeMask(new Color(0,0,0,0.5f), 0.3f);

        while(mFirstGameTutorialIsProcessing)
        {
            yield return new WaitForEndOfFrame();
        }

        //销毁
        mGameMainController.ScreenFadeMask(Color.clear, 0.3f);
		mGameMainController.ScreenPopupIsShowing = false;
        mGameMainController.MainScreenMask.ColliderEnabled = false;
        mGameMainController.MainScreenMask.transform.localPosition = savedScreenMaskPos;

        Destroy(tutorialObj);
        tutorialObj = null;

		// Select-role leads to PlayerChoose; phone-news opens the message and the invitation, then
		// refreshes the locks.
		switch(mTutorialClickedButtonId)
		{
            case GameButtonId.Map_Tutorial_SelectRole:
                //处理进入
				mGameMainController.ShowOrHideAppShelf(false);
                EnterGameScene(GameSceneId.PlayerChoose);
                break;
            
            case GameButtonId.Map_Tutorial_PhoneNews:
                //处理进入
				mInvitationController.ShowMessage();
				mInvitationController.ShowInvitationCardOrRemainTime();
                UpdateMapBuildingLockStatus();
                break;
		}
    }

    /// <summary>
    /// Used by ProcessBackEvent. It ends the wait without setting mTutorialClickedButtonId, so the
    /// follow-up switch uses whatever id was stored before.
    /// </summary>
    void HideFirstGameTutorial()
    {
        mFirstGameTutorialIsProcessing = false;
    }

    void OnTutorialButtonClicked(GlobalCommon.TallenorUIWidget<GlobalCommon.TallenorUISpriteButtonData> pButton)
    {
        IGameUIButtonIdentifier gameButton = (IGameUIButtonIdentifier)pButton;
        switch(gameButton.ButtonId)
        {
            case GameButtonId.Map_Tutorial_SelectRole:
                mFirstGameTutorialIsProcessing = false;
                mTutorialClickedButtonId = gameButton.ButtonId;
                break;

            case GameButtonId.Map_Tutorial_PhoneNews:
                mFirstGameTutorialIsProcessing = false;
                mTutorialClickedButtonId = gameButton.ButtonId;
                break;
        }
    }
    
    /// <summary>
    /// Mirrors the press state onto the button so it shows as pressed while held.
    /// </summary>
    void OnTutorialButtonPressed(GlobalCommon.TallenorUIWidget<GlobalCommon.TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
		pButton.Pressed = pIsDown;
    }
    
	/// <summary>
	/// Instantiates the common_retaus resource. If that yields a GameObject, the dialog is tracked
	/// and mRetausIsProcessing stays set until its finished event clears it in
	/// OnRetausProcessFinished.
	/// </summary>
	void showRateus()
	{
		GameObject retausObj = Instantiate(Resources.Load("common_retaus")) as GameObject;
		if(retausObj != null)
		{
			mGameRetaus = retausObj.GetComponent<GameRetaus>();
			mGameRetaus.onRetausProcessFinished += OnRetausProcessFinished;
			mRetausIsProcessing = true;
		}
	}
	void OnRetausProcessFinished()
	{
		mRetausIsProcessing = false;
	}
}
