/*
 * Runs the makeup scene. It prepares the character and the background, builds category buttons and
 * an icon grid for each category step, and lets the player either dress a style item onto the
 * character or drag a makeup tool that paints onto the face. PlayStart sets the step index to -1
 * and steps forward, which builds the step data and sets the status to DressIconPrepare.
 * PlayUpdate then waits for assets and for the icon panel to hide, refills the grid and returns to
 * DressPlay, the only status in which scene and UI touches are accepted. Icon clicks and tool
 * drags mark categories as used in the shared GameData result dictionaries, which CleanContent
 * turns into a score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using UnityEngine;

using TallenorCommon.SceneManagement;

public class GameMakeUpSceneManager : GameSceneManagerBase
{
	/// <summary>
	/// States polled by PlayUpdate. DressPrepare, DressIconPrepare and DressSkinSwitch each wait
	/// for their assets, then hand back to DressPlay through ResumeDressPlayStatus.
	/// </summary>
	private	enum	PlayStatus
	{
		None	= 0x00,
		DressPrepare,
		DressIconPrepare,
		DressPlay,
		DressSkinSwitch,
		DressMakeUpMode, // 化妆模式

	}

	private bool mMakeUpMode = false;

	/// <summary>
	/// Current play state. AllowSceneTouch and AllowUITouch both refuse input unless it is
	/// DressPlay, so any waiting state blocks interaction until PlayUpdate resumes play.
	/// </summary>
	private	PlayStatus		mPlayStatus;
	private	GameData					mData;
	private TallenorDressController			mDressController;
	private TallenorDressAssetManager		mDressAssetManager;
	public	string						backgroundResourceName;
	private UITexture					mBackground;
	/// <summary>
	/// InitUI loads this atlas in the variant that matches the device. It is then given to every UI
	/// sprite that has no atlas and to each category button created later.
	/// </summary>
	public	string						needMatchedUIAtlasResourceName	= "uiatlas_common";
	private UIAtlas						mNeedMatchedUIAtlas;
	public GameObject					uiCategoryButtonObjectPrefab;
	private UIPanel						mUiDressCategoryPanel;
	private	GameUIDressCategoryFrameSpriteButton	mCurrSelectedCategoryButton;
	/// <summary>
	/// UpdateDressPanel sets this flag. When it is true, the DressIconPrepare branch of PlayUpdate
	/// also rebuilds the category buttons once and then clears it.
	/// </summary>
	private bool						mUICategoryPanelShouldUpdated;
	/// <summary>
	/// Y position of the category panel as found in InitUI. It is restored each time the category
	/// buttons are rebuilt, so every rebuilt list starts from the same vertical scroll.
	/// </summary>
	private	float						mUiDressCategoryPanelOriginPosY;
	public GameObject					uiIconItemObjectPrefab_eyebrows_shap;
	public GameObject					uiIconItemObjectPrefab_eyelash;
	public GameObject					uiIconItemObjectPrefab_eyeline;
	public GameObject					uiIconItemObjectPrefab_eyeshadow;
	public GameObject					uiIconItemObjectPrefab_lip_gloss;
	public GameObject					uiIconItemObjectPrefab_lipstick;
	public GameObject					uiIconItemObjectPrefab_painting;
	public GameObject					uiIconItemObjectPrefab_pupil;
	public GameObject					uiIconItemObjectPrefab_rouge;
	public GameObject					uiIconClearItemObjectPrefab;
	/// <summary>
	/// Grid cell height per category, keyed by the first category name of a UI category.
	/// SwitchUiDressIconButtons reads it with the indexer, so a category missing here throws
	/// KeyNotFoundException.
	/// </summary>
	private	Dictionary<string, float>	mCategoryUiGridCellHeight = new Dictionary<string,float>();
	/// <summary>
	/// X position given to the icon panel after each grid rebuild, keyed like the cell heights.
	/// Only the x component is read.
	/// </summary>
	private	Dictionary<string, Vector3>	mCategoryUiPanelSpringPosition = new Dictionary<string, Vector3>();
	private TallenorUITransitionPlayer		mUiDressIconTransition;
	private UIPanel						mUiDressIconPanel;

	private	Vector3						mHitPointPos;
	private Vector3						mHitPointOffset;
	/// <summary>
	/// mContentIsFocusing is true while a FocusSceneContent coroutine is moving the character, and
	/// it blocks scene touches meanwhile. mContentFocusForceStop asks the running focus to quit so
	/// that a newer one can start.
	/// </summary>
	private bool						mContentIsFocusing;
	private bool						mContentFocusForceStop;
	/// <summary>
	/// Index into DressCategoryStepOrders, and -1 before the first step or after PlayEnd.
	/// SwitchDressUICategoryStep moves it and ends play once it leaves the valid range.
	/// </summary>
	private	int							mCurrDressUICategoryStepIndex;
	/// <summary>
	/// One entry per step, allocated on first use and filled by InitUICategoryStepData. Each entry
	/// holds the UI categories and icon items available in that step.
	/// </summary>
	private	GameDressUICategoryStepData[]	mDressUICategoryStepDatas;
	private TallenorUIDressCategoryData		mCurrUICategoryData;
	private TallenorUITransitionPlayer		mMakeUpBGPanelTransition;

	/// <summary>
	/// Renderers of dressed items whose categories appear in makeupHideCategorys. InitContent
	/// deactivates them and CleanContent reactivates them.
	/// </summary>
	private	List<SkinnedMeshRenderer>	mHideCategorys;
	private MeshCollider 				mMeshCollider;
	private GameScoreManager			mGameScore;
	public GameObject 					unlockEffectPrefab;
	/// <summary>
	/// Names of items unlocked through the reward flow during this scene. The list is passed to
	/// GPHelper when group B icons are laid out or refreshed.
	/// </summary>
	private	List<string>				unlockedItems = new List<string>();
	private UITexture					mLeftBgTexture;
	private UITexture					mRightBgTexture;

	private GameMakeupController		mMakeupController;
	private	float						mUiDressIconPanelOriginPosX;
	/// <summary>
	/// Sign objects that CreateSigns spawns under the character, one field per paintable category.
	/// CleanSigns destroys at most one of them per call.
	/// </summary>
	private GameObject					mEyelineAni;
	private GameObject					mEyeshadowAni;
	private GameObject					mRougeAni;
	private GameObject					mLipStickAni;
	private GameObject					mLipGlossAni;
	/// <summary>
	/// Set once a category's sign has been cleaned with pStatus true, as happens when a drag
	/// starts. After that, CreateSigns no longer spawns the sign for that category.
	/// </summary>
	private bool						mEyelineCourse = false;
	private bool						mEyeshadowCourse = false;
	private bool						mRougeCourse = false;
	private bool						mLipStickCourse = false;
	private bool						mLipGlossCourse = false;
    /// <summary>
    /// Holds the screen UI camera and its original multi-touch setting. InitUI turns multi-touch
    /// off and CleanUI restores the saved value.
    /// </summary>
    private	UICamera					mScreenUICamera;
    private bool                        mScreenUICameraMultiTouch;
	/// <summary>
	/// Draggable tool whose drag and press events are routed to the makeup controller to paint onto
	/// the face.
	/// </summary>
	private	GameMakeupToolController	mMakeupToolController;
	public GameObject					uiIconItemObjectPrefab_Cleaner;
	/// <summary>
	/// Cleaner widget that SwitchUiDressIconButtons adds to the grid for paintable categories.
	/// Releasing it resets the tool and the current makeup step.
	/// </summary>
	private GameMakeupCleanerController mCurMakeupCleanerController;
	private bool						mUiDraging;
	private float						mDelataMoveY;

	/// <summary>
	/// Icon data and button chosen last in the grid. OnDressIconItemClicked clears the old icon's
	/// Selected flag before it stores a new pair.
	/// </summary>
	private TallenorDressStyleCategoryItemData	mSelectedIconItemData;
	private GameUIDressIconSpriteButton	mSelectedIconButton;

	protected override void Init()
	{
		base.Init();
		// Caches the shared singletons used throughout the scene, then resets the per-category
		// result dictionaries for this visit.
		mDressController = TallenorDressController.SharedController;
		mDressAssetManager = TallenorDressAssetManager.SharedManager;
		mData = GameData.SharedData;
		mMakeupController = GameMakeupController.SharedController;

		// 初始化角色模型显示状态
		mCharacterRootTrans.gameObject.SetActive(true);
		mCharacterTrans.gameObject.SetActive(true);

		// 根据化妆选项创建数据列表
		if (mData.makeupMakeOptionResult == null)
		{
			mData.makeupMakeOptionResult = new Dictionary<string, bool>();
		}

		if (mData.makeupDressOptionResult == null)
		{
			mData.makeupDressOptionResult = new Dictionary<string, bool>();
		}

		// Paintable categories (DressUICategoryAllowMakeup) are reset to false on every entry.
		// Dress-only categories are added only when missing, so a true value from an earlier visit
		// survives.
		foreach (string category in mData.DressStepCategoryNames(GameDressMainCategory.Makeup))
		{
			if (mData.DressUICategoryAllowMakeup(category))
			{
				if (mData.makeupMakeOptionResult.ContainsKey(category))
				{
					mData.makeupMakeOptionResult[category] = false;
				}
				else
				{
					mData.makeupMakeOptionResult.Add(category, false);
				}
			}
			else
			{
				if (!mData.makeupDressOptionResult.ContainsKey(category))
				{
					mData.makeupDressOptionResult.Add(category, false);
				}
			}
		}
	
		mGameScore = GameScoreManager.SharedScore;

		// init category ui grid cell height
		// init category ui panel spring position
		mCategoryUiGridCellHeight.Add("eyebrow",   100);
		// Add throws on duplicate keys, so Init must run only once per instance. Keys must equal
		// the first category name of each UI category that is shown.
		mCategoryUiGridCellHeight.Add("lipstick",  95);
		mCategoryUiGridCellHeight.Add("lip_gloss", 95);
		mCategoryUiGridCellHeight.Add("cheek",     117);
		mCategoryUiGridCellHeight.Add("eyeshadow", 116);
		mCategoryUiGridCellHeight.Add("eyeliner",  95);
		mCategoryUiGridCellHeight.Add("eyelash",   110);
		mCategoryUiGridCellHeight.Add("eyecolor",  110);
		mCategoryUiGridCellHeight.Add("painting",  110);
		// Only the x of these vectors is applied to the icon panel.
		mCategoryUiPanelSpringPosition.Add("eyebrow",   new Vector3(-220, 0, 0));
		mCategoryUiPanelSpringPosition.Add("lipstick",  new Vector3(-215, 0, 0));
		mCategoryUiPanelSpringPosition.Add("lip_gloss", new Vector3(-215, 0, 0));
		mCategoryUiPanelSpringPosition.Add("cheek",     new Vector3(-215, 0, 0));
		mCategoryUiPanelSpringPosition.Add("eyeshadow", new Vector3(-215, 0, 0));
		mCategoryUiPanelSpringPosition.Add("eyeliner",  new Vector3(-215, 0, 0));
		mCategoryUiPanelSpringPosition.Add("eyelash",   new Vector3(-220, 0, 0));
		mCategoryUiPanelSpringPosition.Add("eyecolor",  new Vector3(-220, 0, 0));
		mCategoryUiPanelSpringPosition.Add("painting",  new Vector3(-220, 0, 0));
	}

	protected override bool IsSceneReadyForInitialization
	{
		get
		{
			// Holds scene initialization until the dress controller reports every basic dress item
			// prepared.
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
	
		// Adds UI, content and background to the element types the base class manages for this
		// scene.
		mOwnedSceneElementTypes |= TallenorSceneManagerBase.SceneElementType.UI | TallenorSceneManagerBase.SceneElementType.Content | TallenorSceneManagerBase.SceneElementType.Background;
	}
	
	protected override void InitBackgroundDistance()
	{
		base.InitBackgroundDistance();
		// Brings the background to two thirds of the base distance; for example, 15 becomes 10.
		mBackgroundDistance /= 1.5f;
	}

	protected override void InitBackground()
	{
		base.InitBackground();
		// The background texture is scaled 1.7 in x and y, then placed one unit along local z.
		mBackground = GenerateBackgroundUiTexture(new Vector3(1.7f, 1.7f, 1.0f), 0, null, backgroundResourceName);
		mBackground.transform.localPosition = Vector3.forward * 1;
	}

	/// <summary>
	/// Destroys each background texture that exists and nulls its field, so a repeated call does
	/// nothing before the base cleanup runs.
	/// </summary>
	protected override void CleanBackground()
	{
		if (mBackground != null)
		{
			GameObject.Destroy(mBackground.gameObject);
			mBackground = null;
		}

		if (mLeftBgTexture != null)
		{
			GameObject.Destroy(mLeftBgTexture.gameObject);
			mLeftBgTexture = null;
		}

		if (mRightBgTexture != null)
		{
			GameObject.Destroy(mRightBgTexture.gameObject);
			mRightBgTexture = null;
		}

		base.CleanBackground();
	}

	protected override void InitContent()
	{
		base.InitContent();
		// Applies the pending style items and stops the idle animation. It then disables the
		// animation player so that the breathe clip below plays directly on the Animation
		// component.
		mDressController.UpdateStyleItems(true, true, true);
		mDressController.StopCharacterIdleAnimation(false);

		mCharacterAnimationPlayer.enabled = false;

		mCharacterTrans.GetComponent<Animation>().Play("breathe");
		// The first MegaMorph under the character is the makeup target. If its material has a
		// _DetailTex3 slot, the slot receives a new empty Texture in place of whatever it held.
		MegaMorph makeupTargetMorph = mCharacterTrans.GetComponentInChildren<MegaMorph>();
		SkinnedMeshRenderer skin = makeupTargetMorph.GetComponentInChildren<SkinnedMeshRenderer>();
		if(skin.material.HasProperty("_DetailTex3"))
		{
			skin.material.SetTexture("_DetailTex3", new Texture());
		}

		// 获取化妆操作目标
		mMakeupController.SetMakeupTarget(makeupTargetMorph.transform);

		// Each category in makeupHideCategorys that has a dressed renderer is hidden for the scene
		// and remembered so that CleanContent can show it again.
		mHideCategorys = new List<SkinnedMeshRenderer>();
		foreach (string hideCategory in mData.makeupHideCategorys)
		{
			SkinnedMeshRenderer styleRenderer = FindCurDressedStyleMeshRenderer(hideCategory);
			if (styleRenderer != null)
			{
				styleRenderer.gameObject.SetActive(false);
				mHideCategorys.Add(styleRenderer);
			}
		}

		// Places the character large and close for face work. resetCharacterPos later targets
		// nearly the same values, but FocusSceneContent keeps the current x, so only y, scale and
		// angle are animated.
		mCharacterRootTrans.transform.position = new Vector3(0.15f, -3.25f, 0f);
		mCharacterRootTrans.transform.localScale = new Vector3(6f, 6f, 6f);
		mCharacterTrans.transform.localEulerAngles = Vector3.zero;

		// Reapplies the painting chosen on an earlier visit once its assets have loaded.
		if (mData.lastMakeupPainting != null)
		{
			StartCoroutine(addLastPainting());
		}
	}

	/// <summary>
	/// Queues the remembered painting items, polls each frame until the dress controller reports
	/// them ready, then applies them with all three update flags false.
	/// </summary>
	IEnumerator addLastPainting()
	{
		mDressController.PrepareDesignStyleItems(mData.lastMakeupPainting);
		while (!mDressController.AllWillAddedStyleItemsIsReady)
		{
			yield return new WaitForEndOfFrame();
		}
		mDressController.UpdateStyleItems(false, false, false);
	}

	protected override void CleanContent()
	{
		// Adds 20 for each category marked true in either result dictionary. For example, three
		// painted categories and one dressed category give 80, which is stored as this scene's
		// score.
		int tMakeUpScore = 0;

		foreach (string s in mData.makeupMakeOptionResult.Keys)
		{
			if (mData.makeupMakeOptionResult[s])
			{
				tMakeUpScore += 20;
			}
		}

		foreach (string s in mData.makeupDressOptionResult.Keys)
		{
			if (mData.makeupDressOptionResult[s])
			{
				tMakeUpScore += 20;
			}
		}

		Debug.LogWarning("tMakeUpScore : " + tMakeUpScore);

		mGameScore.setModelWithoutItem(GameSceneNames.MakeUp,tMakeUpScore);

		// Restores the renderers hidden in InitContent, skipping any that have since been
		// destroyed.
		foreach (SkinnedMeshRenderer styleRenderer in mHideCategorys)
		{
			if (styleRenderer != null)
			{
				styleRenderer.gameObject.SetActive(true);
			}
		}

		if (mCharacterTrans != null)
		{
			mCharacterTrans.gameObject.SetActive(false);
		}

		// 清理菜单prefab
		uiIconItemObjectPrefab_eyebrows_shap = null;
		// Drops the serialized prefab references. No further icon grid can be built after this
		// point.
		uiIconItemObjectPrefab_eyelash       = null;
		uiIconItemObjectPrefab_eyeline       = null;
		uiIconItemObjectPrefab_eyeshadow     = null;
		uiIconItemObjectPrefab_lip_gloss     = null;
		uiIconItemObjectPrefab_lipstick      = null;
		uiIconItemObjectPrefab_painting      = null;
		uiIconItemObjectPrefab_pupil         = null;
		uiIconItemObjectPrefab_rouge         = null;
		uiIconClearItemObjectPrefab          = null;
		mLastIconItem = null;

		// Releases makeup assets before the base content cleanup runs.
		CleanUsingAssets();

		base.CleanContent();
	}
	
	protected override void InitUI()
	{
		base.InitUI();
		mUiRootTrans.gameObject.name = "UI Root (2D) - MakeUp";
		mNeedMatchedUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(needMatchedUIAtlasResourceName);
		
		// Passing true also returns inactive sprites, so hidden widgets receive the atlas before
		// they are first shown.
		UISprite[] tSprites = mUiRootTrans.GetComponentsInChildren<UISprite>(true);
		if (tSprites != null && tSprites.Length > 0)
		{
			foreach (UISprite tSprite in tSprites)
			{
				if (tSprite.atlas == null)
				{
					tSprite.atlas = mNeedMatchedUIAtlas;
				}
			}
		}

		// 这是ui分类菜单
		GameObject goDressCategoryPanel	= GameObject.FindWithTag("UIPanel_DressCategory");
		// Both panels are found by tag, so the scene must contain objects tagged
		// UIPanel_DressCategory and UIPanel_DressIcon.
		mUiDressCategoryPanel			= goDressCategoryPanel.GetComponent<UIPanel>();
		mUiDressCategoryPanelOriginPosY	= mUiDressCategoryPanel.transform.localPosition.y;
		
		GameObject goDressIconPanel	= GameObject.FindWithTag("UIPanel_DressIcon");
		mUiDressIconPanel			= goDressIconPanel.GetComponentInChildren<UIPanel>();
		Vector3	vUiDressIconOriginPos = mUiDressIconPanel.transform.localPosition;
		// The icon panel's transition player uses the spring coroutines defined below for its
		// motion. PlayUpdate polls its IsHided state to know when the grid can be swapped.
		mUiDressIconTransition		= goDressIconPanel.GetComponentInParent<TallenorUITransitionPlayer>();
		mUiDressIconTransition.onUIAppeared		+= OnDressIconPanelAppeared;
		mUiDressIconTransition.onUIDisappeared	+= OnDressIconPanelDisappeared;
		mUiDressIconTransition.appearCoroutneFunc		= DressIconPanelAppear;
		mUiDressIconTransition.disappearCoroutneFunc	= DressIconPanelDisappear;

		// 打开声效开关
		bool aUiSoundIsOn = mMainController.MusicIsOn;
		// Every sprite button and switch button under the UI root is hooked to the shared click
		// handlers. Its click sound follows the music setting read once here.
		foreach (GameUISpriteIDButton tSprBtton in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
		{
			tSprBtton.onWidgetClicked	+= OnSpriteButtonClicked;
			tSprBtton.onWidgetPressed	+= OnSpriteButtonPressed;
			UIPlaySound		tSound		= tSprBtton.GetComponent<UIPlaySound>();
			if(null != tSound)
			{
				tSound.enabled			= aUiSoundIsOn;
			}
		}

		// 打开声效开关
		foreach (GameUISwitchSpriteIDButton tSwtButton in mUiRootTrans.GetComponentsInChildren<GameUISwitchSpriteIDButton>())
		{
			tSwtButton.onWidgetClicked	+= OnSwitchSpriteButtonClicked;
			tSwtButton.onWidgetPressed	+= OnSwitchSpriteButtonPressed;
			UIPlaySound		tSound		= tSwtButton.GetComponent<UIPlaySound>();
			if(null != tSound)
			{
				tSound.enabled			= aUiSoundIsOn;
			}
		}

		// Store events are used to refresh icon lock states after a purchase.
		mStoreController.onStoreEvent += OnMiniStoreFinished;

		// Turns multi-touch off on the screen UI camera while the scene runs, after saving the
		// original value.
		mScreenUICamera = mGameMainController.ScreenRootTrans.GetComponent<UICamera>();
		if (mScreenUICamera != null)
		{
			mScreenUICameraMultiTouch = mScreenUICamera.allowMultiTouch;
			mScreenUICamera.allowMultiTouch = false;
		}

		// Drag start loads the paint step, drag updates paint, drag end records the category as
		// used, and press focuses the camera.
		mMakeupToolController = mUiRootTrans.GetComponentInChildren<GameMakeupToolController>();
		mMakeupToolController.onDragStart	+= OnStartDragItem;
		mMakeupToolController.onDragUpdate	+= OnUpdateDragItem;
		mMakeupToolController.onDragEnd		+= OnEndDragItem;
		mMakeupToolController.onPress		+= OnPressItem;
	}

	/// <summary>
	/// Undoes InitUI. It unsubscribes the tool and restores multi-touch, then empties the icon grid
	/// and releases its references by passing a null category. It then rebuilds the category list,
	/// which with the index at -1 only destroys the buttons.
	/// </summary>
	protected override void CleanUI()
	{
		mMakeupToolController.onDragStart	-= OnStartDragItem;
		mMakeupToolController.onDragUpdate	-= OnUpdateDragItem;
		mMakeupToolController.onDragEnd		-= OnEndDragItem;
		mMakeupToolController.onPress		-= OnPressItem;
		mMakeupToolController = null;
		
		if (mScreenUICamera != null)
		{
			mScreenUICamera.allowMultiTouch = mScreenUICameraMultiTouch;
		}

		if (mNeedMatchedUIAtlas != null)
		{
			mNeedMatchedUIAtlas = null;
		}
		
		if (mUiDressIconPanel != null)
		{
			this.SwitchUiDressIconButtons(mUiDressIconPanel, null);
			mUiDressIconPanel = null;
		}
		
		if (mUiDressCategoryPanel != null)
		{
			this.SwitchDressUiCategoryButtons(mUiDressCategoryPanel);
			mUiDressCategoryPanel = null;
		}

		mStoreController.onStoreEvent -= OnMiniStoreFinished;
		CleanUsingAssets();
		
		if (mNeedMatchedUIAtlas != null)
		{
			Texture tempTexture = mNeedMatchedUIAtlas.texture;
		}
		uiCategoryButtonObjectPrefab = null;
		uiIconItemObjectPrefab_Cleaner = null;

		unlockEffectPrefab = null;

		// 清理菜单prefab
		uiIconItemObjectPrefab_eyebrows_shap = null;
		uiIconItemObjectPrefab_eyelash       = null;
		uiIconItemObjectPrefab_eyeline       = null;
		uiIconItemObjectPrefab_eyeshadow     = null;
		uiIconItemObjectPrefab_lip_gloss     = null;
		uiIconItemObjectPrefab_lipstick      = null;
		uiIconItemObjectPrefab_painting      = null;
		uiIconItemObjectPrefab_pupil         = null;
		uiIconItemObjectPrefab_rouge         = null;
		uiIconClearItemObjectPrefab          = null;

		CleanUIRootTextures();

		base.CleanUI();
	}

	protected override bool IsSceneReadyForExit
	{
		get
		{
			if (!base.IsSceneReadyForExit)
			{
				return false;
			}
			return true;
		}
	}

	protected override void ProcessWhenSceneInited()
	{
		base.ProcessWhenSceneInited();
	}

	public	override void SwitchSceneSound(bool pEnabled)
	{
		base.SwitchSceneSound(pEnabled);
	}

	/// <summary>
	/// Starts the shared dress and makeup music. The index is set to -1 so that the forward step
	/// below lands on step 0 and builds its data; the animation player is enabled again after
	/// InitContent disabled it.
	/// </summary>
	protected override	void PlayStart()
	{
		base.PlayStart();
		GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.DressupAndMakeup), true);

		mCurrDressUICategoryStepIndex = -1;
		SwitchDressUICategoryStep(true);
		mCharacterAnimationPlayer.enabled = true;
	}

	protected override void PlayUpdate()
	{
		base.PlayUpdate();
		switch (mPlayStatus)
		{
			// Waits until the chosen category's icon atlases are loaded and the icon panel has
			// fully hidden (UpdateDressPanel started the hiding). It then refills the grid,
			// rebuilds the category buttons if asked, slides the panel back in, recenters the
			// character and returns to DressPlay.
			case	PlayStatus.DressIconPrepare:
				if (!mDressController.UiCategoryIconUiAtlasesIsReady(mCurrUICategoryData))
				{
					break;
				}
				if (!mUiDressIconTransition.IsHided)
				{
					break;
				}
				SwitchUiDressIconButtons(mUiDressIconPanel, mCurrUICategoryData);
				if (mUICategoryPanelShouldUpdated)
				{
					this.SwitchDressUiCategoryButtons(mUiDressCategoryPanel);
					mUICategoryPanelShouldUpdated = false;
				}
				mUiDressIconTransition.Appear();
				this.resetCharacterPos();
				this.ResumeDressPlayStatus();
				break;
				
			// After an icon click queues item changes, this waits for their assets and applies
			// them. It then asks for unused assets to be released and re-syncs the eye and eyelash
			// morphs with the face.
			case	PlayStatus.DressPrepare:
				if (!mDressController.AllWillAddedStyleItemsIsReady)
				{
					break;
				}
				mDressController.UpdateStyleItems(true, false, true);
				mGameMainController.RequestCleanAssets();
				StartCoroutine(ResetEyelashAndEyeMorph());
				this.ResumeDressPlayStatus();
				break;
				
			// Finishes a skin switch queued by OnDressupModeIconItemClicked once its items are
			// ready.
			case	PlayStatus.DressSkinSwitch:
				if (!mDressController.AllWillSwitchSkinItemsIsReady)
				{
					break;
				}
				mDressController.UpdateDressSkin();
				mGameMainController.RequestCleanAssets();
				this.ResumeDressPlayStatus();
				break;
		}
	}

	private void iconClick()
	{
	}

	protected override	void PlayEnd()
	{
		// Clearing the step and the category before UpdateDressPanel hides the icon panel with
		// nothing to rebuild. Status None also blocks all input from here on.
		mCurrDressUICategoryStepIndex = -1;

		mCurrUICategoryData = null;

		mPlayStatus = PlayStatus.None;
		UpdateDressPanel(true);
		base.PlayEnd();
	}

	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();
		
		// Enables tap, drag, pinch and two-finger drag for this scene on top of the base gestures.
		mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch | TallenorGestureType.TwoFingerDrag;
	}

	protected override void InitSceneGestureMaps()
	{
		base.InitSceneGestureMaps();

		// Registers TwoFingerDrag under Pinch in the base class's inferiority map.
		mInferiorityGestureMaps.Add(TallenorGestureType.Pinch, new TallenorGestureType[] {TallenorGestureType.TwoFingerDrag});
	}

	protected override bool AllowSceneTouch
	{
		get
		{
			// Scene gestures pass only in DressPlay, with no store refresh running, no UI drag and
			// no focus animation in progress, and even then only if the base allows them.
			if (mPlayStatus != PlayStatus.DressPlay)
			{
				return false;
			}
			if (mStoreController.StoreProductInfoIsUpdating)
			{
				return false;
			}
			if (mUiDraging)
			{
				return false;
			}
			if (mContentIsFocusing)
			{
				return false;
			}
			return base.AllowSceneTouch;
		}
	}

	protected override bool ProcessScenePress(FingerDownEvent pDownEvent)
	{
		// Claims the press while scene touch is allowed; otherwise returns false so that it is not
		// consumed.
		if (!AllowSceneTouch)
		{
			return false;
		}

		return true;
	}

	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		// Returns true whether or not the base handled the tap, so a tap never falls through.
		if (base.ProcessSceneTapAfterBase(pTapGesture))
		{
			return true;
		}

		return true;
	}

	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		if (base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}

		switch	(pDragGesture.Phase)
		{
			// At drag start, any sign object is removed without marking its course done.
			case	ContinuousGesturePhase.Started:
				CleanSigns();
				mDelataMoveY = pDragGesture.DeltaMove.y;
			break;
			case ContinuousGesturePhase.Updated:
				// A horizontal drag spins the character about its vertical axis by half the
				// movement, in the opposite direction. For example, a 40-unit move to the right
				// turns it by -20 degrees.
				mCharacterTrans.Rotate(0f, -pDragGesture.DeltaMove.x / 2f, 0f);
				break;
			case ContinuousGesturePhase.Finished:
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

		return true;
	}

	protected override bool AllowUITouch
	{
		get
		{
			// UI input follows the same status rule as scene input before the base check.
			if (mPlayStatus != PlayStatus.DressPlay)
			{
				return false;
			}
			return base.AllowUITouch;
		}
	}

	private void	onMakeUpBGPanelAppeared(TallenorUITransitionPlayer pPanel)
	{
	}
	
	private void	onMakeUpBGPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
	}

	private void	OnDressCategoryPanelAppeared(TallenorUITransitionPlayer pPanel)
	{
		if (mUiDressIconTransition.IsHided)
		{
			mUiDressIconTransition.Appear();
		}
	}

	private void	OnDressCategoryPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
	}

	private void	OnDressCategoryButtonClicked(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem)
	{
		// Ignores clicks outside DressPlay and clicks on the button already selected.
		if (!this.AllowUITouch)
		{
			return;
		}
		if (pItem == mCurrSelectedCategoryButton)
		{
			return;
		}

		// Selects the new category, then starts hiding the icon panel without a category rebuild.
		// The tool is reset, and PlayUpdate refills the grid once the panel is hidden.
		SwitchUICategoryButton((GameUIDressCategoryFrameSpriteButton) pItem);

		UpdateDressPanel(false);

		mMakeupToolController.ResetSelfStatus();

		mPlayStatus = PlayStatus.DressIconPrepare;
	}

	private void	OnDressCategoryButtonPressed(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem, bool pIsDown)
	{
	}

	private void	OnDressIconPanelAppeared(TallenorUITransitionPlayer pPanel)
	{
	}
	
	private void	OnDressIconPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
	}

	/// <summary>
	/// Called before each grid rebuild, on each icon click and during cleanup. It ends by having
	/// the makeup controller release its assets.
	/// </summary>
	private void	CleanUsingAssets()
	{
		mSelectedIconItemData = null;
		if (mSelectedIconItemData != null)
		{
			TallenorDressModelPackBundleRefData tBundleData = mSelectedIconItemData.linkedModelPackBundleData;
			foreach (TallenorDressMaterialInfo tMatInfo in mSelectedIconItemData.linkedModelItemInfo.materialInfos)
			{
				tBundleData.UnuseTexture(tMatInfo.commonPropertyInfo.textures[0]);
			}
			tBundleData.CleanAllUnusedDatas();
			mDressAssetManager.CleanAllUnusedModelDatas();
		}

		mMakeupController.CleanAssets();
	}

	/// <summary>
	/// 选中一个Icon后动作 服饰形式
	/// </summary>
	/// <param name="iconItem">Icon</param>
	private	void	OnDressupModeIconItemClicked(GameUIDressIconSpriteButton iconItem)
	{
		// Style items toggle: a dressed item is queued for removal; otherwise its new-unlock flag
		// is cleared and it is queued for adding. PlayUpdate applies either change in
		// DressPrepare.
		if (iconItem.ItemData is TallenorDressStyleCategoryItemData)
		{
			TallenorDressStyleCategoryItemData tStyleCatItemData = (TallenorDressStyleCategoryItemData) iconItem.ItemData;

			string tStyleItemName = iconItem.name;

			Debug.LogWarning("name " + tStyleItemName);

			// SwitchUiDressIconButtons prefixes unlocked icon names with an underscore, so the
			// prefix is removed to recover the style item name. Locked icons carry no prefix.
			if(tStyleItemName.StartsWith("_"))
			{
				tStyleItemName = tStyleItemName.Remove(0, 1);
			}

			if(mDressController.StyleItemIsDressed(tStyleItemName))
			{
				mDressController.PrepareRemoveStyleItem(tStyleItemName, tStyleCatItemData);
			}
			else
			{
				mDressAssetManager.DressStylePackCancelNewUnlockFlag(tStyleCatItemData.linkedIconPackBundleData.IconPackInfo, tStyleCatItemData.StyleItemInfo.id);
				iconItem.IsNew = false;
				mDressController.PrepareAddStyleItem(tStyleItemName, tStyleCatItemData);
			}

			mPlayStatus = PlayStatus.DressPrepare;
			// Choosing a painting replaces the remembered painting with this single entry, keyed
			// by the painting category and holding the item's icon. It also plays the face
			// animation named in GameData; other categories simply restart the animation player.
			if (tStyleCatItemData.StyleItemInfo.category == mData.GetCategoryName(GameDressSubCategory.painting))
			{
				if (mData.lastMakeupPainting == null)
				{
					mData.lastMakeupPainting = new Dictionary<string, string>();
				}
				else
				{
					mData.lastMakeupPainting.Clear();
				}
				mData.lastMakeupPainting.Add(mData.GetCategoryName(GameDressSubCategory.painting), tStyleCatItemData.StyleItemInfo.icon);
				StartCoroutine(StopPalyOperationAnimation(mData.mCharacterFaceSee.AnimName));
			}
			else
			{
				mCharacterAnimationPlayer.SwitchAnimation(true);
			}
			SetFromMakeup();
		}
		else if (iconItem.ItemData is TallenorDressSkinCategoryItemData)
		{
			// A skin already worn is ignored. Any other skin is queued and finished by the
			// DressSkinSwitch branch of PlayUpdate.
			TallenorDressSkinCategoryItemData tSkinCatItemData = (TallenorDressSkinCategoryItemData) iconItem.ItemData;
			if (mDressController.StyleItemIsSkinned(tSkinCatItemData.SkinItemInfo.name))
			{
				return;
			}
			mDressController.PrepareSwitchSkin(tSkinCatItemData);
			mPlayStatus = PlayStatus.DressSkinSwitch;
		}
	}

	/// <summary>
	/// 选中一个Icon后动作 化妆模式
	/// </summary>
	/// <param name="iconItem">Icon</param>
	private void OnMakeupModeIconItemClicked(GameUIDressIconSpriteButton iconItem)
	{
		TallenorDressStyleCategoryItemData tStyleCatItemData = (TallenorDressStyleCategoryItemData)iconItem.ItemData;

		MakeupStepType tType = mData.GetMakeupType(tStyleCatItemData.StyleItemInfo.category);
		Debug.LogWarning("111111 ");
	}


	private void	OnMakeupCleanerPressed(GameObject pObj, bool pIsPress)
	{
		// Acts on release only. It hides the selection marker of the chosen icon, returns the tool
		// to its rest state and clears the makeup controller's current step type.
		if (!pIsPress)
		{
			if (mSelectedIconItemData != null)
			{
				mSelectedIconButton.selectTarget.gameObject.SetActive(false);
			}

			if (mMakeupToolController != null)
			{
				mMakeupToolController.ResetSelfStatus();
			}

			if (mMakeupController != null)
			{
				mMakeupController.ResetCurrentStepType();
			}
		}
	}

	private void	OnDressIconItemPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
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
			GameUIDressIconSpriteButton tIconItem = (GameUIDressIconSpriteButton) pItem;
			if (pIsDown)
			{
				string category = ((TallenorDressStyleItemInfo) tIconItem.ItemData.itemInfo).category;
			}
		}
	}

	private void	OnDressIconItemClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		if (!AllowUITouch)
		{
			return;
		}
		if (!mUiDressIconTransition.IsShowed)
		{
			return;
		}
		// A locked item is not selected here. CheckItemHasRemainingCount starts its unlock or
		// store flow and returns false.
		if (!CheckItemHasRemainingCount(pItem.gameObject))
		{
			return;
		}
		// The previous icon is deselected before the new one is stored.
		if (mSelectedIconItemData != null)
		{
			mSelectedIconItemData.linkedUiIconItem.Selected = false;
			mSelectedIconButton = null;
		}

		CleanUsingAssets();

		GameUIDressIconSpriteButton	tIconItem = (GameUIDressIconSpriteButton) pItem;
		mSelectedIconItemData = (TallenorDressStyleCategoryItemData) tIconItem.ItemData;
		mSelectedIconButton = tIconItem;

		// The camera focus uses the first category of the current UI category, not the clicked
		// item's own category.
		string tCategoryName = mCurrUICategoryData.Categories[0];
		TallenorDressGlobalCatetoryInfo tCategoryInfo = mDressAssetManager.GetDressCategoryInfo(tCategoryName);

		StartCoroutine(FocusSceneContent(tCategoryInfo.focusPos, Vector3.one * tCategoryInfo.focusScale, tCategoryInfo.focusAngle, -1f));

		// Paintable categories mark the icon selected and move the drag tool onto it. Other
		// categories dress or skin the item directly.
		if(this.mData.DressUICategoryAllowMakeup(mSelectedIconItemData.StyleItemInfo.category))
		{
			mSelectedIconItemData.linkedUiIconItem.Selected = true;
			OnMakeupModeIconItemClicked(tIconItem);
			InitCurrentToolSpriteItem(tIconItem);
		}
		else
		{
			mSelectedIconItemData.linkedUiIconItem.Selected = true;
			OnDressupModeIconItemClicked(tIconItem);
		}

		// Records the category as used for the score, whichever branch ran.
		SetOptionResult(mSelectedIconItemData.StyleItemInfo.category);
	}

	private void OnMiniStoreFinished(GameStoreController.EventState pState)
	{
		// After a purchase, the lock state of each style icon in the grid is recomputed.
		if (pState == GameStoreController.EventState.BuySuccessful)
		{
			UIGrid tUiGrid = mUiDressIconPanel.GetComponentInChildren<UIGrid>();
			if (tUiGrid != null)
			{
				GameUIDressIconSpriteButton[] tIconItems = tUiGrid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
				foreach (GameUIDressIconSpriteButton tIconItem in tIconItems)
				{
					TallenorDressIconCategoryItemData tDressIconItemData = tIconItem.ItemData;
					if (tDressIconItemData is	TallenorDressStyleCategoryItemData)
					{
						TallenorDressStyleCategoryItemData tDressStyleItemData = (TallenorDressStyleCategoryItemData) tDressIconItemData;
						TallenorDressStyleItemInfo tDressStyleItemInfo = ((TallenorDressStyleCategoryItemData) tDressIconItemData).StyleItemInfo;
						// An icon stays locked only while its model pack is locked and the item
						// was not unlocked by reward. Dragging is allowed exactly when the icon is
						// unlocked.
						tIconItem.Locked = mDressAssetManager.DressModelPackIsLocked(tDressStyleItemInfo.modelPack) && !mDressController.DressItemIsRewardUnlocked(tDressStyleItemData.StyleItemInfo.modelItem);
						GameMakeupDragButton temp = tIconItem.GetComponent<GameMakeupDragButton>();
						if(temp != null)
						{
							temp.AllowDrag = !tIconItem.Locked;
						}
					}
				}
			}
		}
	}

	private	void	resetCharacterPos()
	{
		// Targets y -3.25, scale 6 and angle 0. x stays where it is because FocusSceneContent
		// keeps the current x.
		StartCoroutine(FocusSceneContent(new Vector3(0.13f, -3.25f, 0f), Vector3.one * 6f, 0f, -1f));
	}

	private	void	OnDressIconClearItemPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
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
			GameUIDressIconSpriteButton	tIconItem = (GameUIDressIconSpriteButton) pItem;
			// Only mirrors the pressed state onto the clear button's visuals.
			tIconItem.Pressed = pIsDown;
		}
	}

	private void	OnDressIconClearItemClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		if (!AllowUITouch)
		{
			return;
		}
		if (!mUiDressIconTransition.IsShowed)
		{
			return;
		}
		// Queues the removal of every item in the current UI category; PlayUpdate applies it in
		// DressPrepare.
		mDressController.PrepareRemoveStyleItemsByUICategory(mCurrUICategoryData);
		mMakeUpMode = false;
		mPlayStatus = PlayStatus.DressPrepare;
	}

	protected override	bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		// Back leads to the dress scene and Next to the photo scene, each ending play first. Any
		// other id goes to the base handler.
		bool tProcessed = true;
		switch (pButton.ButtonId)
		{
			case GameButtonId.Common_Back:
				GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Dress);
				PlayEnd();
				break;
			case GameButtonId.Common_Next:
				GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Photo);
				PlayEnd();
				break;
			default:
				tProcessed = false;
				break;
		}

		if (!tProcessed)
		{
			tProcessed = base.ProcessButtonClick(pButton);
		}
		return tProcessed;
	}

	public override	bool ProcessBackEvent()
	{
		if (base.ProcessBackEvent())
		{
			return true;
		}
		
		// When the base does not handle it and play is in DressPlay, this steps back one category
		// step. From step 0 that leaves for the map scene.
		if (mPlayStatus != PlayStatus.DressPlay)
		{
			return false;
		}
		SwitchDressUICategoryStep(false);
		return true;
	}

	/// <summary>
	/// Builds the current step's data. It carries over the previous step's dressed-slot info, then
	/// gathers, for each shown makeup UI category, the icon items that have both icon names, pass
	/// the step's compatibility checks and whose model pack is not hidden.
	/// </summary>
	private void	InitUICategoryStepData()
	{
		// Past the last step, nothing is built.
		if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length)
		{
			return;
		}
		if (mDressUICategoryStepDatas == null)
		{
			mDressUICategoryStepDatas = new GameDressUICategoryStepData[mData.DressCategoryStepOrders.Length];
		}

		GameDressUICategoryStepData tStepData = new GameDressUICategoryStepData();
		// Step 0 starts with no inherited dressed-slot info.
		if (mCurrDressUICategoryStepIndex > 0)
		{
			tStepData.AddDressedSlotInfo(mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex - 1].DressedSlotInfo);
		}
		
		foreach (string tSubCategoryName in mData.DressUISubCategoryInfos(GameDressMainCategory.Makeup).Values)
		{
			TallenorUIDressCategoryData	tUiCategoryData = mDressAssetManager.DressUICategoryData(tSubCategoryName);
			if (tUiCategoryData == null || !tUiCategoryData.ShouldShowInPanel)
			{
				continue;
			}
			List<TallenorDressCategoryItemPackData>	tCategoryItemPackDatas = tUiCategoryData.CategoryItemPackDatas;
			if (tCategoryItemPackDatas == null || tCategoryItemPackDatas.Count <= 0)
			{
				continue;
			}

			// This list is created once per UI category and shared across its packs. Each
			// AddAvailableIconItemDatas call therefore receives everything gathered so far,
			// including items from earlier packs.
			List<TallenorDressIconCategoryItemData>	tIconItemDatas = new List<TallenorDressIconCategoryItemData>();
			foreach (TallenorDressCategoryItemPackData tCategoryItemPackData in tCategoryItemPackDatas)
			{
				if (!tStepData.IsCompatibleWithCategoryData(tCategoryItemPackData))
				{
					continue;
				}
				foreach (TallenorDressIconCategoryItemData tItemData in tCategoryItemPackData.ItemDatas.Values)
				{
					if (string.IsNullOrEmpty(tItemData.itemInfo.icon) || string.IsNullOrEmpty(tItemData.itemInfo.iconInUiAtlas))
					{
						continue;
					}
					if (!tStepData.IsCompatibleWithIconItemData(tItemData))
					{
						continue;
					}
					if (tItemData is TallenorDressStyleCategoryItemData && mDressAssetManager.DressModelPackIsHidden(((TallenorDressStyleCategoryItemData) tItemData).StyleItemInfo.modelPack))
					{
						continue;
					}
					tIconItemDatas.Add(tItemData);
				}
				tStepData.AddAvailableIconItemDatas(tUiCategoryData, tIconItemDatas);
			}
		}

		// Replaces any earlier data for this index, so stepping back and forward again rebuilds
		// it.
		mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex] = tStepData;
	}

	/// <summary>
	/// Destroys all category buttons. When the step index is valid, it then creates one button per
	/// available UI category, reselects the one matching mCurrUICategoryData and scrolls the panel
	/// back to its original y with a zero clip offset.
	/// </summary>
	private void	SwitchDressUiCategoryButtons(UIPanel pUIPanel)
	{
		UIGrid				tUiGrid				= pUIPanel.GetComponentInChildren<UIGrid>();

		resetCharacterPos();

		foreach (GameUIDressCategoryFrameSpriteButton tUiItem in tUiGrid.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>())
		{
			// Destroy takes effect only at the end of the frame, so the button is deactivated
			// first to hide it at once.
			tUiItem.gameObject.SetActive(false);
			GameObject.Destroy(tUiItem.gameObject);
		}

		if (mCurrDressUICategoryStepIndex >= 0 && mCurrDressUICategoryStepIndex < mData.DressCategoryStepOrders.Length)
		{
			bool		aUiSoundIsOn		= mMainController.MusicIsOn;
			foreach	(TallenorUIDressCategoryData tUiCategoryData in mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].AvailableUICategoryDatas)
			{
				// A failed instantiation skips that category.
				GameObject tCategoryItem = TallenorGlobalDefs.AddChild(tUiGrid.gameObject, uiCategoryButtonObjectPrefab);
				if (tCategoryItem == null)
				{
					continue;
				}
				
				// 添加一个分类页
				GameUIDressCategoryFrameSpriteButton	tDressCategoryBtn = tCategoryItem.GetComponent<GameUIDressCategoryFrameSpriteButton>();
				tDressCategoryBtn.onWidgetClicked	+= OnDressCategoryButtonClicked;
				tDressCategoryBtn.onWidgetPressed	+= OnDressCategoryButtonPressed;
				tDressCategoryBtn.ItemUiAtlas		= mNeedMatchedUIAtlas;
				tDressCategoryBtn.ItemData			= tUiCategoryData;
				// 设置声效
				UIPlaySound	tSound = tDressCategoryBtn.GetComponent<UIPlaySound>();
				if (null != tSound)
				{
					tSound.enabled = aUiSoundIsOn;
				}
				// SwitchDressUICategoryStep nulls the selected button before this rebuild, so this
				// restores the highlight on the new button.
				if (mCurrUICategoryData == tUiCategoryData)
				{
					SwitchUICategoryButton(tDressCategoryBtn);
				}
			}

			Vector3 tVect = pUIPanel.transform.localPosition;
			tVect.y = mUiDressCategoryPanelOriginPosY;
			pUIPanel.transform.localPosition = tVect;
			pUIPanel.clipOffset = Vector2.zero;
			tUiGrid.repositionNow = true;
		}
	}

	/// <summary>
	/// Rebuilds the icon grid for a UI category, or only empties it when the category is null.
	/// Bundle data referenced by the removed icons is collected now and cleaned at the end, after
	/// the new icons have been given their data.
	/// </summary>
	private void	SwitchUiDressIconButtons(UIPanel pUIPanel, TallenorUIDressCategoryData pUICategoryData)
	{
		// 清理之前引用
		CleanUsingAssets();
		
		UIGrid tUiGrid = pUIPanel.GetComponentInChildren<UIGrid>();
		GameMakeupDragButton tPrevDragButton = tUiGrid.GetComponentInChildren<GameMakeupDragButton>();
		
		if (pUICategoryData == null)
		{
			GameObject	tDressCatrgoryPanel	= GameObject.FindWithTag("UIPanel_DressCategory");
			UITexture[]	tTextures			= tDressCatrgoryPanel.GetComponentsInChildren<UITexture>();
			tTextures = null;

			UISprite[]	tSprites		= tDressCatrgoryPanel.GetComponentsInChildren<UISprite>();
			tSprites = null;
		}

		// 删除所有
		List<TallenorAssetBundleRefData> tEraseBundleRefList = new List<TallenorAssetBundleRefData>();

		foreach (GameUIDressIconSpriteButton tUiItem in tUiGrid.GetComponentsInChildren<GameUIDressIconSpriteButton>())
		{
			if (tUiItem.ItemData != null && tUiItem.ItemData.linkedIconPackBundleData != null)
			{
				tEraseBundleRefList.Add(tUiItem.ItemData.linkedIconPackBundleData);
				tUiItem.ItemData = null;
			}
			tUiItem.gameObject.SetActive(false);
			GameObject.Destroy(tUiItem.gameObject);
		}

		// The previous cleaner is unhooked and destroyed before a new one may be added, so each
		// grid holds at most one.
		if (mCurMakeupCleanerController != null)
		{
			mCurMakeupCleanerController.OnPress -= OnMakeupCleanerPressed;
			GameObject.Destroy(mCurMakeupCleanerController.gameObject);
			mCurMakeupCleanerController = null;
		}

		// 加载列表
		if(pUICategoryData != null)
		{
			bool		aUiSoundIsOn = mMainController.MusicIsOn;
			// Categories that allow clearing get a clear button named __Clear with its own click
			// and press handlers.
			if(mData.DressUICategoryAllowCleaned(pUICategoryData.Name))
			{
				GameObject tClearBtnObj = TallenorGlobalDefs.AddChild(tUiGrid.gameObject, uiIconClearItemObjectPrefab);
				tClearBtnObj.name = "__Clear";
				GameUIDressIconSpriteButton tIconBtn = tClearBtnObj.GetComponent<GameUIDressIconSpriteButton>();
				Vector3 tPos = tClearBtnObj.transform.position;
				tPos.y = 50;

				tIconBtn.onWidgetClicked += OnDressIconClearItemClicked;
				tIconBtn.onWidgetPressed += OnDressIconClearItemPressed;
				
				// 设置声效
				UIPlaySound	tSound = tIconBtn.GetComponent<UIPlaySound>();
				if (null != tSound)
				{
					tSound.enabled = aUiSoundIsOn;
				}

			}

			TallenorGlobalDefs.CleanUnusedAssets();
			string	tCategoryName = pUICategoryData.Categories[0];
			// The five paintable categories set the makeup canvas layer from
			// MakeupLayerIdDictionary and add a cleaner widget to the grid.
			switch (tCategoryName)
			{
				case "lipstick":
				case "lip_gloss":
				case "eyeshadow":
				case "eyeliner":
				case "cheek":
					mMakeupController.SetCurrentCanvasLayerId((int)mData.MakeupLayerIdDictionary[tCategoryName]);
					GameObject tCleanerObj = TallenorGlobalDefs.AddChild(tUiGrid.gameObject, uiIconItemObjectPrefab_Cleaner);
					tCleanerObj.name = "__" + tCategoryName + "_cleaner";
					mCurMakeupCleanerController = tCleanerObj.GetComponent<GameMakeupCleanerController>();
					mCurMakeupCleanerController.OnPress += OnMakeupCleanerPressed;
					
					break;
				default:
					break;
			}

			// An unknown category name yields a null prefab and an error log.
			GameObject tIconItemObjectPrefab = this.GetCategoryIconItemPrefab(tCategoryName);
			
			List<TallenorDressIconCategoryItemData>	tIconItemDatas = mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].GetAvailableIconItemDatas(pUICategoryData);
			
			// i is the item's position in the available list and counts items whose instantiation
			// failed. It is passed to GPHelper for group B users.
			int i = -1;
			foreach (TallenorDressIconCategoryItemData tIconItemData in tIconItemDatas)
			{
				i++;

				GameObject tIconItem = TallenorGlobalDefs.AddChild(tUiGrid.gameObject, tIconItemObjectPrefab);
				if (tIconItem == null)
				{
					continue;
				}
				GameUIDressIconSpriteButton tIconBtn = tIconItem.GetComponent<GameUIDressIconSpriteButton>();
				tIconBtn.onWidgetClicked += OnDressIconItemClicked;
				tIconBtn.onWidgetPressed += OnDressIconItemPressed;
				tIconBtn.selectTarget.depth = -1;
				tIconBtn.ItemData	= tIconItemData;
				if (tIconItemData is TallenorDressStyleCategoryItemData)
				{
					TallenorDressStyleCategoryItemData	tStyleItemData	= (TallenorDressStyleCategoryItemData) tIconItemData;
					TallenorDressStyleItemInfo			tModelItemInfo	= ((TallenorDressStyleCategoryItemData) tIconItemData).StyleItemInfo;
					// The icon starts selected when its item is currently dressed.
					tIconBtn.Selected								= mDressController.StyleItemIsDressed(tIconItemData.itemInfo.name);
					// Group B users with any store purchase see every item unlocked; group B users
					// without purchases get their lock state from GPHelper. Other users are locked
					// when the model pack is locked and the item is not reward-unlocked, and show
					// the new badge only when unlocked and newly unlocked.
					if(GameData.SharedData.Group == UserGroup.B)
					{
						if(GameData.SharedData.HasAnyStorePurchase())
						{
							tIconBtn.Locked = false;
						}
						else
						{
							GPHelper.SetItemAvailability(tIconBtn, i, unlockedItems);
						}
					}
					else
					{
						tIconBtn.Locked									= mDressAssetManager.DressModelPackIsLocked(tModelItemInfo.modelPack) && !mDressController.DressItemIsRewardUnlocked(tStyleItemData.StyleItemInfo.modelItem);
						tIconBtn.IsNew									= !tIconBtn.Locked && mDressAssetManager.DressStylePackIsItemNewUnlocked(tStyleItemData.linkedIconPackBundleData.IconPackInfo, tModelItemInfo.id);
					}
				}
				// The underscore marks unlocked icons, and OnDressupModeIconItemClicked strips it
				// again to get the item name.
				tIconItem.name = (tIconBtn.Locked ? string.Empty : "_") + tIconItemData.itemInfo.name;
				
				GameMakeupDragButton tDragButton = tIconItem.GetComponent<GameMakeupDragButton>();
				if (tDragButton != null)
				{
				}

				BoxCollider tBoxCol = tIconBtn.gameObject.GetComponent<BoxCollider>();
				tBoxCol.center = new Vector3 (0, 0, 0);
				tBoxCol.size = new Vector3 (200, 114, 0);
                
				
				UIPlaySound	tSound = tIconBtn.GetComponent<UIPlaySound>();
				if (null != tSound)
				{
					tSound.enabled = aUiSoundIsOn;
				}
			}

			// Removes any old sign. CreateSigns returns true when it spawned a sign for this
			// category, which selects the eye animation data instead of the makeup pose.
			CleanSigns();

			if(CreateSigns(tCategoryName))
			{
				mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterSpaEyeAnimPlayerData, true, true);
				mCharacterAnimationPlayer.SwitchAnimation(true);
			}
			else
			{
				mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterMakeupPoseAnimPlayerData, true, true);
				mCharacterAnimationPlayer.SwitchAnimation(true);
			}

			// Every BoxCollider in the grid then gets its sprite's width and this cell height,
			// which overrides the 200 by 114 set above. For example, an eyeshadow icon with a
			// 180-wide sprite ends up 180 by 116.
			tUiGrid.cellHeight = mCategoryUiGridCellHeight[tCategoryName];
			foreach(BoxCollider tCollider in tUiGrid.GetComponentsInChildren<BoxCollider> ())
			{
				UISprite tSprite = tCollider.gameObject.GetComponent<UISprite>();
				Vector3 tVector = tCollider.size;
				tCollider.size = new Vector3(tSprite.localSize.x, mCategoryUiGridCellHeight[tCategoryName], tVector.z);
			}

			tUiGrid.sorting = UIGrid.Sorting.Alphabetic;
			tUiGrid.repositionNow = true;

			// 恢复坐标
			Vector3 tGridVec = tUiGrid.transform.localPosition;
			// Grid x is reset to 0 and panel x is taken from the spring table, so each rebuild
			// starts from the same horizontal position.
			tGridVec.x = 0;
			tUiGrid.transform.localPosition = tGridVec;

			Vector3 tPanelVec = pUIPanel.transform.localPosition;
			tPanelVec.x = mCategoryUiPanelSpringPosition[tCategoryName].x;
			pUIPanel.transform.localPosition = tPanelVec;
		}

		// Old bundle data is cleaned only now, after the new icons exist; then unused atlases and
		// assets are released.
		foreach (TallenorAssetBundleRefData tData in tEraseBundleRefList)
		{
			tData.CleanAllUnusedDatas();
		}
		mDressAssetManager.CleanAllUnusedUiAtlasDatas();
		mGameMainController.RequestCleanAssets();
	}

	/// <summary>
	/// For eyeliner, eyeshadow, cheek, lipstick or lip gloss, spawns a sign object under the
	/// character unless that category's course flag is set. It turns the animation player off while
	/// the sign shows and reports whether one was spawned.
	/// </summary>
	private bool CreateSigns(string pCategoryName)
	{
		if(pCategoryName == mData.GetCategoryName(GameDressSubCategory.eyeliner) && mEyelineCourse == false)
		{
			mEyelineAni = AddDynamicChildObject<Transform>(mCharacterTrans.gameObject, Resources.Load("Prop/spa@yanxian") as GameObject).gameObject;
			mCharacterAnimationPlayer.enabled = false;
			// Each sign gets the same local rotation of -90 degrees on x and a unit scale under
			// the character.
			mEyelineAni.gameObject.transform.localEulerAngles = new Vector3(-90f,0f,0f);
			mEyelineAni.gameObject.transform.localScale = Vector3.one;
			return true;
		}
		else if(pCategoryName == mData.GetCategoryName(GameDressSubCategory.eyeshadow) && mEyeshadowCourse == false)
		{
			mEyeshadowAni = AddDynamicChildObject<Transform>(mCharacterTrans.gameObject, Resources.Load("Prop/spa@yanying") as GameObject).gameObject;
			mCharacterAnimationPlayer.enabled = false;
			mEyeshadowAni.gameObject.transform.localEulerAngles = new Vector3(-90f,0f,0f);
			mEyeshadowAni.gameObject.transform.localScale = Vector3.one;
			return true;
		}
		else if(pCategoryName == mData.GetCategoryName(GameDressSubCategory.cheek) && mRougeCourse == false)
		{
			mRougeAni = AddDynamicChildObject<Transform>(mCharacterTrans.gameObject, Resources.Load("Prop/spa@saihong") as GameObject).gameObject;
			mCharacterAnimationPlayer.enabled = false;
			mRougeAni.gameObject.transform.localEulerAngles = new Vector3(-90f,0f,0f);
			mRougeAni.gameObject.transform.localScale = Vector3.one;
			return true;
		}
		else if(pCategoryName == mData.GetCategoryName(GameDressSubCategory.lipstick) && mLipStickCourse == false)
		{
			mLipStickAni = AddDynamicChildObject<Transform>(mCharacterTrans.gameObject, Resources.Load("Prop/spa@zuichun") as GameObject).gameObject;
			mCharacterAnimationPlayer.enabled = false;
			mLipStickAni.gameObject.transform.localEulerAngles = new Vector3(-90f,0f,0f);
			mLipStickAni.gameObject.transform.localScale = Vector3.one;
			return true;
		}
		else if(pCategoryName == mData.GetCategoryName(GameDressSubCategory.lip_gloss) && mLipGlossCourse == false)
		{
			// Lip gloss loads the same prefab as lipstick but keeps it in its own field and course
			// flag.
			mLipGlossAni = AddDynamicChildObject<Transform>(mCharacterTrans.gameObject, Resources.Load("Prop/spa@zuichun") as GameObject).gameObject;
			mCharacterAnimationPlayer.enabled = false;
			mLipGlossAni.gameObject.transform.localEulerAngles = new Vector3(-90f,0f,0f);
			mLipGlossAni.gameObject.transform.localScale = Vector3.one;
			return true;
		}
		return false;
	}


	/// <summary>
	/// Checks eyeliner, eyeshadow, cheek, lipstick and then lip gloss, and destroys only the first
	/// sign found, re-enabling the animation player. With pStatus true it also sets that category's
	/// course flag so that the sign is not shown again.
	/// </summary>
	private void CleanSigns(bool pStatus = false)
	{
		if(mEyelineAni != null) 
		{
			GameObject.Destroy(mEyelineAni);
			mCharacterAnimationPlayer.enabled = true;
			mEyelineAni = null;
			if(pStatus)
			{
				mEyelineCourse = true;
			}
		}
		else if (mEyeshadowAni != null)
		{
			GameObject.Destroy(mEyeshadowAni);
			mCharacterAnimationPlayer.enabled = true;
			mEyeshadowAni = null;
			if(pStatus)
			{
				mEyeshadowCourse = true;
			}
		}
		else if (mRougeAni != null)
		{
			GameObject.Destroy(mRougeAni);
			mCharacterAnimationPlayer.enabled = true;
			mRougeAni = null;
			if(pStatus)
			{
				mRougeCourse = true;
			}
		}
		else if(mLipStickAni != null)
		{
			GameObject.Destroy(mLipStickAni);
			mCharacterAnimationPlayer.enabled = true;
			mLipStickAni = null;
			if(pStatus)
			{
				mLipStickCourse = true;
			}
		}
		else if(mLipGlossAni != null)
		{
			GameObject.Destroy(mLipGlossAni);
			mCharacterAnimationPlayer.enabled = true;
			mLipGlossAni = null;
			if(pStatus)
			{
				mLipGlossCourse = true;
			}
		}
	}

	private GameObject GetCategoryIconItemPrefab(string pItemDataName)
	{
		// Maps a category name to its serialized icon prefab; names not listed return null after
		// an error log.
		GameObject tPrefab = null;
		switch (pItemDataName)
		{
			case "eyebrow":
				tPrefab = uiIconItemObjectPrefab_eyebrows_shap;
				break;
			case "eyelash":
				tPrefab = uiIconItemObjectPrefab_eyelash;
				break;
			case "eyeliner":
				tPrefab = uiIconItemObjectPrefab_eyeline;
				break;
			case "eyeshadow":
				tPrefab = uiIconItemObjectPrefab_eyeshadow;
				break;
			case "lip_gloss":
				tPrefab = uiIconItemObjectPrefab_lip_gloss;
				break;
			case "lipstick":
				tPrefab = uiIconItemObjectPrefab_lipstick;
				break;
			case "painting":
				tPrefab = uiIconItemObjectPrefab_painting;
				break;
			case "eyecolor":
				tPrefab = uiIconItemObjectPrefab_pupil;
				break;
			case "cheek":
				tPrefab = uiIconItemObjectPrefab_rouge;
				break;
			default:
				Debug.LogError("[Makeup] UI Prefab is null : " + pItemDataName);
				break;
		}
		return tPrefab;
	}

	private	bool SwitchUICategoryButton(GameUIDressCategoryFrameSpriteButton pCategoryButton)
	{
		// Deselects the old button and takes the new button's data as the current category.
		// Passing null leaves no category selected, and the method always returns true.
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

		return	true;
	}

	private	void	SwitchDressUICategoryStep(bool pToNext)
	{
		// Moving forward past the last step ends play. For example, with three steps, going
		// forward from index 2 makes 3, which is not less than 3, so PlayEnd runs.
		if (pToNext)
		{
			mCurrDressUICategoryStepIndex++;

			if (mCurrDressUICategoryStepIndex < mData.DressCategoryStepOrders.Length)
			{
				InitUICategoryStepData();
			}

			if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length)
			{
				PlayEnd();
				return;
			}
		}
		else
		{
			mCurrDressUICategoryStepIndex--;

			if (mCurrDressUICategoryStepIndex < 0)
			{
				// Going back from step 0 leaves for the map scene. Under the first-lock condition
				// the flag is also cleared in PlayerPrefs so that it stays cleared on later
				// launches.
				if (mData.isFristLockGroomScene && mData.isFristOpenInvitation)
				{
				// 第一次锁定 回主页面
					mData.FirstFromCover = true;
					mData.isFristLockGroomScene = false;
					PlayerPrefs.SetInt("isFristLockGroomScene", 0);
				}

				mGameMainController.WillSwitchNextScene(GameSceneId.Map);
				PlayEnd();
				return;
			}
		}

		// Each reached step must offer at least one UI category, since element 0 becomes the
		// current category.
		List<TallenorUIDressCategoryData>	tAvailableUICategoryDatas = mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].AvailableUICategoryDatas;

		mCurrUICategoryData		= tAvailableUICategoryDatas[0];
		// The button is only nulled, not deselected, because the category buttons are rebuilt, and
		// SwitchDressUiCategoryButtons reselects the one matching mCurrUICategoryData.
		mCurrSelectedCategoryButton	= null;
		mPlayStatus					= PlayStatus.DressIconPrepare;
		UpdateDressPanel(true);
	}

	private void	UpdateDressPanel(bool pUpdateCategory)
	{
		// Only starts hiding the icon panel. The rebuild happens later in PlayUpdate once IsHided
		// is true.
		mUICategoryPanelShouldUpdated = pUpdateCategory;
		mUiDressIconTransition.Disappear();
	}

	/// <summary>
	/// Springs the icon panel into view with its scroll view disabled so that dragging cannot fight
	/// the spring. The end action runs after the spring's onFinished fires, and scrolling is
	/// enabled again afterward.
	/// </summary>
	private System.Collections.IEnumerator DressIconPanelAppear(float pNormalizedTime, Action pEndAction)
	{
		UIScrollView tUiScrollView = mUiDressIconTransition.GetComponent<UIScrollView>();
		tUiScrollView.enabled = false;
		UIGrid		tUiGrid       = tUiScrollView.GetComponentInChildren<UIGrid>();
		UIPanel		panel         = mUiDressIconTransition.GetComponent<UIPanel>();
		Vector3		pos           = panel.transform.localPosition;
		// For example, a panel at y 0 with clip offset y 0 and cell height 110 springs to y -55.
		pos.y = pos.y + (panel.clipOffset.y - tUiGrid.cellHeight * 0.5f);

		// Spring strength 13; the coroutine polls each frame until the finished callback flips the
		// local flag.
		SpringPanel tSpringPanel = SpringPanel.Begin(mUiDressIconTransition.gameObject, pos, 13f);

		bool tIsFinished = false;
		tSpringPanel.onFinished	= delegate()
		{
			tIsFinished = true;
		};
		while (!tIsFinished)
		{
			yield return new WaitForEndOfFrame();
		}

		if (pEndAction != null)
		{
			pEndAction();
		}
		tUiScrollView.enabled = true;
	}

	private System.Collections.IEnumerator DressIconPanelDisappear(float pNormalizedTime, Action pEndAction)
	{
		UIScrollView tUiScrollView = mUiDressIconTransition.GetComponent<UIScrollView>();
		tUiScrollView.enabled = false;
		UIGrid		tUiGrid       = tUiScrollView.GetComponentInChildren<UIGrid>();
		UIPanel		panel         = mUiDressIconTransition.GetComponent<UIPanel>();
		Vector3		pos           = panel.transform.localPosition;
		// The target lies lower by the clip height plus one full cell: y 0, clip offset 0, clip
		// height 600 and cell 110 give -710.
		pos.y = pos.y + (panel.clipOffset.y - panel.baseClipRegion.w - tUiGrid.cellHeight);

		SpringPanel tSpringPanel = SpringPanel.Begin(mUiDressIconTransition.gameObject, pos, 13f);
		
		bool tIsFinished = false;
		tSpringPanel.onFinished	= delegate()
		{
			tIsFinished = true;
		};
		while (!tIsFinished)
		{
			yield return new WaitForEndOfFrame();
		}

		if (pEndAction != null)
		{
			pEndAction();
		}
		tUiScrollView.enabled = true;
	}

	/// <summary>
	/// Moves the character root toward a position and scale and turns the character toward a y
	/// angle. A new call sets the force-stop flag and waits until the running focus exits before it
	/// starts.
	/// </summary>
	private System.Collections.IEnumerator FocusSceneContent(Vector3 pPosition, Vector3 pScale, float pCharacterAngle, float pDuration)
	{
		if (mContentIsFocusing)
		{
			mContentFocusForceStop = true;
		}
		while (mContentIsFocusing)
		{
			yield return new WaitForEndOfFrame();
		}
		mContentIsFocusing = true;

		// The target x is always replaced by the current x, so only y and z of the position move.
		pPosition.x = mCharacterRootTrans.localPosition.x;
		Vector3	tCharacterEulerAngles = mCharacterTrans.localEulerAngles;

		// Both angles and their difference pass through WrapAngle. The target is then rebuilt as
		// the current angle plus the wrapped difference, so the lerp runs over that difference.
		tCharacterEulerAngles.y	= TallenorGlobalDefs.WrapAngle(tCharacterEulerAngles.y);
		pCharacterAngle			= TallenorGlobalDefs.WrapAngle(pCharacterAngle);
		float tCharacterAngleToRotate = TallenorGlobalDefs.WrapAngle(pCharacterAngle - tCharacterEulerAngles.y);
		pCharacterAngle = tCharacterEulerAngles.y + tCharacterAngleToRotate;
		if (pDuration < 0f)
		{
			// A negative duration is derived from the change. For example, moving 2 units (0.5),
			// scaling from 6 to 8 on every axis (about 3.46) and turning 45 degrees (0.5) sum to
			// 4.46, which is clamped to the range 1 to 2 and gives 2 seconds.
			pDuration = Vector3.Distance(pPosition, mCharacterRootTrans.localPosition) / 4f;
			pDuration += Vector3.Distance(pScale, mCharacterRootTrans.localScale);
			pDuration += Mathf.Abs(tCharacterAngleToRotate) / 90f;
			pDuration = Mathf.Clamp(pDuration, 1.0f, 2f);
		}

		float	tTime = 0f;
		while (tTime < pDuration)
		{
			yield return new WaitForEndOfFrame();
			tTime += Time.deltaTime;

			pPosition.x = mCharacterRootTrans.localPosition.x;
			// Each frame lerps from the current value with t equal to elapsed time over duration,
			// so the motion eases out. The assignments after the loop snap to the exact target.
			mCharacterRootTrans.localPosition	= Vector3.Lerp(mCharacterRootTrans.localPosition, pPosition, tTime / pDuration);
			mCharacterRootTrans.localScale		= Vector3.Lerp(mCharacterRootTrans.localScale, pScale, tTime / pDuration);
			tCharacterEulerAngles.y				= Mathf.Lerp(tCharacterEulerAngles.y, pCharacterAngle, tTime / pDuration);
			tCharacterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
			tCharacterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
			mCharacterTrans.localEulerAngles	= tCharacterEulerAngles;

			// A stop request is honored after this frame's move. Both flags are cleared so that
			// the waiting call can proceed.
			if (mContentFocusForceStop)
			{
				mContentFocusForceStop = false;
				mContentIsFocusing	= false;
				yield break;
			}
		}

		pPosition.x = mCharacterRootTrans.localPosition.x;
		mCharacterRootTrans.localPosition			= pPosition;
		mCharacterRootTrans.localScale				= pScale;
		tCharacterEulerAngles.y						= pCharacterAngle;
		tCharacterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
		tCharacterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
		mCharacterTrans.localEulerAngles			= tCharacterEulerAngles;

		mContentIsFocusing	= false;
	}

	private	void	ResumeDressPlayStatus()
	{
		// Returns to the only status in which touches are accepted.
		mPlayStatus	= PlayStatus.DressPlay;
	}

	private	float	GetMakeUpBrushSize(MakeupStepType pType)
	{
		// Rouge uses the brush mask width as it is; the other paint types use (width + 1) / 2, so
		// a width of 31 gives 16. Unlisted types log an error and return 0.
		float tSize = 0f;

		switch (pType)
		{
			case	MakeupStepType.LipGloss:
				tSize = (mMakeupController.MakeupKit.CurrentBrush.MaskWidth + 1) / 2;
				break;
			case	MakeupStepType.Rouge:
				tSize = mMakeupController.MakeupKit.CurrentBrush.MaskWidth;
				break;

			case	MakeupStepType.EyeShadow:
				tSize = (mMakeupController.MakeupKit.CurrentBrush.MaskWidth + 1) / 2;
				break;

			case	MakeupStepType.LipStick:
				tSize = (mMakeupController.MakeupKit.CurrentBrush.MaskWidth + 1) / 2;
				break;

			case	MakeupStepType.EyeLine:
				tSize = (mMakeupController.MakeupKit.CurrentBrush.MaskWidth + 1) / 2;
				break;

			default:
				Debug.LogError("[Makeup] Error Makeup Type : " + pType);
				break;
		}

		return tSize;
	}

	/// <summary>
	/// Builds the paint setup for a step type: its layer, brush and erase masks and canvas mask
	/// from Resources, and the item's first material texture, taken from its model pack bundle
	/// through UseTexture, as the pattern filling the canvas area. Types not listed return a new
	/// MakeupStepData with no fields set.
	/// </summary>
	private MakeupStepData		GetMakeUpStepData(MakeupStepType pType, TallenorDressStyleCategoryItemData pItemData)
	{
		MakeupStepData tData = new MakeupStepData();

		switch (pType)
		{
			case	MakeupStepType.LipGloss:
				tData.stepType = MakeupStepType.LipGloss;
				tData.layerId = (int)MakeupLayerId.LayerId_LipGloss;
				tData.brushMask = Resources.Load("brush/brush") as Texture2D;
				tData.eraseMask = Resources.Load("brush/brush") as Texture2D;
				tData.canvasMask = Resources.Load("Makeup/lipstick_mask") as Texture2D;
				TallenorDressModelPackBundleRefData	tBundleData = pItemData.linkedModelPackBundleData;
				TallenorDressMaterialInfo			tMatInfo = pItemData.linkedModelItemInfo.materialInfos[0];
				Texture2D tPatternMap = (Texture2D)tBundleData.UseTexture(tMatInfo.commonPropertyInfo.textures[0]);
				tData.patternMask = tPatternMap;
				tData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				break;

			case	MakeupStepType.LipStick:
				tData.stepType = MakeupStepType.LipStick;
				// Lipstick shares the lip gloss layer id and the lipstick canvas mask.
				tData.layerId = (int)MakeupLayerId.LayerId_LipGloss;
				tData.brushMask = Resources.Load("brush/brush") as Texture2D;
				tData.eraseMask = Resources.Load("brush/brush") as Texture2D;
				tData.canvasMask = Resources.Load("Makeup/lipstick_mask") as Texture2D;
				TallenorDressModelPackBundleRefData	tLipStickBundleData	= pItemData.linkedModelPackBundleData;
				TallenorDressMaterialInfo			tLipStickMatInfo		= pItemData.linkedModelItemInfo.materialInfos[0];
				Texture2D tLipStickPatternMap = (Texture2D)tLipStickBundleData.UseTexture(tLipStickMatInfo.commonPropertyInfo.textures[0]);
				tData.patternMask = tLipStickPatternMap;
				tData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				break;

			case	MakeupStepType.Rouge:
				tData.stepType = MakeupStepType.Rouge;
				tData.layerId = (int)MakeupLayerId.LayerId_Rouge;
				tData.brushMask = Resources.Load("brush/brush") as Texture2D;
				tData.eraseMask = Resources.Load("brush/brush") as Texture2D;
				tData.canvasMask = Resources.Load("Makeup/cheek_mask") as Texture2D;
				
				TallenorDressModelPackBundleRefData	tRougeBundleData	= pItemData.linkedModelPackBundleData;
				TallenorDressMaterialInfo			tRougeMatInfo		= pItemData.linkedModelItemInfo.materialInfos[0];
				Texture2D tRougePatternMap = (Texture2D)tRougeBundleData.UseTexture(tRougeMatInfo.commonPropertyInfo.textures[0]);
				tData.patternMask = tRougePatternMap;
				tData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				break;

			case	MakeupStepType.EyeShadow:
				tData.stepType = MakeupStepType.EyeShadow;
				tData.layerId = (int)MakeupLayerId.LayerId_EyeShadow;
				tData.brushMask = Resources.Load("brush/brush_a10") as Texture2D;
				tData.eraseMask = Resources.Load("brush/brush_a10") as Texture2D;
				tData.canvasMask = Resources.Load("Makeup/eyeshadow_mask") as Texture2D;

				TallenorDressModelPackBundleRefData	tEyeShadowBundleData	= pItemData.linkedModelPackBundleData;
				TallenorDressMaterialInfo			tEyeShadowMatInfo		= pItemData.linkedModelItemInfo.materialInfos[0];
				Texture2D tEyeShadowPatternMap = (Texture2D)tEyeShadowBundleData.UseTexture(tEyeShadowMatInfo.commonPropertyInfo.textures[0]);
				tData.patternMask = tEyeShadowPatternMap;
				tData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				break;

			case	MakeupStepType.EyeLine:
				tData.stepType = MakeupStepType.EyeLine;
				tData.layerId = (int)MakeupLayerId.LayerId_EyeLine;
				tData.brushMask = Resources.Load("brush/brush") as Texture2D;
				tData.eraseMask = Resources.Load("brush/brush") as Texture2D;
				tData.canvasMask = Resources.Load("Makeup/eyeline_mask") as Texture2D;

				TallenorDressModelPackBundleRefData	tEyeLineBundleData	= pItemData.linkedModelPackBundleData;
				TallenorDressMaterialInfo			tEyeLineMatInfo		= pItemData.linkedModelItemInfo.materialInfos[0];
				Texture2D tEyeLinePatternMap = (Texture2D)tEyeLineBundleData.UseTexture(tEyeLineMatInfo.commonPropertyInfo.textures[0]);
				tData.patternMask = tEyeLinePatternMap;
				tData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				break;
		}

		return tData;
	}

	// -------操作动画
	private	IEnumerator	PalyOperationAnimation(string pAnimationName)
	{
		// Plays a clip directly on the character, waits its length, then hands control back to the
		// animation player.
		mCharacterTrans.GetComponent<Animation>().Play(pAnimationName);
		AnimationClip tAnimationClip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimationName);

		yield return new WaitForSeconds(tAnimationClip.length);
		mCharacterAnimationPlayer.enabled = true;
		mCharacterAnimationPlayer.SwitchAnimation(true);
	}

	// -------强行终止动画
	private void StopAniPlayOperationAni(string pAnimationName)
	{
		// Stops the animation player and plays the clip directly, without restoring the player
		// afterward.
		mCharacterAnimationPlayer.StopAnimation();
		mCharacterAnimationPlayer.enabled = false;
		mCharacterTrans.GetComponent<Animation>().Play(pAnimationName);
	}

	// -------强行终止动画
	private IEnumerator StopPalyOperationAnimation(string pAnimationName)
	{
		// Same as above, but it waits for the clip's length and then re-enables the animation
		// player and restarts it.
		mCharacterAnimationPlayer.StopAnimation();
		mCharacterAnimationPlayer.enabled = false;
		mCharacterTrans.GetComponent<Animation>().Play(pAnimationName);
		AnimationClip tAnimationClip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimationName);

		yield return new WaitForSeconds(tAnimationClip.length);
		mCharacterAnimationPlayer.enabled = true;
		mCharacterAnimationPlayer.SwitchAnimation(true);
	}

	private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer(string categoryName)
	{
		// Searches the dress controller's dressed renderers for one whose item category matches,
		// ignoring case, and returns the first match in dictionary order. An empty name or no
		// match returns null.
		if (string.IsNullOrEmpty(categoryName))
		{
			return null;
		}
		foreach (KeyValuePair<string, SkinnedMeshRenderer> dressedItem in mDressController.mDressedSytleItemLinkedRenderers)
		{
			SkinnedMeshRenderer	dressedRenderer = dressedItem.Value;
			if (dressedRenderer != null)
			{
				TallenorDressStyleCategoryItemData	styleCategoryItemData = mDressController.GetDressStyleCategoryItemData(dressedRenderer.gameObject);
				if (styleCategoryItemData != null && styleCategoryItemData.StyleItemInfo.category.Equals(categoryName, StringComparison.OrdinalIgnoreCase))
				{
					return dressedRenderer;
				}
			}
		}
		return null;
	}

	private IEnumerator ResetEyelashAndEyeMorph()
	{
		// On the first run, caches 18 morph percentages from the dressed face; the cache is then
		// reused for the life of this instance.
		if(mFaceMegaMorphVal == null)
		{
			GameObject tFaceObj = FindCurDressedStyleMeshRenderer("face").gameObject;
			MegaMorph tFaceMegaMorph = tFaceObj.GetComponent<MegaMorph>();
			mFaceMegaMorphVal = new float[18];
			for(int i = 0; i < mFaceMegaMorphVal.Length; i++)
			{
				mFaceMegaMorphVal[i] = tFaceMegaMorph.GetPercent(i);
			}
		}
		yield return new WaitForEndOfFrame();
		// Needs dressed face, eye color and eyelash items, since the code reads gameObject from
		// each lookup. After one frame, face channels 2 to 5 are copied into channels 0 to 3 of
		// both the eye and eyelash morphs; for example, face channel 4 feeds channel 2.
		GameObject tEyeObj = FindCurDressedStyleMeshRenderer(mData.GetCategoryName(GameDressSubCategory.eyecolor)).gameObject;
		GameObject tEyelashObj = FindCurDressedStyleMeshRenderer(mData.GetCategoryName(GameDressSubCategory.eyelash)).gameObject;

		MegaMorph tEyeMegaMorph = tEyeObj.GetComponent<MegaMorph>();
		MegaMorph tEyelashMegaMorph = tEyelashObj.GetComponent<MegaMorph>();
		for(int i = 2; i < 6; i++ )
		{
			tEyeMegaMorph.SetPercent(i - 2, mFaceMegaMorphVal[i]);
			tEyelashMegaMorph.SetPercent(i - 2, mFaceMegaMorphVal[i]);
		}
	}

	private	float[]						mFaceMegaMorphVal;
	private	GameUIDressIconSpriteButton	mLastIconItem;
	/// <summary>
	/// Started on drag start. It clears the makeup data and queues the item so that its assets
	/// load, then waits until they are ready plus 0.1 seconds. It sets up the paint step and brush
	/// size for the item's category and then drops the item from the pending add list.
	/// </summary>
	private IEnumerator LoadSwitchMakeupStep(GameUIDressIconSpriteButton iconItem)
	{
		mLastIconItem = iconItem;
		mMakeupController.ClearMakeupData();
		
		TallenorDressStyleCategoryItemData	itemData = (TallenorDressStyleCategoryItemData)iconItem.ItemData;
		mDressController.PrepareAddStyleItem(iconItem.name, itemData);

		while (!mDressController.AllWillAddedStyleItemsIsReady)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.1f);

		string				categoryName		= itemData.StyleItemInfo.category;
		MakeupStepType		makeupType			= mData.GetMakeupType(categoryName);
		MakeupStepData		makeupStepData		= GetMakeUpStepData(makeupType, itemData);
		mMakeupController.SetMakeupData(makeupStepData);
		float				brushSize			= GetMakeUpBrushSize(makeupType);
		mMakeupController.UpdateBrushSize(brushSize);
		
		mDressController.removePrepareAddStyleItem(iconItem.name);
	}

	private void SetFromMakeup()
	{
		mData.FromMakeup = true;
	}

	private void OnStartDragItem(GameMakeupToolController pGoController)
	{
		// A locked item stops here after its unlock flow starts. Otherwise the current sign is
		// removed with its course marked done, the paint step loads asynchronously and the eye
		// animation data is used during the drag.
		GameObject tGo = pGoController.TargetButtonRecord.gameObject;
		if (!CheckItemHasRemainingCount(tGo))
		{
			return;
		}
		CleanSigns(true);
		GameUIDressIconSpriteButton	tIconBtn = tGo.GetComponent<GameUIDressIconSpriteButton>();
		StartCoroutine(this.LoadSwitchMakeupStep(tIconBtn));

		mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterSpaEyeAnimPlayerData, true, true);
	}

	private void OnUpdateDragItem(GameMakeupToolController pToolController)
	{
		// Converts the tool's work point from the tool's local space to world space, then to
		// screen pixels through the NGUI camera for the tool's layer, and passes that point to the
		// makeup controller to paint.
		Vector3 tPos = pToolController.transform.TransformPoint(pToolController.TargetButtonRecord.targetWorkPos);
		Camera tNgCamera = NGUITools.FindCameraForLayer(pToolController.gameObject.layer);
		tPos = tNgCamera.WorldToScreenPoint(tPos);
		mMakeupController.ProcessMakeupUpdate(tPos);
	}

	private void OnEndDragItem(GameMakeupToolController pToolController)
	{
		// Restores the makeup pose, flags the visit in GameData and marks the dragged item's
		// category as used.
		mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterMakeupPoseAnimPlayerData, true, true);
		SetFromMakeup();
		
		TallenorDressStyleCategoryItemData	tStyleCatItemData = (TallenorDressStyleCategoryItemData) pToolController.TargetButtonRecord.GetComponent<GameUIDressIconSpriteButton>().ItemData;
		SetOptionResult(tStyleCatItemData.StyleItemInfo.category);
	}

	private void OnPressItem(GameMakeupToolController pToolController, bool isPressed)
	{
		// On press, switches to the eye animation data and focuses the camera on the current
		// category, if one is selected.
		if (isPressed)
		{
			mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterSpaEyeAnimPlayerData, true, true);
			if(mCurrUICategoryData != null)
			{
				string tCategoryName = mCurrUICategoryData.Categories[0];
				TallenorDressGlobalCatetoryInfo tCategoryInfo = mDressAssetManager.GetDressCategoryInfo(tCategoryName);
				StartCoroutine(FocusSceneContent(tCategoryInfo.focusPos, Vector3.one * tCategoryInfo.focusScale, tCategoryInfo.focusAngle, -1f));
			}
		}
	}

	private IEnumerator SetButtonsBoxCollider(GameMakeupDragButton[] buttons)
	{
		// Waits two frames, then enables the collider of each given button.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].GetComponent<BoxCollider>().enabled = true;
		}
	}

	private bool CheckItemHasRemainingCount(GameObject pGo)
	{
		Debug.LogWarning ("CheckItemHasRemainingCount");
		
		// Returns true only for unlocked items. A locked item starts either the reward unlock
		// flow, when the free option is shown, or a store refresh with the mini store; in both
		// cases the method returns false so that callers do not act on the item yet.
		GameUIDressIconSpriteButton item = pGo.GetComponent<GameUIDressIconSpriteButton>();
		if (!item.Locked)
		{
			return true;
		}

		Debug.LogWarning("CheckItemHasRemainingCount . item.hasfree = " + item.IsGetFreeShowed);
		if (item.IsGetFreeShowed)
		{
			// The unlock controller is added on first use and given the unlock effect prefab.
			GameUnlockItemController	tCtrl = item.GetComponent<GameUnlockItemController>();
			if (tCtrl == null)
			{
				tCtrl = item.gameObject.AddComponent<GameUnlockItemController>();
				tCtrl.unlockEffectObjectPrefab = unlockEffectPrefab;
			}
			StartCoroutine(tCtrl.ShowRewardAdsUnlockItem(
				delegate(bool pResult)
				{
					// The callback refreshes every icon's lock flag in the grid. On success it
					// unlocks this item, records its name, registers the reward unlock, updates
					// group B availability and allows dragging.
					UIGrid tUiGrid = item.GetComponentInParent<UIGrid>();
					if (tUiGrid != null)
					{
						GameUIDressIconSpriteButton[] tIconItems = tUiGrid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
						foreach (GameUIDressIconSpriteButton tIconItem in tIconItems)
						{
							tIconItem.UpdateLockFlag();
						}
					}

					if (pResult)
					{
						item.Locked = false;
						unlockedItems.Add(item.ItemData.itemInfo.name);
						TallenorDressStyleCategoryItemData tDressIconItemData = (TallenorDressStyleCategoryItemData)item.ItemData;
						mDressController.AddRewardUnlockDressItem(tDressIconItemData.StyleItemInfo.modelItem);
						if(GameData.SharedData.Group == UserGroup.B)
						{
							// 更新其余按钮的显示状态
							GPHelper.UpdateItemsAvailability(tUiGrid, unlockedItems, unlockEffectPrefab);
						}
						GameMakeupDragButton temp = item.GetComponent<GameMakeupDragButton>();
						if(temp != null)
						{
							temp.AllowDrag = true;
						}
					}
				}
			));
		}
		else
		{
			StartCoroutine(mStoreController.UpdateProductInfosAndShowMiniStore(GameStoreProductId.Dresses, true));
		}
		return false;
	}

	private void SetOptionResult(string pCategory)
	{
		// Marks a category as used in whichever result dictionary already holds it. Empty or
		// unknown categories are ignored, so only categories seeded in Init count toward the
		// score.
		if (string.IsNullOrEmpty(pCategory))
		{
			return;
		}
		if (mData.makeupMakeOptionResult.ContainsKey(pCategory))
		{
			mData.makeupMakeOptionResult[pCategory] = true;
		}

		if (mData.makeupDressOptionResult.ContainsKey(pCategory))
		{
			mData.makeupDressOptionResult[pCategory] = true;
		}
	}

	// 默认参数控制
	private void InitCurrentToolSpriteItem(GameUIDressIconSpriteButton pItem)
	{
		// Requires a GameUIButtonRecordScript on the icon. Its sprite and atlas are copied onto
		// the tool, which is placed at y 130 with a scale of 1.3.
		if (mCurMakeupCleanerController != null)
		{
			mCurMakeupCleanerController.ResetSelectStatus();

		}
		GameUIButtonRecordScript tRecord = pItem.GetComponent<GameUIButtonRecordScript>();
		if (tRecord == null)
		{
			Debug.LogError(" InitCurrentToolSpriteItem -> GameUIButtonRecordScript -> NULL");
			return;
		}
		mMakeupToolController.transform.localPosition = Vector3.up * 130;
		mMakeupToolController.TargetButtonRecord = tRecord;
		mMakeupToolController.SelfUISprite.atlas = tRecord.targetReplaceAtlas;
		mMakeupToolController.SelfUISprite.spriteName = tRecord.SelfRecordUISprite.spriteName;
		mMakeupToolController.SelfUISprite.MakePixelPerfect();
		mMakeupToolController.transform.localScale = Vector3.one * 1.3f;

		// iTween moves the tool in local space over 0.4 seconds at a constant rate to (-480, 130,
		// 0).
		iTween.MoveTo(mMakeupToolController.gameObject, iTween.Hash(
						    					"position", new Vector3(-480, 130, 0),
						    					"islocal", true,
						    					"time", 0.4f,
						    					"easetype", iTween.EaseType.linear
						));
	}
}
