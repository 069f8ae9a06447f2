/*
 * Drives the face-editing ("role") scene: a character stands before a background while a category
 * panel and an icon panel let the player pick face parts that morph the character. Control runs
 * through the base scene lifecycle (Init, InitBackground, InitContent, InitUI, PlayStart,
 * PlayUpdate, PlayEnd) and then through a small state machine. Choosing a step or category sets
 * RoleIconPrepare and hides the icon panel. PlayUpdate then waits for atlases and hidden panels,
 * rebuilds the icon buttons, shows the panels again and returns to DressPlay. Step data is built
 * once per forward step by LoadRoleData and cached in mRoleUICategoryStepDatas, which the button
 * builders read by mCurrRoleUICategoryStepIndex. Drags rotate the character or play look-up and
 * bow clips, and locked icons go through reward-ad or store unlocking.
 */
using UnityEngine;
using TallenorCommon;
using TallenorCommon.GlobalCommon;
using TallenorCommon.DressOrganization;
using TallenorCommon.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class GameRoleSceneManager : GameSceneManagerBase
{
	/// <summary>
	/// Scene phase used to gate touch handling and the per-frame rebuild in PlayUpdate; touches are
	/// only accepted in DressPlay.
	/// </summary>
	private enum PlayStatus
	{
		None,
		
		/// <summary>
		/// Idle state in which the player may touch the scene and UI.
		/// </summary>
		DressPlay,
		/// <summary>
		/// Set while the icon panel is being hidden and rebuilt; PlayUpdate polls until it can
		/// rebuild and then returns to DressPlay.
		/// </summary>
		RoleIconPrepare
	}

	/// <summary>
	/// Resource name passed to LoadResourceMatchDevice in InitUI; the loaded atlas is assigned to
	/// every UI sprite that has none and to every category button.
	/// </summary>
	public string needMatchedUIAtlasResourceName = "bride_uiatlas_dressup";
	public string backgroundResourceName = "bride_spa_background";
    /// <summary>
    /// First category name of the currently shown UI category; SetRoleOritation uses it to look up
    /// the camera focus for that category.
    /// </summary>
    private string mCurCategory = string.Empty;
	public GameObject uiCategoryButtonObjectPrefab;
	public GameObject uiIconItemObjectPrefab;
	public GameObject uiIconItemEyeOrMouthObjectPrefab;

	private UIPanel mRoleIconPanel;
	private UIPanel mRoleCategoryPanel;
	private TallenorUITransitionPlayer mUiRoleCategoryTransition;
	private TallenorUITransitionPlayer mUiRoleIconTransition;
	private float mUiDressIconPanelOriginPosY;
	private float mUiDressCategoryPanelOriginPosY;
	private UIAtlas mNeedMatchedUIAtlas;

	private PlayStatus mPlayStatus = PlayStatus.None;
	private GameData mData;
	private TallenorDressController mDressController;
	
	private UITexture mBackground;
	private Transform mBackgroundTrans;
	/// <summary>
	/// Fraction of the background's scaled height treated as its visible extent when
	/// FitToBackgroundEdges computes the upper and lower edges.
	/// </summary>
	private float mBackgroundEdgeRatio;
	private float mBackgroundUpperEdgeScreenPosY;
	private float mBackgroundLowerEdgeScreenPosY;

	/// <summary>
	/// Set elsewhere to mark a running focus; a drag that starts while it is true sets
	/// mContentFocusForceStop.
	/// </summary>
	private bool mContentIsFocusing;
	private bool mContentFocusForceStop;
	
	/// <summary>
	/// True when the current drag began mostly horizontal, so it rotates the character instead of
	/// playing a look-up or bow clip.
	/// </summary>
	private bool mIsDragRotating;
    /// <summary>
    /// Vertical delta of the drag's first frame; its sign picks look-up (zero or above) or bow
    /// (below) for the whole drag.
    /// </summary>
    private float mDelataMoveY;
    /// <summary>
    /// Ensures the look-up or bow clip starts only once per drag and that the reverse clip is
    /// played only if it did.
    /// </summary>
    private bool mAniPlayed;

    /// <summary>
    /// Index into mData.RoleCategoryStepOrders; -1 before the first step, and going past either end
    /// leaves the scene.
    /// </summary>
    private int mCurrRoleUICategoryStepIndex;
    /// <summary>
    /// Names of items unlocked through reward ads in this scene; passed to GPHelper to keep those
    /// items available.
    /// </summary>
    private List<string> unlockedItems = new List<string>();
	/// <summary>
	/// Per-step cache filled by LoadRoleData; backward steps reuse the stored entries instead of
	/// rebuilding them.
	/// </summary>
	private GameDressUICategoryStepData[] mRoleUICategoryStepDatas;
    private TallenorUIDressCategoryData mCurrUICategoryData;
	/// <summary>
	/// When true the category panel is hidden and rebuilt along with the icon panel; when false
	/// only the icon panel cycles.
	/// </summary>
	private bool mUICategoryPanelShouldReload;
	private bool mUICategoryPanelShouldRefresh;
	
	private TallenorDressAssetManager mDressAssetManager;
    public GameObject unlockEffectPrefab;
	private GameUIDressCategoryFrameSpriteButton mCurrSelectedCategoryButton;
	private GameUIDressIconSpriteButton mCurrIconSpriteButton;
    /// <summary>
    /// Screen strip on the right edge, 376 units wide at a 768-pixel screen height and scaled with
    /// height; at 1536 pixels high the factor is 2, so it is 752 pixels wide. Drags inside it are
    /// left to the UI. It is computed once, when the object is created.
    /// </summary>
    private Rect uiRect = new Rect(Screen.width - 376*(Screen.height/768f), 0, 376 * (Screen.height / 768f), Screen.height);
	/// <summary>
	/// Besides forwarding the controller to the base class, caches the character root, the
	/// character and its idle animation player that the rest of the scene drives.
	/// </summary>
	public override ITallenorSceneManagerController MainController
	{
		set
		{
			base.MainController = value;
			if (mGameMainController != null)
			{
				mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
				mCharacterTrans = mGameMainController.SceneCharacterTrans;
				mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
			}
		}
	}
	
	/// <summary>
	/// Fetches the shared data, dress controller and asset manager singletons and shows the
	/// character objects that CleanContent hides.
	/// </summary>
	protected override void Init()
	{
		base.Init();
		mData = GameData.SharedData;
		mDressController = TallenorDressController.SharedController;
		mDressAssetManager = TallenorDressAssetManager.SharedManager;
		
		mCharacterRootTrans.gameObject.SetActive(true);
		mCharacterTrans.gameObject.SetActive(true);
	}

	/// <summary>
	/// Holds initialization back until the dress controller reports every basic dress preparation
	/// ready.
	/// </summary>
	protected override bool IsSceneReadyForInitialization
	{
		get
		{
			if (!mDressController.AllBasicDressPrepareIsReady)
			{
				return false;
			}
			
			return base.IsSceneReadyForInitialization;
		}
	}

	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();
		
		// Adds UI, content and background to the element types the base class creates and cleans
		// for this scene.
		mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content | SceneElementType.Background;
	}
	
	protected override void InitBackgroundDistance()
	{
		base.InitBackgroundDistance();
		// Brings the background closer than the base default, e.g. a base distance of 6 becomes 4.
		mBackgroundDistance /= 1.5f;
	}
	
	protected override void InitBackground()
	{
		base.InitBackground();
		
		// Builds the background at 1.2 times scale from backgroundResourceName and pushes it 0.3
		// units back along local Z.
		mBackground = GenerateBackgroundUiTexture(new Vector3(1.2f, 1.2f, 1f), 0, null, backgroundResourceName);
        mBackground.transform.localPosition = Vector3.forward * 0.3f;
	}
	
	/// <summary>
	/// Destroys the background created in InitBackground before the base cleanup runs, and clears
	/// the reference so a second call does nothing.
	/// </summary>
	protected override void CleanBackground()
	{
		if (mBackground != null)
		{
			Destroy(mBackground.gameObject);
			mBackground = null;
		}
		
		base.CleanBackground();
	}
	
	protected override void InitContent()
	{
		base.InitContent();
		
		// Refreshes style items and stops the dress controller's idle animation before the scene
		// plays its own breathe clip.
		mDressController.UpdateStyleItems(true, true, true);
		mDressController.StopCharacterIdleAnimation(false);

        // Idle player stays off until PlayStart re-enables it, so the breathe clip is not
        // overridden while the scene loads.
        mCharacterAnimationPlayer.enabled = false;
        mCharacterTrans.GetComponent<Animation>().Play("breathe");		
		if (mCharacterRootTrans != null)
		{
			// Places the character low and at six times scale, facing forward; FocusSceneContent
			// later moves it per category.
			mCharacterRootTrans.transform.localPosition = new Vector3(0.1f, -3.25f, 0);
			mCharacterRootTrans.transform.localScale = new Vector3(6f, 6f, 6f);
			mCharacterTrans.transform.localEulerAngles = Vector3.zero;
		}
	}

	/// <summary>
	/// Undoes InitContent: restarts the dress controller's idle animation, hides the character and
	/// resets its rotation, position and scale for the next scene.
	/// </summary>
	protected override void CleanContent()
	{
		if (mDressController != null)
		{
			mDressController.StopCharacterIdleAnimation(true);
		}
				
		if (mCharacterTrans != null)
		{
			mCharacterTrans.gameObject.SetActive(false);
			mCharacterTrans.localEulerAngles = Vector3.zero;
		}
		if (mCharacterRootTrans != null)
		{
			mCharacterRootTrans.gameObject.SetActive(false);
			mCharacterRootTrans.transform.localPosition = Vector3.zero;
			mCharacterRootTrans.transform.localScale = Vector3.one;
		}

        // Flag read outside this file; set on every exit from this scene before the base cleanup.
        mData.FromHome = true;
		base.CleanContent();
	}

	protected override void InitUI()
	{
		base.InitUI();
		
		mUiRootTrans.gameObject.name = "UI Root - Role";
		
		// Only sprites without an atlas get the device-matched one, so sprites that already
		// reference an atlas keep it.
		mNeedMatchedUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(needMatchedUIAtlasResourceName);
		UISprite[] tSprites = mUiRootTrans.GetComponentsInChildren<UISprite>(true);
		if ((tSprites != null) && (tSprites.Length > 0))
		{
			foreach (UISprite tSprite in tSprites)
			{
				if (tSprite.atlas == null)
				{
					tSprite.atlas = mNeedMatchedUIAtlas;
				}
			}
		}
		
		// Panels are found by tag, so the UI prefab must carry both "UIPanel_RoleCategory" and
		// "UIPanel_RoleIcon" objects or the following calls fail on null.
		GameObject lRoleCategoryPanelObject = GameObject.FindWithTag("UIPanel_RoleCategory");
		mRoleCategoryPanel = lRoleCategoryPanelObject.GetComponent<UIPanel>();
		mUiDressCategoryPanelOriginPosY = mRoleCategoryPanel.transform.localPosition.y;
		
		// The category transition player sits on an ancestor of the tagged object, while the icon
		// transition player sits on the tagged object itself.
		mUiRoleCategoryTransition = TallenorGlobalDefs.FindInParents<TallenorUITransitionPlayer>(lRoleCategoryPanelObject);
		mUiRoleCategoryTransition.onUIAppeared += OnDressCategoryPanelAppeared;
		mUiRoleCategoryTransition.onUIDisappeared += OnDressCategoryPanelDisappeared;
		
		GameObject lRoleIconPanelObject = GameObject.FindWithTag("UIPanel_RoleIcon");
		mRoleIconPanel = lRoleIconPanelObject.GetComponentInChildren<UIPanel>();
		mUiDressIconPanelOriginPosY = mRoleIconPanel.transform.localPosition.y;
		
		mUiRoleIconTransition = lRoleIconPanelObject.GetComponent<TallenorUITransitionPlayer>();
		mUiRoleIconTransition.onUIAppeared += OnDressIconPanelAppeared;
		mUiRoleIconTransition.onUIDisappeared += OnDressIconPanelDisappeared;
		// Custom coroutines replace the default appear and disappear animations of the icon panel
		// with a spring scroll of its contents.
		mUiRoleIconTransition.appearCoroutneFunc = DressIconPanelAppear;
		mUiRoleIconTransition.disappearCoroutneFunc = DressIconPanelDisappear;
		
        // Button click sounds follow the music setting as it is when the buttons are built; later
        // changes do not reach them.
        bool tPlaySound = mMainController.MusicIsOn;
        
        GameUISpriteIDButton[] tSpriteButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton tSpriteButton in tSpriteButtons)
        {
            tSpriteButton.onWidgetClicked += OnSpriteButtonClicked;
            tSpriteButton.onWidgetPressed += OnSpriteButtonPressed;

            UIPlaySound tSound = tSpriteButton.GetComponent<UIPlaySound>();
            if (tSound!=null)
            {
                tSound.enabled = tPlaySound;
            }
        }

        GameUISwitchSpriteIDButton[] tSwitchButton = mUiRootTrans.GetComponentsInChildren<GameUISwitchSpriteIDButton>();
        foreach (GameUISwitchSpriteIDButton tButton in tSwitchButton)
        {
            tButton.onWidgetClicked += OnSwitchSpriteButtonClicked;
            tButton.onWidgetPressed += OnSwitchSpriteButtonPressed;

            UIPlaySound tSound = tButton.GetComponent<UIPlaySound>();
            if (tSound!=null)
            {
                tSound.enabled = tPlaySound;
            }
        }

        // Subscribed here and removed in CleanUI so purchase results refresh lock flags only while
        // this UI exists.
        mStoreController.onStoreEvent += OnMiniStoreFinished;
	}
	
	protected override void CleanUI()
	{
        mStoreController.onStoreEvent -= OnMiniStoreFinished;
        // Clears the prefab reference before the dress asset manager frees unused model data and
        // the UI root textures are cleaned.
        unlockEffectPrefab = null;
		mDressAssetManager.CleanAllUnusedModelDatas();
		CleanUIRootTextures();
		
		base.CleanUI();
	}
	
	protected override void PlayStart()
	{
		base.PlayStart();
        // Starts the spa background music, which PlayBgMusic is told to loop.
        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Spa), true);
		mPlayStatus = PlayStatus.DressPlay;

		// Starting at -1 lets SwitchRoleUICategoryStep(true) advance to step 0 and load its data;
		// if no step has items, the scene moves straight on to Makeup.
		mCurrRoleUICategoryStepIndex = -1;
		SwitchRoleUICategoryStep(true);
        mCharacterAnimationPlayer.enabled = true;
        // Restarts the idle animation player stopped in InitContent with the character's role
        // animation data.
        mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterRoleAnimPlayerData, true, true);
	}
	
	/// <summary>
	/// Polls each frame while in RoleIconPrepare and rebuilds only once the icon atlases for the
	/// chosen category are ready, the category panel is hidden when it must be reloaded, and the
	/// icon panel is hidden.
	/// </summary>
	protected override void PlayUpdate()
	{
		base.PlayUpdate();

		switch (mPlayStatus)
		{
		case PlayStatus.RoleIconPrepare:
			if (!mDressController.UiCategoryIconUiAtlasesIsReady(mCurrUICategoryData))
			{
				break;
			}

			if (mUICategoryPanelShouldReload && !mUiRoleCategoryTransition.IsHided)
			{
				break;
			}

			if (!mUiRoleIconTransition.IsHided)
			{
				break;
			}

			// Icons are rebuilt while the panel is hidden so the swap is not visible.
			SwitchUiDressIconButtons(mRoleIconPanel, mCurrUICategoryData);
			// On reload only the category panel is shown; its appeared handler shows the icon
			// panel and rebuilds the category buttons.
			if (mUICategoryPanelShouldReload)
			{
				mUiRoleCategoryTransition.Appear();
					mUICategoryPanelShouldReload = false;
					mUICategoryPanelShouldRefresh = false;
			}
			else
			{
				if (mUICategoryPanelShouldRefresh)
				{
					mUICategoryPanelShouldRefresh = false;
				}
					mUiRoleIconTransition.Appear();
			}

			// Reopens touch input right away, before the panel transitions finish.
			ResumeDressPlayStatus();
			break;
		default:
			break;
		}
	}
	
	protected override void PlayEnd()
	{
		// Resetting the index lets a later PlayStart begin again from the first step.
		mPlayStatus = PlayStatus.None;
		mCurrRoleUICategoryStepIndex = -1;
		
		base.PlayEnd();
	}
	
	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();
		
		// Adds tap, drag and pinch to the gestures the base class delivers to this scene.
		mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch;
	}

	/// <summary>
	/// Scene touches are refused in every state except DressPlay, e.g. while panels are being
	/// rebuilt.
	/// </summary>
	protected override bool AllowSceneTouch
	{
		get 
		{ 
            Debug.Log("mPlayStatus is:"+mPlayStatus);

			if (mPlayStatus != PlayStatus.DressPlay)
			{
				return false;
			}
			
			return base.AllowSceneTouch; 
		}
	}
	
	protected override bool AllowUITouch
	{
		get 
		{ 
			if (mPlayStatus != PlayStatus.DressPlay)
			{
				return false;
			}
			
			return base.AllowUITouch; 
		}
	}

	/// <summary>
	/// Returns true on both paths, so every tap reaching this scene counts as handled.
	/// </summary>
	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		if (base.ProcessSceneTapAfterBase(pTapGesture))
		{
			return true;
		}

		return true;
	}
	
	/// <summary>
	/// Horizontal drags rotate the character; vertical drags play a look-up or bow clip once and
	/// the matching reverse clip when the drag ends.
	/// </summary>
	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{		
		if (base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}
        // Drags over the right-hand UI strip are not consumed and produce no rotation or clip.
        if (uiRect.Contains(pDragGesture.Position)) return false;  
		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			if (mContentIsFocusing)
			{
				mContentFocusForceStop = true;
			}

			// Direction is decided once from the first frame, e.g. a delta of (10, 3) rotates and
			// (2, -8) bows, and stays fixed for the whole drag.
			mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
	        mDelataMoveY = pDragGesture.DeltaMove.y;
	        mAniPlayed = false;
			break;
			
		case ContinuousGesturePhase.Updated:
	        if (mIsDragRotating)
	        {
	            // Turns half a degree per unit of horizontal movement, opposite in sign; a delta x
	            // of 40 turns the character by -20 degrees around Y.
	            mCharacterTrans.Rotate(0, -pDragGesture.DeltaMove.x / 2, 0);
	        }
	        else
	        {
                if (!mAniPlayed)
                {
	                    if (mDelataMoveY >= 0)
	                    {
	                         StopAniPlayOperationAni(mData.mCharacterLookUp.AnimName);
	                    }
	                    else
	                    {
	                          StopAniPlayOperationAni(mData.mCharacterBow.AnimName);
	                    }
	                mAniPlayed = true;
	            }
	        }
			break;
			
		case ContinuousGesturePhase.Finished:
			// Tells the main controller a drag was used in this scene before the reverse clip is
			// chosen.
			mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
	        // Reverse clips play only for vertical drags whose forward clip was started, so a
	        // short vertical drag with no Updated frame plays nothing.
	        if (!mIsDragRotating && mAniPlayed)
	        {
	                if (mDelataMoveY >= 0)
	                {
	                   StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp.AnimName));
	                 }
	                else
	                {
	                   StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow.AnimName));
	                  }
	         }
			break;
		}
		
		return true;
	}

    /// <summary>
    /// Plays a clip and waits its full length before handing control back to the idle animation
    /// player, which StopAniPlayOperationAni switched off.
    /// </summary>
    private IEnumerator PalyOperationAnimation(string pAnimationName)
    {
        mCharacterTrans.GetComponent<Animation>().Play(pAnimationName);
        AnimationClip tAnimationClip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimationName);
        yield return new WaitForSeconds(tAnimationClip.length);
		mCharacterAnimationPlayer.enabled = true;
		mCharacterAnimationPlayer.SwitchAnimation(true);
    }

    /// <summary>
    /// The idle player is stopped and disabled first so it does not replace the clip played right
    /// after.
    /// </summary>
    private void StopAniPlayOperationAni(string pAnimationName)
    {
        mCharacterAnimationPlayer.StopAnimation();
        mCharacterAnimationPlayer.enabled = false;
        mCharacterTrans.GetComponent<Animation>().Play(pAnimationName);
    }
    
	public override bool ProcessBackEvent()
	{
		if (base.ProcessBackEvent())
		{
			return true;
		}

        // When both first-time flags are set, marks the cover flow and stores the groom-scene flag
        // as 0 in PlayerPrefs so it persists across launches.
        if (mData.isFristLockGroomScene && mData.isFristOpenInvitation)
        {
            mData.FirstFromCover = true;
            mData.isFristLockGroomScene = false;
            PlayerPrefs.SetInt("isFristLockGroomScene", 0);
        }
        
		// Back always leads to the Map scene and is always reported as handled.
		mGameMainController.WillSwitchNextScene(GameSceneId.Map);
		PlayEnd();
		
		return true;
	}
	
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool tIsProcessed = true;
		GameButtonId tButtonID = pButton.ButtonId;
		switch (tButtonID)
		{
        // Next skips the remaining steps and goes to the Spa scene; every other button id goes to
        // the base class.
        case GameButtonId.Common_Next:
            GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Spa);
            PlayEnd();
            break;
        default:
            tIsProcessed = false;
            break;
        }
            
        if (!tIsProcessed)
        {
            tIsProcessed = base.ProcessButtonClick(pButton);
        }
        
        return tIsProcessed;
	}
	
	/// <summary>
	/// When both transforms are set, projects the background's top edge to the screen. If it sits
	/// below the upper limit, the content root is moved vertically until it reaches that limit;
	/// otherwise the bottom edge is checked against the lower limit in the same way. Only Y
	/// changes, since X and Z of each delta are zeroed.
	/// </summary>
	private void FitToBackgroundEdges()
	{
		// Apply up edge.
		if ((mBackgroundTrans == null) || (mContentRootTrans == null))
		{
			return;
		}
		
		// Visible background height is local Y scale times texture height times the edge ratio;
		// half of it above or below the centre gives each edge.
		float tBackgroundHeight = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio;
		Vector3 tPosition = mBackgroundTrans.localPosition;
		tPosition.y += tBackgroundHeight / 2;
		tPosition = mBackgroundRootTrans.TransformPoint(tPosition);
		Vector3 tScreenPosition = mMainCamera.WorldToScreenPoint(tPosition);
		if (tScreenPosition.y < mBackgroundUpperEdgeScreenPosY)
		{
			Vector3 tDeltaPosition = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundUpperEdgeScreenPosY), tPosition.z) - tPosition;
			tDeltaPosition.x = 0f;
			tDeltaPosition.z = 0f;
			mContentRootTrans.position += tDeltaPosition;
		}
		else
		{
			tPosition = mBackgroundTrans.localPosition;
			tPosition.y -= tBackgroundHeight / 2;
			tPosition = mBackgroundRootTrans.TransformPoint(tPosition);
			tScreenPosition = mMainCamera.WorldToScreenPoint(tPosition);
			if (tScreenPosition.y > mBackgroundLowerEdgeScreenPosY)
			{
				Vector3 tDeltaPosition = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundLowerEdgeScreenPosY), tPosition.z) - tPosition;
				tDeltaPosition.x = 0f;
				tDeltaPosition.z = 0f;
				mContentRootTrans.position += tDeltaPosition;
			}
		}
	}

	private void ResumeDressPlayStatus()
	{
		mPlayStatus = PlayStatus.DressPlay;
	}

	/// <summary>
	/// Moves one step forward or back. Forward loads the step's data, which may skip empty steps;
	/// past the last step it goes to Makeup. Back past the first step goes to Map. Otherwise the
	/// step's first UI category is selected and both panels are rebuilt.
	/// </summary>
	private void SwitchRoleUICategoryStep(bool pToNext)
	{
		if (pToNext)
		{
			mCurrRoleUICategoryStepIndex++;
			if (mCurrRoleUICategoryStepIndex < mData.RoleCategoryStepOrders.Length)
			{
				LoadRoleData();
			}
			
			// Checked after LoadRoleData because empty steps it skips can push the index past the
			// end, e.g. with 3 steps and step 2 empty, moving from 1 lands on 3 and leaves for
			// Makeup.
			if (mCurrRoleUICategoryStepIndex >= mData.RoleCategoryStepOrders.Length)
			{
				mGameMainController.WillSwitchNextScene(GameSceneId.Makeup);
				PlayEnd();
				return;
			}
		}
		else
		{
			mCurrRoleUICategoryStepIndex--;
			if (mCurrRoleUICategoryStepIndex < 0)
			{
				mGameMainController.WillSwitchNextScene(GameSceneId.Map);
				PlayEnd();
				return;
			}
		}
		
		// Assumes each loaded step has at least one available UI category; an empty list fails on
		// element 0.
		List<TallenorUIDressCategoryData> tCategoryDatas = mRoleUICategoryStepDatas[mCurrRoleUICategoryStepIndex].AvailableUICategoryDatas;

		mCurrUICategoryData = tCategoryDatas[0];
        mCurCategory = mCurrUICategoryData.Categories[0];
		// Cleared so the category rebuild selects the new category's button without deselecting a
		// button that is about to be destroyed.
		mCurrSelectedCategoryButton = null;
		mPlayStatus = PlayStatus.RoleIconPrepare;
		
		UpdateDressPanel(true);
	}
	
	/// <summary>
	/// Begins the hide-and-rebuild cycle: the icon panel disappears, its disappeared handler hides
	/// the category panel when reloading, and PlayUpdate rebuilds once both are hidden.
	/// </summary>
	private void UpdateDressPanel(bool pReloadCategory)
	{
		mUICategoryPanelShouldReload = pReloadCategory;
		mUiRoleIconTransition.Disappear();
	}
    
	/// <summary>
	/// Builds the data for the current step from the role sub-categories, keeping only icons with
	/// both icon names set, compatible with the items dressed in the previous step, and not in
	/// hidden model packs. A step left with no icons is skipped by advancing the index and
	/// recursing until a step has icons or the index reaches the step count.
	/// </summary>
	private void LoadRoleData()
	{
		if (mCurrRoleUICategoryStepIndex >= mData.RoleCategoryStepOrders.Length)
		{
			return;
		}
		
		if (mRoleUICategoryStepDatas == null)
		{
			// Array is sized once to the step count and filled lazily as steps are reached.
			mRoleUICategoryStepDatas = new GameDressUICategoryStepData[mData.RoleCategoryStepOrders.Length];
        }

		GameDressUICategoryStepData tDressStepData = new GameDressUICategoryStepData();
		if (mCurrRoleUICategoryStepIndex > 0)
		{
			// Carries the previous step's dressed slots forward so compatibility checks consider
			// earlier choices.
			tDressStepData.AddDressedSlotInfo(mRoleUICategoryStepDatas[mCurrRoleUICategoryStepIndex - 1].DressedSlotInfo);
		}
		
		Dictionary<GameDressSubCategory, string> tCategoryInfos = mData.DressUISubCategoryInfos(GameDressMainCategory.Role);
		foreach (string tUiCategoryName in tCategoryInfos.Values)
		{
			TallenorUIDressCategoryData tUiCategoryData = TallenorDressAssetManager.SharedManager.DressUICategoryData(tUiCategoryName);
			if ((tUiCategoryData == null) || !tUiCategoryData.ShouldShowInPanel)
			{
				continue;
			}
			
			List<TallenorDressCategoryItemPackData> tCatrgoryItemPackDatas = tUiCategoryData.CategoryItemPackDatas;
			if ((tCatrgoryItemPackDatas == null) || (tCatrgoryItemPackDatas.Count <= 0))
			{
				continue;
			}
			
			// One list per UI category collects items across all its compatible packs and is
			// handed to the step data after each pack.
			List<TallenorDressIconCategoryItemData> tAvailableIconItemDatas = new List<TallenorDressIconCategoryItemData>();
			foreach (TallenorDressCategoryItemPackData tCategoryItemPackData in tCatrgoryItemPackDatas)
			{
				if (!tDressStepData.IsCompatibleWithCategoryData(tCategoryItemPackData))
				{
					continue;
				}

				Dictionary<string, TallenorDressIconCategoryItemData> tIconItemDatas = tCategoryItemPackData.ItemDatas;
				foreach (TallenorDressIconCategoryItemData tIconItemData in tIconItemDatas.Values)
				{
					if (string.IsNullOrEmpty(tIconItemData.itemInfo.icon) || string.IsNullOrEmpty(tIconItemData.itemInfo.iconInUiAtlas))
					{
						continue;
					}

					if (!tDressStepData.IsCompatibleWithIconItemData(tIconItemData))
					{
						continue;
					}

					if ((tIconItemData is TallenorDressStyleCategoryItemData) && TallenorDressAssetManager.SharedManager.DressModelPackIsHidden(((TallenorDressStyleCategoryItemData)tIconItemData).StyleItemInfo.modelPack))
					{
						continue;
					}
					
					tAvailableIconItemDatas.Add(tIconItemData);
				}
				tDressStepData.AddAvailableIconItemDatas(tUiCategoryData, tAvailableIconItemDatas);
			}
		}
		
		mRoleUICategoryStepDatas[mCurrRoleUICategoryStepIndex] = tDressStepData;

		if (!tDressStepData.HasAvailableIconItemData)
		{
			mCurrRoleUICategoryStepIndex ++;
			LoadRoleData();
		}
	}
	
	/// <summary>
	/// Destroys every existing category button and, for a valid step, builds one per available UI
	/// category, reselects the current category, resets the panel to its original position and clip
	/// offset, and turns scrolling off.
	/// </summary>
	private void SwitchDressUiCategoryButtons(UIPanel pUIPanel)
	{
		UIGrid tGrid = pUIPanel.GetComponentInChildren<UIGrid>();
		GameUIDressCategoryFrameSpriteButton[] tButtons = tGrid.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
		foreach (GameUIDressCategoryFrameSpriteButton tButton in tButtons)
		{
			tButton.gameObject.SetActive(false);
			Destroy(tButton.gameObject);
		}
		
		if ((mCurrRoleUICategoryStepIndex >= 0) && (mCurrRoleUICategoryStepIndex < mData.RoleCategoryStepOrders.Length))
		{
			bool tPlaySound = mMainController.MusicIsOn;
            
			List<TallenorUIDressCategoryData> tBaseCategoryDatas = mRoleUICategoryStepDatas[mCurrRoleUICategoryStepIndex].AvailableUICategoryDatas;
			foreach (TallenorUIDressCategoryData tBaseCategoryData in tBaseCategoryDatas)
			{
				GameObject tObj = TallenorGlobalDefs.AddChild(tGrid.gameObject, uiCategoryButtonObjectPrefab);
				if (tObj == null)
				{
                    continue;
				}
                
                GameUIDressCategoryFrameSpriteButton tButton = tObj.GetComponent<GameUIDressCategoryFrameSpriteButton>();
                tButton.onWidgetClicked += OnDressCategoryButtonClicked;
                tButton.onWidgetPressed += OnDressCategoryButtonPressed;
                tButton.ItemUiAtlas = mNeedMatchedUIAtlas;
                tButton.ItemData = tBaseCategoryData;
                UIPlaySound tSound = tButton.GetComponent<UIPlaySound>();
                if (tSound!=null)
                {
                    tSound.enabled = tPlaySound;
                }
                // The button for the current category is selected here, which also reassigns
                // mCurrUICategoryData from that button.
                if (mCurrUICategoryData == tBaseCategoryData)
                {
                    SwitchUICategoryButton(tButton);
                }
			}

			Vector3 tPanelPos = pUIPanel.transform.localPosition;
			tPanelPos.y = mUiDressCategoryPanelOriginPosY;
			pUIPanel.transform.localPosition = tPanelPos;
			pUIPanel.clipOffset = Vector2.zero;
			
			tGrid.repositionNow = true;

			pUIPanel.GetComponent<UIScrollView>().enabled = false;
		}
	}
	
	/// <summary>
	/// Replaces all icon buttons with ones for the given category in the current step. Asset bundle
	/// references of the old icons are gathered first and told to free unused data after the
	/// rebuild, followed by atlas and asset cleanup.
	/// </summary>
	private void SwitchUiDressIconButtons(UIPanel pUIPanel, TallenorUIDressCategoryData pUICategoryData)
	{
		UIGrid tGrid = pUIPanel.GetComponentInChildren<UIGrid>();
		
		List<TallenorAssetBundleRefData> tUsedIconPackBundleDatas = new List<TallenorAssetBundleRefData>();
		GameUIDressIconSpriteButton[] tIconItems = tGrid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
		foreach (GameUIDressIconSpriteButton tIconItem in tIconItems)
		{
			if ((tIconItem.ItemData != null) && (tIconItem.ItemData.linkedIconPackBundleData != null))
			{
				tUsedIconPackBundleDatas.Add((TallenorAssetBundleRefData)tIconItem.ItemData.linkedIconPackBundleData);
				tIconItem.ItemData = null;
			}
			
			tIconItem.gameObject.SetActive(false);
			Destroy(tIconItem.gameObject);
		}
		// Destroy takes effect only at the end of the frame, so children are detached now to keep
		// the grid from laying out the old buttons.
		tGrid.transform.DetachChildren();
		
		int tIconItemsCount = 0;
		if (pUICategoryData != null)
		{
			bool tPlaySound = mMainController.MusicIsOn;

			List<TallenorDressIconCategoryItemData> tAvailableIconItemDatas = mRoleUICategoryStepDatas[mCurrRoleUICategoryStepIndex].GetAvailableIconItemDatas(pUICategoryData);
			for (int i = 0; i < tAvailableIconItemDatas.Count; i++)
			{
				TallenorDressIconCategoryItemData tIconItemData = tAvailableIconItemDatas[i];
				GameObject tObj;
				// Categories whose first name contains "mouth" or "eye" use their own icon prefab;
				// all others use the general one.
				if (pUICategoryData.Categories[0].Contains("mouth") || pUICategoryData.Categories[0].Contains("eye"))
				{
					tObj  = TallenorGlobalDefs.AddChild(tGrid.gameObject, uiIconItemEyeOrMouthObjectPrefab);
				}
				else
				{
					tObj = TallenorGlobalDefs.AddChild(tGrid.gameObject, uiIconItemObjectPrefab);
				}
				if (tObj == null)
				{
					continue;
				}
				
				GameUIDressIconSpriteButton tIconButton = tObj.GetComponent<GameUIDressIconSpriteButton>();
				tIconButton.onWidgetClicked += OnDressIconItemClicked;
				tIconButton.onWidgetPressed += OnDressIconItemPressed;
				tIconButton.ItemData = tIconItemData;
                tObj.name = "_" + tIconItemData.itemInfo.name;
				RoleItemData tRoleItemData = tObj.AddComponent<RoleItemData>();
				tRoleItemData.RoleType = GetRoleType(pUICategoryData.Categories[0]);
				// Only the first six items get their own morph index; from the seventh on, each
				// item uses index 0, so item i = 7 morphs like item 0.
				if (i < 6)
				{
					tRoleItemData.index = i;
				}
				else
				{
					tRoleItemData.index = 0;
				}
				if (tIconItemData is TallenorDressStyleCategoryItemData)
				{
					TallenorDressStyleCategoryItemData tStyleIconItemData = (TallenorDressStyleCategoryItemData)tIconItemData;
					TallenorDressStyleItemInfo tStyleItemInfo = ((TallenorDressStyleCategoryItemData)tIconItemData).StyleItemInfo;
                    // Group B players unlock everything after any store purchase; otherwise
                    // GPHelper decides availability from the item position and the reward-unlocked
                    // names. Other groups stay locked while the model pack is locked and the item
                    // has no reward unlock.
                    if (GameData.SharedData.Group == UserGroup.B)
                    {
                        if (GameData.SharedData.HasAnyStorePurchase())
                        {
                            tIconButton.Locked = false;
                        }else{
                            GPHelper.SetItemAvailability(tIconButton, i, unlockedItems, false);
                        }
                    }else{
					    tIconButton.Locked = mDressAssetManager.DressModelPackIsLocked(tStyleItemInfo.modelPack) && (!mDressController.DressItemIsRewardUnlocked(tStyleIconItemData.StyleItemInfo.modelItem));
					    tIconButton.IsNew = (!tIconButton.Locked) && mDressAssetManager.DressStylePackIsItemNewUnlocked((TallenorDressStylePackInfo)tStyleIconItemData.linkedIconPackBundleData.IconPackInfo, tStyleItemInfo.id);
                    }
                }
				UIPlaySound tSound = tIconButton.GetComponent<UIPlaySound>();
				if (tSound!=null)
				{
					tSound.enabled = tPlaySound;
				}
				UISprite tBackground = tObj.GetComponent<UISprite>();
				tBackground.autoResizeBoxCollider = true;
				tIconItemsCount++;
			}

            tGrid.sorting = UIGrid.Sorting.None;
            
			tGrid.repositionNow = true;
			
			Vector3 tPanelPos = pUIPanel.transform.localPosition;
			tPanelPos.y = mUiDressIconPanelOriginPosY;
			pUIPanel.transform.localPosition = tPanelPos;
			pUIPanel.clipOffset = Vector2.zero;
			
			// For a new category the contents start shifted up by the full content height while
			// the clip offset moves down by the same amount. DressIconPanelAppear targets position
			// plus clip offset, so from origin Y and shift h the spring lands at origin + h - h =
			// origin and scrolls the new icons into view.
			if (pUICategoryData.IsNew)
			{
				// Rounds the icon count up to whole grid rows, e.g. 7 items with maxPerLine 3
				// gives (7+3-1)/3 = 3 rows, so 3 rows with cellHeight 100 gives 3*100 = 300.
				int tIconItemRowCount = (tAvailableIconItemDatas.Count + tGrid.maxPerLine - 1) / tGrid.maxPerLine;
				float tPanelResidueHeight = tIconItemRowCount * tGrid.cellHeight;
				pUIPanel.transform.localPosition += new Vector3(0, tPanelResidueHeight, 0);
				pUIPanel.clipOffset -= new Vector2(0, tPanelResidueHeight);
			}
		}
		
		foreach (TallenorAssetBundleRefData tUsedIconPackBundleData in tUsedIconPackBundleDatas)
		{
			tUsedIconPackBundleData.CleanAllUnusedDatas();
		}
		TallenorDressAssetManager.SharedManager.CleanAllUnusedUiAtlasDatas();
		mGameMainController.RequestCleanAssets();
	}

	/// <summary>
	/// Maps a category name to the morph target; any name not listed, including "rolemouth" itself,
	/// yields Zui.
	/// </summary>
	private RoleTypes GetRoleType(string pCategoryName)
	{
		switch (pCategoryName)
		{
		case "rolenose":
			return RoleTypes.BiZi;
		case "roleface":
			return RoleTypes.Lian;
		case "rolechain":
			return RoleTypes.XiaBa;
		case "roleeye":
			return RoleTypes.Yan;
		case "rolemouth":
			return RoleTypes.Zui;
		default:
			return RoleTypes.Zui;
		}
	}

	/// <summary>
	/// Runs once the reloaded category panel is visible: shows the icon panel if still hidden, then
	/// rebuilds the category buttons.
	/// </summary>
	private void OnDressCategoryPanelAppeared(TallenorUITransitionPlayer pPanel)
	{
		if (mUiRoleIconTransition.IsHided)
		{
			mUiRoleIconTransition.Appear();
		}
		
		SwitchDressUiCategoryButtons(mRoleCategoryPanel);
	}
	
	private void OnDressCategoryPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
	}
	
	private void OnDressIconPanelAppeared(TallenorUITransitionPlayer pPanel)
	{
	}
	
	/// <summary>
	/// During a reload the category panel is hidden only after the icon panel has finished hiding,
	/// so the two disappear in order.
	/// </summary>
	private void OnDressIconPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
		if (mUICategoryPanelShouldReload)
		{
			mUiRoleCategoryTransition.Disappear();
		}
	}

	/// <summary>
	/// Springs the icon panel to its position plus clip offset at strength 13, waits frame by frame
	/// for the spring's finish callback, then calls the end action so the transition player can
	/// complete.
	/// </summary>
	private IEnumerator DressIconPanelAppear(float pNormalizedTime, System.Action pEndAction)
	{
		UIScrollView scrollView = mUiRoleIconTransition.GetComponent<UIScrollView>();
		scrollView.enabled = false;
		UIPanel panel = mUiRoleIconTransition.GetComponent<UIPanel>();
		
		Vector3 pos = panel.transform.localPosition;
		pos.y = pos.y + panel.clipOffset.y;
		SpringPanel springPanel = SpringPanel.Begin(mUiRoleIconTransition.gameObject, pos, 13);

		bool finished = false;
		springPanel.onFinished = () => {finished = true;};
		while (!finished)
		{
			yield return new WaitForEndOfFrame();
		}
	                    
		if (pEndAction != null)
		{
			pEndAction();
		}

		scrollView.enabled = false;
	}
	
	/// <summary>
	/// Springs the panel down by its clip-region height relative to the clip offset, so the
	/// contents scroll out of view before the end action runs.
	/// </summary>
	private IEnumerator DressIconPanelDisappear(float pNormalizedTime, System.Action pEndAction)
	{
		UIScrollView scrollView = mUiRoleIconTransition.GetComponent<UIScrollView>();
		scrollView.enabled = false;
		UIPanel panel = mUiRoleIconTransition.GetComponent<UIPanel>();
		
		Vector3 pos = panel.transform.localPosition;
		pos.y = pos.y + (panel.clipOffset.y - panel.baseClipRegion.w);
		SpringPanel springPanel = SpringPanel.Begin(mUiRoleIconTransition.gameObject, pos, 13);
		
		bool finished = false;
		springPanel.onFinished = () => {finished = true;};
		while (!finished)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if (pEndAction != null)
		{
			pEndAction();
		}

		scrollView.enabled = false;
	}
	
	private void RefreshCategoryItems()
	{
		UIGrid tGrid = mRoleCategoryPanel.GetComponentInChildren<UIGrid>();
        GameUIDressCategoryFrameSpriteButton[] tButtons = tGrid.gameObject.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
		foreach (GameUIDressCategoryFrameSpriteButton tButton in tButtons)
		{
			if (tButton.ItemData == mCurrUICategoryData)
			{
				SwitchUICategoryButton(tButton);
                break;
			}
		}
	}
	
	/// <summary>
	/// Moves the selected state to the given button and sets the current category from it. With a
	/// previous selection and a null button, the current category ends up null.
	/// </summary>
	private bool SwitchUICategoryButton(GameUIDressCategoryFrameSpriteButton pCategoryButton)
	{
		if (mCurrSelectedCategoryButton != null)
		{
			mCurrSelectedCategoryButton.Selected = false;
			mCurrUICategoryData = null;
		}
		
		mCurrSelectedCategoryButton = pCategoryButton;
		if (mCurrSelectedCategoryButton != null)
		{
			mCurrSelectedCategoryButton.Selected = true;
			mCurrUICategoryData = mCurrSelectedCategoryButton.ItemData;
		}
		
		return true;
	}
	
	/// <summary>
	/// Ignored unless touches are allowed, the category panel is fully shown and the button is not
	/// already selected. Otherwise only the icon panel is rebuilt and the character refocuses on
	/// the new category.
	/// </summary>
	private void OnDressCategoryButtonClicked(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem)
	{
		if (!AllowUITouch)
		{
			return;
		}
		if (!mUiRoleCategoryTransition.IsShowed)
		{
			return;
		}

		if (pItem == mCurrSelectedCategoryButton)
		{
			return;
		} 

		SwitchUICategoryButton((GameUIDressCategoryFrameSpriteButton)pItem);
		UpdateDressPanel(false);
		mPlayStatus = PlayStatus.RoleIconPrepare;
        GameUIDressCategoryFrameSpriteButton tDressCategoryFrameSpriteButton = (GameUIDressCategoryFrameSpriteButton)pItem;
        mCurCategory = tDressCategoryFrameSpriteButton.ItemData.Categories[0];
        SetRoleOritation(mCurCategory);
	}
	
	private void OnDressCategoryButtonPressed(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem, bool pIsDown)
	{
		
	}
	
	/// <summary>
	/// Locked items start an unlock flow and do nothing else. Unlocked items restart idle
	/// animation, move the selection, apply the morph for the item's type and index, and refocus
	/// the character.
	/// </summary>
	private void OnDressIconItemClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
        if (!CheckItemHasRemainingCount(pItem.gameObject)) return;
        mCharacterAnimationPlayer.enabled = true;
        mCharacterAnimationPlayer.SwitchAnimation(true);
        
        if (mCurrIconSpriteButton != null)
		{
			mCurrIconSpriteButton.Selected = false;
		}
		mCurrIconSpriteButton = pItem.GetComponent<GameUIDressIconSpriteButton>();
        
        mCurrIconSpriteButton.Selected = true;
        GameFaceController.SharedController.SetTypeMegaMorph(pItem.GetComponent<RoleItemData>().RoleType, pItem.gameObject.GetComponent<RoleItemData>().index);
        SetRoleOritation(mCurCategory);
	}
	
	private void OnDressIconItemPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		
	}
    
    /// <summary>
    /// Looks up the focus position, uniform scale and angle stored for the category, then starts
    /// FocusSceneContent with a negative duration so the time is computed from the distance to
    /// travel.
    /// </summary>
    private void SetRoleOritation(string pCategory)
    {
        if (string.IsNullOrEmpty(pCategory)) return;
        TallenorDressGlobalCatetoryInfo tDressCategoryInfo = TallenorDressAssetManager.SharedManager.GetDressCategoryInfo(pCategory);
        StartCoroutine(FocusSceneContent(tDressCategoryInfo.focusPos, Vector3.one * tDressCategoryInfo.focusScale, tDressCategoryInfo.focusAngle, -1)); 
    }

    /// <summary>
    /// Waits for the character to exist, then moves the root to the target position and scale and
    /// turns the character to the target angle. The root's X is kept throughout, and the background
    /// edges are checked each frame.
    /// </summary>
    private IEnumerator FocusSceneContent(Vector3 pPosition, Vector3 pScale, float pCharacterAngle, float pDuration)
    {
        while (mCharacterTrans == null)
        {
            yield return new WaitForEndOfFrame();
        }
        
        pPosition.x = mCharacterRootTrans.localPosition.x;
        Vector3 tCharacterEulerAngles = mCharacterTrans.localEulerAngles;
        tCharacterEulerAngles.y = TallenorGlobalDefs.WrapAngle(tCharacterEulerAngles.y);
        pCharacterAngle = TallenorGlobalDefs.WrapAngle(pCharacterAngle);
        
        // The difference between target and current angle is wrapped, and the target is rebuilt
        // from the current angle, so the character turns by that wrapped amount.
        float tAngle = TallenorGlobalDefs.WrapAngle(pCharacterAngle - tCharacterEulerAngles.y);
        pCharacterAngle = tCharacterEulerAngles.y + tAngle;
        
        // Duration is position distance / 4 + scale distance + turn / 90, clamped to 1 to 2
        // seconds; moving 2 units and turning 45 degrees with no scale change gives 0.5 + 0 + 0.5
        // = 1 second.
        if (pDuration < 0)
        {
            pDuration = Vector3.Distance(pPosition, mCharacterRootTrans.localPosition) / 4;
            pDuration += Vector3.Distance(pScale, mCharacterRootTrans.localScale);
            pDuration += Mathf.Abs(tAngle) / 90;
            pDuration = Mathf.Clamp(pDuration, 1, 2);
        }
        
        float tTime = 0;
        while (tTime < pDuration)
        {
            yield return new WaitForEndOfFrame();
            tTime += Time.deltaTime;
            pPosition.x = mCharacterRootTrans.localPosition.x;
            // Each frame lerps from the already moved value with a growing fraction, so motion
            // eases out and the final step snaps exactly to the target.
            mCharacterRootTrans.localPosition = Vector3.Lerp(mCharacterRootTrans.localPosition, pPosition, tTime / pDuration);
            mCharacterRootTrans.localScale = Vector3.Lerp(mCharacterRootTrans.localScale, pScale, tTime / pDuration);
            tCharacterEulerAngles.y = Mathf.Lerp(tCharacterEulerAngles.y, pCharacterAngle, tTime / pDuration);
            tCharacterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
            tCharacterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
            mCharacterTrans.localEulerAngles = tCharacterEulerAngles;
            FitToBackgroundEdges();
        }
        
        pPosition.x = mCharacterRootTrans.localPosition.x;
        mCharacterRootTrans.localPosition = pPosition;
        mCharacterRootTrans.localScale = pScale;
        tCharacterEulerAngles.y = pCharacterAngle;
        tCharacterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
        tCharacterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
        mCharacterTrans.localEulerAngles = tCharacterEulerAngles;
        FitToBackgroundEdges();
    }
    /// <summary>
    /// Returns true only for unlocked items, and false for every locked one. When a free unlock is
    /// offered, a reward-ad unlock runs; otherwise the dresses mini store opens. The clicked item
    /// is left unapplied either way.
    /// </summary>
    private bool CheckItemHasRemainingCount(GameObject pGo)
    {
        GameUIDressIconSpriteButton iconItem = pGo.GetComponent<GameUIDressIconSpriteButton>();
        if (!iconItem.Locked) return true;
        if (iconItem.IsGetFreeShowed)
        {
            GameUnlockItemController tUnlockItemController = iconItem.GetComponent<GameUnlockItemController>();
            if (tUnlockItemController==null)
            {
                // The unlock controller is added on first use and reused on later clicks of the
                // same icon.
                tUnlockItemController = iconItem.gameObject.AddComponent<GameUnlockItemController>();
                tUnlockItemController.unlockEffectObjectPrefab = unlockEffectPrefab;

            }
		    StartCoroutine(tUnlockItemController.ShowRewardAdsUnlockItem( pResult => 
		    {
		        // Whatever the ad result, every icon in the same grid refreshes its lock flag.
		        UIGrid tMakeupCategoryGrid = iconItem.GetComponentInParent<UIGrid>();
				if (tMakeupCategoryGrid != null)
				{
                    GameUIDressIconSpriteButton[] tIconItems = tMakeupCategoryGrid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
                    foreach(GameUIDressIconSpriteButton tButton in tIconItems)
                    {
                        tButton.UpdateLockFlag();
                    }   
				}
                // On success the item is unlocked, its name is kept for GPHelper, the model item
                // is recorded as reward-unlocked and dragging is enabled if the icon supports it.
                if (pResult)
                {
                    iconItem.Locked = false;
                    unlockedItems.Add(iconItem.ItemData.itemInfo.name);
                    TallenorDressStyleCategoryItemData tStyleIconItemData = (TallenorDressStyleCategoryItemData)iconItem.ItemData;
			        mDressController.AddRewardUnlockDressItem(tStyleIconItemData.StyleItemInfo.modelItem);

                    GameMakeupDragButton tMakeupDragButton = iconItem.GetComponent<GameMakeupDragButton>();
                    if (tMakeupDragButton != null)
                    {
					    tMakeupDragButton.AllowDrag = true;
                    }

                    if(GameData.SharedData.Group == UserGroup.B){
                        GPHelper.UpdateItemsAvailability(tMakeupCategoryGrid,unlockedItems,unlockEffectPrefab,false);
                    }
                }
		    }));
        }else{
            StartCoroutine(mStoreController.UpdateProductInfosAndShowMiniStore(GameStoreProductId.Dresses, true));
        }
        
        return false;
    }
    
    /// <summary>
    /// After a successful purchase, recomputes the lock of every style icon from pack lock and
    /// reward-unlock state and sets dragging to match.
    /// </summary>
    private void OnMiniStoreFinished(GameStoreController.EventState pState)
    {
        if (pState == GameStoreController.EventState.BuySuccessful)
        {
			UIGrid tGrid = mRoleIconPanel.GetComponentInChildren<UIGrid>();
			if (tGrid != null)
			{
                GameUIDressIconSpriteButton[] tIconItems = tGrid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
                foreach(GameUIDressIconSpriteButton tButton in tIconItems)
                {
					TallenorDressIconCategoryItemData tIconItemData = tButton.ItemData;
                    if (tIconItemData is TallenorDressStyleCategoryItemData)
					{
						TallenorDressStyleCategoryItemData tStyleIconItemData = (TallenorDressStyleCategoryItemData)tIconItemData;
						TallenorDressStyleItemInfo tStyleItemInfo = ((TallenorDressStyleCategoryItemData)tIconItemData).StyleItemInfo;
					    tButton.Locked = mDressAssetManager.DressModelPackIsLocked(tStyleItemInfo.modelPack) && (!mDressController.DressItemIsRewardUnlocked(tStyleIconItemData.StyleItemInfo.modelItem));
                        Debug.LogWarning("XXXXXXXX "+tButton.Locked);
                        GameMakeupDragButton tMakeupDragButton = tButton.GetComponent<GameMakeupDragButton>();
                        if (tMakeupDragButton != null)
                        {
					        tMakeupDragButton.AllowDrag = !tButton.Locked;
                        }
                    }
			    }
            }
        }
    }
}
