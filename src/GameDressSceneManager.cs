/*
 * Runs the dress-up scene, where a character stands over a background and the player works through
 * dress steps in the order of mData.DressCategoryStepOrders, each step offering a category panel
 * and an icon panel. A click on an icon queues an add, a removal or a skin switch on the shared
 * dress controller and sets mPlayStatus. PlayUpdate then checks the controller every frame until
 * its assets are ready, applies the change, rebuilds the panels, refocuses the character and
 * returns to DressPlay, the only state that accepts touch. Taps pick garments through baked mesh
 * colliders, drags rotate or pan, and pinches zoom, kept inside the background edges. Going past
 * the last step leads to the Makeup scene; going back before the first leads to the Map scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;
using GlobalCommon = TallenorCommon.GlobalCommon;
using TallenorCommon;

public class GameDressSceneManager : GameSceneManagerBase
{
	/// <summary>
	/// Resource names and prefabs set on the component; the background name is loaded by
	/// InitBackground and the atlas name by InitUI.
	/// </summary>
	public string backgroundResourceName = "party_dress_background";
	public string makeupBackgroundResourceName = "star_dress_up_btn_kind_bg";
	public string needMatchedUIAtlasResourceName = "uiatlas_princess2_dressup";
	private string ItemLeftBg = "summer_dressup_yifudi_xu";
	private string ItemRightBg = "summer_dressup_yifudi_shi";
	
	/// <summary>
	/// State checked by PlayUpdate each frame; every state other than DressPlay waits for assets
	/// and then returns to DressPlay through ResumeDressPlayStatus.
	/// </summary>
	private PlayStatus mPlayStatus;
	
	private GameData mData;
	private TallenorDressController mDressController;
	private TallenorDressAssetManager mDressAssetManager;
	private Transform mSceneMainCharacterTrans;
	
	private UITexture mBackground;
	private Transform mBackgroundTrans;
	
	private UIAtlas mNeedMatchedUIAtlas;
	
	public GameObject uiCategoryButtonObjectPrefab;
	
	private TallenorUITransitionPlayer mUiDressCategoryTransition;
	private UIPanel mUiDressCategoryPanel;
	private GameUIDressCategoryFrameSpriteButton mCurrSelectedCategoryButton;
	/// <summary>
	/// Reload rebuilds the category panel by hiding it and showing it again, while refresh only
	/// re-marks the selected category button; both are cleared once DressIconPrepare runs.
	/// </summary>
	private bool mUICategoryPanelShouldReload = false;
	private bool mUICategoryPanelShouldRefresh = false;
	/// <summary>
	/// Resting Y of the category panel, recorded in InitUI so each rebuild can return the scrolled
	/// panel to its start.
	/// </summary>
	private float mUiDressCategoryPanelOriginPosY;
	
	public GameObject uiIconItemObjectPrefab;
	public GameObject uiIconItemEmptyObjectPrefab;
	public GameObject uiIconClearItemObjectPrefab;
	private TallenorUITransitionPlayer mUiDressIconTransition;
	private UIPanel mUiDressIconPanel;
	/// <summary>
	/// Resting Y of the icon panel, restored in the same way by SwitchUiDressIconButtons before any
	/// scroll offset for new categories is added.
	/// </summary>
	private float mUiDressIconPanelOriginPosY;
	
	/// <summary>
	/// Drag state: rotation or vertical pan is chosen when the drag starts, and the hit point and
	/// its offset from the content root keep the touched point under the finger.
	/// </summary>
	private bool mIsDragRotating;
	private Vector3 mHitPointPos;
	private Vector3 mHitPointOffset;
	
	/// <summary>
	/// Fraction of the background height treated as its usable span; the two screen Y values are
	/// the edges as seen at the initial framing, and FitToBackgroundEdges uses them as limits.
	/// </summary>
	private float mBackgroundEdgeRatio;
	private float mBackgroundUpperEdgeScreenPosY;
	private float mBackgroundLowerEdgeScreenPosY;
	/// <summary>
	/// Set while a FocusSceneContent coroutine runs; a gesture or a newer focus sets the force-stop
	/// flag, which the running coroutine checks once per frame.
	/// </summary>
	private bool mContentIsFocusing = false;
	private bool mContentFocusForceStop = false;
	
	private TallenorUITransitionPlayer mSystemMenuContainer;

	/// <summary>
	/// Index into DressCategoryStepOrders; -1 means no step has been entered, and the step data
	/// array is filled lazily as steps are reached.
	/// </summary>
	private int mCurrDressUICategoryStepIndex;
	private GameDressUICategoryStepData[] mDressUICategoryStepDatas;
	private TallenorUIDressCategoryData mCurrUICategoryData;
		
	public GameObject unlockEffectPrefab;
	public GameObject dressPoseEffect;
	
	private TallenorSceneObjectShadow mRoleShadow;
	private GameAnimPlayerController mAnimPlayerController;
	private WindowAutoYaw mCharacterAutoYaw;
	
	private bool mShouldPlayAppearAnim;
	private bool mShouldPlayDisappearAnim;
	
	public override ITallenorSceneManagerController MainController
	{
		set
		{
			base.MainController = value;
		}
	}
	
	/// <summary>
	/// Caches the shared controller, asset manager, game data and score singletons; mSuitDatas maps
	/// a suit name to the items that make it up and is read when a suit piece is clicked.
	/// </summary>
	protected override void Init()
	{
		base.Init();
		
		mDressController = TallenorDressController.SharedController;
		mDressAssetManager = TallenorDressAssetManager.SharedManager;
		
		mData = GameData.SharedData;
		
		mSuitDatas = mDressAssetManager.SuitDatas;

		mScore = GameScoreManager.SharedScore;
	}
	
	/// <summary>
	/// The scene waits to initialize until the dress controller has finished its basic dress
	/// preparation, and only then defers to the base checks.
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
		
		mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content | SceneElementType.Background;
	}
	
	protected override void InitBackgroundDistance()
	{
		base.InitBackgroundDistance();
		
		// The base distance is cut to two thirds, so a base value of 3 becomes 2.
		mBackgroundDistance /= 1.5f;
	}
	
	protected override void InitBackground()
	{
		base.InitBackground();
		
		// The background texture is stretched to 1.5 times its width and offset to the right
		// before its edges are measured.
		mBackground = GenerateBackgroundUiTexture(new Vector3(1.2f, 1f, 1f), 0, null, backgroundResourceName);
		mBackground.transform.localScale = new Vector3(1.5f,1f,1f);
		GlobalCommon.TallenorGlobalDefs.NormalizeUITextureUVRect(mBackground, false);
		mBackgroundTrans = mBackground.transform;
		mBackgroundTrans.localPosition = new Vector3(0.3f, 0f, 0f);
		
		// Half of 90% of the scaled texture height is measured above and below its center; a
		// height of 1000 at scale 1 gives 450 each way. Both points are turned into world and then
		// screen positions and kept as the vertical limits for later framing.
		mBackgroundEdgeRatio = 0.9f;
		
		float height = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2;
		Vector3 pt = mBackgroundTrans.localPosition;
		pt.y += height;
		pt = mBackgroundRootTrans.TransformPoint(pt);
		mBackgroundUpperEdgeScreenPosY = mMainCamera.WorldToScreenPoint(pt).y;
		
		pt = mBackgroundTrans.localPosition;
		pt.y -= height;
		pt = mBackgroundRootTrans.TransformPoint(pt);
		mBackgroundLowerEdgeScreenPosY = mMainCamera.WorldToScreenPoint(pt).y;
	}
	
	/// <summary>
	/// Destroys the background texture object before the base cleans its own background state.
	/// </summary>
	protected override void CleanBackground()
	{
		if (null != mBackground)
		{
			GameObject.Destroy(mBackground.gameObject);
			mBackground = null;
		}
		
		base.CleanBackground();
	}
	
	protected override void InitContent()
	{
		base.InitContent();
		
		// Activates the character, applies its current style items, stops the controller's idle
		// animation and plays the breathe clip directly while the base animation player is
		// disabled.
		mCharacterRootTrans.gameObject.SetActive(true);
		mCharacterTrans.gameObject.SetActive(true);
	
		mDressController.UpdateStyleItems(true, true, true);
		mDressController.StopCharacterIdleAnimation(false);
		
		mCharacterAnimationPlayer.enabled = false;
		mCharacterTrans.GetComponent<Animation>().Play("breathe");
		
		if (null != mCharacterRootTrans)
		{
			// The character root is lowered slightly and reset to unit scale; the auto-yaw
			// component, when present, is enabled with amount 6.5 before the first facing update.
			mCharacterRootTrans.transform.localPosition = new Vector3(0f,-0.05f,0f);
			mCharacterRootTrans.transform.localScale = new Vector3(1f,1f,1f);
			mCharacterAutoYaw = mCharacterRootTrans.GetComponent<WindowAutoYaw>();
			Debug.Log(mCharacterAutoYaw);
			if(mCharacterAutoYaw!=null)
			{
				mCharacterAutoYaw.enabled = true;
				mCharacterAutoYaw.xawAmount = 6.5f;
			}
			MakeCharacterFaceToCamera();
			
			// The shadow under the character, if found among its children, is lowered slightly to
			// sit under the new root position.
			mRoleShadow = mCharacterRootTrans.gameObject.GetComponentInChildren<TallenorSceneObjectShadow>();
			if(null != mRoleShadow)
			{
				mRoleShadow.gameObject.transform.localPosition = new Vector3(0,-0.01f,0);
			}
		}
	}
	
	/// <summary>
	/// Undoes InitContent and PlayStart: the animation controller added in PlayStart is removed and
	/// the base animation player re-enabled, the idle animation is resumed, and the character
	/// transforms, auto-yaw amount and shadow are reset before the base cleanup.
	/// </summary>
	protected override void CleanContent()
	{
		if (null != mAnimPlayerController)
		{
			GameObject.Destroy(mAnimPlayerController);
			mCharacterAnimationPlayer.enabled = true;
		}
		
		if (null != mDressController)
		{
			mDressController.StopCharacterIdleAnimation(true);
		}
		
		if (null != mCharacterTrans)
		{
			mCharacterTrans.gameObject.SetActive(false);
			mCharacterTrans.localEulerAngles = Vector3.zero;
		}
		
		if (null != mCharacterRootTrans)
		{
			mCharacterRootTrans.gameObject.SetActive(false);
			mCharacterRootTrans.transform.localPosition = Vector3.zero;
			mCharacterRootTrans.transform.localScale = Vector3.one;
		}
		
		if(null!=mCharacterAutoYaw)
		{
			mCharacterAutoYaw.enabled = true;
			mCharacterAutoYaw.xawAmount = 0;
		}

		if(null != mRoleShadow)
		{
			mRoleShadow.gameObject.transform.localPosition = Vector3.zero;
		}
		
		base.CleanContent();
	}
	
	protected override void InitUI()
	{
		base.InitUI();
		
		// Names the UI root, then gives every sprite under it that has no atlas the device-matched
		// atlas loaded here.
		mUiRootTrans.gameObject.name = "UI Root (2D) - Dress";
		
		mNeedMatchedUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(needMatchedUIAtlasResourceName);
		UISprite[] sprites = mUiRootTrans.GetComponentsInChildren<UISprite>(true);
		if (null != sprites && sprites.Length > 0)
		{
			foreach (UISprite sprite in sprites)
			{
				if (null == sprite.atlas)
				{
					sprite.atlas = mNeedMatchedUIAtlas;
				}
			}
		}
		
		// Both panels are found by tag, so the scene UI must contain objects tagged
		// UIPanel_DressCategory and UIPanel_DressIcon; their starting Y positions are recorded for
		// later resets.
		GameObject dressCategoryButtons = GameObject.FindWithTag("UIPanel_DressCategory");
		mUiDressCategoryPanel = dressCategoryButtons.GetComponent<UIPanel>();
		mUiDressCategoryPanelOriginPosY = mUiDressCategoryPanel.transform.localPosition.y;
		
		mUiDressCategoryTransition = TallenorGlobalDefs.FindInParents<TallenorUITransitionPlayer>(dressCategoryButtons);
		// The category panel's appear callback shows the icon panel and builds the category
		// buttons, so the order of panel transitions drives the rebuild.
		mUiDressCategoryTransition.onUIAppeared += OnDressCategoryPanelAppeared;
		mUiDressCategoryTransition.onUIDisappeared += OnDressCategoryPanelDisappeared;
		
		// The content evades the category panel horizontally only, moving the content root.
		GameSceneContentAutoEvade sceneAutoEvade = mUiDressCategoryTransition.GetComponent<GameSceneContentAutoEvade>();
		if (null != sceneAutoEvade)
		{
			sceneAutoEvade.evadedHorizontally = true;
			sceneAutoEvade.evadedVertically = false;
			sceneAutoEvade.EvadedRootTrans = mContentRootTrans;
		}
		
		GameObject dressIconPanelObject = GameObject.FindWithTag("UIPanel_DressIcon");
		mUiDressIconPanel = dressIconPanelObject.GetComponentInChildren<UIPanel>();
		mUiDressIconPanelOriginPosY = mUiDressIconPanel.transform.localPosition.y;
		mUiDressIconTransition = dressIconPanelObject.GetComponent<TallenorUITransitionPlayer>();
		mUiDressIconTransition.onUIAppeared += OnDressIconPanelAppeared;
		mUiDressIconTransition.onUIDisappeared += OnDressIconPanelDisappeared;
		
		// The icon panel's appear and disappear use the spring coroutines below in place of the
		// default transition.
		mUiDressIconTransition.appearCoroutneFunc = DressIconPanelAppear;
		mUiDressIconTransition.disappearCoroutneFunc = DressIconPanelDisappear;
		
		// Every sprite button and switch button is wired to the base click handlers, and its click
		// sound follows the music setting at load time.
		bool musicState = mMainController.MusicIsOn;
		foreach (GameUISpriteIDButton button in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
		{
			button.onWidgetClicked += OnSpriteButtonClicked;
			button.onWidgetPressed += OnSpriteButtonPressed;
			
			UIPlaySound playSound = button.GetComponent<UIPlaySound>();
			if (null != playSound)
			{
				playSound.enabled = musicState;
			}
		}
		
		foreach (GameUISwitchSpriteIDButton switchButton in mUiRootTrans.GetComponentsInChildren<GameUISwitchSpriteIDButton>())
		{
			switchButton.onWidgetClicked += OnSwitchSpriteButtonClicked;
			switchButton.onWidgetPressed += OnSwitchSpriteButtonPressed;
			
			UIPlaySound playSound = switchButton.GetComponent<UIPlaySound>();
			if (null != playSound)
			{
				playSound.enabled = musicState;
			}
		}

		// Color buttons start hidden and the store event is subscribed here, then unsubscribed in
		// CleanUI.
		DisableDressColorSlider();
		
		mStoreController.onStoreEvent += OnMiniStoreFinished;
	}
	
	/// <summary>
	/// Names of items unlocked through a reward ad during this scene, handed to GPHelper when
	/// availability is recomputed.
	/// </summary>
	List<string> unlockedItems = new List<string>();

	/// <summary>
	/// Passing a null category clears the icon grid and releases its bundle data without building
	/// new icons; the category rebuild only creates buttons for a valid step index, and PlayEnd has
	/// already set it to -1. Prefab references are dropped before the base cleanup.
	/// </summary>
	protected override void CleanUI()
	{
		if (null != mUiDressIconPanel)
		{
			SwitchUiDressIconButtons(mUiDressIconPanel, null);
			
			mUiDressIconPanel = null;
		}
		
		if (null != mUiDressCategoryPanel)
		{
			SwitchDressUiCategoryButtons(mUiDressCategoryPanel);
			
			mUiDressCategoryPanel = null;
		}
		
		mStoreController.onStoreEvent -= OnMiniStoreFinished;
		
		uiCategoryButtonObjectPrefab = null;
		unlockEffectPrefab = null;
		dressPoseEffect = null;
		uiIconItemObjectPrefab = null;
		uiIconItemEmptyObjectPrefab = null;
		uiIconClearItemObjectPrefab = null;
		
		CleanUIRootTextures();
		
		base.CleanUI();
	}
	
	/// <summary>
	/// Exit waits for both panels to finish hiding; PlayEnd starts that through
	/// UpdateDressPanel(true).
	/// </summary>
	protected override bool IsSceneReadyForExit
	{
		get 
		{
			if (!base.IsSceneReadyForExit)
			{
				return false;
			}
			
			return mUiDressIconTransition.IsHided && mUiDressCategoryTransition.IsHided;
		}
	}
	
	protected override void ProcessWhenSceneInited()
	{
		base.ProcessWhenSceneInited();
	}
	
	public override void SwitchSceneSound(bool pEnabled)
	{
		base.SwitchSceneSound(pEnabled);
	}
	
	/// <summary>
	/// DressPrepare waits for added style items, DressIconPrepare for icon atlases and panel
	/// transitions, DressSkinSwitch for skin items, and DressPlay is the idle interactive state.
	/// </summary>
	private enum PlayStatus
	{
		None,
		DressPrepare,
		DressIconPrepare,
		DressPlay,
		DressSkinSwitch
	}
	
	/// <summary>
	/// Starts the dress music, adds the animation controller that CleanContent removes, and enters
	/// step 0 by moving forward from index -1.
	/// </summary>
	protected override void PlayStart()
	{
		base.PlayStart();
		
		GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.DressupAndMakeup), true);
		mAnimPlayerController = mCharacterTrans.gameObject.AddComponent<GameAnimPlayerController>();
		mAnimPlayerController.InitAnimationCompoment(mCharacterTrans);
		mCurrDressUICategoryStepIndex = -1;
		SwitchDressUICategoryStep(true);
	}
	
	protected override void PlayUpdate()
	{
		base.PlayUpdate();
		
		switch (mPlayStatus)
		{
		// While idle, the character keeps turning toward the camera according to its screen
		// position.
		case PlayStatus.DressPlay :
			MakeCharacterFaceToCamera();
			break;
			
		// Proceeds only once the category's icon atlases are loaded, the category panel is hidden
		// if it is being reloaded, and the icon panel is hidden. On a reload, showing the category
		// panel triggers OnDressCategoryPanelAppeared, which shows the icon panel; otherwise the
		// selection is refreshed and the icon panel is shown directly.
		case PlayStatus.DressIconPrepare :
			{
				if (!mDressController.UiCategoryIconUiAtlasesIsReady(mCurrUICategoryData))
				{
					break;
				}
				
				if ((mUICategoryPanelShouldReload) && (!mUiDressCategoryTransition.IsHided))
				{
					break;
				}
				
				if (!mUiDressIconTransition.IsHided)
				{
					break;
				}
			
				SwitchUiDressIconButtons(mUiDressIconPanel, mCurrUICategoryData);
				
				if (mUICategoryPanelShouldReload)
				{
					mUiDressCategoryTransition.Appear();
					mUICategoryPanelShouldReload = false;
					mUICategoryPanelShouldRefresh = false;
				}
				else
				{
					if (mUICategoryPanelShouldRefresh)
					{
						RefreshCategoryItems();
						mUICategoryPanelShouldRefresh = false;
					}
					
					mUiDressIconTransition.Appear();
				}
				
				EnableDressColorSlider();
				
				AutoFocusSceneContent();

                ResumeDressPlayStatus();
				break;
			}

		// Waits for the queued style items, applies them without the second update option used in
		// InitContent, asks for unused assets to be freed, then updates the color slider, idle
		// animation and camera focus.
		case PlayStatus.DressPrepare :
			{
				if (!mDressController.AllWillAddedStyleItemsIsReady)
				{
					break;
				}
				
				mDressController.UpdateStyleItems(true, false, true);
				
				mGameMainController.RequestCleanAssets();
				
				EnableDressColorSlider();
				UpdateIdleAnimation();
			
				AutoFocusSceneContent();

				ResumeDressPlayStatus();
				break;
			}
			
		// Waits for the queued skin items, applies the skin, frees unused assets and updates the
		// color slider without refocusing.
		case PlayStatus.DressSkinSwitch :
			{
				if (!mDressController.AllWillSwitchSkinItemsIsReady)
				{
					break;
				}
				
				mDressController.UpdateDressSkin();
				
				mGameMainController.RequestCleanAssets();
				
				EnableDressColorSlider();

				ResumeDressPlayStatus();
				break;
			}
		}
	}
	
	/// <summary>
	/// Clears the step and category state, then UpdateDressPanel(true) hides the icon panel, which
	/// in turn hides the category panel that IsSceneReadyForExit waits for.
	/// </summary>
	protected override void PlayEnd()
	{
		mCurrDressUICategoryStepIndex = -1;
		mCurrUICategoryData = null;
		mPlayStatus = PlayStatus.None;
		
		UpdateDressPanel(true);
		UpdatePopularValue();
		
		base.PlayEnd();
	}
	
	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();
		
		mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch;
	}
	
	/// <summary>
	/// Scene gestures are ignored outside DressPlay and while store product information is
	/// updating.
	/// </summary>
	protected override bool AllowSceneTouch
	{
		get 
		{ 
			if (PlayStatus.DressPlay != mPlayStatus || mStoreController.StoreProductInfoIsUpdating)
			{
				return false;
			}
			return base.AllowSceneTouch; 
		}
	}
	
	/// <summary>
	/// Picks the garment under a tap. Each dressed item whose category supports color change gets a
	/// mesh collider holding a freshly baked copy of its skinned mesh, with the content at unit
	/// scale while baking. The body capsule is disabled during the pick so the ray can reach
	/// garments, and colliders created here are destroyed with their meshes afterwards. The method
	/// returns true whether or not anything was hit.
	/// </summary>
	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		if (base.ProcessSceneTapAfterBase(pTapGesture))
		{
			return true;
		}
		
		Vector3 originalScale = mContentRootTrans.localScale;
		mContentRootTrans.localScale = Vector3.one;
		
		List<MeshCollider> addedColliders = new List<MeshCollider>();
		foreach (KeyValuePair<string, SkinnedMeshRenderer> sytleItemRendererPair in mDressController.mDressedSytleItemLinkedRenderers)
		{
			string category = sytleItemRendererPair.Key;
			TallenorDressStyleCategoryItemData styleItemData = mDressController.CurrStyleItemData(category);
			if (null == styleItemData)
			{
				continue;
			}
			if (!mData.GetDressSupportChangeColor(styleItemData.StyleItemInfo.category))
			{
				continue;
			}
			
			SkinnedMeshRenderer renderer = sytleItemRendererPair.Value;
			
			MeshCollider collider = renderer.gameObject.GetComponent<MeshCollider>();
			if (null == collider)
			{
				collider = renderer.gameObject.AddComponent<MeshCollider>();
				addedColliders.Add(collider);
			}
			
			// A mesh left on the collider from an earlier tap is destroyed before a new one is
			// baked, so each tap holds one baked mesh per collider.
			Mesh mesh = collider.sharedMesh;
			if (null != mesh)
			{
				Destroy(mesh);
			}
			mesh = new Mesh();
			renderer.BakeMesh(mesh);
			mesh.name = renderer.sharedMesh.name;
			collider.sharedMesh = mesh;
		}
		mContentRootTrans.localScale = originalScale;
		
		CapsuleCollider bodyCollider = mCharacterRootTrans.gameObject.GetComponent<CapsuleCollider>();
		bool oldEnabled = bodyCollider.enabled;
		bodyCollider.enabled = false;
		GameObject pickObj = GlobalCommon.TallenorGlobalDefs.PickObject(mMainCamera, pTapGesture.Position, mMainCamera.cullingMask);
		bodyCollider.enabled = oldEnabled;
		
		foreach (MeshCollider collider in addedColliders)
		{
			Destroy(collider.sharedMesh);
			GameObject.Destroy(collider);
		}
		
		// A hit on the background root resets the framing to the origin at unit scale facing angle
		// 0; any other hit is looked up as a garment, and one differing from the color buttons'
		// current item selects its icon and shows the tap effect.
		if (null != pickObj)
		{
			Debug.Log("Tapped Object : " + pickObj.name);
			if (pickObj.transform != mMainController.SceneBackgroundRootTrans)
			{
				TallenorDressStyleCategoryItemData itemData = mDressController.GetDressStyleCategoryItemData(pickObj);
				if (null != itemData)
				{
					if(GetCollorButtonItemData() != itemData )
					{
						DisableDressColorSlider();
						SelectDressIconCategoryItemIcon(itemData);
						
						mDressController.ShowTappedDressEffect(itemData);
					}
				}
				else
				{
					Debug.LogWarning("Get Tap Object CategoryItemData failed.");
				}
			}
			else
			{
				StartCoroutine(FocusSceneContent(Vector3.zero, Vector3.one, 0f, -1f));
			}
		}
		
		return true;
	}
	
	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		if (base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}
		
		// At the start a mostly horizontal move rotates the character, e.g. a delta of (10, 3);
		// otherwise it pans vertically. Starting either one stops a running focus.
		switch(pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started :
			if (mContentIsFocusing)
			{
				mContentFocusForceStop = true;
			}
			
			mIsDragRotating = (Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y));
			if (!mIsDragRotating)
			{
				// The hit point is taken at the content root's depth with x forced to the root's
				// x, so the pan stays vertical.
				mHitPointPos = GlobalCommon.TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mContentRootTrans.position.z);
				mHitPointPos.x = mContentRootTrans.position.x;
				mHitPointOffset = mHitPointPos - mContentRootTrans.position;
			}
			break;
			
		case ContinuousGesturePhase.Updated :
			
			if (mIsDragRotating)
			{
				// Half the horizontal pixel movement becomes yaw, so 20 pixels to the right turns
				// the character by -10 degrees.
				mCharacterTrans.Rotate(0f, -pDragGesture.DeltaMove.x / 2, 0f);
			}
			else
			{
				// The content root follows the finger less the recorded offset, keeps its x and is
				// then pulled back inside the background edges.
				Vector3 newPt = GlobalCommon.TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mHitPointPos.z) - mHitPointOffset;
				newPt.x = mContentRootTrans.position.x;
				mContentRootTrans.position = newPt;
				FitToBackgroundEdges();
			}
			break;
			
		case ContinuousGesturePhase.Ended :
			mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
			break;
		}
		
		return true;
	}
	
	protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
	{
		if (base.ProcessScenePinchAfterBase(pPinchGesture))
		{
			return true;
		}
			
		switch(pPinchGesture.Phase)
		{
		case ContinuousGesturePhase.Started :
			if (mContentIsFocusing)
			{
				mContentFocusForceStop = true;
			}
			
			mHitPointPos = GlobalCommon.TallenorGlobalDefs.GetWorldPos(mMainCamera, pPinchGesture.Position, mContentRootTrans.position.z);
			mHitPointPos.x = mContentRootTrans.position.x;
			mHitPointOffset = mHitPointPos - mContentRootTrans.position;
			break;
			
		case ContinuousGesturePhase.Updated :
			
			// Each update scales by 1 + delta × 0.008, so a delta of 25 multiplies by 1.2, and the
			// result is held between 1 and the controller's maximum ratio. The hit offset is
			// scaled by the same ratio so the pinch point stays under the fingers.
			float scaleRatio = Mathf.Clamp(mContentRootTrans.localScale.x * (1.0f + pPinchGesture.Delta * 0.008f), 1f, mGameMainController.SceneContentScaleMaxRatio);
			mHitPointOffset *= scaleRatio / mContentRootTrans.localScale.x;
			mContentRootTrans.localScale = Vector3.one * scaleRatio;
			// Back at unit scale the root snaps to its original position, apart from x, instead of
			// following the pinch point.
			if (mContentRootTrans.localScale == Vector3.one)
			{
				Vector3 newPt = mContentRootOriginPos;
				newPt.x = mContentRootTrans.position.x;
				mContentRootTrans.position = newPt;
			}
			else
			{
				mContentRootTrans.position = mHitPointPos - mHitPointOffset;
				FitToBackgroundEdges();
			}
			break;
		
		case ContinuousGesturePhase.Ended :
			mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Pinch);
			break;
		}
			
		return true;
	}
	
	protected override bool AllowUITouch
	{
		get 
		{ 
			// Panel buttons respond only in DressPlay, on top of the base checks.
			if (PlayStatus.DressPlay != mPlayStatus)
			{
				return false;
			}
			return base.AllowUITouch; 
		}
	}
	
	private void onMakeUpBGPanelAppeared(TallenorUITransitionPlayer pPanel)
	{
	}
	
	private void onMakeUpBGPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
	}
	
	/// <summary>
	/// Once the category panel has appeared, the icon panel is shown if hidden and the category
	/// buttons are rebuilt for the current step.
	/// </summary>
	private void OnDressCategoryPanelAppeared(TallenorUITransitionPlayer pPanel)
	{
		if (mUiDressIconTransition.IsHided)
		{
			mUiDressIconTransition.Appear();
		}
		
		SwitchDressUiCategoryButtons(mUiDressCategoryPanel);
	}
	
	private void OnDressCategoryPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
	}
	
	/// <summary>
	/// Ignored unless touch is allowed, the category panel is fully shown and a different button is
	/// clicked; the new category then hides the icon panel without a category reload and
	/// DressIconPrepare rebuilds the icons.
	/// </summary>
	private void OnDressCategoryButtonClicked(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem)
	{
		if (!AllowUITouch)
		{
			return;
		}
		
		if (!mUiDressCategoryTransition.IsShowed)
		{
			return;
		}
		
		if (pItem == mCurrSelectedCategoryButton)
		{
			return;
		}
		SwitchUICategoryButton((GameUIDressCategoryFrameSpriteButton)pItem);
		
		UpdateDressPanel(false);
		mPlayStatus = PlayStatus.DressIconPrepare;
	}
	
	private void OnDressCategoryButtonPressed(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem, bool pIsDown)
	{
	}

	private void OnDressIconPanelAppeared(TallenorUITransitionPlayer pPanel)
	{
	}
	
	/// <summary>
	/// During a reload the category panel is hidden only after the icon panel has finished hiding,
	/// so the two transitions run in sequence.
	/// </summary>
	private void OnDressIconPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
		if (mUICategoryPanelShouldReload)
		{
			mUiDressCategoryTransition.Disappear();
		}
	}

	/// <summary>
	/// Handles a click on an item icon, subject to the same touch and panel checks as the other
	/// handlers. A locked item either starts a reward-ad unlock or opens the dress mini store; an
	/// unlocked style item is toggled on or off, with suit pieces dressing their whole suit; a skin
	/// item switches the skin. Each path ends by setting the state that PlayUpdate waits on.
	/// </summary>
	private void OnDressIconItemClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		if (!AllowUITouch)
		{
			return;
		}
		
		if (!mUiDressIconTransition.IsShowed)
		{
			return;
		}

		GameUIDressIconSpriteButton iconItem = (GameUIDressIconSpriteButton)pItem;
		if (iconItem.Locked)
		{
			if(iconItem.IsGetFreeShowed)
			{
				// The unlock controller is added once per icon with the unlock effect prefab. Its
				// callback refreshes the lock flags of every icon in the grid, and on success
				// unlocks this icon, records its name and registers the model item as
				// reward-unlocked with the dress controller.
				GameUnlockItemController unlock = iconItem.GetComponent<GameUnlockItemController>();
				if(unlock == null)
				{
					unlock = iconItem.gameObject.AddComponent<GameUnlockItemController>();
					unlock.unlockEffectObjectPrefab = unlockEffectPrefab;
				}
				StartCoroutine(unlock.ShowRewardAdsUnlockItem((bool pResult) => 
					{
						UIGrid grid = iconItem.GetComponentInParent<UIGrid>();
						if (null != grid)
						{
							GameUIDressIconSpriteButton[] items = grid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
							foreach (GameUIDressIconSpriteButton item in items)
							{
								item.UpdateLockFlag();
							}
						}
						if(pResult)
						{
							iconItem.Locked = false;
							
							unlockedItems.Add(iconItem.ItemData.itemInfo.name);
							TallenorDressStyleCategoryItemData styleItemData = (TallenorDressStyleCategoryItemData)iconItem.ItemData;
							mDressController.AddRewardUnlockDressItem(styleItemData.StyleItemInfo.modelItem);
							
							if (GameData.SharedData.Group == UserGroup.B)
							{
								GPHelper.UpdateItemsAvailability(grid, unlockedItems, unlockEffectPrefab, true);
							}
						}
					}
				));
			}
			else
			{
				// Locked items without the free option open the mini store for dresses; purchases
				// come back through OnMiniStoreFinished.
				StartCoroutine(mStoreController.UpdateProductInfosAndShowMiniStore(GameStoreProductId.Dresses, true));
			}
			return;
		}
		
		if (iconItem.ItemData is TallenorDressStyleCategoryItemData)
		{
			TallenorDressStyleCategoryItemData itemData = (TallenorDressStyleCategoryItemData)iconItem.ItemData;

			// Icon objects are named with a leading underscore when built unlocked (see
			// SwitchUiDressIconButtons), so the prefix is removed to get the style item name.
			string styleItemName = iconItem.name;
			if (styleItemName.StartsWith("_"))
			{
				styleItemName = styleItemName.Remove(0, 1);
			}

			if (mDressController.StyleItemIsDressed(styleItemName))
			{
				mDressController.PrepareRemoveStyleItem(styleItemName, itemData);
			}
			else
			{
				// Dressing an item clears its new-unlock flag in the asset manager and on the
				// icon.
				mDressAssetManager.DressStylePackCancelNewUnlockFlag(
					itemData.linkedIconPackBundleData.IconPackInfo,
					itemData.StyleItemInfo.id);
				
				iconItem.IsNew = false;
				
				// For an item in a suit, only the first suit listed is used: the icon is
				// highlighted for 2.5 s, every piece of that suit except those in the Suit
				// sub-category is queued for adding, and every currently dressed category is
				// queued for removal.
				if (itemData.StyleItemInfo.inSuits.Length > 0)
				{
					string suitName = itemData.StyleItemInfo.inSuits[0];
					
					StartCoroutine(SuitItemClicked(itemData));
					
					foreach (KeyValuePair<string, TallenorDressIconCategoryItemData> pair in mSuitDatas[suitName])
					{
						if (pair.Value is TallenorDressStyleCategoryItemData)
						{
							TallenorDressStyleCategoryItemData suitPieceData = (TallenorDressStyleCategoryItemData)pair.Value;
							if (suitPieceData.StyleItemInfo.category == mData.GetCategoryName(GameDressSubCategory.Suit))
							{
								continue;
							}
						}
						mDressController.PrepareAddStyleItem(pair.Key, (TallenorDressStyleCategoryItemData)pair.Value);
					}
					
					foreach (KeyValuePair<string, SkinnedMeshRenderer> pair in mDressController.mDressedSytleItemLinkedRenderers)
					{
						TallenorDressStyleCategoryItemData currItemData = mDressController.CurrStyleItemData(pair.Key);
						if (null == currItemData)
						{
							continue;
						}
						mDressController.PrepareRemoveStyleItem(pair.Key, currItemData);
					}
				}
				else
				{
					mDressController.PrepareAddStyleItem(styleItemName, itemData);
				}
			}

			mCurIconItem = iconItem;
			
			// Names containing "style 024" or "style 025" pick idle variant 2, all others variant
			// 1; "style 024" also sets an auto-yaw target of -5 and the shoes flag that
			// FocusSceneContent uses for a 1.5 scale.
			if (!iconItem.name.Contains("style 024") && !iconItem.name.Contains("style 025"))
			{
				mUpdateIdleIndex = 1;
			}
			else
			{
				mUpdateIdleIndex = 2;
			}
			
			if (iconItem.name.Contains("style 024"))
			{
				mAutoYawX = -5;
				mIsShoes = true;
			}
			else
			{
				mAutoYawX = 6.5f;
				mIsShoes = false;
			}
			mPlayStatus = PlayStatus.DressPrepare;
			SetFromDressup();
		}
		else if (iconItem.ItemData is TallenorDressSkinCategoryItemData)
		{
			TallenorDressSkinCategoryItemData itemData = (TallenorDressSkinCategoryItemData)iconItem.ItemData;
			// Clicking the skin already worn does nothing.
			if (mDressController.StyleItemIsSkinned(itemData.SkinItemInfo.name))
			{
				return;
			}
			mDressController.PrepareSwitchSkin(itemData);
			
			mPlayStatus = PlayStatus.DressSkinSwitch;
		}
	}

	/// <summary>
	/// After a successful purchase, each style icon in the grid is locked again only if its model
	/// pack is still locked and the item was not unlocked by reward.
	/// </summary>
	private void OnMiniStoreFinished(GameStoreController.EventState pState)
	{
		if (pState == GameStoreController.EventState.BuySuccessful)
		{
			UIGrid grid = mUiDressIconPanel.GetComponentInChildren<UIGrid>();
            if (null != grid)
            {
                GameUIDressIconSpriteButton[] items = grid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
                foreach (GameUIDressIconSpriteButton item in items)
                {
					TallenorDressIconCategoryItemData itemData = item.ItemData;
					if (itemData is TallenorDressStyleCategoryItemData)
					{
						TallenorDressStyleCategoryItemData styleItemData = itemData as TallenorDressStyleCategoryItemData;
						TallenorDressStyleItemInfo styleItemInfo = (itemData as TallenorDressStyleCategoryItemData).StyleItemInfo;
						item.Locked = mDressAssetManager.DressModelPackIsLocked(styleItemInfo.modelPack) && !mDressController.DressItemIsRewardUnlocked(styleItemData.StyleItemInfo.modelItem);
					}
	            }
			}
		}
	}
	/// <summary>
	/// Mirrors the press state on the icon as long as touch is allowed and the icon panel is shown.
	/// </summary>
	private void OnDressIconItemPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (!AllowUITouch)
		{
			return;
		}
		
		if (!mUiDressIconTransition.IsShowed)
		{
			return;
		}
		
		if (pItem is GameUIDressIconSpriteButton)
		{
			GameUIDressIconSpriteButton iconItem = (GameUIDressIconSpriteButton)pItem;
			iconItem.Pressed = pIsDown;
		}
	}
	
	private void OnDressIconClearItemPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (!AllowUITouch)
		{
			return;
		}
		
		if (!mUiDressIconTransition.IsShowed)
		{
			return;
		}
		
		if (pItem is GameUIDressIconSpriteButton)
		{
			GameUIDressIconSpriteButton iconItem = (GameUIDressIconSpriteButton)pItem;
			iconItem.Pressed = pIsDown;
		}
	}
	
	/// <summary>
	/// Queues removal of every item in the current UI category and waits for the change in
	/// DressPrepare.
	/// </summary>
	private void OnDressIconClearItemClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		if (!AllowUITouch)
		{
			return;
		}
		
		if (!mUiDressIconTransition.IsShowed)
		{
			return;
		}
		
		mDressController.PrepareRemoveStyleItemsByUICategory(mCurrUICategoryData);
		mPlayStatus = PlayStatus.DressPrepare;		
	}

	/// <summary>
	/// Back and Next move between dress steps; any other button is passed to the base.
	/// </summary>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool processed = true;
		
		switch (pButton.ButtonId)
		{
		case GameButtonId.Common_Back :
			SwitchDressUICategoryStep(false);
			break;
			
		case GameButtonId.Common_Next :
			SwitchDressUICategoryStep(true);
			break;
			
		default :
			processed = false;
			break;
		}
		
		if (!processed)
		{
			processed = base.ProcessButtonClick(pButton);
		}
		return processed;
	}
	
	/// <summary>
	/// The base gets the back event first; after that it steps back only while idle and otherwise
	/// reports it as unhandled.
	/// </summary>
	public override bool ProcessBackEvent()
	{		
		if (base.ProcessBackEvent())
		{
			return true;
		}
		if (PlayStatus.DressPlay != mPlayStatus)
		{
			return false;
		}
		SwitchDressUICategoryStep(false);
		
		return true;
	}
	
	/// <summary>
	/// Builds the step data at the current index, starting from the slots dressed in the previous
	/// step. For each UI sub-category of the step's main category that exists, is shown in the
	/// panel and has packs, it collects items that have both icon names, fit the step and are not
	/// in a hidden model pack. The growing item list is passed to the step after each pack.
	/// </summary>
	private void InitUICategoryStepData()
	{
		// The recursion below can move the index to the array length, and this guard ends it
		// there.
		if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length)
		{
			return;
		}
	
		if (null == mDressUICategoryStepDatas)
		{
			mDressUICategoryStepDatas = new GameDressUICategoryStepData[mData.DressCategoryStepOrders.Length];
		}
		
		GameDressUICategoryStepData currStepData = new GameDressUICategoryStepData();
		if (mCurrDressUICategoryStepIndex > 0)
		{
			currStepData.AddDressedSlotInfo(mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex - 1].DressedSlotInfo);
		}
		
		foreach (string uiSubCategoryName in mData.DressUISubCategoryInfos(mData.DressCategoryStepOrders[mCurrDressUICategoryStepIndex]).Values)
		{
			TallenorUIDressCategoryData uiSubCategoryData = mDressAssetManager.DressUICategoryData(uiSubCategoryName);
			if (null == uiSubCategoryData)
			{
				continue;
			}
			
			if (!uiSubCategoryData.ShouldShowInPanel)
			{
				continue;
			}
			
			List<TallenorDressCategoryItemPackData> itemPackDatas = uiSubCategoryData.CategoryItemPackDatas;
			if (null == itemPackDatas || itemPackDatas.Count <= 0)
			{
				continue;
			}

			List<TallenorDressIconCategoryItemData> itemDatas = new List<TallenorDressIconCategoryItemData>();
			foreach (TallenorDressCategoryItemPackData itemPackData in itemPackDatas)
			{
				if (!currStepData.IsCompatibleWithCategoryData(itemPackData))
				{
					continue;
				}
				
				foreach (TallenorDressIconCategoryItemData itemData in itemPackData.ItemDatas.Values)
				{
					if (string.IsNullOrEmpty(itemData.itemInfo.icon) || string.IsNullOrEmpty(itemData.itemInfo.iconInUiAtlas))
					{
						continue;
					}
					
					if (!currStepData.IsCompatibleWithIconItemData(itemData))
					{
						continue;
					}
					
					if (itemData is TallenorDressStyleCategoryItemData)
					{
						if (mDressAssetManager.DressModelPackIsHidden(((TallenorDressStyleCategoryItemData)itemData).StyleItemInfo.modelPack))
						{
							continue;
						}
					}
					
					itemDatas.Add(itemData);
				}
				currStepData.AddAvailableIconItemDatas(uiSubCategoryData, itemDatas);
			}
		}
		
		mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex] = currStepData;
		
		// A step with no items to show is skipped by moving on and building the next one; going
		// back skips it too.
		if (!currStepData.HasAvailableIconItemData)
		{
			mCurrDressUICategoryStepIndex++;
			InitUICategoryStepData();
		}
	}
	
	/// <summary>
	/// Destroys the old category buttons and, for a valid step, creates one per available category,
	/// wiring clicks, sound and atlas and re-marking the current category. Buttons are deactivated
	/// before Destroy because Unity removes them only at the end of the frame, and the panel scroll
	/// is reset before the grid is repositioned.
	/// </summary>
	private void SwitchDressUiCategoryButtons(UIPanel pUIPanel)
	{
		UIGrid grid = pUIPanel.GetComponentInChildren<UIGrid>();
		
		foreach (GameUIDressCategoryFrameSpriteButton item in grid.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>())
		{
			item.gameObject.SetActive(false);
			GameObject.Destroy(item.gameObject);
		}
		
		if (mCurrDressUICategoryStepIndex >= 0 && mCurrDressUICategoryStepIndex < mData.DressCategoryStepOrders.Length)
		{
			bool musicState = mMainController.MusicIsOn;
			foreach (TallenorUIDressCategoryData uiCategoryData in mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].AvailableUICategoryDatas)
			{
				GameObject uiCategoryButtonObject = GlobalCommon.TallenorGlobalDefs.AddChild(grid.gameObject, uiCategoryButtonObjectPrefab);
				if (null == uiCategoryButtonObject)
				{
					continue;
				}
				GameUIDressCategoryFrameSpriteButton frameButton = uiCategoryButtonObject.GetComponent<GameUIDressCategoryFrameSpriteButton>();
				frameButton.onWidgetClicked += OnDressCategoryButtonClicked;
				frameButton.onWidgetPressed += OnDressCategoryButtonPressed;
				frameButton.ItemUiAtlas = mNeedMatchedUIAtlas;
				frameButton.ItemData = uiCategoryData;
				
				UIPlaySound playSound = frameButton.GetComponent<UIPlaySound>();
				if (null != playSound)
				{
					playSound.enabled = musicState;
				}
				
				if (mCurrUICategoryData == uiCategoryData)
				{
					SwitchUICategoryButton(frameButton);
				}
			}
			
			Vector3 pt = pUIPanel.transform.localPosition;
			pt.y = mUiDressCategoryPanelOriginPosY;
			pUIPanel.transform.localPosition = pt;
			pUIPanel.clipOffset = Vector2.zero;
			
			grid.repositionNow = true;
		}
	}

	/// <summary>
	/// Rebuilds the icon grid for a category, or just clears it when given null. Bundle references
	/// of the old icons are kept and their unused data released at the end, after the new icons
	/// hold their own. The children are detached so childCount counts only new icons.
	/// </summary>
	private void SwitchUiDressIconButtons(UIPanel pUIPanel, TallenorUIDressCategoryData pUICategoryData)
	{
		UIGrid grid = pUIPanel.GetComponentInChildren<UIGrid>();
		
		List<TallenorAssetBundleRefData> tmpRefDatas = new List<TallenorAssetBundleRefData>();
		
		foreach (GameUIDressIconSpriteButton item in grid.GetComponentsInChildren<GameUIDressIconSpriteButton>())
		{
			if (null != item.ItemData && null != item.ItemData.linkedIconPackBundleData)
			{
				tmpRefDatas.Add(item.ItemData.linkedIconPackBundleData);
				item.ItemData = null;
			}
			item.gameObject.SetActive(false);
			GameObject.Destroy(item.gameObject);
		}
		
		grid.transform.DetachChildren();
		
		int itemCnt = 0;

		if (null != pUICategoryData)
		{
			bool musicState = mMainController.MusicIsOn;
			
			// Add Clear Item
			if (mData.DressUICategoryAllowCleaned(pUICategoryData.Name))
			{
				GameObject clearIconItemObject = GlobalCommon.TallenorGlobalDefs.AddChild(grid.gameObject, uiIconClearItemObjectPrefab);
				clearIconItemObject.name = "__Clear";
				GameUIDressIconSpriteButton iconItem = clearIconItemObject.GetComponent<GameUIDressIconSpriteButton>();
				Vector3 pos = clearIconItemObject.transform.position;
				pos.y = 75f;
				
				iconItem.onWidgetClicked += OnDressIconClearItemClicked;
				iconItem.onWidgetPressed += OnDressIconClearItemPressed;
				
				UIPlaySound playSound = iconItem.GetComponent<UIPlaySound>();
				if (null != playSound)
				{
					playSound.enabled = musicState;
				}
				
				UISprite sprite = clearIconItemObject.GetComponent<UISprite>();
				sprite.autoResizeBoxCollider = true;
				
				itemCnt++;
			}
			
			List<TallenorDressIconCategoryItemData> tmpItemDatas = mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].GetAvailableIconItemDatas(pUICategoryData);
			for (int i = 0; i < tmpItemDatas.Count; i++)
			{
				TallenorDressIconCategoryItemData tmpItemData = tmpItemDatas[i];
				
				if (tmpItemData is TallenorDressStyleCategoryItemData)
				{
					TallenorDressStyleCategoryItemData tmpStyleItemData = (TallenorDressStyleCategoryItemData)tmpItemData;
					
					// Suit pieces appear only in categories allowed to show suits.
					if (tmpStyleItemData.StyleItemInfo.inSuits.Length > 0 && !mData.DressAllowShowSuitUICategories(pUICategoryData.Name))
					{
						continue;
					}
				}
				
				GameObject iconItemObject = GlobalCommon.TallenorGlobalDefs.AddChild(grid.gameObject, uiIconItemObjectPrefab);
				if (null == iconItemObject)
				{
					continue;
				}

				GameUIDressIconSpriteButton iconItem = iconItemObject.GetComponent<GameUIDressIconSpriteButton>();
				
				iconItem.onWidgetClicked += OnDressIconItemClicked;
				iconItem.onWidgetPressed += OnDressIconItemPressed;
				
				iconItem.ItemData = tmpItemData;
				
				// Unlocked icons get a leading underscore, which OnDressIconItemClicked strips
				// again.
				iconItemObject.name = (iconItem.Locked ? string.Empty : "_") + tmpItemData.itemInfo.name;
				if (tmpItemData is TallenorDressStyleCategoryItemData)
				{
					TallenorDressStyleCategoryItemData styleItemData = (tmpItemData as TallenorDressStyleCategoryItemData);
					TallenorDressStyleItemInfo styleItemInfo = (tmpItemData as TallenorDressStyleCategoryItemData).StyleItemInfo;
					iconItem.Selected = mDressController.StyleItemIsDressed(tmpItemData.itemInfo.name);
					// Group B unlocks everything after any store purchase, otherwise GPHelper sets
					// availability by position; the other group locks an item when its model pack
					// is locked and it has no reward unlock, and marks only unlocked items as new.
					if (GameData.SharedData.Group == UserGroup.B)
					{
						if (GameData.SharedData.HasAnyStorePurchase())
						{
							iconItem.Locked = false;
						}
						else
						{
							GPHelper.SetItemAvailability(iconItem, i, unlockedItems, true);
						}
					}
					else	// Control group
					{
						iconItem.Locked = mDressAssetManager.DressModelPackIsLocked(styleItemInfo.modelPack) && !mDressController.DressItemIsRewardUnlocked(styleItemData.StyleItemInfo.modelItem);
						iconItem.IsNew = (!iconItem.Locked) && mDressAssetManager.DressStylePackIsItemNewUnlocked((TallenorDressStylePackInfo)styleItemData.linkedIconPackBundleData.IconPackInfo, styleItemInfo.id);
					}
				}
				else if (tmpItemData is TallenorDressSkinCategoryItemData)
				{
					iconItem.Selected = mDressController.StyleItemIsSkinned(tmpItemData.itemInfo.name);
				}
				
				UIPlaySound playSound = iconItem.GetComponent<UIPlaySound>();
				if (null != playSound)
				{
					playSound.enabled = musicState;
				}
				
				UISprite sprite = iconItemObject.GetComponent<UISprite>();
				sprite.autoResizeBoxCollider = true;

				// Every second icon, counting the clear icon, hides its background so the
				// backgrounds alternate in pairs.
				if (itemCnt % 2 == 1)
				{
					iconItem.backgroundTarget.gameObject.SetActive (false);
				}
				itemCnt++;
			}
			
			// Add empty item
			int currentChildCount = grid.transform.childCount;
			// An odd count gets a filler made from the item prefab, with its collider disabled and
			// its background flipped, to complete the last pair.
			if (itemCnt % 2 == 1)
			{
				GameObject emptyItemObject = GlobalCommon.TallenorGlobalDefs.AddChild(grid.gameObject, "yEmpty", uiIconItemObjectPrefab);
				BoxCollider collider = emptyItemObject.GetComponent<BoxCollider>();
				if (null != collider)
				{
					collider.enabled = false;
				}
				GameUIDressIconSpriteButton emtyIconItem = emptyItemObject.GetComponent<GameUIDressIconSpriteButton>();
				emtyIconItem.backgroundTarget.transform.localEulerAngles = new Vector3(0f,-180f,0f);
			}
			
			currentChildCount = grid.transform.childCount;
			// The grid is padded to 12 children, so 5 icons plus one filler gets 6 more empty
			// cells. Sorting is turned off so the order of creation is kept.
			if (currentChildCount < 12)
			{
				for (int i = 0; i < 12 - currentChildCount; i++)
				{
					GlobalCommon.TallenorGlobalDefs.AddChild(grid.gameObject, "zEmpty", uiIconItemEmptyObjectPrefab);
				}
			}

			grid.sorting = UIGrid.Sorting.None;
			grid.repositionNow = true;
			
			Vector3 pt = pUIPanel.transform.localPosition;
			pt.y = mUiDressIconPanelOriginPosY;
			pUIPanel.transform.localPosition = pt;
			pUIPanel.clipOffset = Vector2.zero;
			
			// Categories flagged new are scrolled on by the full height of their rows.
			if(pUICategoryData.IsNew)
			{
				// numberOfRows is the number of rows rounded up, e.g. 7 items at 2 per line gives
				// 4; the offset is rows times cell height.
				int numberOfRows = ((tmpItemDatas.Count + grid.maxPerLine  - 1 ) / grid.maxPerLine ) ;
				float offset = numberOfRows * grid.cellHeight;
				pUIPanel.transform.localPosition += new Vector3(0,offset,0);
				pUIPanel.clipOffset -= new Vector2(0,offset);
			}
		}
		
		foreach (TallenorAssetBundleRefData refData in tmpRefDatas)
		{
			refData.CleanAllUnusedDatas();
		}
		mDressAssetManager.CleanAllUnusedUiAtlasDatas();
		
		mGameMainController.RequestCleanAssets();
	}
	
	/// <summary>
	/// Deselects the old button and selects the new one, and mCurrUICategoryData follows the
	/// selected button's data, becoming null when the argument is null. Returns true in every case.
	/// </summary>
	private bool SwitchUICategoryButton(GameUIDressCategoryFrameSpriteButton pCategoryButton)
	{
		if (null != mCurrSelectedCategoryButton)
		{
			mCurrSelectedCategoryButton.Selected = false;
			mCurrUICategoryData = null;
		}
		
		mCurrSelectedCategoryButton = pCategoryButton;
		if (null != mCurrSelectedCategoryButton)
		{
			mCurrSelectedCategoryButton.Selected = true;
			mCurrUICategoryData = mCurrSelectedCategoryButton.ItemData;
		}
		
		return true;
	}
	
	/// <summary>
	/// Idle variant used by UpdateIdleAnimation: 0 before any item click, then 1 or 2 as chosen in
	/// OnDressIconItemClicked.
	/// </summary>
	private int mUpdateIdleIndex = 0;
	GameUIDressIconSpriteButton mCurIconItem;
	
	/// <summary>
	/// Each variant queues its starting animation followed by Dress_Pos in random list mode;
	/// variants 1 and 2 first tell the controller to stop all animations.
	/// </summary>
	private void UpdateIdleAnimation()
	{
		switch(mUpdateIdleIndex)
		{
		case 0 :
			mAnimPlayerController.PlayCharacterAnimsQueue(GameCharacterAnimType.Common_Idle, GameCharacterAnimType.Dress_Pos, true, AnimListPlayMode.RandomList);
			break;
		case 1 :
			mAnimPlayerController.IsStopAll = true;
			mAnimPlayerController.PlayCharacterAnimsQueue(GameCharacterAnimType.Dress_Shang, GameCharacterAnimType.Dress_Pos, true, AnimListPlayMode.RandomList);
			break;
		case 2 :
			mAnimPlayerController.IsStopAll = true;
			mAnimPlayerController.PlayCharacterAnimsQueue(GameCharacterAnimType.Dress_Xia, GameCharacterAnimType.Dress_Pos, true, AnimListPlayMode.RandomList);
			break;
		}
	}

	/// <summary>
	/// Forward builds the next step, which may skip empty steps and reach the end, and then
	/// switches to the Makeup scene. Backward skips empty steps, and below index 0 switches to the
	/// Map scene, first clearing the groom-scene flag in game data and PlayerPrefs when both
	/// first-time flags are set. Any other step opens on its first category with both panels
	/// reloaded.
	/// </summary>
	private void SwitchDressUICategoryStep(bool pToNext)
	{
		if (pToNext)
		{
			mCurrDressUICategoryStepIndex++;
			if (mCurrDressUICategoryStepIndex < mData.DressCategoryStepOrders.Length)
			{
				InitUICategoryStepData();
			}
			if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length)
			{
				mGameMainController.WillSwitchNextScene(GameSceneId.Makeup);
				
				PlayEnd();
				return;
			}
		}
		else
		{
			mCurrDressUICategoryStepIndex--;
			// A step skipped on the way forward for having no items is skipped on the way back too.
			while (mCurrDressUICategoryStepIndex >= 0 && !mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].HasAvailableIconItemData)
			{
				mCurrDressUICategoryStepIndex--;
			}
			if (mCurrDressUICategoryStepIndex < 0)
			{
				if (mData.isFristLockGroomScene && mData.isFristOpenInvitation)
				{
					mData.FirstFromCover = true;
					mData.isFristLockGroomScene = false;
					PlayerPrefs.SetInt("isFristLockGroomScene",0);
				}
				mGameMainController.WillSwitchNextScene(GameSceneId.Map);
				
				PlayEnd();
				return;
			}
		}
		
		List<TallenorUIDressCategoryData> tmpCategoryDatas = mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].AvailableUICategoryDatas;
		// Every step entered here starts on its first available category.
		mCurrUICategoryData = tmpCategoryDatas[0];
		mCurrSelectedCategoryButton = null;
		mPlayStatus = PlayStatus.DressIconPrepare;
		
		UpdateDressPanel(true);
		
		UpdateIdleAnimation();
	}
	
	/// <summary>
	/// Sets whether the category panel is reloaded and starts hiding the icon panel;
	/// OnDressIconPanelDisappeared and DressIconPrepare carry on from there.
	/// </summary>
	private void UpdateDressPanel(bool pReloadCategory)
	{
		mUICategoryPanelShouldReload = pReloadCategory;
		
		mUiDressIconTransition.Disappear();
		DisableDressColorSlider();
	}
	
	/// <summary>
	/// Scrolling is disabled while the icon panel springs, at strength 13, to its position plus the
	/// clip offset's Y, which brings its content back to the resting scroll. The end action runs
	/// only after the spring reports finished.
	/// </summary>
	private IEnumerator DressIconPanelAppear(float pNormalizedTime, System.Action pEndAction)
	{
		UIScrollView scrollView = mUiDressIconTransition.GetComponent<UIScrollView>();
		scrollView.enabled = false;
		
		UIPanel panel = mUiDressIconTransition.GetComponent<UIPanel>();
		Vector3 pos = panel.transform.localPosition;
		pos.y = pos.y + (panel.clipOffset.y);
		SpringPanel springPanel = SpringPanel.Begin(mUiDressIconTransition.gameObject, pos, 13f); 
			
		bool finished = false;
		springPanel.onFinished = () => {finished = true;};
		while (!finished)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if (null != pEndAction)
		{
			pEndAction();
		}
		
		scrollView.enabled = true;
	}
	
	/// <summary>
	/// Springs the panel down by its clip height as well, so a clip region 400 high moves it 400
	/// units lower and out of view.
	/// </summary>
	private IEnumerator DressIconPanelDisappear(float pNormalizedTime, System.Action pEndAction)
	{
		UIScrollView scrollView = mUiDressIconTransition.GetComponent<UIScrollView>();
		scrollView.enabled = false;
		
		UIPanel panel = mUiDressIconTransition.GetComponent<UIPanel>();
		Vector3 pos = panel.transform.localPosition;
		pos.y = pos.y + (panel.clipOffset.y - panel.baseClipRegion.w);
		SpringPanel springPanel = SpringPanel.Begin(mUiDressIconTransition.gameObject, pos, 13f); 
			
		bool finished = false;
		springPanel.onFinished = () => {finished = true;};
		while (!finished)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if (null != pEndAction)
		{
			pEndAction();
		}
		
		scrollView.enabled = true;
	}

	/// <summary>
	/// Finds the step and UI sub-category holding a tapped garment by matching the sub-category
	/// name to the item's category and then the item itself. When found, that category becomes
	/// current and the step index is set to the step found; the panel is reloaded only if the step
	/// changed, while the category selection is always refreshed.
	/// </summary>
	protected void SelectDressIconCategoryItemIcon(TallenorDressStyleCategoryItemData pItemData)
	{
		bool itemFound = false;
		bool catrogeryChanged = false;
		
		GameDressMainCategory[] mainCategoies = mData.DressCategoryStepOrders;
		for (int i = 0; i < mainCategoies.Length; i++)
		{
			foreach (string uiSubCategoryName in mData.DressUISubCategoryInfos(mData.DressCategoryStepOrders[i]).Values)
			{
				TallenorUIDressCategoryData uiSubCategoryData = mDressAssetManager.DressUICategoryData(uiSubCategoryName);
				if (null == uiSubCategoryData)
				{
					continue;
				}
				
				if (!uiSubCategoryData.ShouldShowInPanel)
				{
					continue;
				}
				
				if (!pItemData.StyleItemInfo.category.Equals(uiSubCategoryName))
				{
					continue;
				}
				
				List<TallenorDressCategoryItemPackData> itemPackDatas = uiSubCategoryData.CategoryItemPackDatas;
				if (null == itemPackDatas || itemPackDatas.Count <= 0)
				{
					continue;
				}
				
				foreach (TallenorDressCategoryItemPackData itemPackData in itemPackDatas)
				{
					foreach (TallenorDressIconCategoryItemData itemData in itemPackData.ItemDatas.Values)
					{
						if (itemData == pItemData)
						{
							itemFound = true;
							
							if (mCurrDressUICategoryStepIndex != i)
							{
								catrogeryChanged = true;
							}
							
							mCurrUICategoryData = uiSubCategoryData;
							// Steps not visited yet are built in order up to the item's step, as Next builds them.
							while (mCurrDressUICategoryStepIndex < i)
							{
								mCurrDressUICategoryStepIndex++;
								InitUICategoryStepData();
							}
							// InitUICategoryStepData can skip past empty steps, so the index is
							// set back to the step that holds the item.
							mCurrDressUICategoryStepIndex = i;
							break;
						}
					}
				}
				
				if (itemFound)
				{
					break;
				}
			}
			
			if (itemFound)
			{
				break;
			}
		}
		
		if (itemFound)
		{
			UpdateDressPanel(catrogeryChanged);
			mUICategoryPanelShouldRefresh = true;
			mPlayStatus = PlayStatus.DressIconPrepare;
		}
		else
		{
			Debug.Log("Can't find Category - " + pItemData.itemInfo.name);
		}
	}
	
	private Dictionary<string, Dictionary<string, TallenorDressIconCategoryItemData>> mSuitDatas;
	
	/// <summary>
	/// Marks the category button whose data is the current category as selected.
	/// </summary>
	private void RefreshCategoryItems()
	{
		UIGrid grid = mUiDressCategoryPanel.GetComponentInChildren<UIGrid>();
		
		foreach (GameUIDressCategoryFrameSpriteButton categoryButton in grid.gameObject.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>())
		{
			if (categoryButton.ItemData == mCurrUICategoryData)
			{
				SwitchUICategoryButton(categoryButton);
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns null for a null argument; otherwise it walks the packs of mCurrUICategoryData and
	/// returns the first item, in pack order, that the controller reports as dressed.
	/// </summary>
	private TallenorDressIconCategoryItemData GetSelectedDressIconCategoryItem(TallenorUIDressCategoryData pUICategoryData)
	{
		if (null == pUICategoryData)
		{
			return null;
		}
		
		List<TallenorDressCategoryItemPackData> itemPackDatas = mCurrUICategoryData.CategoryItemPackDatas;
		if (null != itemPackDatas && itemPackDatas.Count > 0)
		{
			foreach (TallenorDressCategoryItemPackData itemPackData in itemPackDatas)
			{
				foreach (TallenorDressIconCategoryItemData itemData in itemPackData.ItemDatas.Values)
				{
					if (mDressController.StyleItemIsDressed(itemData.itemInfo.name))
					{
						return itemData;
					}
				}
			}
		}
		
		return null;
	}
	
	GameScoreManager mScore;
	
	private void UpdatePopularValue()
	{
		List<string> oldCategories = new List<string>();

		foreach (string currCategory in mDressController.mDressedSytleItemLinkedRenderers.Keys)
		{
			TallenorDressStyleCategoryItemData currItemData = mDressController.CurrStyleItemData(currCategory);
			if (null != currItemData)
			{
				oldCategories.Add(currItemData.StyleItemInfo.category);
			}
		}
	}
	
	/// <summary>
	/// Shows the color buttons only when the current category has a dressed item whose category
	/// supports color change, and hides them otherwise.
	/// </summary>
	private void EnableDressColorSlider()
	{
		if (null == mCurrUICategoryData)
		{
			return;
		}
		
		TallenorDressStyleCategoryItemData styleItemData = (TallenorDressStyleCategoryItemData) GetSelectedDressIconCategoryItem(mCurrUICategoryData);
		
		if (styleItemData==null || !mData.GetDressSupportChangeColor(styleItemData.StyleItemInfo.category))
		{
			DisableDressColorSlider();
			return;
		}
	
		StartCoroutine(ActiveDressColorSlider());
		
	}
	
	private void DisableDressColorSlider()
	{
		ShowColorButtons(false);
	}
	
	/// <summary>
	/// Waits for the category's icon atlases, then gives every color button the dressed item and
	/// selects the default one. Items whose last-clicked icon name contains "style 025" or "style
	/// 028" go through SetItemData with that icon's item, and mCurIconItem is cleared so this runs
	/// once per click.
	/// </summary>
	private IEnumerator ActiveDressColorSlider()
	{
		while (!mDressController.UiCategoryIconUiAtlasesIsReady(mCurrUICategoryData))
		{
			yield return new WaitForEndOfFrame();
		}
		
		TallenorDressIconCategoryItemData itemData = GetSelectedDressIconCategoryItem(mCurrUICategoryData);
		if (null == itemData)
		{
			Debug.Log("Can't find any CategoryItem is selected.");
			DisableDressColorSlider();
			yield break;
		}
		
		GameDressColorButton[] buttons = mUiRootTrans.GetComponentsInChildren<GameDressColorButton>();
		foreach (GameDressColorButton button in buttons)
		{
			button.ItemData = itemData;
			button.Selected = false;
			if(button.isDefult)
			{
				button.Selected = true;
			}
		}
		
		if(null!=mCurIconItem)
		{
			if(mCurIconItem.name.Contains("style 025") || mCurIconItem.name.Contains("style 028"))
			{
				foreach (GameDressColorButton button in buttons)
				{
					button.SetItemData(mCurIconItem.ItemData);
				}
			}
		}
		
		mCurIconItem = null;
		
		ShowColorButtons(true);
	}
	
	private void SetFromDressup()
	{
		mData.FromDressup = true;
	}
	
	/// <summary>
	/// Viewport x from 0 to 1 becomes -1 to 1 times yawAmount, so x = 0.75 with an amount of 20
	/// gives a yaw of 10. The pitch of 10 degrees is divided by the root's world scale, giving 5 at
	/// scale 2.
	/// </summary>
	private void MakeCharacterFaceToCamera()
	{
		Vector3 vpPos = mCharacterAutoYaw.uiCamera.WorldToViewportPoint(mCharacterRootTrans.position);
		mCharacterRootTrans.localRotation = Quaternion.Euler(10f / mCharacterRootTrans.lossyScale.x, (vpPos.x * 2f - 1f) * mCharacterAutoYaw.yawAmount, 0);
	}
	
	/// <summary>
	/// Only style categories refocus, using the focus position, scale and angle of their first
	/// category; any category other than shoes resets the auto-yaw target to 6.5 and clears the
	/// shoes flag.
	/// </summary>
	private void AutoFocusSceneContent()
	{
		if (null != mCurrUICategoryData)
		{
			if (mCurrUICategoryData is TallenorUIDressStyleCategoryData)
			{
				string categoryName = mCurrUICategoryData.Categories[0];
				
				if(categoryName != "shoes")
				{
					mAutoYawX = 6.5f;
					mIsShoes = false;
				}
				
				TallenorDressGlobalCatetoryInfo categoryInfo = mDressAssetManager.GetDressCategoryInfo(categoryName);
                StartCoroutine(FocusSceneContent(categoryInfo.focusPos, Vector3.one * categoryInfo.focusScale, categoryInfo.focusAngle, -1f));
			}
		}
	}
	
	private float mAutoYawX;
	
	private bool mIsShoes;
	
	/// <summary>
	/// Moves the content root, its scale and the character's yaw toward a target while keeping the
	/// root's current x. A running focus is stopped and waited for first, and a focus started after
	/// shoes were chosen always scales to 1.5. This focus stops early when force-stop is set.
	/// </summary>
	private IEnumerator FocusSceneContent(Vector3 pPosition, Vector3 pScale, float pCharacterAngle, float pDuration)
	{
		if(mIsShoes)
		{
			pScale = Vector3.one*1.5f;
		}
		if (mContentIsFocusing)
		{
			mContentFocusForceStop = true;
		}
		
		while (mContentIsFocusing)
		{
			yield return new WaitForEndOfFrame();
		}
		
		mContentIsFocusing = true;
		
		pPosition.x = mContentRootTrans.localPosition.x;
		
		Vector3 characterEulerAngles = mCharacterTrans.localEulerAngles;
		characterEulerAngles.y = GlobalCommon.TallenorGlobalDefs.WrapAngle(characterEulerAngles.y);
		pCharacterAngle = GlobalCommon.TallenorGlobalDefs.WrapAngle(pCharacterAngle);	
		// The angle difference is wrapped, so a turn from 350 to 10 degrees covers 20 degrees, not
		// 340.
		float angle = GlobalCommon.TallenorGlobalDefs.WrapAngle(pCharacterAngle - characterEulerAngles.y);
		// The turn goes the short way round.
		pCharacterAngle = characterEulerAngles.y + angle;
		
		// A negative duration is computed as distance / 4 + scale distance + |angle| / 90, clamped
		// to 1–2 s; a move of 2 with no scale change and a 45 degree turn gives 1 s.
		if (pDuration < 0f)
		{
			pDuration = Vector3.Distance(pPosition, mContentRootTrans.localPosition) / 4f;
			pDuration += Vector3.Distance(pScale, mContentRootTrans.localScale);
			pDuration += Mathf.Abs(angle) / 90f;
			pDuration = Mathf.Clamp(pDuration, 1f, 2f);
		}
		
		float time = 0f;
		while (time < pDuration)
		{
			yield return new WaitForEndOfFrame();
			
			time += Time.deltaTime;
			
			pPosition.x = mContentRootTrans.localPosition.x;
		
			// Each frame blends from the current value toward the target with t = time / duration,
			// so the motion slows as it nears the end. The final values are set exactly after the
			// loop.
			mContentRootTrans.localPosition = Vector3.Lerp(mContentRootTrans.localPosition, pPosition, time / pDuration);
			mContentRootTrans.localScale = Vector3.Lerp(mContentRootTrans.localScale, pScale, time / pDuration);
			
			characterEulerAngles.y = Mathf.Lerp(characterEulerAngles.y, pCharacterAngle, time / pDuration);
			characterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
			characterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
			mCharacterTrans.localEulerAngles = characterEulerAngles;
			FitToBackgroundEdges();

			// Auto-yaw amount moves toward mAutoYawX at a rate of three times the frame time.
			mCharacterAutoYaw.xawAmount = Mathf.Lerp(mCharacterAutoYaw.xawAmount, mAutoYawX, Time.deltaTime * 3);
			
			if (mContentFocusForceStop)
			{
				mContentFocusForceStop = false;
				mContentIsFocusing = false;
				yield break;
			}
		}
		
		pPosition.x = mContentRootTrans.localPosition.x;
		
		mContentRootTrans.localPosition = pPosition;
		mContentRootTrans.localScale = pScale;
		
		characterEulerAngles.y = pCharacterAngle;
		characterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
		characterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
		mCharacterTrans.localEulerAngles = characterEulerAngles;
		FitToBackgroundEdges();
		
		mContentIsFocusing = false;
	}
	
	/// <summary>
	/// Keeps the background filling the view: if its upper edge has moved below the recorded upper
	/// screen limit, or its lower edge above the lower limit, the content root is moved vertically
	/// by the world distance between them. At most one edge is corrected per call.
	/// </summary>
	private void FitToBackgroundEdges()
	{
		if (null == mBackgroundTrans || null == mContentRootTrans)
		{
			return;
		}
		
		float height = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2;
		Vector3 pt = mBackgroundTrans.localPosition;
		pt.y += height;
		pt = mBackgroundRootTrans.TransformPoint(pt);
		Vector3 screenPos = mMainCamera.WorldToScreenPoint(pt);
		if (screenPos.y < mBackgroundUpperEdgeScreenPosY)
		{
			Vector3 lastPos = GlobalCommon.TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundUpperEdgeScreenPosY), pt.z);
			Vector3 offset = lastPos - pt;
			offset.x = 0f;
			offset.z = 0f;
			mContentRootTrans.position += offset;
			return;
		}
		
		pt = mBackgroundTrans.localPosition;
		pt.y -= height;
		pt = mBackgroundRootTrans.TransformPoint(pt);
		screenPos = mMainCamera.WorldToScreenPoint(pt);
		if (screenPos.y > mBackgroundLowerEdgeScreenPosY)
		{
			Vector3 lastPos = GlobalCommon.TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundLowerEdgeScreenPosY), pt.z);
			Vector3 offset = lastPos - pt;
			offset.x = 0f;
			offset.z = 0f;
			mContentRootTrans.position += offset;
			return;
		}
	}
	
	private void ResumeDressPlayStatus()
	{
		mPlayStatus = PlayStatus.DressPlay;
	}
	
	/// <summary>
	/// Plays an idle animation's audio only when music is on, adding an AudioSource on first use. A
	/// clip of the same name that is already looping, with a looping request, returns early;
	/// otherwise the current clip is unloaded, the named clip is loaded from Resources, and it
	/// plays with the requested loop setting.
	/// </summary>
	private void PlayAnimAudio(TallenorRoleIdleAnimAudioData pAudioData)
	{
		if (!GlobalCommon.TallenorGlobalDefs.Settings_MusicIsOn)
		{
			return;
		}
		
		if (null == GetComponent<AudioSource>())
		{
			gameObject.AddComponent<AudioSource>();
			GetComponent<AudioSource>().playOnAwake = false;
		}
			
		if ((null == GetComponent<AudioSource>()) || (null == pAudioData) || !GetComponent<AudioSource>().enabled)
		{
			return;
		}
		
		if (string.IsNullOrEmpty(pAudioData.AudioResourceName))
		{
			return;
		}
		
		if (null != GetComponent<AudioSource>().clip && GetComponent<AudioSource>().clip.name == pAudioData.AudioResourceName)
		{
			if (GetComponent<AudioSource>().loop && pAudioData.AudioIsLoop)
			{
				return;
			}
			else if (GetComponent<AudioSource>().loop)
			{
				GetComponent<AudioSource>().loop = false;
			}
			else
			{
				GetComponent<AudioSource>().loop = true;
				if (!GetComponent<AudioSource>().isPlaying)
				{
					GetComponent<AudioSource>().Play();
				}
			}
		}
		
		if (null != GetComponent<AudioSource>().clip)
		{
			Resources.UnloadAsset(GetComponent<AudioSource>().clip);
			GetComponent<AudioSource>().clip = null;
		}
		
		AudioClip clip = Resources.Load(pAudioData.AudioResourceName, typeof(AudioClip)) as AudioClip;
		if (null == clip)
		{
			return;
		}

		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().loop = pAudioData.AudioIsLoop;
		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Keeps the suit item's icon selected for 2.5 seconds, then deselects it.
	/// </summary>
	private IEnumerator SuitItemClicked(TallenorDressStyleCategoryItemData pStyleItemData)
	{
		pStyleItemData.linkedUiIconItem.Selected = true;
		
		yield return new WaitForSeconds(2.5f);
		
		pStyleItemData.linkedUiIconItem.Selected = false;
	}
	
	/// <summary>
	/// Shows or hides every color button under the UI root.
	/// </summary>
	public void ShowColorButtons(bool status)
	{
		foreach (GameDressColorButton button in mUiRootTrans.GetComponentsInChildren<GameDressColorButton>())
		{
			button.ShowColorButton(status);
		}
	}
	
	/// <summary>
	/// Returns the item of the first color button under the UI root, which the tap handler compares
	/// against the tapped garment.
	/// </summary>
	public TallenorDressIconCategoryItemData GetCollorButtonItemData()
	{
		GameDressColorButton button = mUiRootTrans.GetComponentInChildren<GameDressColorButton>();

		if(button.ItemData != null)
		{
			return button.ItemData;
		}
		return null;
	}
}
