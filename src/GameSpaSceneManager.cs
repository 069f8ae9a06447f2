/*
 * Runs a spa minigame on a doll copy of the player's dressed character. InitContent records the
 * real character's colours and morph weights, hides it and starts createCharacter, which dresses
 * the doll, restores those values and pre-paints the face layers that the steps later clear. Once
 * icon atlases and the nozzle exist, PlayUpdate builds the category buttons, and
 * ClickSwitchCategory with switchCategory fill the tray with that category's items. Tray drags and
 * nozzle sprays paint through shared paint kits and tick MarksResult trackers. A completed step is
 * flagged in mOperationsResults, NextOperation's fixed order selects the next one, and
 * CleanContent sums the points.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using TallenorCommon.MakeupSalon;
using TallenorCommon.SceneManagement;
using Object = UnityEngine.Object;
public class GameSpaSceneManager : GameSceneManagerBase
{
	/// <summary>
	/// Phases read by PlayUpdate and the touch gates. DressIconPrepare waits for the current
	/// category's icon atlases and the nozzle, then runs ClickSwitchCategory and moves to
	/// DressPlay. SwitchCategory goes back to DressPlay on the next update. Only DressPlay lets
	/// AllowSceneTouch and AllowUITouch pass, apart from an active nozzle drag. Of these values,
	/// only None, DressIconPrepare, DressPlay and SwitchCategory are ever assigned in this class.
	/// </summary>
	private enum PlayStatus
	{
		None,
		DressPrepare,
		DressIconPrepare,
		DressPlay,
		DressSkinSwitch,
		DressMakeUpMode,
		SwitchCategory,
		PressStyleIcon,
		ReleaseStyleIcon
	}

	/// <summary>
	/// Resource name handed to GenerateBackgroundUiTexture in InitBackground.
	/// </summary>
	public string backgroundResourceName = "party_spa_background";

	/// <summary>
	/// Loaded through LoadResourceMatchDevice in InitUI; the resulting atlas fills every UI sprite
	/// that has none and skins the category buttons.
	/// </summary>
	public string needMatchedUIAtlasResourceName = "bride_uiatlas_spaui";

	private PlayStatus mPlayStatus = PlayStatus.None;

	private GameData mData;

	private TallenorDressController mDressController;

	private TallenorDressAssetManager mDressAssetManager;

	/// <summary>
	/// Transform of the doll built in InitContent; it stays null until createCharacter has parented
	/// the doll, which FocusSceneContent waits for.
	/// </summary>
	private Transform mStoogeTrans;

	/// <summary>
	/// Found by tag when MainController is assigned. The steam and perfume particle clones live
	/// under the prop root, so CleanContent's sweep of its ParticleSystems removes them. The nozzle
	/// is created under the nozzle root.
	/// </summary>
	private Transform mPropRootTrans;

	private Transform mNozzleRootTrans;

	private UITexture mBackground;

	private Transform mBackgroundTrans;

	private UIAtlas mNeedMatchedUIAtlas;

	public GameObject uiCategoryButtonObjectPrefab;

	private UIPanel mUiDressCategoryPanel;

	private GameUIDressCategoryFrameSpriteButton mCurrSelectedCategoryButton;

	/// <summary>
	/// Local y of the category panel at InitUI, restored whenever the category buttons are rebuilt.
	/// </summary>
	private float mUiDressCategoryPanelOriginPosY;

	/// <summary>
	/// Set by UpdateDressPanel; when true, the next DressIconPrepare update rebuilds the category
	/// buttons before switching.
	/// </summary>
	private bool mUICategoryPanelShouldReload;

	private UIPanel mUiDressIconPanel;

	private float mUiDressIconPanelOriginPosX;

	private TallenorUITransitionPlayer mUiDressIconTransition;

	private bool mIsDragRotating;

	private Vector3 mHitPointPos;

	private Vector3 mHitPointOffset;

	private float mBackgroundEdgeRatio;

	private float mBackgroundUpperEdgeScreenPosY;

	private float mBackgroundLowerEdgeScreenPosY;

	/// <summary>
	/// -1 before PlayStart. SwitchDressUICategoryStep raises it to index mDressUICategoryStepDatas,
	/// which is sized to mData.DressCategoryStepOrders.
	/// </summary>
	private int mCurrDressUICategoryStepIndex;

	private GameDressUICategoryStepData[] mDressUICategoryStepDatas;

	private TallenorUIDressCategoryData mCurrUICategoryData;

	private TallenorUITransitionPlayer mMakeUpBGPanelTransition;

	/// <summary>
	/// The doll's 'character_face' MegaMorph object. Both paint kits draw on it, and its
	/// MeshCollider receives every face raycast.
	/// </summary>
	private GameObject makeupTarget;

	private MeshCollider mTargetCollider;

	private TallenorMakeupPaintKit mMakeupKit;

	/// <summary>
	/// mMainMakeupKit paints the face material's main texture and mDetailTexMakeupKit its
	/// '_DetailTex1' texture. mMakeupKit points at the one the current step uses, and the public
	/// MakeupKit is kept in step with it by PreparePanit and SwitchMakeupStepCategory.
	/// </summary>
	private TallenorMakeupPaintKit mMainMakeupKit;

	private TallenorMakeupPaintKit mDetailTexMakeupKit;

	private MakeupStepData mCurrMakeupStepData;

	private GameObject resTarget;

	/// <summary>
	/// Item models currently shown in the tray, rebuilt by switchCategory; CleanMask and the
	/// nozzle-drag layer check read it.
	/// </summary>
	private List<SpaItemPropModel> resTargets;

	private GameObject mNozzleRes;

	private TweenScale mNozzleResTweenScale;

	private ParticleSystem mNozzleParticle;

	private TallenorMakeupShowerhead showerhead;

	public GameObject mDollPrefab;

	private TallenorAnimationFlowRole mAnimRole;

	private GameObject roleTemp;

	private float mNozzleTargetOffestX;

	private float mNozzleTargetOffestY;

	/// <summary>
	/// Captured from the real character in InitContent and applied to the doll in createCharacter,
	/// so the copy keeps the player's hair tint and skin colour.
	/// </summary>
	private Color mHairColor;

	private Color mFaceColor;

	private MeshCollider mMeshCollider;

	private SpaPropManager mSpaPropManager;

	private List<SpaCategoryPropModel> mSpaCategoryPropModels;

	private bool mPropIsMoving;

	/// <summary>
	/// Sprite names for the cuke tray button, indexed by how many slices have been placed: entry 0
	/// is restored by CleanCukes, and entries 1 and 2 are set by MoveCukeToPosition after the first
	/// and second slice.
	/// </summary>
	private readonly string[] mCukes = new string[3] { "bride_spa_gj_panzi", "bride_spa_gj_panzi_yg", "bride_spa_gj_panzi_kong" };

	private GameObject PanelSpaItemParent;

	public UIAtlas PropUiAtlas;

	public GameObject UiSpriteButtonSpaCleanserIcon;

	public GameObject UiSpriteButtonSpaConcealerIcon;

	public GameObject UiSpriteButtonSpaMaskIcon;

	public GameObject UiSpriteButtonSpaNoseStripIcon;

	public GameObject UiSpriteButtonSpaPerfumeIcon;

	public GameObject UiSpriteButtonSpaPimpleIcon;

	public GameObject UiSpriteButtonSpaCottonIcon;

	public GameObject UiSpriteButtonSpaPouchIcon;

	public GameObject UiSpriteButtonSpaSteamIcon;

	public GameObject UiSpriteButtonSpaCukeIcon;

	public GameObject nosestrip1;

	public GameObject nosestrip2;

	public GameObject nosestrip3;

	public GameObject SteamParticleSystem;

	public GameObject PerfumeParticleSystem;

	private GameObject mSteamParticleSystemClone;

	private GameObject mPerfumeParticleSystemClone;

	public GameObject FaceEffectObject;

	public GameObject RingProgressBar;

	/// <summary>
	/// -1 means no step textures are loaded. SwitchMakeupStepCategory sets it to the step's layer,
	/// which tells CleanAssets to unload them.
	/// </summary>
	private int mCurrMakeupStepIndex = -1;

	private string mCurrItemDataName = string.Empty;

	private string mLastItemDataName = string.Empty;

	/// <summary>
	/// False from an accepted tray item press until its release. While it is false, AllowSceneTouch
	/// and AllowUITouch both refuse, except that an active nozzle drag still passes
	/// AllowSceneTouch.
	/// </summary>
	private bool allowProcess = true;

	/// <summary>
	/// Set when the smear or apply stage of the current step is complete: all marks hit, ring
	/// finished or nose strip peeled. Nozzle rinse completion requires it, and a drop in
	/// OnDragEndPropItem uses it to finish the step.
	/// </summary>
	private bool mIsCurrentMaskFinished;

	/// <summary>
	/// One entry per scored step with its point value; CleanContent sums the values of finished
	/// entries. OnOperationFinlshed only flags keys that already exist, so the keys must equal
	/// category names.
	/// </summary>
	public Dictionary<string, GameOperationScoreData> mOperationsResults;

	private GameScoreManager mScore;

	private MarksResult mCleanserSmearResult;

	private MarksResult mCleanserScourResult;

	private MarksResult mCorneumSmearResult;

	private MarksResult mCorneumScourResult;

	private MarksResult mPimpleSmearResult;

	private MarksResult mPimpleScourResult;

	private MarksResult mMaskSmearResult;

	private MarksResult mMaskScourResult;

	private MarksResult mPouchSmearResult;

	private MarksResult mConcealerSmearResult;

	/// <summary>
	/// Collects the ten trackers created in Init: six-mark ones for cleanser, pimple, corneum and
	/// mask (smear and scour each) and two-mark ones for pouch and concealer.
	/// </summary>
	private List<MarksResult> mMarksResults;

	/// <summary>
	/// Hint objects under the UI root. CleanSign destroys them and replaces the list.
	/// </summary>
	private List<GameObject> mSignObj;

	private bool mConcealerSignUsed;

	private bool mPouchSignUsed;

	private bool mNoseStripSignUsed;

	private UIPlayTween mCurrUIPlayTween;

	/// <summary>
	/// Tells OnDressIconPanelDisappeared to show the icon panel again. A category click sets it,
	/// and OnDressIconPanelAppeared clears it after switching.
	/// </summary>
	private bool mIsClickSwitchCategory;

	/// <summary>
	/// Set by the nozzle spray once every scour mark has been hit; the end of the nozzle drag
	/// consumes it and finishes the step.
	/// </summary>
	private bool isCollisionFinished;

	/// <summary>
	/// Item ids unlocked by rewarded ads in this scene. Under UpdateItemLockStatus, two entries
	/// unlock every item.
	/// </summary>
	private List<string> unlockedItems = new List<string>();

	private TallenorMakeupMask mCurrTallenorMakeupMask;

	private TallenorMakeupPattern mCurrTallenorMakeupPattern;

	/// <summary>
	/// Textures for the water layer and for the one-shot whole-layer erases in CleanDust,
	/// CleanScar, CleanNoseStrip and CleanWrinkle. InitContent loads them only while they are null,
	/// and CleanContent drops them.
	/// </summary>
	private TallenorMakeupMask mWaterTallenorMakeupMask;

	private TallenorMakeupPattern mWaterTallenorMakeupPattern;

	private TallenorMakeupMask mDustTallenorMakeupMask;

	private TallenorMakeupPattern mDustTallenorMakeupPattern;

	private TallenorMakeupMask mScarTallenorMakeupMask;

	private TallenorMakeupPattern mScarTallenorMakeupPattern;

	private TallenorMakeupMask mNoseStripTallenorMakeupMask;

	private TallenorMakeupPattern mNoseStripTallenorMakeupPattern;

	private TallenorMakeupMask mWrinkleTallenorMakeupMask;

	private TallenorMakeupPattern mWrinkleTallenorMakeupPattern;

	private SpaItemPropModel mSpaItemPropModel;

	private RaycastHit hit;

	private GameObject mNozzleLookAtGameObject;

	private Transform mResPointTrans;

	/// <summary>
	/// Set when a rinse paints water; CleanWater erases layer 100 only while it is true.
	/// </summary>
	private bool mWaterUsed;

	private Vector3 mItemOriginPosition;

	private UIDragDropItem[] mUIDragDropItem;

	private int mCurrentCukeNums;

	private GameObject tNewCukeDesh;

	private GameObject mRingProgressBar;

	private List<GameObject> mUsedCukeObject;

	/// <summary>
	/// One-shot flags so that each whole-layer erase runs at most once per scene.
	/// </summary>
	private bool isDustCleaned;

	private bool isScarCleaned;

	private bool isNoseStripCleaned;

	private bool isWrinkleCleaned;

	public GameObject mCuke;

	/// <summary>
	/// True from grabbing the nozzle until the drag ends. AllowSceneTouch lets touches through
	/// while it is set, and AllowUITouch and item presses refuse.
	/// </summary>
	private bool isNozzleResMoving;

	public GameObject pimpleFinishedParticleSystem;

	public GameObject pimpleUiSignObj;

	/// <summary>
	/// UI-root local positions for the pimple hints and burst effect, indexed by the same mark
	/// index i that PaintSomething uses with mData.mRandPimplePos.
	/// </summary>
	private readonly Vector3[] pimpleUIPos = new Vector3[6]
	{
		new Vector3(-200f, -113f, 0f),
		new Vector3(-233f, -46f, 0f),
		new Vector3(-135f, 125f, 0f),
		new Vector3(-74f, 128f, 0f),
		new Vector3(-30f, -80f, 0f),
		new Vector3(-80f, 46f, 0f)
	};

	/// <summary>
	/// Pimple textures loaded in InitContent; mPimple002 supplies the second pimple layer painted
	/// in createCharacter.
	/// </summary>
	private Texture2D mPimple001;

	private Texture2D mPimple002;

	/// <summary>
	/// Morph weights copied from the real face, eyelash and eye-colour meshes in InitContent and
	/// reapplied to the doll in createCharacter. Each stays null if its mesh was missing at
	/// capture.
	/// </summary>
	private float[] mFaceMegaMorphs;

	private float[] mEyelashMegaMorphs;

	private float[] mEyecolorMegaMorphs;

	private bool mContentIsFocusing;

	private bool mContentFocusForceStop;

	/// <summary>
	/// Vertical component of the first drag delta. Its sign chooses the look-up or bow animation
	/// when a non-rotating drag ends.
	/// </summary>
	private float mDelataMoveY;

	private bool mAniPlayed;

	private Vector3 mNozzWorldPos;

	private bool isReadyToShowingSign;

	private GameObject mDraggingObject;

	private Vector3 mNoseStripObjectPos;

	/// <summary>
	/// Tray-panel local targets for the three nose strip variants that OnDragEndPropItem chooses
	/// from.
	/// </summary>
	private Vector3 mNoseStripObjectPos1 = new Vector3(-17.5f, -49f, 0f);

	private Vector3 mNoseStripObjectPos2 = new Vector3(-20.5f, -44f, 0f);

	private Vector3 mNoseStripObjectPos3 = new Vector3(-17.5f, -35f, 0f);

	/// <summary>
	/// True from dropping a nose strip until it is dragged off, and it blocks scene touch
	/// meanwhile.
	/// </summary>
	private bool isNoseStriping;

	/// <summary>
	/// True while OnSomeOperationFinished advances to the next step, and it blocks UI touch during
	/// that time.
	/// </summary>
	private bool isAutoToNexting;

	/// <summary>
	/// Tray-panel local slots for the two cuke slices; MoveCukeToPosition fills the nearer free
	/// one.
	/// </summary>
	private Vector3 LeftCukePos = new Vector3(99f, 25f, 0f);

	private Vector3 RightCukePos = new Vector3(-125f, 25f, 0f);

	/// <summary>
	/// True while a slice occupies the slot. With both set, mask update items cannot be pressed,
	/// and several eye animations and the idle-set switch are skipped.
	/// </summary>
	private bool mLeftCuke;

	private bool mRightCuke;

	/// <summary>
	/// Set by CleanUsedCukeObject when both slices were placed before the rinse. Mask scour marks
	/// count only after that.
	/// </summary>
	private bool mCukeFinished;

	/// <summary>
	/// Slice objects placed on the face, in placement order; their count picks the tray sprite
	/// name.
	/// </summary>
	private List<GameObject> mCukeObjs;

	/// <summary>
	/// Brush loaded in InitContent for the nozzle's erase pass, where it is sized to 1.8 times its
	/// mask width.
	/// </summary>
	private TallenorMakeupBrush mNozzileCleanTallenorMakeupBrush;

	/// <summary>
	/// Time.time before which nozzle paint calls are skipped, which throttles them to one per 0.1
	/// s.
	/// </summary>
	private float mWorkDuration;

	public override TallenorCommon.SceneManagement.ITallenorSceneManagerController MainController
	{
		// Sets the base controller first, then looks up the prop and nozzle roots by tag, but only
		// when mGameMainController came out non-null. A missing tag makes FindWithTag return null,
		// and the .transform access then throws.
		set
		{
			base.MainController = value;
			if (mGameMainController != null)
			{
				mPropRootTrans = GameObject.FindWithTag("Scene_Prop_Root").transform;
				mNozzleRootTrans = GameObject.FindWithTag("Scene_Nozzle_Root").transform;
			}
		}
	}

	/// <summary>
	/// Public mirror of the active paint kit. It is assigned alongside mMakeupKit and used directly
	/// by OnOperationFinlshed, pimple scouring and concealer painting.
	/// </summary>
	public TallenorMakeupPaintKit MakeupKit { get; set; }

	/// <summary>
	/// Gets the shared dress controller, asset manager, data and score objects, shows the character
	/// root, loads the spa prop models, and creates the scoring table and mark trackers.
	/// CopyDressStartPrepared stays false until createCharacter has finished the doll.
	/// </summary>
	protected override void Init()
	{
		base.Init();
		mGameMainController.CopyDressStartPrepared = false;
		mDressController = TallenorDressController.SharedController;
		mDressAssetManager = TallenorDressAssetManager.SharedManager;
		mData = GameData.SharedData;
		mCharacterRootTrans.gameObject.SetActive(true);
		mCharacterTrans.gameObject.SetActive(true);
		mSpaPropManager = new SpaPropManager();
		mSpaCategoryPropModels = mSpaPropManager.SpaCategoryPropModels();
		mScore = GameScoreManager.SharedScore;
		mOperationsResults = new Dictionary<string, GameOperationScoreData>();
		// Point values per step. For example, finishing cleanser, mask and pimple gives 20 + 30 +
		// 30 = 80 in CleanContent. Keys are compared with category names, so a category without a
		// key, such as corneum, is never scored.
		mOperationsResults.Add("cleanser", new GameOperationScoreData(false, 20));
		mOperationsResults.Add("nosestrip", new GameOperationScoreData(false, 20));
		mOperationsResults.Add("pimple", new GameOperationScoreData(false, 30));
		mOperationsResults.Add("mask", new GameOperationScoreData(false, 30));
		mOperationsResults.Add("steam", new GameOperationScoreData(false, 20));
		mOperationsResults.Add("pouch", new GameOperationScoreData(false, 20));
		mOperationsResults.Add("concealer", new GameOperationScoreData(false, 20));
		mOperationsResults.Add("perfume", new GameOperationScoreData(false, 20));
		mMarksResults = new List<MarksResult>();
		// The constructor argument is the number of marks. PaintSomething and CheckScourIsOver
		// loop over marksResults by index and look up the same index in mRandMaskMarkPos,
		// mRandPimplePos, mRandPouchMarkPos or mRandconcealerMarkPos.
		mCleanserSmearResult = new MarksResult(6);
		mMarksResults.Add(mCleanserSmearResult);
		mCleanserScourResult = new MarksResult(6);
		mMarksResults.Add(mCleanserScourResult);
		mPimpleSmearResult = new MarksResult(6);
		mMarksResults.Add(mPimpleSmearResult);
		mPimpleScourResult = new MarksResult(6);
		mMarksResults.Add(mPimpleScourResult);
		mCorneumSmearResult = new MarksResult(6);
		mMarksResults.Add(mCorneumSmearResult);
		mCorneumScourResult = new MarksResult(6);
		mMarksResults.Add(mCorneumScourResult);
		mMaskSmearResult = new MarksResult(6);
		mMarksResults.Add(mMaskSmearResult);
		mMaskScourResult = new MarksResult(6);
		mMarksResults.Add(mMaskScourResult);
		mPouchSmearResult = new MarksResult(2);
		mMarksResults.Add(mPouchSmearResult);
		mConcealerSmearResult = new MarksResult(2);
		mMarksResults.Add(mConcealerSmearResult);
	}

	/// <summary>
	/// Holds scene initialisation until the dress controller reports every basic dress item ready,
	/// then defers to the base checks.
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
		// Brings the background a third closer than the base distance; for example, a base of 15
		// becomes 10.
		mBackgroundDistance /= 1.5f;
	}

	protected override void InitBackground()
	{
		base.InitBackground();
		// Creates the background texture at unit scale and normalises its UV rect; CleanBackground
		// destroys it before the base cleanup.
		mBackground = GenerateBackgroundUiTexture(new Vector3(1f, 1f, 1f), 0, null, backgroundResourceName);
		mBackground.transform.localScale = new Vector3(1f, 1f, 1f);
		TallenorGlobalDefs.NormalizeUITextureUVRect(mBackground);
	}

	protected override void CleanBackground()
	{
		if (mBackground != null)
		{
			Object.Destroy(mBackground.gameObject);
			mBackground = null;
		}
		base.CleanBackground();
	}

	/// <summary>
	/// Finishes the doll begun in InitContent. It runs as a coroutine because it must poll the
	/// dress controller until queued style items are ready. It parents and tags the doll, adds the
	/// towel plus the player's eye colour and eyebrow, and turns 'character_face' into the paint
	/// target with a MeshCollider and two paint kits. It then pre-paints each category that has an
	/// initial texture, creates the nozzle, places the character root and restores the captured
	/// colours and morphs. PlayUpdate waits for mNozzleRes, so no category is shown before this
	/// ends.
	/// </summary>
	private IEnumerator createCharacter()
	{
		// Waits, polling once per frame, for items queued earlier (the basic dress requested in
		// InitContent) before parenting the doll.
		while (!mDressController.AllWillAddedStyleItemsIsReady)
		{
			yield return new WaitForEndOfFrame();
		}
		roleTemp.transform.parent = mCharacterRootTrans;
		roleTemp.tag = "Player";
		mStoogeTrans = roleTemp.transform;
		mDressController.StopCharacterIdleAnimation();
		mStoogeTrans.gameObject.SetActive(true);
		// Design items for the spa: always the towel, plus whichever eye colour and eyebrow the
		// current player type has in designDresses.
		Dictionary<string, string> tDesignStyleItems = new Dictionary<string, string>();
		tDesignStyleItems.Add("towel", "towel");
		GamePlayerTypes tCurrentFaceType = mData.CurrentPlayerType;
		GamePlayerDataModel tCurrentFaceModes = mData.CurrentPlayerDatas(tCurrentFaceType);
		Dictionary<string, string> tCurrentFace = tCurrentFaceModes.designDresses;
		foreach (KeyValuePair<string, string> kvp in tCurrentFace)
		{
			if (kvp.Key == mData.GetCategoryName(GameDressSubCategory.eyecolor) || kvp.Key == mData.GetCategoryName(GameDressSubCategory.eyebrow))
			{
				tDesignStyleItems.Add(kvp.Key, kvp.Value);
			}
		}
		mDressController.PrepareDesignStyleItems(tDesignStyleItems);
		// This second wait covers the items just queued, because UpdateStyleItems must run only
		// after they have loaded.
		while (!mDressController.AllWillAddedStyleItemsIsReady)
		{
			yield return new WaitForEndOfFrame();
		}
		mDressController.UpdateStyleItems(false, false, true);
		mCharacterAnimationPlayer = roleTemp.GetComponent<TallenorRoleIdleAnimationPlayer>();
		MegaMorph[] tMegaMorphs = mCharacterAnimationPlayer.transform.GetComponentsInChildren<MegaMorph>();
		// Takes the first MegaMorph child named 'character_face'. If none exists, makeupTarget
		// stays null and the AddComponent below throws.
		foreach (MegaMorph tMegaMorph in tMegaMorphs)
		{
			if (tMegaMorph.gameObject.name == "character_face")
			{
				makeupTarget = tMegaMorph.gameObject;
				break;
			}
		}
		// The collider is given the skinned renderer's sharedMesh, the mesh in its bind pose. Face
		// raycasts therefore return texture coordinates on that undeformed shape rather than the
		// animated one.
		mMeshCollider = makeupTarget.AddComponent<MeshCollider>();
		SkinnedMeshRenderer tSkinnedMeshRenderer = makeupTarget.GetComponent<SkinnedMeshRenderer>();
		MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
		tMeshCollider.sharedMesh = tSkinnedMeshRenderer.sharedMesh;
		// Two kits on the same face: one paints the material's main texture, the other the
		// '_DetailTex1' texture. The main kit and mTargetCollider also serve the nozzle spray and
		// the one-shot erases.
		mMainMakeupKit = new TallenorMakeupPaintKit(makeupTarget);
		mDetailTexMakeupKit = new TallenorMakeupPaintKit(makeupTarget, "_DetailTex1");
		mTargetCollider = makeupTarget.GetComponent<MeshCollider>();
		mNozzleLookAtGameObject = TallenorGlobalDefs.AddChild(roleTemp, "nozzleLookAt");
		mNozzleLookAtGameObject.transform.localPosition = new Vector3(0f, 0.57f, 0f);
		// Steam and perfume effects are cloned under the prop root, and
		// OnDragUpdatePropItemManager later moves them to the dragged prop.
		mSteamParticleSystemClone = TallenorGlobalDefs.AddChild(mPropRootTrans.gameObject, SteamParticleSystem);
		mSteamParticleSystemClone.transform.localEulerAngles = new Vector3(-90f, 90f, 0f);
		mPerfumeParticleSystemClone = TallenorGlobalDefs.AddChild(mPropRootTrans.gameObject, PerfumeParticleSystem);
		mCurrMakeupStepData = new MakeupStepData();
		// Pre-paints every category whose initPaint is set. SwitchMakeupStepCategory loads that
		// texture as canvas mask and pattern on the main kit. A brush size of Screen.width * 2
		// (2160 on a 1080-pixel-wide screen) painted once at UV (0.5, 0.5) is the whole-layer
		// paint used throughout this class.
		foreach (SpaCategoryPropModel tSCPM in mSpaCategoryPropModels)
		{
			if (string.IsNullOrEmpty(tSCPM.initPaint))
			{
				continue;
			}
			SwitchMakeupStepCategory(tSCPM);
			MakeupKit.CurrentBrush.Size = Screen.width * 2;
			// Pimples are painted as six 32-size dabs at mData.mRandPimplePos, since this category
			// uses BrushArea fill. The same six spots are then painted again on layer 103, with
			// mPimple002 as both mask and pattern.
			if (tSCPM.category == "pimple")
			{
				MakeupKit.CurrentBrush.Size = 32f;
				for (int i = 0; i < 6; i++)
				{
					MakeupKit.Paint(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1]));
					MakeupKit.PaintEnd();
				}
				mCurrMakeupStepData.layerId = 103;
				mCurrMakeupStepData.canvasMask = mPimple002;
				mCurrMakeupStepData.patternMask = mPimple002;
				MakeupKit.SetCurrentCanvasLayer(mCurrMakeupStepData.layerId);
				MakeupKit.CurrentPaintMask = new TallenorMakeupMask(mCurrMakeupStepData.canvasMask);
				MakeupKit.CurrentPattern = new TallenorMakeupPattern(mCurrMakeupStepData.patternMask, mCurrMakeupStepData.patternFillMode);
				MakeupKit.CurrentBrush.Size = 32f;
				for (int i = 0; i < 6; i++)
				{
					MakeupKit.Paint(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1]));
					MakeupKit.PaintEnd();
				}
			}
			else
			{
				MakeupKit.Paint(new Vector2(0.5f, 0.5f));
				MakeupKit.PaintEnd();
			}
		}
		// After pre-painting, the detail-texture kit becomes the active kit until a press picks
		// one in PreparePanit.
		mMakeupKit = mDetailTexMakeupKit;
		// The nozzle prefab comes from Resources and is parked at local (-0.2, 0, 0.1). Later it
		// slides between (-0.2, 0, 0) and the local origin, the origin being its position while
		// cleanser or mask is active and after a spray.
		mNozzleRes = TallenorGlobalDefs.AddChild(mNozzleRootTrans.gameObject, Resources.Load("Prop/nozzle_001", typeof(GameObject)) as GameObject);
		mNozzleResTweenScale = mNozzleRes.GetComponent<TweenScale>();
		mNozzleRes.transform.localPosition = new Vector3(-0.2f, 0f, 0.1f);
		mNozzleRes.transform.localEulerAngles = new Vector3(-43.5f, -100.4f, -84.6f);
		mNozzleRes.transform.localScale = new Vector3(0.08f, 0.08f, 0.08f);
		mNozzleParticle = mNozzleRes.GetComponentInChildren<ParticleSystem>();
		showerhead = mNozzleRes.GetComponentInChildren<TallenorMakeupShowerhead>();
		mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterSpaAnimPlayerData);
		// Fixed spa framing for the character root; CleanContent restores zero position and unit
		// scale.
		mCharacterRootTrans.transform.position = new Vector3(0.09f, -3.27f, 0f);
		mCharacterRootTrans.transform.localScale = new Vector3(6f, 6f, 6f);
		mGameMainController.CopyDressStartPrepared = true;
		// Reapplies what InitContent read from the real character, now that the dress controller
		// points at the doll. Hair gets its '_Graycolor', body and face get the face colour, and
		// the face, eyelash and eye-colour meshes get their saved morph percentages by index.
		SkinnedMeshRenderer mHairSkinRenderer = FindCurDressedStyleMeshRenderer("hair");
		if (mHairSkinRenderer != null)
		{
			mHairSkinRenderer.material.SetColor("_Graycolor", mHairColor);
		}
		SkinnedMeshRenderer mBodySkinRenderer = FindCurDressedStyleMeshRenderer("body");
		if (mBodySkinRenderer != null)
		{
			mBodySkinRenderer.material.color = mFaceColor;
		}
		SkinnedMeshRenderer mFaceSkinRenderer = FindCurDressedStyleMeshRenderer("face");
		if (mFaceSkinRenderer != null)
		{
			MegaMorph teMegaMorph = mFaceSkinRenderer.gameObject.GetComponent<MegaMorph>();
			mFaceSkinRenderer.material.color = mFaceColor;
			for (int i = 0; i < mFaceMegaMorphs.Length; i++)
			{
				teMegaMorph.SetPercent(i, mFaceMegaMorphs[i]);
			}
		}
		SkinnedMeshRenderer mEyelashSkinRenderer = FindCurDressedStyleMeshRenderer("eyelash");
		if (mEyelashSkinRenderer != null)
		{
			MegaMorph teMegaMorph = mEyelashSkinRenderer.gameObject.GetComponent<MegaMorph>();
			for (int i = 0; i < mEyelashMegaMorphs.Length; i++)
			{
				teMegaMorph.SetPercent(i, mEyelashMegaMorphs[i]);
			}
		}
		SkinnedMeshRenderer mEyecolorSkinRenderer = FindCurDressedStyleMeshRenderer("eyecolor");
		if (mEyecolorSkinRenderer != null)
		{
			MegaMorph teMegaMorph = mEyecolorSkinRenderer.gameObject.GetComponent<MegaMorph>();
			for (int i = 0; i < mEyecolorMegaMorphs.Length; i++)
			{
				teMegaMorph.SetPercent(i, mEyecolorMegaMorphs[i]);
			}
		}
	}

	/// <summary>
	/// Runs while the dress controller still points at the real character: it captures that
	/// character's hair tint, face colour and morph weights, then hides it and builds the doll.
	/// SetDressCharacter then redirects all later dressing to the doll, which PlayEnd undoes. Masks
	/// and patterns are loaded only while null, so a repeated call keeps existing ones.
	/// createCharacter starts last, after the pimple textures it paints with have been loaded.
	/// </summary>
	protected override void InitContent()
	{
		base.InitContent();
		mDressController.UpdateStyleItems();
		mDressController.StopCharacterIdleAnimation();
		SkinnedMeshRenderer mHairSkinRenderer = FindCurDressedStyleMeshRenderer("hair");
		if (mHairSkinRenderer != null)
		{
			mHairColor = mHairSkinRenderer.material.GetColor("_Graycolor");
		}
		SkinnedMeshRenderer mFaceSkinRenderer = FindCurDressedStyleMeshRenderer("face");
		if (mFaceSkinRenderer != null)
		{
			mFaceColor = mFaceSkinRenderer.material.color;
			MegaMorph teMegaMorph = mFaceSkinRenderer.gameObject.GetComponent<MegaMorph>();
			// ToArray takes a copy, so later changes to the real morph do not alter the saved
			// values.
			mFaceMegaMorphs = teMegaMorph.pers.ToArray();
		}
		SkinnedMeshRenderer mEyelashSkinRenderer = FindCurDressedStyleMeshRenderer("eyelash");
		if (mEyelashSkinRenderer != null)
		{
			MegaMorph teMegaMorph = mEyelashSkinRenderer.gameObject.GetComponent<MegaMorph>();
			mEyelashMegaMorphs = teMegaMorph.pers.ToArray();
		}
		SkinnedMeshRenderer mEyecolorSkinRenderer = FindCurDressedStyleMeshRenderer("eyecolor");
		if (mEyecolorSkinRenderer != null)
		{
			MegaMorph teMegaMorph = mEyecolorSkinRenderer.gameObject.GetComponent<MegaMorph>();
			mEyecolorMegaMorphs = teMegaMorph.pers.ToArray();
		}
		mCharacterTrans.gameObject.SetActive(false);
		roleTemp = (GameObject)Object.Instantiate(mDollPrefab, Vector3.zero, Quaternion.identity);
		roleTemp.name = "stooge";
		roleTemp.AddComponent<TallenorRoleIdleAnimationPlayer>();
		mAnimRole = new TallenorAnimationFlowRole(roleTemp, mData.CharacterRootBoneName);
		mDressController.SetDressCharacter(mAnimRole.RoleObject.transform, mData.CharacterRootBoneName);
		mDressController.PrepareBasicDress();
		mPimple001 = Resources.Load("Spa/pimple_001") as Texture2D;
		mPimple002 = Resources.Load("Spa/pimple_002") as Texture2D;
		if (mWaterTallenorMakeupMask == null)
		{
			mWaterTallenorMakeupMask = new TallenorMakeupMask(Resources.Load("Spa/water_001") as Texture2D);
		}
		if (mWaterTallenorMakeupPattern == null)
		{
			mWaterTallenorMakeupPattern = new TallenorMakeupPattern(Resources.Load("Spa/water_001") as Texture2D);
		}
		if (mNozzileCleanTallenorMakeupBrush == null)
		{
			mNozzileCleanTallenorMakeupBrush = new TallenorMakeupBrush(Resources.Load("brush/brush_a10") as Texture2D);
		}
		if (mDustTallenorMakeupMask == null)
		{
			mDustTallenorMakeupMask = new TallenorMakeupMask(Resources.Load("Spa/cleanser_002") as Texture2D);
		}
		if (mDustTallenorMakeupPattern == null)
		{
			mDustTallenorMakeupPattern = new TallenorMakeupPattern(Resources.Load("Spa/cleanser_002") as Texture2D);
		}
		if (mScarTallenorMakeupMask == null)
		{
			mScarTallenorMakeupMask = new TallenorMakeupMask(Resources.Load("Spa/mask_004") as Texture2D);
		}
		if (mScarTallenorMakeupPattern == null)
		{
			mScarTallenorMakeupPattern = new TallenorMakeupPattern(Resources.Load("Spa/mask_004") as Texture2D);
		}
		if (mNoseStripTallenorMakeupMask == null)
		{
			mNoseStripTallenorMakeupMask = new TallenorMakeupMask(Resources.Load("Spa/nosestrip_001") as Texture2D);
		}
		if (mNoseStripTallenorMakeupPattern == null)
		{
			mNoseStripTallenorMakeupPattern = new TallenorMakeupPattern(Resources.Load("Spa/nosestrip_001") as Texture2D);
		}
		if (mWrinkleTallenorMakeupMask == null)
		{
			mWrinkleTallenorMakeupMask = new TallenorMakeupMask(Resources.Load("Spa/steam_001") as Texture2D);
		}
		if (mWrinkleTallenorMakeupPattern == null)
		{
			mWrinkleTallenorMakeupPattern = new TallenorMakeupPattern(Resources.Load("Spa/steam_001") as Texture2D);
		}
		StartCoroutine(createCharacter());
		mSignObj = new List<GameObject>();
	}

	/// <summary>
	/// Reports the score first, then tears down everything the scene created. Only finished steps
	/// count: cleanser (20) and steam (20) give 40, which is passed to setModelWithoutItem with
	/// FromSpa set, while a total of 0 records nothing. The teardown covers particles under the
	/// prop root, the nozzle, the doll and the character-root placement, slices, ring, paint kits,
	/// masks, and tray instances with their textures. Asset unloading and a forced garbage
	/// collection run last, after base.CleanContent and CleanAssets.
	/// </summary>
	protected override void CleanContent()
	{
		if (mScore != null)
		{
			int mScoreTotalNum = 0;
			foreach (KeyValuePair<string, GameOperationScoreData> mKvp in mOperationsResults)
			{
				if (mKvp.Value.targetOperationResult)
				{
					mScoreTotalNum += mKvp.Value.targetScoreValue;
				}
			}
			if (mScoreTotalNum > 0)
			{
				mScore.setModelWithoutItem(GameSceneNames.SPA, mScoreTotalNum);
				mData.FromSpa = true;
			}
		}
		if (mPropRootTrans != null)
		{
			ParticleSystem[] componentParticles = mPropRootTrans.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < componentParticles.Length; i++)
			{
				Object.Destroy(componentParticles[i].gameObject);
			}
			if (resTarget != null)
			{
				resTarget = null;
			}
		}
		if (mNozzleRes != null)
		{
			Object.Destroy(mNozzleRes);
			mNozzleRes = null;
		}
		mCurrItemDataName = string.Empty;
		if (mDressController != null)
		{
			mDressController.StopCharacterIdleAnimation(true);
		}
		if (mCharacterTrans != null)
		{
			mCharacterTrans.gameObject.SetActive(false);
		}
		if (mStoogeTrans != null)
		{
			Object.Destroy(mStoogeTrans.gameObject);
		}
		if (mCharacterRootTrans != null)
		{
			mCharacterRootTrans.transform.position = Vector3.zero;
			mCharacterRootTrans.transform.localScale = new Vector3(1f, 1f, 1f);
			mCharacterRootTrans.gameObject.SetActive(false);
		}
		if (roleTemp != null)
		{
			TallenorRoleIdleAnimationPlayer mAPlayer = roleTemp.GetComponent<TallenorRoleIdleAnimationPlayer>();
			Object.Destroy(mAPlayer);
			roleTemp.transform.parent = null;
			Object.Destroy(roleTemp);
			roleTemp = null;
		}
		if (mUsedCukeObject != null)
		{
			for (int i = 0; i < mUsedCukeObject.Count; i++)
			{
				Object.Destroy(mUsedCukeObject[i]);
			}
		}
		if (mRingProgressBar != null)
		{
			Object.Destroy(mRingProgressBar);
		}
		if (mNozzleLookAtGameObject != null)
		{
			Object.Destroy(mNozzleLookAtGameObject);
		}
		mSpaItemPropModel = null;
		mCurrTallenorMakeupMask = null;
		mCurrTallenorMakeupPattern = null;
		mWaterTallenorMakeupMask = null;
		mWaterTallenorMakeupPattern = null;
		mDustTallenorMakeupMask = null;
		mScarTallenorMakeupMask = null;
		mNoseStripTallenorMakeupMask = null;
		mWrinkleTallenorMakeupMask = null;
		mNozzileCleanTallenorMakeupBrush = null;
		if (mDustTallenorMakeupPattern != null)
		{
			mDustTallenorMakeupPattern = null;
		}
		if (mScarTallenorMakeupPattern != null)
		{
			mScarTallenorMakeupPattern = null;
		}
		if (mNoseStripTallenorMakeupPattern != null)
		{
			mNoseStripTallenorMakeupPattern = null;
		}
		if (mWrinkleTallenorMakeupPattern != null)
		{
			mWrinkleTallenorMakeupPattern = null;
		}
		// Releases each tray item's instance and paint kit; UnloadUnusedAssets then frees
		// resources that only they referenced.
		if (resTargets != null)
		{
			for (int i = 0; i < resTargets.Count; i++)
			{
				Object.Destroy(resTargets[i].Instance);
				resTargets[i].DestoryPaintKit();
				resTargets[i] = null;
			}
			resTargets = null;
			Resources.UnloadUnusedAssets();
		}
		MakeupKit = null;
		mMakeupKit = null;
		mMainMakeupKit = null;
		mDetailTexMakeupKit = null;
		if (mCukeObjs != null)
		{
			foreach (GameObject cukeObj in mCukeObjs)
			{
				Object.Destroy(cukeObj);
			}
			mCukeObjs = null;
		}
		if (PimpleParticleSystemObject != null)
		{
			Object.Destroy(PimpleParticleSystemObject);
			PimpleParticleSystemObject = null;
		}
		mPimple001 = null;
		mPimple002 = null;
		// For every item model in every category, the textures of its UITextures and its sprites'
		// atlases are unloaded explicitly. After that, the instance is destroyed and the paint kit
		// dropped. Items without an instance only have their paint kit dropped.
		if (mSpaCategoryPropModels != null)
		{
			{
				foreach (SpaCategoryPropModel mSpaCategoryPropModel in mSpaCategoryPropModels)
				{
					foreach (SpaItemPropModel item in mSpaCategoryPropModel.Items)
					{
						if (item.Instance != null)
						{
							UITexture[] tTextures = item.Instance.GetComponentsInChildren<UITexture>();
							for (int i = 0; i < tTextures.Length; i++)
							{
								if (tTextures[i].mainTexture != null)
								{
									Resources.UnloadAsset(tTextures[i].mainTexture);
								}
							}
							UISprite[] tSprites = item.Instance.GetComponentsInChildren<UISprite>();
							for (int i = 0; i < tSprites.Length; i++)
							{
								if (tSprites[i].atlas != null && tSprites[i].atlas.texture != null)
								{
									Resources.UnloadAsset(tSprites[i].atlas.texture);
								}
							}
						}
						Object.Destroy(item.Instance);
						item.Instance = null;
						item.DestoryPaintKit();
					}
				}
			}
			mSpaCategoryPropModels = null;
		}
		base.CleanContent();
		CleanAssets();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Unloads the four step textures only when a makeup step was set up (index not -1), then
	/// resets the index so that a second call skips them.
	/// </summary>
	private void CleanAssets()
	{
		if (mCurrMakeupStepIndex != -1)
		{
			Resources.UnloadAsset(mCurrMakeupStepData.brushMask);
			mCurrMakeupStepData.brushMask = null;
			Resources.UnloadAsset(mCurrMakeupStepData.eraseMask);
			mCurrMakeupStepData.eraseMask = null;
			Resources.UnloadAsset(mCurrMakeupStepData.canvasMask);
			mCurrMakeupStepData.canvasMask = null;
			Resources.UnloadAsset(mCurrMakeupStepData.patternMask);
			mCurrMakeupStepData.patternMask = null;
		}
		mCurrMakeupStepIndex = -1;
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Renames the UI root and gives every sprite that lacks an atlas, inactive ones included, the
	/// device-matched atlas. It also caches the category panel's starting height and subscribes to
	/// the icon panel's appear and disappear events before starting it appearing. Every sprite ID
	/// button is wired for click and press, with its sound following the music setting. The tray
	/// parent is found by the 'SpaTray_Item' tag.
	/// </summary>
	protected override void InitUI()
	{
		base.InitUI();
		mUiRootTrans.gameObject.name = "UI Root (2D) - Spa";
		mNeedMatchedUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(needMatchedUIAtlasResourceName);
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
		GameObject ui_panel_dress_category = GameObject.FindWithTag("UIPanel_DressCategory");
		mUiDressCategoryPanel = ui_panel_dress_category.GetComponent<UIPanel>();
		mUiDressCategoryPanelOriginPosY = mUiDressCategoryPanel.transform.localPosition.y;
		GameObject ui_panel_dress_icon = GameObject.FindWithTag("UIPanel_DressIcon");
		mUiDressIconTransition = ui_panel_dress_icon.GetComponent<TallenorUITransitionPlayer>();
		mUiDressIconTransition.Appear();
		mUiDressIconTransition.onUIAppeared += OnDressIconPanelAppeared;
		mUiDressIconTransition.onUIDisappeared += OnDressIconPanelDisappeared;
		bool tMusicIsOn = mMainController.MusicIsOn;
		foreach (GameUISpriteIDButton tButton in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
		{
			tButton.onWidgetClicked += OnSpriteButtonClicked;
			tButton.onWidgetPressed += OnSpriteButtonPressed;
			UIPlaySound tPlaySound = tButton.GetComponent<UIPlaySound>();
			if (tPlaySound != null)
			{
				tPlaySound.enabled = tMusicIsOn;
			}
		}
		PanelSpaItemParent = GameObject.FindWithTag("SpaTray_Item");
	}

	/// <summary>
	/// Unloads the matched atlas texture, destroys category buttons and hint signs, and drops every
	/// inspector prefab reference. Category buttons are deactivated before Destroy, which only
	/// takes effect at the end of the frame.
	/// </summary>
	protected override void CleanUI()
	{
		if (mNeedMatchedUIAtlas != null)
		{
			Resources.UnloadAsset(mNeedMatchedUIAtlas.texture);
			mNeedMatchedUIAtlas = null;
		}
		if (mUiDressCategoryPanel != null)
		{
			UIGrid tUiGrid = mUiDressCategoryPanel.GetComponentInChildren<UIGrid>();
			foreach (GameUIDressCategoryFrameSpriteButton categoryButton in tUiGrid.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>())
			{
				categoryButton.gameObject.SetActive(false);
				Object.Destroy(categoryButton.gameObject);
			}
			mUiDressCategoryPanel = null;
		}
		if (mSignObj.Count > 0)
		{
			foreach (GameObject pSignObj in mSignObj)
			{
				CleanObjectTextures(pSignObj);
				Object.Destroy(pSignObj);
			}
			mSignObj = null;
		}
		uiCategoryButtonObjectPrefab = null;
		mDollPrefab = null;
		PropUiAtlas = null;
		UiSpriteButtonSpaCleanserIcon = null;
		UiSpriteButtonSpaConcealerIcon = null;
		UiSpriteButtonSpaMaskIcon = null;
		UiSpriteButtonSpaNoseStripIcon = null;
		UiSpriteButtonSpaPerfumeIcon = null;
		UiSpriteButtonSpaPimpleIcon = null;
		UiSpriteButtonSpaCottonIcon = null;
		UiSpriteButtonSpaPouchIcon = null;
		UiSpriteButtonSpaSteamIcon = null;
		UiSpriteButtonSpaCukeIcon = null;
		nosestrip1 = null;
		nosestrip2 = null;
		nosestrip3 = null;
		SteamParticleSystem = null;
		PerfumeParticleSystem = null;
		FaceEffectObject = null;
		RingProgressBar = null;
		mCuke = null;
		pimpleFinishedParticleSystem = null;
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

	public override void SwitchSceneSound(bool pEnabled)
	{
		base.SwitchSceneSound(pEnabled);
	}

	/// <summary>
	/// Starts the spa music and, from index -1, steps into the first category step;
	/// SwitchDressUICategoryStep leaves the status at DressIconPrepare, so PlayUpdate then builds
	/// the buttons.
	/// </summary>
	protected override void PlayStart()
	{
		base.PlayStart();
		GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Spa));
		mCurrDressUICategoryStepIndex = -1;
		SwitchDressUICategoryStep(true);
	}

	/// <summary>
	/// In DressIconPrepare, waits until the current category's icon atlases are ready and
	/// createCharacter has made the nozzle. It then rebuilds the category buttons if requested,
	/// runs ClickSwitchCategory once and enters DressPlay, so each request switches exactly once.
	/// </summary>
	protected override void PlayUpdate()
	{
		base.PlayUpdate();
		switch (mPlayStatus)
		{
		case PlayStatus.DressIconPrepare:
			if (mDressController.UiCategoryIconUiAtlasesIsReady(mCurrUICategoryData) && !(mNozzleRes == null))
			{
				if (mUICategoryPanelShouldReload)
				{
					SwitchDressUiCategoryButtons(mUiDressCategoryPanel);
					mUICategoryPanelShouldReload = false;
				}
				ClickSwitchCategory();
				mPlayStatus = PlayStatus.DressPlay;
			}
			break;
		case PlayStatus.SwitchCategory:
			mPlayStatus = PlayStatus.DressPlay;
			break;
		}
	}

	/// <summary>
	/// Clears step and category state, requests a button reload, and points the dress controller
	/// back at the real character, undoing the redirect made in InitContent, before the base
	/// ending.
	/// </summary>
	protected override void PlayEnd()
	{
		mCurrDressUICategoryStepIndex = -1;
		mCurrUICategoryData = null;
		mPlayStatus = PlayStatus.None;
		UpdateDressPanel(true);
		mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);
		base.PlayEnd();
	}

	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();
		mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Down | TallenorGestureType.Up;
	}

	protected override void InitSceneGestureMaps()
	{
		base.InitSceneGestureMaps();
		mInferiorityGestureMaps.Add(TallenorGestureType.Pinch, new TallenorGestureType[1] { TallenorGestureType.TwoFingerDrag });
	}

	/// <summary>
	/// An active nozzle drag is checked first, so its Updated and Ended phases still arrive when
	/// other gates would refuse. Otherwise a touch needs DressPlay, no held tray item, no nose
	/// strip in progress, and the base permission.
	/// </summary>
	protected override bool AllowSceneTouch
	{
		get
		{
			if (isNozzleResMoving)
			{
				return true;
			}
			if (mPlayStatus != PlayStatus.DressPlay)
			{
				return false;
			}
			if (!allowProcess)
			{
				return false;
			}
			if (isNoseStriping)
			{
				return false;
			}
			return base.AllowSceneTouch;
		}
	}

	/// <summary>
	/// When the press ray hits the nozzle collider within 100 units, the nozzle's sound plays and
	/// its scale tween runs in reverse; ProcessSceneUp plays the tween forward again. Any press
	/// that passes the gates is reported as handled, whether it hit or not.
	/// </summary>
	protected override bool ProcessScenePress(FingerDownEvent pDownEvent)
	{
		if (!AllowSceneTouch)
		{
			return false;
		}
		if (mNozzleRes == null)
		{
			return false;
		}
		Collider targetCollider = mNozzleRes.GetComponent<Collider>();
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (targetCollider.Raycast(ray, out hit, 100f))
		{
			if (TallenorGlobalDefs.Settings_MusicIsOn)
			{
				mNozzleRes.GetComponent<AudioSource>().Play();
			}
			mNozzleResTweenScale.PlayReverse();
		}
		return true;
	}

	protected override bool ProcessSceneUp(FingerUpEvent pUpEvent)
	{
		if (!AllowSceneTouch)
		{
			return false;
		}
		if (mNozzleRes == null)
		{
			return false;
		}
		Collider targetCollider = mNozzleRes.GetComponent<Collider>();
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (targetCollider.Raycast(ray, out hit, 100f))
		{
			mNozzleResTweenScale.PlayForward();
		}
		return true;
	}

	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		if (base.ProcessSceneTapAfterBase(pTapGesture))
		{
			return true;
		}
		return true;
	}

	protected override bool ProcessSceneTapBeforeBase(TapGesture pTapGesture)
	{
		if (base.ProcessSceneTapBeforeBase(pTapGesture))
		{
			return true;
		}
		return true;
	}

	/// <summary>
	/// Moves the character root to pPosition and pScale and turns the doll to pCharacterAngle,
	/// always keeping the root's current x. Each frame lerps from the current value by
	/// time/duration, so the motion eases out, and the final values are then set exactly. A
	/// negative pDuration is derived: 2 units away (0.5), a scale change of 1 (1) and a 45-degree
	/// turn (0.5) give 2.0, clamped to 1 to 2 seconds. It first waits for createCharacter to set
	/// mStoogeTrans.
	/// </summary>
	private IEnumerator FocusSceneContent(Vector3 pPosition, Vector3 pScale, float pCharacterAngle, float pDuration)
	{
		while (mStoogeTrans == null)
		{
			yield return new WaitForEndOfFrame();
		}
		pPosition.x = mCharacterRootTrans.localPosition.x;
		Vector3 characterEulerAngles = mStoogeTrans.localEulerAngles;
		characterEulerAngles.y = TallenorGlobalDefs.WrapAngle(characterEulerAngles.y);
		pCharacterAngle = TallenorGlobalDefs.WrapAngle(pCharacterAngle);
		float angle = TallenorGlobalDefs.WrapAngle(pCharacterAngle - characterEulerAngles.y);
		if (pDuration < 0f)
		{
			pDuration = Vector3.Distance(pPosition, mCharacterRootTrans.localPosition) / 4f;
			pDuration += Vector3.Distance(pScale, mCharacterRootTrans.localScale);
			pDuration += Mathf.Abs(angle) / 90f;
			pDuration = Mathf.Clamp(pDuration, 1f, 2f);
		}
		float time = 0f;
		while (time < pDuration)
		{
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
			pPosition.x = mCharacterRootTrans.localPosition.x;
			mCharacterRootTrans.localPosition = Vector3.Lerp(mCharacterRootTrans.localPosition, pPosition, time / pDuration);
			mCharacterRootTrans.localScale = Vector3.Lerp(mCharacterRootTrans.localScale, pScale, time / pDuration);
			characterEulerAngles.y = Mathf.Lerp(characterEulerAngles.y, pCharacterAngle, time / pDuration);
			characterEulerAngles.x = mStoogeTrans.localEulerAngles.x;
			characterEulerAngles.z = mStoogeTrans.localEulerAngles.z;
			mStoogeTrans.localEulerAngles = characterEulerAngles;
			FitToBackgroundEdges();
		}
		pPosition.x = mCharacterRootTrans.localPosition.x;
		mCharacterRootTrans.localPosition = pPosition;
		mCharacterRootTrans.localScale = pScale;
		characterEulerAngles.y = pCharacterAngle;
		characterEulerAngles.x = mStoogeTrans.localEulerAngles.x;
		characterEulerAngles.z = mStoogeTrans.localEulerAngles.z;
		mStoogeTrans.localEulerAngles = characterEulerAngles;
		FitToBackgroundEdges();
	}

	/// <summary>
	/// Returns at once when the background or character transform is missing. Otherwise it places
	/// the background's top edge at scale.y * height * mBackgroundEdgeRatio / 2 above its centre
	/// and projects it to the screen. If that point is below the upper limit, the character root
	/// shifts vertically by the world gap. Otherwise the bottom edge is checked against the lower
	/// limit the same way.
	/// </summary>
	private void FitToBackgroundEdges()
	{
		if (mBackgroundTrans == null || mCharacterRootTrans == null)
		{
			return;
		}
		float tEdgeOffset = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2f;
		Vector3 tEdgePos = mBackgroundTrans.localPosition;
		tEdgePos.y += tEdgeOffset;
		tEdgePos = mBackgroundRootTrans.TransformPoint(tEdgePos);
		Vector3 tEdgeScreenPos = mMainCamera.WorldToScreenPoint(tEdgePos);
		if (tEdgeScreenPos.y < mBackgroundUpperEdgeScreenPosY)
		{
			Vector3 tUpperOffset = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2((float)(Screen.width / 2), mBackgroundUpperEdgeScreenPosY), tEdgePos.z) - tEdgePos;
			tUpperOffset.x = 0f;
			tUpperOffset.z = 0f;
			mCharacterRootTrans.position += tUpperOffset;
			return;
		}
		tEdgePos = mBackgroundTrans.localPosition;
		tEdgePos.y -= tEdgeOffset;
		tEdgePos = mBackgroundRootTrans.TransformPoint(tEdgePos);
		tEdgeScreenPos = mMainCamera.WorldToScreenPoint(tEdgePos);
		if (tEdgeScreenPos.y > mBackgroundLowerEdgeScreenPosY)
		{
			Vector3 tLowerOffset = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2((float)(Screen.width / 2), mBackgroundLowerEdgeScreenPosY), tEdgePos.z) - tEdgePos;
			tLowerOffset.x = 0f;
			tLowerOffset.z = 0f;
			mCharacterRootTrans.position += tLowerOffset;
		}
	}

	/// <summary>
	/// The drag's meaning depends on where it starts. On the nozzle it becomes a spray stroke
	/// (isNozzleResMoving); anywhere else it rotates the doll or plays a head animation. Placed
	/// cuke slices block the second kind, and every started drag clears the hint signs.
	/// </summary>
	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		if (base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}
		if (!AllowSceneTouch)
		{
			return false;
		}
		if (mNozzleRes == null)
		{
			return false;
		}
		Collider targetCollider = mNozzleRes.GetComponent<Collider>();
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			if (targetCollider.Raycast(ray, out hit, 100f))
			{
				TallenorDressGlobalCatetoryInfo mCategoryInfo = mDressAssetManager.GetDressCategoryInfo(mCurrItemDataName);
				// Nozzle grabbed: the view focuses on the current category, the eyes close, and
				// the nozzle is placed 70 px left of and 50 px below the finger, at depth 0.85
				// from the camera.
				StartCoroutine(FocusSceneContent(mCategoryInfo.focusPos, Vector3.one * mCategoryInfo.focusScale, mCategoryInfo.focusAngle, 0.3f));
				isNozzleResMoving = true;
				StartCoroutine(PalyOperationAnimationThenPause(mData.mCharacterClosedEyes.AnimName));
				mItemOriginPosition = mNozzleRes.transform.localPosition;
				mNozzWorldPos = new Vector3(pDragGesture.Position.x - 70f, pDragGesture.Position.y - 50f, 0.85f);
				mNozzWorldPos = mMainCamera.ScreenToWorldPoint(mNozzWorldPos);
				mNozzleRes.transform.position = mNozzWorldPos;
				mNozzleParticle.Play();
				if (TallenorGlobalDefs.Settings_MusicIsOn)
				{
					mNozzleParticle.gameObject.GetComponentInChildren<AudioSource>().Play();
				}
				// Starting a rinse in the mask step clears any placed slices. CleanUsedCukeObject
				// also marks the cukes finished when both slots were filled, which the mask scour
				// check requires.
				if (mCurrItemDataName == "mask" && mCukeObjs != null && mCukeObjs.Count > 0)
				{
					StartCoroutine(CleanUsedCukeObject());
				}
				// When the last used tray item is a mask, cleanser or corneum item on the same
				// layer as the first tray item, the rinse marks water as used, so switching away
				// erases it. It also runs the one-shot dust and scar erases, each of which returns
				// early unless its own category matches.
				if (mSpaItemPropModel != null && (mSpaItemPropModel.mSpaCategoryPropModel.category == "mask" || mSpaItemPropModel.mSpaCategoryPropModel.category == "cleanser" || mSpaItemPropModel.mSpaCategoryPropModel.category == "corneum") && mSpaItemPropModel.mSpaCategoryPropModel.layer == resTargets[0].mSpaCategoryPropModel.layer)
				{
					mWaterUsed = true;
					CleanDust();
					CleanScar();
				}
			}
			else
			{
				if (mLeftCuke || mRightCuke)
				{
					return false;
				}
				if (mContentIsFocusing)
				{
					mContentFocusForceStop = true;
				}
				// The first delta's dominant axis fixes what the drag does: (30, 5) rotates the
				// doll, while (4, -20) is vertical, and its negative sign later picks the bow
				// animation.
				mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
				mDelataMoveY = pDragGesture.DeltaMove.y;
				mAniPlayed = false;
			}
			CleanSign();
			break;
		case ContinuousGesturePhase.Updated:
			if (isNozzleResMoving)
			{
				// While spraying, the nozzle follows the finger 50 px lower, and paint is applied
				// at a point 70 px above the finger.
				mNozzWorldPos = new Vector3(pDragGesture.Position.x, pDragGesture.Position.y - 50f, 0.85f);
				mNozzWorldPos = mMainCamera.ScreenToWorldPoint(mNozzWorldPos);
				mNozzleRes.transform.position = mNozzWorldPos;
				OnShowerCollisionEvent(new Vector3(pDragGesture.Position.x, pDragGesture.Position.y + 70f, 0f));
			}
			else
			{
				if (mLeftCuke || mRightCuke)
				{
					return false;
				}
				if (mIsDragRotating)
				{
					// The rotation is half the horizontal delta with its sign flipped: a 40-pixel
					// drag to the right turns the doll by -20 degrees about y.
					roleTemp.transform.Rotate(0f, (0f - pDragGesture.DeltaMove.x) / 2f, 0f);
				}
				else if (!mAniPlayed)
				{
					if (mDelataMoveY >= 0f)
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
		case ContinuousGesturePhase.Ended:
			if (isNozzleResMoving)
			{
				// Nozzle released: the eyes reopen, the spray effects stop, the nozzle's pose
				// resets, and it slides back to its local origin over 0.3 s. If the spray
				// completed all scour marks during this stroke, the step finishes now and the cuke
				// flag is reset.
				StartCoroutine(PalyOperationAnimationThenReStart(mData.mCharacterOpenEyes.AnimName));
				isNozzleResMoving = false;
				mNozzleParticle.Stop();
				mNozzleParticle.gameObject.GetComponentInChildren<AudioSource>().Stop();
				mNozzleRes.GetComponent<LookAtTarget>().enabled = false;
				mItemOriginPosition = Vector3.zero;
				mNozzleRes.transform.localEulerAngles = new Vector3(-43.5f, -100.4f, -84.6f);
				iTween.MoveTo(mNozzleRes, iTween.Hash("position", new Vector3(-0f, 0f, 0f), "movetopath", false, "islocal", true, "time", 0.3f));
				if (isCollisionFinished)
				{
					isCollisionFinished = false;
					mCukeFinished = false;
					OnOperationFinlshed();
				}
				mNozzleResTweenScale.PlayForward();
			}
			else
			{
				if (mLeftCuke || mRightCuke)
				{
					return false;
				}
				// The sign saved at the start picks the clip: mCharacterReLookUp for zero or
				// upward deltas, mCharacterReBow for downward ones; PalyOperationAnimation then
				// returns to idle after the clip.
				if (!mIsDragRotating)
				{
					if (mDelataMoveY >= 0f)
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp));
					}
					else
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow));
					}
				}
				mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
			}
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

	/// <summary>
	/// UI input needs DressPlay, no held tray item, no nozzle drag, and no automatic advance in
	/// progress.
	/// </summary>
	protected override bool AllowUITouch
	{
		get
		{
			if (mPlayStatus != PlayStatus.DressPlay)
			{
				return false;
			}
			if (!allowProcess)
			{
				return false;
			}
			if (isNozzleResMoving)
			{
				return false;
			}
			if (isAutoToNexting)
			{
				return false;
			}
			return base.AllowUITouch;
		}
	}

	private void OnDressCategoryPanelAppeared(TallenorUITransitionPlayer pPanel)
	{
	}

	private void OnDressCategoryPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
	}

	/// <summary>
	/// A click on a different category stores the old name in mLastItemDataName and the new one in
	/// mCurrItemDataName, then cycles the icon panel. A hidden panel is reopened by calling
	/// OnDressIconPanelDisappeared directly; a shown one disappears and its event does the same.
	/// DressIconPrepare makes PlayUpdate run ClickSwitchCategory for the cleanup, while the panel's
	/// appear event runs switchCategory to fill the tray.
	/// </summary>
	private void OnDressCategoryButtonClicked(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem)
	{
		if (AllowUITouch && (GameUIDressCategoryFrameSpriteButton)pItem != mCurrSelectedCategoryButton)
		{
			mCurrUIPlayTween = pItem.gameObject.GetComponentInChildren<UIPlayTween>();
			SwitchUICategoryButton((GameUIDressCategoryFrameSpriteButton)pItem);
			mCurrSelectedCategoryButton = (GameUIDressCategoryFrameSpriteButton)pItem;
			mLastItemDataName = mCurrItemDataName;
			mCurrItemDataName = mCurrSelectedCategoryButton.ItemData.Name;
			UpdateDressPanel(false);
			if (mUiDressIconTransition.IsHided)
			{
				// Set before the direct call, because OnDressIconPanelDisappeared reopens the
				// panel only while this flag is true.
				mIsClickSwitchCategory = true;
				OnDressIconPanelDisappeared();
			}
			else
			{
				mUiDressIconTransition.Disappear();
			}
			mPlayStatus = PlayStatus.DressIconPrepare;
			mIsClickSwitchCategory = true;
		}
	}

	/// <summary>
	/// Fills the tray when the panel reappears after a switch. This is skipped while
	/// mLastItemDataName is still empty, as on the first appearance after InitUI, where
	/// ClickSwitchCategory fills the tray instead.
	/// </summary>
	private void OnDressIconPanelAppeared(TallenorUITransitionPlayer pPanel = null)
	{
		if (!string.IsNullOrEmpty(mLastItemDataName))
		{
			switchCategory();
			mIsClickSwitchCategory = false;
		}
	}

	/// <summary>
	/// Resets the current step's completion flag on every disappearance, and reopens the panel when
	/// the disappearance came from a category switch.
	/// </summary>
	private void OnDressIconPanelDisappeared(TallenorUITransitionPlayer pPanel = null)
	{
		mIsCurrentMaskFinished = false;
		if (mIsClickSwitchCategory)
		{
			mUiDressIconTransition.Appear();
		}
	}

	/// <summary>
	/// Cleans up after the previous category (mLastItemDataName) and prepares the new one
	/// (mCurrItemDataName). It removes BoxCollider objects under the prop root and erases the mask,
	/// water and cukes when leaving cleanser or mask. It restores the idle animation after mask or
	/// nose strip, places the nozzle, shows first-time hints for pouch, concealer and nose strip,
	/// and empties the tray. On the first call there is no previous name, so it fills the tray
	/// itself.
	/// </summary>
	private void ClickSwitchCategory()
	{
		BoxCollider[] tColliders = mPropRootTrans.GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < tColliders.Length; i++)
		{
			Object.Destroy(tColliders[i].gameObject);
		}
		if (resTarget != null)
		{
			resTarget = null;
		}
		// With nothing chosen yet, the name defaults to mask here; switchCategory below then
		// overrides it from the selected button, or with cleanser when no button is selected.
		if (string.IsNullOrEmpty(mCurrItemDataName))
		{
			mCurrItemDataName = "mask";
		}
		if (mLastItemDataName == "cleanser" || mLastItemDataName == "mask")
		{
			// Leaving cleanser or mask parks the nozzle at (-0.2, 0, 0) and erases what that step
			// left on the face.
			iTween.MoveTo(mNozzleRes, iTween.Hash("position", new Vector3(-0.2f, 0f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
			CleanMask();
			CleanWater();
			CleanCukes();
		}
		if (mLastItemDataName == "mask" || mLastItemDataName == mData.GetCategoryName(GameDressSubCategory.nosestrip))
		{
			mCharacterAnimationPlayer.enabled = true;
			mCharacterAnimationPlayer.SwitchAnimation();
		}
		// Entering cleanser or mask from another category brings the nozzle to its working
		// position at the local origin.
		if ((mCurrItemDataName == "mask" || mCurrItemDataName == "cleanser") && mNozzleRes != null && mLastItemDataName != mCurrItemDataName)
		{
			iTween.MoveTo(mNozzleRes, iTween.Hash("position", new Vector3(0f, 0f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
		}
		CleanSign();
		mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterSpaAnimPlayerData);
		// Each hint shows until its sign-used flag is set in CurrentDragFinishedSome or
		// OnNosestripDragEnd. The pouch hint goes through CreatSignObj and appears half a second
		// later.
		if (mCurrItemDataName == "pouch" && !mPouchSignUsed)
		{
			mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterSpaEyeAnimPlayerData);
			StartCoroutine(CreatSignObj(mCurrItemDataName, "sign_yandai"));
		}
		if (mCurrItemDataName == "concealer" && !mConcealerSignUsed)
		{
			mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterSpaEyeAnimPlayerData);
			mSignObj.Add(TallenorGlobalDefs.AddChild(mUiRootTrans.gameObject, ((GameObject)Resources.Load("sign_queban"))));
		}
		if (mCurrItemDataName == "nosestrip" && !mNoseStripSignUsed)
		{
			mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterSpaEyeAnimPlayerData);
			mSignObj.Add(TallenorGlobalDefs.AddChild(mUiRootTrans.gameObject, ((GameObject)Resources.Load("sign_bitie"))));
		}
		ClearItemObjFun();
		mPropIsMoving = false;
		mCukeFinished = false;
		if (string.IsNullOrEmpty(mLastItemDataName))
		{
			switchCategory();
		}
	}

	/// <summary>
	/// Sets isReadyToShowingSign and waits 0.5 s. It adds the sign only if the player is still on
	/// pItemName, so a quick switch away shows no stale hint.
	/// </summary>
	private IEnumerator CreatSignObj(string pItemName, string pRes)
	{
		isReadyToShowingSign = true;
		yield return new WaitForSeconds(0.5f);
		if (pItemName == mCurrItemDataName)
		{
			mSignObj.Add(TallenorGlobalDefs.AddChild(mUiRootTrans.gameObject, ((GameObject)Resources.Load(pRes))));
		}
	}

	/// <summary>
	/// Fills the tray for mCurrItemDataName. It destroys the previous tray instances and resets the
	/// pouch or concealer tracker, so that step can be redone. It then creates one icon per item of
	/// the first category model whose name matches, each with its item data, paint-kit data, lock
	/// state, voice clip and NGUI listeners, and the resulting list becomes resTargets. The camera
	/// focus for the category starts last.
	/// </summary>
	private void switchCategory()
	{
		if (mCurrSelectedCategoryButton == null)
		{
			mCurrItemDataName = "cleanser";
		}
		else
		{
			mCurrItemDataName = mCurrSelectedCategoryButton.ItemData.Name;
		}
		if (resTargets != null)
		{
			for (int i = 0; i < resTargets.Count; i++)
			{
				Object.Destroy(resTargets[i].Instance);
				resTargets[i] = null;
			}
			resTargets = null;
			Resources.UnloadUnusedAssets();
		}
		if (mCurrItemDataName == mData.GetCategoryName(GameDressSubCategory.pouch))
		{
			mPouchSmearResult.AllReset();
		}
		else if (mCurrItemDataName == mData.GetCategoryName(GameDressSubCategory.concealer))
		{
			mConcealerSmearResult.AllReset();
		}
		isNoseStriping = false;
		bool tMusicIsOn = TallenorGlobalDefs.Settings_MusicIsOn;
		List<SpaItemPropModel> tTempResTargets = new List<SpaItemPropModel>();
		foreach (SpaCategoryPropModel mSpaCategoryPropModel in mSpaCategoryPropModels)
		{
			if (mSpaCategoryPropModel.category != mCurrItemDataName)
			{
				continue;
			}
			foreach (SpaItemPropModel mSpaItemPropModel in mSpaCategoryPropModel.Items)
			{
				GameObject tNew = TallenorGlobalDefs.AddChild(PanelSpaItemParent, GetUiSpriteButtonSpaIcon(mSpaCategoryPropModel.category, mSpaItemPropModel.name));
				tNew.transform.localPosition = mSpaItemPropModel.texturePos;
				tNew.GetComponentInChildren<UIPlaySound>().enabled = tMusicIsOn;
				if (mSpaItemPropModel.name == "spa_01_pimple_01")
				{
					tNew.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
				}
				if (mSpaItemPropModel.name == "spa_01_pouch_01")
				{
					tNew.transform.localEulerAngles = new Vector3(0f, 0f, 70f);
				}
				GameUIDragButton mDragButton = tNew.GetComponent<GameUIDragButton>();
				mDragButton.ItemData = mSpaItemPropModel;
				mDragButton.ItemData.InitPaintKitDates();
				mDragButton.ItemData.Instance = tNew;
				// Lock handling applies only to user group B. SkipStart and itemId are set before
				// UpdateItemLockStatus computes the lock and free-offer flags.
				if (GameData.SharedData.Group == UserGroup.B)
				{
					UnlockableButton tSharedDataUnlockableButton = mDragButton.GetComponent<UnlockableButton>();
					if (tSharedDataUnlockableButton != null)
					{
						tSharedDataUnlockableButton.SkipStart = true;
						tSharedDataUnlockableButton.itemId = mSpaItemPropModel.name;
					}
					UpdateItemLockStatus(tSharedDataUnlockableButton);
					if (tSharedDataUnlockableButton != null)
					{
						Debug.Log("Unlock Items : " + string.Join(" | ", unlockedItems.ToArray()) + " current item = " + tSharedDataUnlockableButton.itemId);
					}
				}
				tTempResTargets.Add(mDragButton.ItemData);
				AudioSource tAudioSource = tNew.GetComponent<AudioSource>();
				// The voice clip is loaded from the item model's voice name and set not to loop.
				tAudioSource.loop = false;
				tAudioSource.clip = (AudioClip)Resources.Load(mSpaItemPropModel.voice);
				// These four listeners drive every tray interaction: press, drag start, drag
				// update and drag end.
				UIEventListener.Get(mDragButton.ItemData.Instance).onPress = new UIEventListener.BoolDelegate(OnPressPropItem);
				UIEventListener.Get(mDragButton.ItemData.Instance).onDragStart = new UIEventListener.VoidDelegate(OnDragStartPropItem);
				UIEventListener.Get(mDragButton.ItemData.Instance).onDrag = new UIEventListener.VectorDelegate(OnDragUpdatePropItem);
				UIEventListener.Get(mDragButton.ItemData.Instance).onDragEnd = new UIEventListener.VoidDelegate(OnDragEndPropItem);
			}
			break;
		}
		resTargets = tTempResTargets;
		TallenorDressGlobalCatetoryInfo tCategoryInfo = mDressAssetManager.GetDressCategoryInfo(mCurrItemDataName);
		StartCoroutine(FocusSceneContent(tCategoryInfo.focusPos, Vector3.one * tCategoryInfo.focusScale, tCategoryInfo.focusAngle, 0.3f));
	}

	/// <summary>
	/// Chooses the inspector prefab for a tray item by category. Pimple and mask each have one item
	/// name with its own prefab, and an unknown category logs an error and yields null.
	/// </summary>
	private GameObject GetUiSpriteButtonSpaIcon(string pCategory, string pName)
	{
		GameObject result;
		switch (pCategory)
		{
		case "pimple":
			if (pName == "spa_01_pimple_02")
			{
				result = UiSpriteButtonSpaCottonIcon;
			}
			else
			{
				result = UiSpriteButtonSpaPimpleIcon;
			}
			break;
		case "cleanser":
			result = UiSpriteButtonSpaCleanserIcon;
			break;
		case "concealer":
			result = UiSpriteButtonSpaConcealerIcon;
			break;
		case "pouch":
			result = UiSpriteButtonSpaPouchIcon;
			break;
		case "perfume":
			result = UiSpriteButtonSpaPerfumeIcon;
			break;
		case "nosestrip":
			result = UiSpriteButtonSpaNoseStripIcon;
			break;
		case "steam":
			result = UiSpriteButtonSpaSteamIcon;
			break;
		case "mask":
			if (pName == "spa_01_mask_04")
			{
				result = UiSpriteButtonSpaCukeIcon;
			}
			else
			{
				result = UiSpriteButtonSpaMaskIcon;
			}
			break;
		default:
			Debug.LogError("can't find gameobj");
			result = null;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns true for a locked button, which makes OnPressPropItem stop. With the free offer
	/// showing, it plays a rewarded ad; on success it records the item, unlocks it and refreshes
	/// every tray button, since the unlock count can change all of them. Otherwise it opens the
	/// mini store for the unlock-all product.
	/// </summary>
	private bool ProcessUnlockableButtonClick(UnlockableButton ubtn)
	{
		if (ubtn.Locked)
		{
			if (ubtn.IsGetFreeShowed)
			{
				StartCoroutine(ubtn.GetController().ShowRewardAdsUnlockItem(delegate(bool pResult)
				{
					if (pResult)
					{
						unlockedItems.Add(ubtn.itemId);
						Debug.LogWarning("Added to unlock items : " + ubtn.itemId);
						ubtn.Locked = false;
						ubtn.ShowRV();
						UpdateLockStatus();
					}
				}));
			}
			else
			{
				StartCoroutine(mStoreController.UpdateProductInfosAndShowMiniStore(GameStoreProductId.Unlock_All, true));
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// On press down, a locked group-B item goes to the unlock flow. Otherwise the press is
	/// refused, leaving the drag disallowed, if another item is held, if the slices block a mask
	/// update item, or if the nozzle is in use. An accepted press sets allowProcess false, allows
	/// the drag, focuses the face and prepares painting. A release reopens input only after a press
	/// that was accepted.
	/// </summary>
	private void OnPressPropItem(GameObject pGo, bool pStatus)
	{
		Debug.LogWarning(string.Format("OnPressPropItem : {0} - {1}", pGo.name, pStatus));
		GameUIDragButton mGameUIDragButton = pGo.GetComponent<GameUIDragButton>();
		if (GameData.SharedData.Group == UserGroup.B)
		{
			UnlockableButton tSharedDataUnlockableButton = pGo.GetComponent<UnlockableButton>();
			if (tSharedDataUnlockableButton != null)
			{
				if (pStatus)
				{
					if (ProcessUnlockableButtonClick(tSharedDataUnlockableButton))
					{
						return;
					}
				}
				else if (tSharedDataUnlockableButton.Locked)
				{
					return;
				}
			}
		}
		if (pStatus)
		{
			mGameUIDragButton.AllowDragItem = false;
			if (!allowProcess)
			{
				return;
			}
			if ((mLeftCuke && mRightCuke || mCukeFinished) && mGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.mask) && mGameUIDragButton.ItemData.operateMode == OperateMode.update)
			{
				return;
			}
			if (isNozzleResMoving)
			{
				return;
			}
			allowProcess = false;
			mGameUIDragButton.AllowDragItem = true;
			TallenorDressGlobalCatetoryInfo mCategoryInfo = mDressAssetManager.GetDressCategoryInfo(mCurrItemDataName);
			StartCoroutine(FocusSceneContent(mCategoryInfo.focusPos, Vector3.one * mCategoryInfo.focusScale, mCategoryInfo.focusAngle, 0.3f));
			OnPressPropItemManager(mGameUIDragButton);
		}
		else
		{
			if (!mGameUIDragButton.AllowDragItem)
			{
				return;
			}
			if (isNozzleResMoving)
			{
				return;
			}
			allowProcess = true;
		}
		// Reached only for accepted presses and releases; the button sees the press and any hint
		// signs are removed.
		mGameUIDragButton.OnPressItem(pGo, pStatus);
		CleanSign();
	}

	/// <summary>
	/// Ignores drags that follow refused presses and drags of locked items. Unless slices are
	/// placed, it switches the idle player to the eye animation set, then lets the button and
	/// OnDragStartPropItemManager start the drag.
	/// </summary>
	private void OnDragStartPropItem(GameObject pGo)
	{
		Debug.LogWarning(string.Format("OnDragStartPropItem : {0}", pGo.name));
		GameUIDragButton mGameUIDragButton = pGo.GetComponent<GameUIDragButton>();
		if (!mGameUIDragButton.AllowDragItem)
		{
			return;
		}
		if (GameData.SharedData.Group == UserGroup.B)
		{
			UnlockableButton tSharedDataUnlockableButton = pGo.GetComponent<UnlockableButton>();
			if (tSharedDataUnlockableButton != null && tSharedDataUnlockableButton.Locked)
			{
				return;
			}
		}
		if (!mLeftCuke && !mRightCuke)
		{
			mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterSpaEyeAnimPlayerData);
		}
		mGameUIDragButton.OnDragItemStart(pGo);
		OnDragStartPropItemManager(mGameUIDragButton);
	}

	/// <summary>
	/// After the button follows the finger, the prop sprite is shifted by a per-category offset in
	/// its own local space. The offsets are pouch 80 up, nose strip 30 left and 20 up, the first
	/// pimple item 30 down, Pants 50 left and 100 up, and 30 up for the rest. Painting then reads
	/// the propPoint position.
	/// </summary>
	private void OnDragUpdatePropItem(GameObject pGo, Vector2 delta)
	{
		GameUIDragButton mGameUIDragButton = pGo.GetComponent<GameUIDragButton>();
		if (!mGameUIDragButton.AllowDragItem)
		{
			return;
		}
		if (GameData.SharedData.Group == UserGroup.B)
		{
			UnlockableButton tSharedDataUnlockableButton = pGo.GetComponent<UnlockableButton>();
			if (tSharedDataUnlockableButton != null && tSharedDataUnlockableButton.Locked)
			{
				return;
			}
		}
		mGameUIDragButton.OnDragItemUpdate(pGo, delta);
		if (mCurrItemDataName == mData.GetCategoryName(GameDressSubCategory.pouch))
		{
			mGameUIDragButton.propButtonAtlas.transform.position = mGameUIDragButton.propButtonAtlas.transform.TransformPoint(new Vector3(0f, 80f, 0f));
		}
		else if (mCurrItemDataName == mData.GetCategoryName(GameDressSubCategory.nosestrip))
		{
			mGameUIDragButton.propButtonAtlas.transform.position = mGameUIDragButton.propButtonAtlas.transform.TransformPoint(new Vector3(-30f, 20f, 0f));
		}
		else if (mGameUIDragButton.ItemData.name == "spa_01_pimple_01")
		{
			mGameUIDragButton.propButtonAtlas.transform.position = mGameUIDragButton.propButtonAtlas.transform.TransformPoint(new Vector3(0f, -30f, 0f));
		}
		else if (mCurrItemDataName == mData.GetCategoryName(GameDressSubCategory.Pants))
		{
			mGameUIDragButton.propButtonAtlas.transform.position = mGameUIDragButton.propButtonAtlas.transform.TransformPoint(new Vector3(-50f, 100f, 0f));
		}
		else
		{
			mGameUIDragButton.propButtonAtlas.transform.position = mGameUIDragButton.propButtonAtlas.transform.TransformPoint(new Vector3(0f, 30f, 0f));
		}
		OnDragUpdatePropItemManager(mGameUIDragButton);
	}

	/// <summary>
	/// Finishes a drop in one of three ways. A mask update item drops a cuke slice that flies to a
	/// free slot. A nose strip item spawns the strip on the nose, hides every other tray sprite and
	/// starts the nose erase. Any other item stops its sound, particles and ring and plays the eye
	/// animations back. If the drop completed the step, CurrentDragFinishedSome then records it.
	/// </summary>
	private void OnDragEndPropItem(GameObject pGo)
	{
		GameUIDragButton mGameUIDragButton = pGo.GetComponent<GameUIDragButton>();
		if (!mGameUIDragButton.AllowDragItem)
		{
			return;
		}
		if (GameData.SharedData.Group == UserGroup.B)
		{
			UnlockableButton tSharedDataUnlockableButton = pGo.GetComponent<UnlockableButton>();
			if (tSharedDataUnlockableButton != null && tSharedDataUnlockableButton.Locked)
			{
				return;
			}
		}
		string tCategory = mGameUIDragButton.ItemData.mSpaCategoryPropModel.category;
		pGo.GetComponent<UISprite>().depth = 0;
		mGameUIDragButton.OnDragItemEnd(pGo);
		if (tCategory == mData.GetCategoryName(GameDressSubCategory.mask) && mGameUIDragButton.ItemData.operateMode == OperateMode.update)
		{
			if (!mLeftCuke || !mRightCuke)
			{
				pGo.GetComponent<UISprite>().enabled = false;
				// The slice starts where the prop sprite is and sits at depth -51, just under the
				// dragged button's -50.
				GameObject tNewCuke = TallenorGlobalDefs.AddChild(PanelSpaItemParent, mCuke);
				tNewCuke.transform.position = mGameUIDragButton.propButtonAtlas.transform.position;
				tNewCuke.GetComponentInChildren<UISprite>().depth = -51;
				StartCoroutine(MoveCukeToPosition(tNewCuke, mGameUIDragButton));
			}
		}
		else if (tCategory == mData.GetCategoryName(GameDressSubCategory.nosestrip))
		{
			GameObject pNosestrip;
			// Corneum items 01 and 02 select strips 1 and 2 with their positions; any other item
			// uses strip 3.
			if (mGameUIDragButton.ItemData.name == "spa_01_corneum_01")
			{
				pNosestrip = nosestrip1;
				mNoseStripObjectPos = mNoseStripObjectPos1;
			}
			else if (mGameUIDragButton.ItemData.name == "spa_01_corneum_02")
			{
				pNosestrip = nosestrip2;
				mNoseStripObjectPos = mNoseStripObjectPos2;
			}
			else
			{
				pNosestrip = nosestrip3;
				mNoseStripObjectPos = mNoseStripObjectPos3;
			}
			UISprite mNosestrip = AddDynamicChildObject<UISprite>(PanelSpaItemParent, pNosestrip);
			mNosestrip.transform.position = mGameUIDragButton.propButtonAtlas.transform.position;
			mCharacterAnimationPlayer.enabled = false;
			if (TallenorGlobalDefs.Settings_MusicIsOn)
			{
				pGo.GetComponent<AudioSource>().Play();
				mNosestrip.gameObject.AddComponent<AudioSource>();
				mNosestrip.gameObject.GetComponent<AudioSource>().loop = false;
				mNosestrip.gameObject.GetComponent<AudioSource>().clip = (AudioClip)Resources.Load("2.6");
			}
			// Blocks scene touch until the strip is dragged off in OnNosestripDragEnd.
			isNoseStriping = true;
			UIEventListener.Get(mNosestrip.gameObject).onDragStart = new UIEventListener.VoidDelegate(OnNosestripDragStart);
			UIEventListener.Get(mNosestrip.gameObject).onDragEnd = new UIEventListener.VoidDelegate(OnNosestripDragEnd);
			iTween.MoveTo(mNosestrip.gameObject, iTween.Hash("position", mNoseStripObjectPos, "islocal", true, "time", 0.3f));
			// Erases the nose layer after 0.3 s, the same time the strip takes to reach its spot.
			StartCoroutine(CleanNoseStrip());
			UISprite[] tSprites = PanelSpaItemParent.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < tSprites.Length; i++)
			{
				if (!(tSprites[i] == mNosestrip))
				{
					tSprites[i].enabled = false;
				}
			}
		}
		else
		{
			if (tCategory == mData.GetCategoryName(GameDressSubCategory.cleanser) || (tCategory == mData.GetCategoryName(GameDressSubCategory.mask) && !mLeftCuke && !mRightCuke) || tCategory == mData.GetCategoryName(GameDressSubCategory.pouch))
			{
				StartCoroutine(PalyOperationAnimationThenReStart(mData.mCharacterOpenEyes.AnimName));
			}
			if (pGo.GetComponent<AudioSource>().isPlaying)
			{
				pGo.GetComponent<AudioSource>().Stop();
			}
			if (!mLeftCuke && !mRightCuke)
			{
				PlayAnimationWithStatus(mGameUIDragButton.ItemData, false);
			}
			// These two checks read mSpaItemPropModel, which OnDragStartPropItemManager set to the
			// dragged item.
			if (mSpaItemPropModel.mSpaCategoryPropModel.category == "steam")
			{
				mSteamParticleSystemClone.GetComponent<ParticleSystem>().Stop();
			}
			if (mSpaItemPropModel.mSpaCategoryPropModel.category == "perfume")
			{
				mPerfumeParticleSystemClone.GetComponent<ParticleSystem>().Stop();
			}
			if (mRingProgressBar != null)
			{
				Object.Destroy(mRingProgressBar);
				mRingProgressBar = null;
			}
		}
		if (mIsCurrentMaskFinished)
		{
			StartCoroutine(CurrentDragFinishedSome(mGameUIDragButton));
		}
	}

	private void OnNosestripDragStart(GameObject pGo)
	{
		if (TallenorGlobalDefs.Settings_MusicIsOn)
		{
			pGo.GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Peeling the strip finishes the nose strip step. It shows the face effect, slides the strip
	/// to x = -100, unblocks scene touch and stops the hint from returning. It then finishes
	/// through the first drag button left in the tray.
	/// </summary>
	private void OnNosestripDragEnd(GameObject pGo)
	{
		mIsCurrentMaskFinished = true;
		StartCoroutine(FaceEffectShow());
		iTween.MoveTo(pGo, iTween.Hash("position", new Vector3(-100f, pGo.transform.localPosition.y, 0f), "islocal", true, "time", 0.3f));
		isNoseStriping = false;
		mNoseStripSignUsed = true;
		StartCoroutine(CurrentDragFinishedSome(PanelSpaItemParent.GetComponentInChildren<GameUIDragButton>()));
	}

	/// <summary>
	/// Sets the hint flags for pouch, concealer and nose strip and erases the wrinkle layer for
	/// steam. One frame later it finishes the step for pouch, concealer, pimple, steam, perfume and
	/// nose strip. Cleanser, mask and corneum are not listed here, because they finish through the
	/// nozzle rinse.
	/// </summary>
	private IEnumerator CurrentDragFinishedSome(GameUIDragButton pGameUIDragButton)
	{
		if (pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.pouch))
		{
			mPouchSignUsed = true;
		}
		if (pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.concealer))
		{
			mConcealerSignUsed = true;
		}
		if (pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.nosestrip))
		{
			mNoseStripSignUsed = true;
		}
		if (pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.steam))
		{
			CleanWrinkle();
		}
		yield return new WaitForEndOfFrame();
		if (pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.pouch) || pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.concealer) || pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.pimple) || pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.steam) || pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.perfume) || pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.nosestrip))
		{
			mIsCurrentMaskFinished = false;
			OnOperationFinlshed();
		}
	}

	/// <summary>
	/// Sends a dropped slice to the nearer free slot, or to the other slot when the nearer one is
	/// taken, and a tie goes left. A slice at (50, 25) is 49 from LeftCukePos and 175 from
	/// RightCukePos, so it takes the left slot if free. The tray button's sprite then changes with
	/// the slice count, and after the 0.3 s flight the button sound plays once and its sprite shows
	/// again.
	/// </summary>
	private IEnumerator MoveCukeToPosition(GameObject pGo, GameUIDragButton pGameUIDragButton)
	{
		Vector3 pPos = Vector3.zero;
		Vector3 CukePos = pGo.transform.localPosition;
		if (Vector3.Distance(CukePos, LeftCukePos) <= Vector3.Distance(CukePos, RightCukePos))
		{
			if (!mLeftCuke)
			{
				pPos = LeftCukePos;
			}
			else
			{
				pPos = RightCukePos;
			}
		}
		else if (!mRightCuke)
		{
			pPos = RightCukePos;
		}
		else
		{
			pPos = LeftCukePos;
		}
		if (pPos == LeftCukePos)
		{
			mLeftCuke = true;
		}
		if (pPos == RightCukePos)
		{
			mRightCuke = true;
		}
		if (mCukeObjs == null)
		{
			mCukeObjs = new List<GameObject>();
		}
		mCukeObjs.Add(pGo);
		iTween.MoveTo(pGo, iTween.Hash("position", pPos, "islocal", true, "time", 0.3f));
		pGameUIDragButton.uiButtonAtlas.spriteName = mCukes[mCukeObjs.Count];
		yield return new WaitForSeconds(0.3f);
		pGameUIDragButton.transform.gameObject.GetComponent<AudioSource>().loop = false;
		if (TallenorGlobalDefs.Settings_MusicIsOn)
		{
			pGameUIDragButton.transform.gameObject.GetComponent<AudioSource>().Play();
		}
		pGameUIDragButton.gameObject.GetComponent<UISprite>().enabled = true;
		yield return null;
	}

	private void OnDressCategoryButtonPressed(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem, bool pIsDown)
	{
	}

	/// <summary>
	/// Next hands over to the dress scene and ends play. perfume_1 sets SwitchCategory, which
	/// PlayUpdate turns back into DressPlay on the next update. Other buttons go to the base.
	/// </summary>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool tResult = true;
		switch (pButton.ButtonId)
		{
		case GameButtonId.Common_Next:
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Dress);
			PlayEnd();
			break;
		case GameButtonId.perfume_1:
			mPlayStatus = PlayStatus.SwitchCategory;
			break;
		default:
			tResult = false;
			break;
		}
		if (!tResult)
		{
			tResult = base.ProcessButtonClick(pButton);
		}
		return tResult;
	}

	/// <summary>
	/// Square hit test in UV space around mark pOrder, with a tolerance of pHitSize / 512 on each
	/// axis. Size 40 gives 0.078125, so a mark at (0.5, 0.5) accepts u and v from 0.421875 to
	/// 0.578125. Size 6, used for pimples, gives about 0.0117.
	/// </summary>
	private bool IsHitMark(Vector2 pHitPoint, float[,] pMarks, int pOrder, float pHitSize)
	{
		if (pHitPoint.x < pMarks[pOrder, 0] - pHitSize / 512f)
		{
			return false;
		}
		if (pHitPoint.x > pMarks[pOrder, 0] + pHitSize / 512f)
		{
			return false;
		}
		if (pHitPoint.y < pMarks[pOrder, 1] - pHitSize / 512f)
		{
			return false;
		}
		if (pHitPoint.y > pMarks[pOrder, 1] + pHitSize / 512f)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Back during DressPlay returns to the map after clearing the first-lock flag, which is also
	/// saved in PlayerPrefs. In any other phase it returns false and leaves the event to others.
	/// </summary>
	public override bool ProcessBackEvent()
	{
		if (base.ProcessBackEvent())
		{
			return true;
		}
		if (mPlayStatus != PlayStatus.DressPlay)
		{
			return false;
		}
		if (mData.isFristLockGroomScene && mData.isFristOpenInvitation)
		{
			mData.FirstFromCover = true;
			mData.isFristLockGroomScene = false;
			PlayerPrefs.SetInt("isFristLockGroomScene", 0);
		}
		mGameMainController.WillSwitchNextScene(GameSceneId.Map);
		PlayEnd();
		return true;
	}

	/// <summary>
	/// Builds the step data for the current index. It inherits the dressed slots of the previous
	/// step, then, for each spa sub-category shown in the panel, collects the icon items that have
	/// an icon and atlas name, fit the step and are not in a hidden model pack. Indexes past the
	/// step order are ignored.
	/// </summary>
	private void InitUICategoryStepData(UIPanel pUIPanel)
	{
		if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length)
		{
			return;
		}
		if (mDressUICategoryStepDatas == null)
		{
			// The array is created once with one slot per step-order entry; each step fills its
			// own slot, and the next step reads the previous slot.
			mDressUICategoryStepDatas = new GameDressUICategoryStepData[mData.DressCategoryStepOrders.Length];
		}
		GameDressUICategoryStepData uiCategoryStepData = new GameDressUICategoryStepData();
		if (mCurrDressUICategoryStepIndex > 0)
		{
			uiCategoryStepData.AddDressedSlotInfo(mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex - 1].DressedSlotInfo);
		}
		Dictionary<GameDressSubCategory, string> allUISubCategories = mData.DressUISubCategoryInfos(GameDressMainCategory.Spa);
		foreach (string categoryPath in allUISubCategories.Values)
		{
			TallenorUIDressCategoryData uiCategoryData = mDressAssetManager.DressUICategoryData(categoryPath);
			if (uiCategoryData == null || !uiCategoryData.ShouldShowInPanel)
			{
				continue;
			}
			List<TallenorDressCategoryItemPackData> uiCategoryItemPackDatas = uiCategoryData.CategoryItemPackDatas;
			if (uiCategoryItemPackDatas == null || uiCategoryItemPackDatas.Count <= 0)
			{
				continue;
			}
			List<TallenorDressIconCategoryItemData> uiCategoryIconItemDatas = new List<TallenorDressIconCategoryItemData>();
			foreach (TallenorDressCategoryItemPackData itemPackData in uiCategoryItemPackDatas)
			{
				if (!uiCategoryStepData.IsCompatibleWithCategoryData(itemPackData))
				{
					continue;
				}
				Dictionary<string, TallenorDressIconCategoryItemData> cateoryItemDatas = itemPackData.ItemDatas;
				foreach (TallenorDressIconCategoryItemData cateoryItemData in cateoryItemDatas.Values)
				{
					if (string.IsNullOrEmpty(cateoryItemData.itemInfo.icon) || string.IsNullOrEmpty(cateoryItemData.itemInfo.iconInUiAtlas) || !uiCategoryStepData.IsCompatibleWithIconItemData(cateoryItemData))
					{
						continue;
					}
					if (cateoryItemData is TallenorDressStyleCategoryItemData)
					{
						TallenorDressStyleItemInfo mStyleItemInfo = ((TallenorDressStyleCategoryItemData)cateoryItemData).StyleItemInfo;
						if (mDressAssetManager.DressModelPackIsHidden(mStyleItemInfo.modelPack))
						{
							continue;
						}
					}
					uiCategoryIconItemDatas.Add(cateoryItemData);
				}
				uiCategoryStepData.AddAvailableIconItemDatas(uiCategoryData, uiCategoryIconItemDatas);
			}
		}
		mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex] = uiCategoryStepData;
	}

	/// <summary>
	/// Replaces the category buttons with one per available category of the current step. Each gets
	/// click and press handlers, the atlas and sound, and the button for mCurrUICategoryData is
	/// reselected. Old buttons are deactivated before Destroy, so GetComponentsInChildren searches,
	/// which skip inactive objects, stop finding them at once. The panel returns to its original
	/// height with zero clip offset, and the grid is repositioned.
	/// </summary>
	private void SwitchDressUiCategoryButtons(UIPanel pUIPanel)
	{
		UIGrid grid = pUIPanel.GetComponentInChildren<UIGrid>();
		GameUIDressCategoryFrameSpriteButton[] oldCategoryButtons = grid.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
		foreach (GameUIDressCategoryFrameSpriteButton categoryButton in oldCategoryButtons)
		{
			categoryButton.gameObject.SetActive(false);
			Object.Destroy(categoryButton.gameObject);
		}
		if (mCurrDressUICategoryStepIndex >= 0 && mCurrDressUICategoryStepIndex < mData.DressCategoryStepOrders.Length)
		{
			bool tMusicIsOn = mMainController.MusicIsOn;
			List<TallenorUIDressCategoryData> uiCategoryDatas = mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].AvailableUICategoryDatas;
			foreach (TallenorUIDressCategoryData uiCategoryData in uiCategoryDatas)
			{
				GameObject categoryButtonObject = TallenorGlobalDefs.AddChild(grid.gameObject, uiCategoryButtonObjectPrefab);
				if (categoryButtonObject == null)
				{
					continue;
				}
				GameUIDressCategoryFrameSpriteButton categoryButton = categoryButtonObject.GetComponent<GameUIDressCategoryFrameSpriteButton>();
				categoryButton.onWidgetClicked += (TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem) => OnDressCategoryButtonClicked(pItem);
				categoryButton.onWidgetPressed += OnDressCategoryButtonPressed;
				categoryButton.ItemUiAtlas = mNeedMatchedUIAtlas;
				categoryButton.ItemData = uiCategoryData;
				UIPlaySound tPlaySound = categoryButton.GetComponent<UIPlaySound>();
				if (tPlaySound != null)
				{
					tPlaySound.enabled = tMusicIsOn;
				}
				if (mCurrUICategoryData == uiCategoryData)
				{
					SwitchUICategoryButton(categoryButton);
				}
			}
			Vector3 tCategoryPanelPos = pUIPanel.transform.localPosition;
			tCategoryPanelPos.y = mUiDressCategoryPanelOriginPosY;
			pUIPanel.transform.localPosition = tCategoryPanelPos;
			pUIPanel.clipOffset = Vector2.zero;
			grid.repositionNow = true;
		}
	}

	/// <summary>
	/// Moves the selected flag and mCurrUICategoryData to pCategoryButton; passing null deselects
	/// the current button. It always returns true.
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
	/// Advances the step index (from -1 to 0 at play start), builds its data and selects the first
	/// available category; an empty category list makes uiCategoryDatas[0] throw. The status and
	/// reload flag make the next PlayUpdate build the buttons and switch.
	/// </summary>
	private void SwitchDressUICategoryStep(bool pToNext)
	{
		mCurrDressUICategoryStepIndex++;
		InitUICategoryStepData(mUiDressCategoryPanel);
		List<TallenorUIDressCategoryData> uiCategoryDatas = mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].AvailableUICategoryDatas;
		mCurrUICategoryData = uiCategoryDatas[0];
		mCurrSelectedCategoryButton = null;
		mPlayStatus = PlayStatus.DressIconPrepare;
		UpdateDressPanel(true);
	}

	private void UpdateDressPanel(bool pUpdateCategory)
	{
		mUICategoryPanelShouldReload = pUpdateCategory;
	}

	/// <summary>
	/// Sets up the main kit for pre-painting a category with its layer and its initPaint texture,
	/// loaded as both canvas mask and pattern. The brush is the default one from MakeupStepData,
	/// and the fill is CanvasArea except BrushArea for pimple. Storing the layer in
	/// mCurrMakeupStepIndex tells CleanAssets that these textures were loaded.
	/// </summary>
	private void SwitchMakeupStepCategory(SpaCategoryPropModel pSCPM)
	{
		mMakeupKit = mMainMakeupKit;
		MakeupKit = mMakeupKit;
		mCurrMakeupStepData.stepType = pSCPM.category;
		mCurrMakeupStepData.layerId = pSCPM.layer;
		mCurrMakeupStepData.canvasMask = (Texture2D)Resources.Load(pSCPM.initPaint);
		mCurrMakeupStepData.patternMask = (Texture2D)Resources.Load(pSCPM.initPaint);
		mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
		if (pSCPM.category == "pimple")
		{
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.BrushArea;
		}
		mCurrMakeupStepIndex = pSCPM.layer;
		MakeupKit.SetCurrentCanvasLayer(mCurrMakeupStepData.layerId);
		MakeupKit.CurrentBrush = new TallenorMakeupBrush(mCurrMakeupStepData.brushMask);
		MakeupKit.CurrentPaintMask = new TallenorMakeupMask(mCurrMakeupStepData.canvasMask);
		MakeupKit.CurrentPattern = new TallenorMakeupPattern(mCurrMakeupStepData.patternMask, mCurrMakeupStepData.patternFillMode);
	}

	/// <summary>
	/// Paint settings for a makeup step; the constructor loads the default brush and erase
	/// textures, which CleanAssets later unloads.
	/// </summary>
	public class MakeupStepData
	{
		public string stepType;

		public string stepName;

		public int layerId;

		public Texture2D brushMask;

		public Texture2D eraseMask;

		public Texture2D canvasMask;

		public Texture2D patternMask;

		public TallenorMakeupPattern.FillMode patternFillMode;

		public MakeupStepData()
		{
			brushMask = (Texture2D)Resources.Load("brush/brush");
			eraseMask = (Texture2D)Resources.Load("brush/brush_a10");
		}
	}

	private void OnShowerCollision(Bounds pBounds)
	{
		if (!(mWorkDuration > Time.time))
		{
			mWorkDuration = Time.time + 0.1f;
			Vector3 hitNear = Camera.main.transform.position;
			Vector3 hitDir = pBounds.center - hitNear;
			Ray tRay = new Ray(hitNear, hitDir);
			if (mTargetCollider.Raycast(tRay, out hit, float.PositiveInfinity))
			{
				mMakeupKit.IsEraseMode = true;
				mMakeupKit.SetCurrentCanvasLayer(mSpaItemPropModel.mSpaCategoryPropModel.layer);
				mMakeupKit.CurrentBrush = mNozzileCleanTallenorMakeupBrush;
				mMakeupKit.CurrentBrush.Size = mMakeupKit.CurrentBrush.MaskWidth * 1.8f;
				mMakeupKit.CurrentPaintMask = mSpaItemPropModel.mTallenorMakeupMask;
				mMakeupKit.CurrentPattern = mSpaItemPropModel.mTallenorMakeupPattern;
				mMakeupKit.Paint(hit.textureCoord, false);
				mMakeupKit.PaintEnd();
				mMakeupKit.IsEraseMode = false;
				mMakeupKit.SetCurrentCanvasLayer(100);
				mMakeupKit.CurrentBrush = mSpaItemPropModel.mTallenorMakeupBrush;
				mMakeupKit.CurrentBrush.Size = mMakeupKit.CurrentBrush.MaskWidth;
				mMakeupKit.CurrentPaintMask = mWaterTallenorMakeupMask;
				mMakeupKit.CurrentPattern = mWaterTallenorMakeupPattern;
				mMakeupKit.Paint(hit.textureCoord);
				mMakeupKit.PaintEnd();
				if (CheckScourIsOver(mSpaItemPropModel, hit.textureCoord) && !isCollisionFinished && mIsCurrentMaskFinished)
				{
					isCollisionFinished = true;
					mIsCurrentMaskFinished = false;
					StartCoroutine(FaceEffectShow());
					CleanMask();
				}
			}
		}
	}

	/// <summary>
	/// Paints one nozzle spray hit at a screen point, at most once per 0.1 s: a call at 5.00 s sets
	/// mWorkDuration to 5.10 s, and a call at 5.05 s does nothing. A face hit first erases the last
	/// used item's layer there with the nozzle brush at 1.8 times its mask width, then paints water
	/// on layer 100. Scour marks are recorded on every hit, because CheckScourIsOver is evaluated
	/// first. Completion after the smear stage erases the layer whole and leaves
	/// isCollisionFinished for the drag end.
	/// </summary>
	private void OnShowerCollisionEvent(Vector3 pTargetScreenPos)
	{
		if (!(mWorkDuration > Time.time))
		{
			mWorkDuration = Time.time + 0.1f;
			if (!(mSpaItemPropModel == null))
			{
				Ray tRay = mMainCamera.ScreenPointToRay(pTargetScreenPos);
				if (mTargetCollider.Raycast(tRay, out hit, float.PositiveInfinity))
				{
					mMakeupKit.IsEraseMode = true;
					mMakeupKit.SetCurrentCanvasLayer(mSpaItemPropModel.mSpaCategoryPropModel.layer);
					mMakeupKit.CurrentBrush = mNozzileCleanTallenorMakeupBrush;
					mMakeupKit.CurrentBrush.Size = mMakeupKit.CurrentBrush.MaskWidth * 1.8f;
					mMakeupKit.CurrentPaintMask = mSpaItemPropModel.mTallenorMakeupMask;
					mMakeupKit.CurrentPattern = mSpaItemPropModel.mTallenorMakeupPattern;
					mMakeupKit.Paint(hit.textureCoord, false);
					mMakeupKit.PaintEnd();
					mMakeupKit.IsEraseMode = false;
					mMakeupKit.SetCurrentCanvasLayer(100);
					mMakeupKit.CurrentBrush = mSpaItemPropModel.mTallenorMakeupBrush;
					mMakeupKit.CurrentBrush.Size = mMakeupKit.CurrentBrush.MaskWidth;
					mMakeupKit.CurrentPaintMask = mWaterTallenorMakeupMask;
					mMakeupKit.CurrentPattern = mWaterTallenorMakeupPattern;
					mMakeupKit.Paint(hit.textureCoord, true);
					mMakeupKit.PaintEnd();
					if (CheckScourIsOver(mSpaItemPropModel, hit.textureCoord) && !isCollisionFinished && mIsCurrentMaskFinished)
					{
						isCollisionFinished = true;
						mIsCurrentMaskFinished = false;
						StartCoroutine(FaceEffectShow());
						CleanMask();
					}
				}
			}
		}
	}

	private void UpdateLockStatus()
	{
		UnlockableButton[] tSharedDataUnlockableButtons = PanelSpaItemParent.GetComponentsInChildren<UnlockableButton>();
		for (int i = 0; i < tSharedDataUnlockableButtons.Length; i++)
		{
			UpdateItemLockStatus(tSharedDataUnlockableButtons[i]);
		}
	}

	/// <summary>
	/// Any store purchase unlocks everything. Otherwise a button is locked when its item is not in
	/// unlockedItems and fewer than two items have been unlocked: with one unlock only that item is
	/// open, and with two every item is. The free offer shows only for a locked item, with the
	/// network reachable and an ad ready.
	/// </summary>
	private void UpdateItemLockStatus(UnlockableButton unlockableButton)
	{
		if (!(unlockableButton != null))
		{
			return;
		}
		if (GameData.SharedData.HasAnyStorePurchase())
		{
			unlockableButton.Locked = false;
			return;
		}
		unlockableButton.Locked = !unlockedItems.Contains(unlockableButton.itemId) && unlockedItems.Count < 2;
		bool tInternetConnectNotAvailable = Application.internetReachability == NetworkReachability.NotReachable;
		bool tIsAdReady = TallenorAdRewardController.SharedController.IsAdReady();
		unlockableButton.IsGetFreeShowed = unlockableButton.Locked && !tInternetConnectNotAvailable && tIsAdReady;
		unlockableButton.UpdateLockFlag();
	}

	/// <summary>
	/// Records the scour marks a hit covers (tolerance 40) for the last used item's category. It
	/// returns true only on the hit that completes the set; once every mark is set, no unset mark
	/// remains and later hits return false. Mask hits count only after the cuke stage, and
	/// categories other than cleanser, mask and corneum always return false.
	/// </summary>
	private bool CheckScourIsOver(SpaItemPropModel pSpaItemPropModel, Vector2 pHitPoint)
	{
		float tHitSize = 40f;
		if (mSpaItemPropModel.mSpaCategoryPropModel.category == "cleanser")
		{
			for (int i = 0; i < mCleanserScourResult.marksResults.Length; i++)
			{
				if (!mCleanserScourResult.marksResults[i] && IsHitMark(pHitPoint, mData.mRandMaskMarkPos, i, tHitSize))
				{
					mCleanserScourResult.SomeFinished(i);
					if (mCleanserScourResult.AllFinished(true))
					{
						return true;
					}
				}
			}
			return false;
		}
		if (mSpaItemPropModel.mSpaCategoryPropModel.category == "mask")
		{
			if (!mCukeFinished)
			{
				return false;
			}
			for (int i = 0; i < mMaskScourResult.marksResults.Length; i++)
			{
				if (!mMaskScourResult.marksResults[i] && IsHitMark(pHitPoint, mData.mRandMaskMarkPos, i, tHitSize))
				{
					mMaskScourResult.SomeFinished(i);
					if (mMaskScourResult.AllFinished(true))
					{
						return true;
					}
				}
			}
			return false;
		}
		if (mSpaItemPropModel.mSpaCategoryPropModel.category == "corneum")
		{
			for (int i = 0; i < mCorneumScourResult.marksResults.Length; i++)
			{
				if (!mCorneumScourResult.marksResults[i] && IsHitMark(pHitPoint, mData.mRandMaskMarkPos, i, tHitSize))
				{
					mCorneumScourResult.SomeFinished(i);
					if (mCorneumScourResult.AllFinished(true))
					{
						return true;
					}
				}
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Plays a one-off reaction clip with the idle player off, plus its audio when music is on.
	/// After the clip's length it hands control back to the idle player.
	/// </summary>
	private IEnumerator PalyOperationAnimation(TallenorRoleIdleAnimData pRoleIdleAnimData)
	{
		mCharacterAnimationPlayer.enabled = false;
		AnimationClip tAnimationClip = mStoogeTrans.GetComponent<Animation>().GetClip(pRoleIdleAnimData.AnimName);
		mStoogeTrans.GetComponent<Animation>().Play(pRoleIdleAnimData.AnimName);
		if (TallenorGlobalDefs.Settings_MusicIsOn)
		{
			PlayAudio(pRoleIdleAnimData.AnimAudioData);
		}
		yield return new WaitForSeconds(tAnimationClip.length);
		mCharacterAnimationPlayer.enabled = true;
		mCharacterAnimationPlayer.SwitchAnimation();
	}

	private void PalyOperationAnimationWithLoopStatus(TallenorRoleIdleAnimData pRoleIdleAnimData, bool pLoop = false)
	{
		if (pLoop)
		{
			mCharacterAnimationPlayer.enabled = false;
			mStoogeTrans.GetComponent<Animation>().wrapMode = WrapMode.Loop;
			mStoogeTrans.GetComponent<Animation>().Play(pRoleIdleAnimData.AnimName);
		}
		else
		{
			mStoogeTrans.GetComponent<Animation>().wrapMode = WrapMode.Once;
			mStoogeTrans.GetComponent<Animation>().Play(pRoleIdleAnimData.AnimName);
			mCharacterAnimationPlayer.enabled = true;
		}
	}

	/// <summary>
	/// Plays a clip and sets whether the idle player stays off (pause) or runs again;
	/// PlayAnimationWithStatus uses it to close the eyes on drag start and open them on drag end.
	/// </summary>
	private void PalyOperationAnimationWithAfterStatus(TallenorRoleIdleAnimData pRoleIdleAnimData, bool isPause)
	{
		if (isPause)
		{
			mCharacterAnimationPlayer.enabled = false;
			mStoogeTrans.GetComponent<Animation>().Play(pRoleIdleAnimData.AnimName);
		}
		else
		{
			mCharacterAnimationPlayer.enabled = true;
			mStoogeTrans.GetComponent<Animation>().Play(pRoleIdleAnimData.AnimName);
		}
	}

	/// <summary>
	/// True while a ThenPause clip runs; PalyOperationAnimationThenReStart checks it, so a restart
	/// clip that ends during a pause does not resume idle.
	/// </summary>
	private bool isAnimationThenPauseing;

	/// <summary>
	/// Stops and disables the idle player and plays the clip; the idle player stays off afterwards
	/// until something re-enables it.
	/// </summary>
	private IEnumerator PalyOperationAnimationThenPause(string pAnimationName)
	{
		isAnimationThenPauseing = true;
		mCharacterAnimationPlayer.StopAnimation();
		mCharacterAnimationPlayer.enabled = false;
		mStoogeTrans.GetComponent<Animation>().Play(pAnimationName);
		AnimationClip tAnimationClip = mStoogeTrans.GetComponent<Animation>().GetClip(pAnimationName);
		yield return new WaitForSeconds(tAnimationClip.length);
		isAnimationThenPauseing = false;
	}

	/// <summary>
	/// Plays the clip and, after its length, resumes idle only if no ThenPause clip is running at
	/// that moment.
	/// </summary>
	private IEnumerator PalyOperationAnimationThenReStart(string pAnimationName)
	{
		mStoogeTrans.GetComponent<Animation>().Play(pAnimationName);
		AnimationClip tAnimationClip = mStoogeTrans.GetComponent<Animation>().GetClip(pAnimationName);
		yield return new WaitForSeconds(tAnimationClip.length);
		if (!isAnimationThenPauseing)
		{
			mCharacterAnimationPlayer.enabled = true;
			mCharacterAnimationPlayer.SwitchAnimation();
		}
	}

	private IEnumerator PalyOperationsAnimationThenPause(string pAnimationName1, string pAnimationName2)
	{
		isAnimationThenPauseing = true;
		mCharacterAnimationPlayer.StopAnimation();
		mCharacterAnimationPlayer.enabled = false;
		mStoogeTrans.GetComponent<Animation>().Play(pAnimationName1);
		AnimationClip tAnimationClip1 = mStoogeTrans.GetComponent<Animation>().GetClip(pAnimationName1);
		yield return new WaitForSeconds(tAnimationClip1.length);
		mStoogeTrans.GetComponent<Animation>().Play(pAnimationName2);
		isAnimationThenPauseing = false;
	}

	private void StopAniPlayOperationAni(string pAnimationName)
	{
	}

	private IEnumerator StopPalyOperationAnimation(string pAnimationName)
	{
		mCharacterAnimationPlayer.StopAnimation();
		mCharacterAnimationPlayer.enabled = false;
		mStoogeTrans.GetComponent<Animation>().Play(pAnimationName);
		AnimationClip tAnimationClip = mStoogeTrans.GetComponent<Animation>().GetClip(pAnimationName);
		yield return new WaitForSeconds(tAnimationClip.length);
		mCharacterAnimationPlayer.enabled = true;
		mCharacterAnimationPlayer.SwitchAnimation();
	}

	/// <summary>
	/// Returns the first dressed renderer whose style item category equals categoryName, ignoring
	/// case; it returns null for an empty name or no match.
	/// </summary>
	private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer(string categoryName)
	{
		if (string.IsNullOrEmpty(categoryName))
		{
			return null;
		}
		foreach (KeyValuePair<string, SkinnedMeshRenderer> mDressedSytleItemLinkedRenderer in mDressController.mDressedSytleItemLinkedRenderers)
		{
			SkinnedMeshRenderer mSkinnedMeshRenderer = mDressedSytleItemLinkedRenderer.Value;
			if (mSkinnedMeshRenderer != null)
			{
				TallenorDressStyleCategoryItemData mDressStyleCategoryItemData = mDressController.GetDressStyleCategoryItemData(mSkinnedMeshRenderer.gameObject);
				if (mDressStyleCategoryItemData != null && mDressStyleCategoryItemData.StyleItemInfo.category.Equals(categoryName, System.StringComparison.OrdinalIgnoreCase))
				{
					return mSkinnedMeshRenderer;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Erases the whole water layer 100 once a rinse has used water, then clears the flag.
	/// </summary>
	private void CleanWater()
	{
		if (mWaterUsed)
		{
			mMakeupKit.IsEraseMode = true;
			mMakeupKit.SetCurrentCanvasLayer(100);
			mMakeupKit.CurrentBrush.Size = Screen.width * 2;
			mMakeupKit.CurrentPaintMask = mWaterTallenorMakeupMask;
			mMakeupKit.CurrentPattern = mWaterTallenorMakeupPattern;
			mMakeupKit.Paint(new Vector2(0.5f, 0.5f));
			mMakeupKit.PaintEnd();
			mMakeupKit.IsEraseMode = false;
			mWaterUsed = false;
		}
	}

	/// <summary>
	/// Erases the last used item's layer with the mask and pattern of its category's first item.
	/// The loop returns on the first non-update tray item, so the erase happens at most once. It
	/// returns false when no item has been used yet, the brush is null, or the tray holds only
	/// update-mode items.
	/// </summary>
	private bool CleanMask()
	{
		if (mSpaItemPropModel == null)
		{
			return false;
		}
		if (mMakeupKit.CurrentBrush != null)
		{
			foreach (SpaItemPropModel pRes in resTargets)
			{
				if (pRes.operateMode == OperateMode.update)
				{
					continue;
				}
				mMakeupKit.IsEraseMode = true;
				mMakeupKit.SetCurrentCanvasLayer(mSpaItemPropModel.mSpaCategoryPropModel.layer);
				mMakeupKit.CurrentBrush.Size = Screen.width * 2;
				mMakeupKit.CurrentPaintMask = mSpaItemPropModel.mSpaCategoryPropModel.Items[0].mTallenorMakeupMask;
				mMakeupKit.CurrentPattern = mSpaItemPropModel.mSpaCategoryPropModel.Items[0].mTallenorMakeupPattern;
				mMakeupKit.Paint(new Vector2(0.5f, 0.5f));
				mMakeupKit.PaintEnd();
				mMakeupKit.IsEraseMode = false;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// One-shot whole-layer erase of layer 7 on the main kit for cleanser. CleanScar,
	/// CleanNoseStrip and CleanWrinkle follow the same pattern for mask (layer 3), nose strip
	/// (layer 2) and steam (layer 4).
	/// </summary>
	private bool CleanDust()
	{
		if (isDustCleaned)
		{
			return false;
		}
		if (mSpaItemPropModel.mSpaCategoryPropModel.category != "cleanser")
		{
			return false;
		}
		if (mDustTallenorMakeupMask == null || mDustTallenorMakeupPattern == null)
		{
			return false;
		}
		mMainMakeupKit.IsEraseMode = true;
		mMainMakeupKit.SetCurrentCanvasLayer(7);
		mMainMakeupKit.CurrentBrush.Size = Screen.width * 2;
		mMainMakeupKit.CurrentPaintMask = mDustTallenorMakeupMask;
		mMainMakeupKit.CurrentPattern = mDustTallenorMakeupPattern;
		mMainMakeupKit.Paint(new Vector2(0.5f, 0.5f));
		mMainMakeupKit.PaintEnd();
		mMainMakeupKit.IsEraseMode = false;
		isDustCleaned = true;
		return true;
	}

	private bool CleanScar()
	{
		if (isScarCleaned)
		{
			return false;
		}
		if (mSpaItemPropModel.mSpaCategoryPropModel.category != "mask")
		{
			return false;
		}
		if (mScarTallenorMakeupMask == null || mScarTallenorMakeupPattern == null)
		{
			return false;
		}
		mMainMakeupKit.IsEraseMode = true;
		mMainMakeupKit.SetCurrentCanvasLayer(3);
		mMainMakeupKit.CurrentBrush.Size = Screen.width * 2;
		mMainMakeupKit.CurrentPaintMask = mScarTallenorMakeupMask;
		mMainMakeupKit.CurrentPattern = mScarTallenorMakeupPattern;
		mMainMakeupKit.Paint(new Vector2(0.5f, 0.5f));
		mMainMakeupKit.PaintEnd();
		mMainMakeupKit.IsEraseMode = false;
		isScarCleaned = true;
		return true;
	}

	/// <summary>
	/// The erase is set up at once but painted 0.3 s later, as the strip arrives.
	/// </summary>
	private IEnumerator CleanNoseStrip()
	{
		if (isNoseStripCleaned)
		{
			yield break;
		}
		if (mSpaItemPropModel.mSpaCategoryPropModel.category != "nosestrip")
		{
			yield break;
		}
		if (mNoseStripTallenorMakeupMask == null || mNoseStripTallenorMakeupPattern == null)
		{
			yield break;
		}
		mMainMakeupKit.IsEraseMode = true;
		mMainMakeupKit.SetCurrentCanvasLayer(2);
		mMainMakeupKit.CurrentBrush.Size = Screen.width * 2;
		mMainMakeupKit.CurrentPaintMask = mNoseStripTallenorMakeupMask;
		mMainMakeupKit.CurrentPattern = mNoseStripTallenorMakeupPattern;
		yield return new WaitForSeconds(0.3f);
		mMainMakeupKit.Paint(new Vector2(0.5f, 0.5f));
		mMainMakeupKit.PaintEnd();
		mMainMakeupKit.IsEraseMode = false;
		isNoseStripCleaned = true;
	}

	private bool CleanWrinkle()
	{
		if (isWrinkleCleaned)
		{
			return false;
		}
		if (mSpaItemPropModel.mSpaCategoryPropModel.category != "steam")
		{
			return false;
		}
		if (mWrinkleTallenorMakeupMask == null || mWrinkleTallenorMakeupPattern == null)
		{
			return false;
		}
		mMainMakeupKit.IsEraseMode = true;
		mMainMakeupKit.SetCurrentCanvasLayer(4);
		mMainMakeupKit.CurrentBrush.Size = Screen.width * 2;
		mMainMakeupKit.CurrentPaintMask = mWrinkleTallenorMakeupMask;
		mMainMakeupKit.CurrentPattern = mWrinkleTallenorMakeupPattern;
		mMainMakeupKit.Paint(new Vector2(0.5f, 0.5f));
		mMainMakeupKit.PaintEnd();
		mMainMakeupKit.IsEraseMode = false;
		isWrinkleCleaned = true;
		return true;
	}

	/// <summary>
	/// Destroys every tray sprite object, clearing its atlas reference first, and resets both cuke
	/// slots and the slice list.
	/// </summary>
	private void ClearItemObjFun()
	{
		UISprite[] tSprites = PanelSpaItemParent.GetComponentsInChildren<UISprite>();
		for (int i = 0; i < tSprites.Length; i++)
		{
			tSprites[i].atlas = null;
			Object.Destroy(tSprites[i].transform.gameObject);
		}
		mLeftCuke = false;
		mRightCuke = false;
		mCukeObjs = new List<GameObject>();
	}

	/// <summary>
	/// When a slice count is recorded, resets it and restores the cuke item's tray sprite to entry
	/// 0 of mCukes.
	/// </summary>
	private void CleanCukes()
	{
		if (mCurrentCukeNums != 0)
		{
			mCurrentCukeNums = 0;
			tNewCukeDesh = null;
			foreach (SpaCategoryPropModel tSpaCategoryPropModel in mSpaCategoryPropModels)
			{
				if (!(tSpaCategoryPropModel.category == "mask"))
				{
					continue;
				}
				foreach (SpaItemPropModel tSpaItemPropModel in tSpaCategoryPropModel.Items)
				{
					if ("spa_01_mask_04" == tSpaItemPropModel.name)
					{
						tSpaItemPropModel.textureUI = mCukes[0];
					}
				}
			}
		}
	}

	/// <summary>
	/// Completes the current step. It blocks UI while advancing, hides the icon panel, reopens the
	/// eyes, parks the nozzle and flags the step in mOperationsResults if it has an entry.
	/// OnSomeOperationFinished then picks the next step.
	/// </summary>
	private void OnOperationFinlshed()
	{
		isAutoToNexting = true;
		MakeupKit.IsEraseMode = false;
		mUiDressIconTransition.Disappear();
		StartCoroutine(PalyOperationAnimationThenReStart(mData.mCharacterOpenEyes.AnimName));
		if (mCurrUIPlayTween == null)
		{
			GameObject ui_panel_dress_category = GameObject.FindWithTag("UIPanel_DressCategory");
			mCurrUIPlayTween = ui_panel_dress_category.GetComponentInChildren<UIPlayTween>();
		}
		iTween.MoveTo(mNozzleRes, iTween.Hash("position", new Vector3(-0.2f, 0f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
		if (mOperationsResults.ContainsKey(mCurrItemDataName))
		{
			mOperationsResults[mCurrItemDataName].targetOperationResult = true;
		}
		StartCoroutine(OnSomeOperationFinished());
	}

	/// <summary>
	/// Looks for the category button named by NextOperation. If one is found, it selects it and
	/// enters DressIconPrepare, so PlayUpdate runs ClickSwitchCategory. Half a second later the
	/// icon panel reopens, and its appear event fills the tray. Without a next step, the panel
	/// stays hidden. UI input returns 0.3 s after that.
	/// </summary>
	private IEnumerator OnSomeOperationFinished()
	{
		mPropIsMoving = false;
		GameObject ui_panel_dress_category = GameObject.FindWithTag("UIPanel_DressCategory");
		GameUIDressCategoryFrameSpriteButton[] mGameUIDressCategoryFrameSpriteButtonArr = ui_panel_dress_category.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
		bool tHasNext = false;
		mLastItemDataName = mCurrItemDataName;
		for (int i = 0; i < mGameUIDressCategoryFrameSpriteButtonArr.Length; i++)
		{
			GameUIDressCategoryFrameSpriteButton pGameUIDressCategoryFrameSpriteButton = mGameUIDressCategoryFrameSpriteButtonArr[i];
			if (pGameUIDressCategoryFrameSpriteButton.ItemData.Name == NextOperation(mCurrItemDataName))
			{
				tHasNext = true;
				mCurrUIPlayTween = pGameUIDressCategoryFrameSpriteButton.gameObject.GetComponentInChildren<UIPlayTween>();
				SwitchUICategoryButton(pGameUIDressCategoryFrameSpriteButton);
				mCurrSelectedCategoryButton = pGameUIDressCategoryFrameSpriteButton;
				mCurrItemDataName = mCurrSelectedCategoryButton.ItemData.Name;
				UpdateDressPanel(false);
				mPlayStatus = PlayStatus.DressIconPrepare;
				Vector3 tCategoryPanelObjPos = ui_panel_dress_category.transform.localPosition;
				Vector3 tGameUIDressCategoryFrameSpriteButtonPos = pGameUIDressCategoryFrameSpriteButton.gameObject.transform.localPosition;
				// Scrolls when the button sits below -500 in panel terms: a button at y -620 in a
				// panel at 0 gives 620, which MovePanel reduces to 120 units of travel.
				if (tGameUIDressCategoryFrameSpriteButtonPos.y + tCategoryPanelObjPos.y < -500f)
				{
					float tPos = -tGameUIDressCategoryFrameSpriteButtonPos.y - tCategoryPanelObjPos.y;
					StartCoroutine(MovePanel(ui_panel_dress_category, tPos));
				}
				break;
			}
		}
		yield return new WaitForSeconds(0.5f);
		if (tHasNext)
		{
			mUiDressIconTransition.Appear();
		}
		yield return new WaitForSeconds(0.3f);
		isAutoToNexting = false;
	}

	/// <summary>
	/// Moves the panel up by pDistance - 500 over about 0.3 s while shifting clipOffset the
	/// opposite way, so the content scrolls inside a clip window that stays in place.
	/// </summary>
	private IEnumerator MovePanel(GameObject pGO, float pDistance)
	{
		float tTime = 0.3f;
		float tStartTime = Time.time;
		pDistance -= 500f;
		while (Time.time - tStartTime < tTime)
		{
			pGO.transform.localPosition += new Vector3(0f, pDistance * Time.deltaTime / tTime, 0f);
			pGO.GetComponent<UIPanel>().clipOffset += new Vector2(0f, (0f - pDistance) * Time.deltaTime / tTime);
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Fixed step order: cleanser, mask, pimple, nosestrip, steam, pouch, concealer, perfume.
	/// Perfume and unknown names have no successor.
	/// </summary>
	private string NextOperation(string pCurrOperation)
	{
		if (pCurrOperation == "cleanser")
		{
			return GetNextOperation("mask");
		}
		if (pCurrOperation == "mask")
		{
			return GetNextOperation("pimple");
		}
		if (pCurrOperation == "pimple")
		{
			return GetNextOperation("nosestrip");
		}
		if (pCurrOperation == "nosestrip")
		{
			return GetNextOperation("steam");
		}
		if (pCurrOperation == "steam")
		{
			return GetNextOperation("pouch");
		}
		if (pCurrOperation == "pouch")
		{
			return GetNextOperation("concealer");
		}
		if (pCurrOperation == "concealer")
		{
			return GetNextOperation("perfume");
		}
		if (pCurrOperation == "perfume")
		{
			return string.Empty;
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the candidate only while its step is unfinished. When the step is already done or
	/// missing from the table, it runs ClickSwitchCategory and returns an empty name, so no button
	/// matches and the chain does not skip ahead.
	/// </summary>
	private string GetNextOperation(string pNextOperation)
	{
		foreach (KeyValuePair<string, GameOperationScoreData> mOperationsResult in mOperationsResults)
		{
			if (mOperationsResult.Key == pNextOperation && !mOperationsResult.Value.targetOperationResult)
			{
				return pNextOperation;
			}
		}
		ClickSwitchCategory();
		return string.Empty;
	}

	private bool FaceEffectIsShowing;

	private GameObject PimpleParticleSystemObject;

	/// <summary>
	/// Spawns the completion effect under the face object at a fixed local pose and plays its sound
	/// when music is on; a second call within one second is ignored.
	/// </summary>
	private IEnumerator FaceEffectShow()
	{
		if (FaceEffectIsShowing)
		{
			yield break;
		}
		FaceEffectIsShowing = true;
		SkinnedMeshRenderer mFaceSkinRenderer = FindCurDressedStyleMeshRenderer("face");
		GameObject tFaceObject = mFaceSkinRenderer.gameObject;
		GameObject mFaceEffectObject = TallenorGlobalDefs.AddChild(tFaceObject, FaceEffectObject);
		mFaceEffectObject.transform.localPosition = new Vector3(-0.875f, -0.024f, 0.77f);
		mFaceEffectObject.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		mFaceEffectObject.transform.localScale = new Vector3(0.13f, 0.13f, 0.16f);
		if (TallenorGlobalDefs.Settings_MusicIsOn)
		{
			mFaceEffectObject.GetComponent<AudioSource>().Play();
		}
		yield return new WaitForSeconds(1f);
		FaceEffectIsShowing = false;
	}

	/// <summary>
	/// Slides every slice down to y = -1000 over 1 s and marks the cuke stage done if both slots
	/// were filled. It destroys the slices after 0.3 s and frees both slots.
	/// </summary>
	private IEnumerator CleanUsedCukeObject()
	{
		foreach (GameObject pGo in mCukeObjs)
		{
			Vector3 tCurrentCukePos = pGo.transform.localPosition;
			Vector3 tCurrentCukeToPos = new Vector3(tCurrentCukePos.x, -1000f, tCurrentCukePos.z);
			iTween.MoveTo(pGo, iTween.Hash("position", tCurrentCukeToPos, "movetopath", false, "islocal", true, "time", 1f));
		}
		if (!mCukeFinished && mLeftCuke && mRightCuke)
		{
			mCukeFinished = true;
		}
		yield return new WaitForSeconds(0.3f);
		foreach (GameObject pGo2 in mCukeObjs)
		{
			Object.Destroy(pGo2);
			mCukeObjs = new List<GameObject>();
		}
		mLeftCuke = false;
		mRightCuke = false;
	}

	/// <summary>
	/// For accepted, unlocked presses of non-cuke items: picks the paint kit, binds the item's
	/// paint kit to it, creates the steam or perfume ring, and plays the pouch sound at once.
	/// </summary>
	private void OnPressPropItemManager(GameUIDragButton pGameUIDragButton)
	{
		Debug.LogWarning("OnPressPropItemManager " + pGameUIDragButton.gameObject.name);
		if (pGameUIDragButton.isCuke)
		{
			return;
		}
		if (GameData.SharedData.Group == UserGroup.B)
		{
			UnlockableButton tSharedDataUnlockableButton = pGameUIDragButton.GetComponent<UnlockableButton>();
			if (tSharedDataUnlockableButton != null && tSharedDataUnlockableButton.Locked)
			{
				return;
			}
		}
		PreparePanit(pGameUIDragButton);
		pGameUIDragButton.ItemData.InitPaintKit(MakeupKit);
		StartSteamAndPerfume(pGameUIDragButton);
		if (pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.pouch) && TallenorGlobalDefs.Settings_MusicIsOn)
		{
			pGameUIDragButton.transform.gameObject.GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Makes this item the last used one (mSpaItemPropModel) and, unless slices are placed, starts
	/// the eye-close animation. It stores the paint point, shows pimple hints for unfinished marks
	/// and puts the sprite at depth -50. Steam and pouch sounds loop, and cleanser, pouch and
	/// slice-free mask pause the doll with closed eyes.
	/// </summary>
	private void OnDragStartPropItemManager(GameUIDragButton pGameUIDragButton)
	{
		Debug.LogWarning("OnDragStartPropItemManager " + pGameUIDragButton.gameObject.name);
		if (GameData.SharedData.Group == UserGroup.B)
		{
			UnlockableButton tSharedDataUnlockableButton = pGameUIDragButton.GetComponent<UnlockableButton>();
			if (tSharedDataUnlockableButton != null && tSharedDataUnlockableButton.Locked)
			{
				return;
			}
		}
		mSpaItemPropModel = pGameUIDragButton.ItemData;
		if (!mLeftCuke && !mRightCuke)
		{
			PlayAnimationWithStatus(mSpaItemPropModel, true);
		}
		mResPointTrans = pGameUIDragButton.propPoint.transform;
		if (pGameUIDragButton.ItemData.mSpaCategoryPropModel.category == mData.GetCategoryName(GameDressSubCategory.pimple))
		{
			if (pGameUIDragButton.ItemData.name == "spa_01_pimple_01")
			{
				ShowPimpleSign(mPimpleSmearResult);
			}
			else if (pGameUIDragButton.ItemData.name == "spa_01_pimple_02")
			{
				ShowPimpleSign(mPimpleScourResult);
			}
		}
		pGameUIDragButton.gameObject.GetComponent<UISprite>().depth = -50;
		string category = pGameUIDragButton.ItemData.mSpaCategoryPropModel.category;
		if (category == mData.GetCategoryName(GameDressSubCategory.steam) || category == mData.GetCategoryName(GameDressSubCategory.pouch))
		{
			pGameUIDragButton.gameObject.GetComponent<AudioSource>().loop = true;
		}
		if (category == mData.GetCategoryName(GameDressSubCategory.cleanser) || (category == mData.GetCategoryName(GameDressSubCategory.mask) && !mLeftCuke && !mRightCuke) || category == mData.GetCategoryName(GameDressSubCategory.pouch))
		{
			StartCoroutine(PalyOperationAnimationThenPause(mData.mCharacterClosedEyes.AnimName));
		}
	}

	/// <summary>
	/// Add and delete items paint through PaintSomething, while update items run steam or perfume.
	/// Steam plays its particles, ring and sound while the prop point is over the face and stops
	/// them off it. Perfume moves its effect to the prop and counts one spray each time the effect
	/// is found stopped; the third spray plays the smell reaction.
	/// </summary>
	private void OnDragUpdatePropItemManager(GameUIDragButton pGameUIDragButton)
	{
		if (GameData.SharedData.Group == UserGroup.B)
		{
			UnlockableButton tSharedDataUnlockableButton = pGameUIDragButton.GetComponent<UnlockableButton>();
			if (tSharedDataUnlockableButton != null && tSharedDataUnlockableButton.Locked)
			{
				return;
			}
		}
		SpaItemPropModel tSpaItemPropModel = pGameUIDragButton.ItemData;
		if (tSpaItemPropModel.operateMode == OperateMode.@add || tSpaItemPropModel.operateMode == OperateMode.delete)
		{
			PaintSomething(pGameUIDragButton);
		}
		// The prop point is projected with the UI camera, and that screen position is reused for
		// rays from the main camera.
		Camera mTargetCamera = NGUITools.FindCameraForLayer(pGameUIDragButton.gameObject.layer);
		Vector3 pPropScreenPosition = mTargetCamera.WorldToScreenPoint(mResPointTrans.position);
		if (tSpaItemPropModel.operateMode != OperateMode.update)
		{
			return;
		}
		if (tSpaItemPropModel.mSpaCategoryPropModel.category == "steam")
		{
			Ray tRay = Camera.main.ScreenPointToRay(new Vector3(pPropScreenPosition.x, pPropScreenPosition.y, 0f));
			if (mRingProgressBar != null)
			{
				// The ring follows 60 px left of and 60 px above the prop point.
				Vector3 tRingProgressBarScreenPos = new Vector3(pPropScreenPosition.x - 60f, pPropScreenPosition.y + 60f);
				mRingProgressBar.transform.position = mTargetCamera.ScreenToWorldPoint(tRingProgressBarScreenPos);
			}
			Vector3 tSteamParticlePos = Camera.main.WorldToScreenPoint(mSteamParticleSystemClone.transform.position);
			Vector3 tSteamParticleScred = new Vector3(pPropScreenPosition.x, pPropScreenPosition.y, tSteamParticlePos.z);
			Vector3 tSteamParticleWorld = Camera.main.ScreenToWorldPoint(tSteamParticleScred);
			mSteamParticleSystemClone.transform.position = tSteamParticleWorld;
			if (mMeshCollider.Raycast(tRay, out hit, float.PositiveInfinity))
			{
				if (mSteamParticleSystemClone.GetComponent<ParticleSystem>().isStopped)
				{
					mSteamParticleSystemClone.GetComponent<ParticleSystem>().Play();
				}
				if (mRingProgressBar.GetComponentInChildren<RingProgressBar>().Status == global::RingProgressBar.RingStatus.Stop)
				{
					mRingProgressBar.GetComponentInChildren<RingProgressBar>().Status = global::RingProgressBar.RingStatus.Work;
				}
				if (!pGameUIDragButton.transform.gameObject.GetComponent<AudioSource>().isPlaying && TallenorGlobalDefs.Settings_MusicIsOn)
				{
					pGameUIDragButton.transform.gameObject.GetComponent<AudioSource>().Play();
				}
			}
			else
			{
				if (mSteamParticleSystemClone.GetComponent<ParticleSystem>().isPlaying)
				{
					mSteamParticleSystemClone.GetComponent<ParticleSystem>().Stop();
				}
				if (mRingProgressBar.GetComponentInChildren<RingProgressBar>().Status == global::RingProgressBar.RingStatus.Work)
				{
					mRingProgressBar.GetComponentInChildren<RingProgressBar>().Status = global::RingProgressBar.RingStatus.Stop;
				}
				if (pGameUIDragButton.transform.gameObject.GetComponent<AudioSource>().isPlaying)
				{
					pGameUIDragButton.transform.gameObject.GetComponent<AudioSource>().Stop();
				}
			}
		}
		else if (tSpaItemPropModel.mSpaCategoryPropModel.category == "perfume")
		{
			if (mRingProgressBar != null)
			{
				Vector3 tRingProgressBarScreenPos2 = new Vector3(pPropScreenPosition.x - 60f, pPropScreenPosition.y + 60f);
				mRingProgressBar.transform.position = mTargetCamera.ScreenToWorldPoint(tRingProgressBarScreenPos2);
			}
			Vector3 tPerfumeParticlePos = Camera.main.WorldToScreenPoint(mPerfumeParticleSystemClone.transform.position);
			Vector3 tPerfumeParticleScred = new Vector3(pPropScreenPosition.x, pPropScreenPosition.y, tPerfumeParticlePos.z);
			Vector3 tPerfumeParticleWorld = Camera.main.ScreenToWorldPoint(tPerfumeParticleScred);
			mPerfumeParticleSystemClone.transform.position = tPerfumeParticleWorld;
			if (mPerfumeParticleSystemClone.GetComponent<ParticleSystem>().isStopped && mRingProgressBar != null)
			{
				mPerfumeParticleSystemClone.GetComponent<ParticleSystem>().Play();
				mRingProgressBar.GetComponentInChildren<RingProgressBar>().mStartNum += 1f;
				if (mRingProgressBar.GetComponentInChildren<RingProgressBar>().mStartNum == 3f)
				{
					StartCoroutine(PalyOperationAnimation(mData.mCharacterSmell));
				}
				pGameUIDragButton.gameObject.GetComponent<AudioSource>().loop = false;
				if (TallenorGlobalDefs.Settings_MusicIsOn)
				{
					pGameUIDragButton.gameObject.GetComponent<AudioSource>().Play();
				}
			}
		}
	}

	/// <summary>
	/// Pimple, pouch and concealer paint through the main texture kit; every other category paints
	/// through the detail texture kit.
	/// </summary>
	private void PreparePanit(GameUIDragButton pGameUIDragButton)
	{
		Debug.LogWarning("PreparePanit " + pGameUIDragButton.gameObject.name);
		SpaItemPropModel tSpaItemPropModel = pGameUIDragButton.ItemData;
		string category = tSpaItemPropModel.mSpaCategoryPropModel.category;
		mMakeupKit = mDetailTexMakeupKit;
		if (category == mData.GetCategoryName(GameDressSubCategory.pimple) || category == mData.GetCategoryName(GameDressSubCategory.pouch) || category == mData.GetCategoryName(GameDressSubCategory.concealer))
		{
			mMakeupKit = mMainMakeupKit;
		}
		MakeupKit = mMakeupKit;
	}

	/// <summary>
	/// Steam gets a time-counting ring that starts stopped and runs only while the steam reaches
	/// the face; perfume gets a spray-counting ring. Either ring reports completion through
	/// OnRingProgressBarFinlshed.
	/// </summary>
	private void StartSteamAndPerfume(GameUIDragButton pGameUIDragButton)
	{
		// A ring left by a press released without a drag goes before the new one is made.
		if (mRingProgressBar != null)
		{
			Object.Destroy(mRingProgressBar);
			mRingProgressBar = null;
		}
		SpaItemPropModel tSpaItemPropModel = pGameUIDragButton.ItemData;
		if (tSpaItemPropModel.mSpaCategoryPropModel.category == "steam")
		{
			mRingProgressBar = TallenorGlobalDefs.AddChild(pGameUIDragButton.transform.gameObject, RingProgressBar);
			RingProgressBar rPBar = mRingProgressBar.GetComponentInChildren<RingProgressBar>();
			rPBar.Status = global::RingProgressBar.RingStatus.Stop;
			rPBar.RingProgressBarFinlshed += OnRingProgressBarFinlshed;
			rPBar.mType = global::RingProgressBar.CountType.TimeCount;
			mRingProgressBar.transform.localPosition = new Vector3(60f, 130f, 0f);
		}
		if (tSpaItemPropModel.mSpaCategoryPropModel.category == "perfume")
		{
			mRingProgressBar = TallenorGlobalDefs.AddChild(pGameUIDragButton.transform.gameObject, RingProgressBar);
			mRingProgressBar.GetComponentInChildren<RingProgressBar>().RingProgressBarFinlshed += OnRingProgressBarFinlshed;
			mRingProgressBar.transform.localPosition = new Vector3(60f, 130f, 0f);
			mRingProgressBar.GetComponentInChildren<RingProgressBar>().mType = global::RingProgressBar.CountType.NumCount;
		}
	}

	/// <summary>
	/// Marks the smear stage done and shows the effect; the drop in OnDragEndPropItem then finishes
	/// the step.
	/// </summary>
	private void OnRingProgressBarFinlshed()
	{
		mIsCurrentMaskFinished = true;
		StartCoroutine(FaceEffectShow());
	}

	/// <summary>
	/// For every category except pimple and nose strip, this closes the eyes and pauses idle on
	/// drag start, and opens them and resumes idle on drag end.
	/// </summary>
	private void PlayAnimationWithStatus(SpaItemPropModel pSpaItemPropModel, bool isStart)
	{
		string category = pSpaItemPropModel.mSpaCategoryPropModel.category;
		if (category == "cleanser" || category == "corneum" || category == "mask" || category == "pouch" || category == "perfume" || category == "concealer" || category == "steam")
		{
			if (isStart)
			{
				PalyOperationAnimationWithAfterStatus(mData.mCharacterCloseEyeAfterSteam, isStart);
			}
			else
			{
				PalyOperationAnimationWithAfterStatus(mData.mCharacterOpenEyeAfterSteam, isStart);
			}
		}
	}

	/// <summary>
	/// Projects the prop point onto the face; off the face it only stops the item sound. Pimple
	/// items tick marks within 6 of mRandPimplePos and paint exactly on the mark, with sound, a
	/// burst and, for the smear item, a pain reaction. Other items paint at the hit point and tick
	/// their marks with tolerance 45, or 20 for pouch. Pouch and concealer paint in erase mode and
	/// finish with a whole-layer paint.
	/// </summary>
	private void PaintSomething(GameUIDragButton pGameUIDragButton)
	{
		GameObject pGameUIDragButtonObject = pGameUIDragButton.transform.gameObject;
		SpaItemPropModel tSpaItemPropModel = pGameUIDragButton.ItemData;
		Camera mTargetCamera = NGUITools.FindCameraForLayer(pGameUIDragButtonObject.layer);
		Vector3 pPropScreenPosition = mTargetCamera.WorldToScreenPoint(mResPointTrans.position);
		Ray tRay = Camera.main.ScreenPointToRay(new Vector3(pPropScreenPosition.x, pPropScreenPosition.y, 0f));
		if (mMeshCollider.Raycast(tRay, out hit, float.PositiveInfinity))
		{
			if (tSpaItemPropModel.mSpaCategoryPropModel.category == "pimple")
			{
				pGameUIDragButtonObject.GetComponent<AudioSource>().loop = false;
				switch (tSpaItemPropModel.name)
				{
				case "spa_01_pimple_01":
					for (int i = 0; i < mPimpleSmearResult.marksResults.Length; i++)
					{
						if (!mPimpleSmearResult.marksResults[i] && IsHitMark(hit.textureCoord, mData.mRandPimplePos, i, 6f))
						{
							Debug.Log("pimple : " + i);
							mPimpleSmearResult.SomeFinished(i);
							tSpaItemPropModel.PaintKit.Paint(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1]));
							tSpaItemPropModel.PaintKit.PaintEnd();
							if (TallenorGlobalDefs.Settings_MusicIsOn)
							{
								pGameUIDragButtonObject.GetComponent<AudioSource>().Play();
							}
							StartCoroutine(PalyOperationAnimation(mData.mCharacterPain));
							StartCoroutine(PlayPimpleParticle(i));
							// Both pimple items must clear all six marks before the step counts,
							// and the flag stops a second effect.
							if (mPimpleScourResult.AllFinished(false) && mPimpleSmearResult.AllFinished(false) && !mIsCurrentMaskFinished)
							{
								mIsCurrentMaskFinished = true;
								StartCoroutine(FaceEffectShow());
							}
							CleanSign();
						}
					}
					break;
				case "spa_01_pimple_02":
					for (int i = 0; i < mPimpleScourResult.marksResults.Length; i++)
					{
						if (!mPimpleScourResult.marksResults[i] && IsHitMark(hit.textureCoord, mData.mRandPimplePos, i, 6f))
						{
							mPimpleScourResult.SomeFinished(i);
							MakeupKit.Paint(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1]));
							MakeupKit.PaintEnd();
							if (TallenorGlobalDefs.Settings_MusicIsOn)
							{
								pGameUIDragButtonObject.GetComponent<AudioSource>().Play();
							}
							StartCoroutine(PlayPimpleParticle(i));
							if (mPimpleScourResult.AllFinished(false) && mPimpleSmearResult.AllFinished(false) && !mIsCurrentMaskFinished)
							{
								mIsCurrentMaskFinished = true;
								StartCoroutine(FaceEffectShow());
							}
							CleanSign();
						}
					}
					break;
				}
			}
			else
			{
				// Pouch and concealer remove existing paint instead of adding it.
				if (tSpaItemPropModel.mSpaCategoryPropModel.category == "pouch" || tSpaItemPropModel.mSpaCategoryPropModel.category == "concealer")
				{
					MakeupKit.IsEraseMode = true;
				}
				tSpaItemPropModel.PaintKit.Paint(hit.textureCoord);
				tSpaItemPropModel.PaintKit.PaintEnd();
				float tLiquidHitSize = 45f;
				float tHitSize = 20f;
				if (tSpaItemPropModel.mSpaCategoryPropModel.category == "cleanser" && !mIsCurrentMaskFinished)
				{
					for (int i = 0; i < mCleanserSmearResult.marksResults.Length; i++)
					{
						if (!mCleanserSmearResult.marksResults[i] && IsHitMark(hit.textureCoord, mData.mRandMaskMarkPos, i, tLiquidHitSize) && !mIsCurrentMaskFinished)
						{
							mCleanserSmearResult.SomeFinished(i);
							if (mCleanserSmearResult.AllFinished(true))
							{
								mIsCurrentMaskFinished = true;
							}
						}
					}
				}
				if (tSpaItemPropModel.mSpaCategoryPropModel.category == "corneum" && !mIsCurrentMaskFinished)
				{
					for (int i = 0; i < mCorneumSmearResult.marksResults.Length; i++)
					{
						if (!mCorneumSmearResult.marksResults[i] && IsHitMark(hit.textureCoord, mData.mRandMaskMarkPos, i, tLiquidHitSize) && !mIsCurrentMaskFinished)
						{
							mCorneumSmearResult.SomeFinished(i);
							if (mCorneumSmearResult.AllFinished(true) && !mIsCurrentMaskFinished)
							{
								mIsCurrentMaskFinished = true;
							}
						}
					}
				}
				if (tSpaItemPropModel.mSpaCategoryPropModel.category == "mask" && !mIsCurrentMaskFinished)
				{
					for (int i = 0; i < mMaskSmearResult.marksResults.Length; i++)
					{
						if (!mMaskSmearResult.marksResults[i] && IsHitMark(hit.textureCoord, mData.mRandMaskMarkPos, i, tLiquidHitSize) && !mIsCurrentMaskFinished)
						{
							mMaskSmearResult.SomeFinished(i);
							if (mMaskSmearResult.AllFinished(true) && !mIsCurrentMaskFinished)
							{
								mIsCurrentMaskFinished = true;
							}
						}
					}
				}
				if (tSpaItemPropModel.mSpaCategoryPropModel.category == "pouch")
				{
					for (int i = 0; i < mPouchSmearResult.marksResults.Length; i++)
					{
						if (!mPouchSmearResult.marksResults[i] && IsHitMark(hit.textureCoord, mData.mRandPouchMarkPos, i, tHitSize) && !mIsCurrentMaskFinished)
						{
							mPouchSmearResult.SomeFinished(i);
							if (mPouchSmearResult.AllFinished(true))
							{
								mIsCurrentMaskFinished = true;
								StartCoroutine(FaceEffectShow());
								// The brush is raised to twice the screen width for one
								// whole-canvas paint and then restored to its earlier size.
								float tBrushSize = tSpaItemPropModel.PaintKit.CurrentBrush.Size;
								tSpaItemPropModel.PaintKit.CurrentBrush.Size = Screen.width * 2;
								mMainMakeupKit.Paint(new Vector2(0.5f, 0.5f));
								tSpaItemPropModel.PaintKit.PaintEnd();
								tSpaItemPropModel.PaintKit.CurrentBrush.Size = tBrushSize;
							}
						}
					}
				}
				if (tSpaItemPropModel.mSpaCategoryPropModel.category == "concealer")
				{
					for (int i = 0; i < mConcealerSmearResult.marksResults.Length; i++)
					{
						if (!mConcealerSmearResult.marksResults[i] && IsHitMark(hit.textureCoord, mData.mRandconcealerMarkPos, i, tLiquidHitSize) && !mIsCurrentMaskFinished)
						{
							mConcealerSmearResult.SomeFinished(i);
							if (mConcealerSmearResult.AllFinished(true))
							{
								mIsCurrentMaskFinished = true;
								StartCoroutine(FaceEffectShow());
								// Concealer ends with a whole-layer paint at twice the screen
								// width, with erase mode still on.
								MakeupKit.CurrentBrush.Size = Screen.width * 2;
								MakeupKit.Paint(new Vector2(0.5f, 0.5f));
								MakeupKit.PaintEnd();
							}
						}
					}
				}
				if (!pGameUIDragButtonObject.GetComponent<AudioSource>().isPlaying && TallenorGlobalDefs.Settings_MusicIsOn)
				{
					pGameUIDragButtonObject.GetComponent<AudioSource>().Play();
				}
			}
		}
		else if (pGameUIDragButtonObject.GetComponent<AudioSource>().isPlaying)
		{
			pGameUIDragButtonObject.GetComponent<AudioSource>().Stop();
		}
	}

	private Vector2 LimitRange(Vector2 pCurrentPosition)
	{
		pCurrentPosition.x = Mathf.Clamp(pCurrentPosition.x, (float)Screen.width * 0.1f, (float)Screen.width * 0.8f);
		pCurrentPosition.y = Mathf.Clamp(pCurrentPosition.y, (float)Screen.height * 0.05f, (float)Screen.height * 0.95f);
		return pCurrentPosition;
	}

	private void PlayParticle(GameObject pGo)
	{
		ParticleSystem tParticleSystem = pGo.GetComponentInChildren<ParticleSystem>();
		if (tParticleSystem != null)
		{
			tParticleSystem.Play();
		}
	}

	/// <summary>
	/// Reuses one burst object under the UI root, moves it to the pimple's UI position and plays it
	/// after the end of the frame.
	/// </summary>
	private IEnumerator PlayPimpleParticle(int pIndex)
	{
		if (PimpleParticleSystemObject == null)
		{
			PimpleParticleSystemObject = TallenorGlobalDefs.AddChild(mUiRootTrans.gameObject, pimpleFinishedParticleSystem);
		}
		PimpleParticleSystemObject.transform.localPosition = pimpleUIPos[pIndex];
		ParticleSystem tPimpleParticleSystem = PimpleParticleSystemObject.GetComponentInChildren<ParticleSystem>();
		yield return new WaitForEndOfFrame();
		tPimpleParticleSystem.Play();
	}

	/// <summary>
	/// Adds a hint at the UI position of each unfinished mark. With a second tracker, a mark gets a
	/// hint only if that tracker has already finished it.
	/// </summary>
	public void ShowPimpleSign(MarksResult pMarksResult, MarksResult ppMarksResult = null)
	{
		bool[] marksResults = pMarksResult.marksResults;
		for (int i = 0; i < marksResults.Length; i++)
		{
			if (!marksResults[i])
			{
				if (ppMarksResult != null && !ppMarksResult.marksResults[i])
				{
					continue;
				}
				GameObject tSignObj = TallenorGlobalDefs.AddChild(mUiRootTrans.gameObject, pimpleUiSignObj);
				tSignObj.transform.localPosition = pimpleUIPos[i];
				mSignObj.Add(tSignObj);
			}
		}
	}

	/// <summary>
	/// Destroys the hints and replaces the list with a new empty one.
	/// </summary>
	private void CleanSign()
	{
		if (mSignObj.Count > 0)
		{
			foreach (GameObject pSignObj in mSignObj)
			{
				Object.Destroy(pSignObj);
			}
			mSignObj = new List<GameObject>();
		}
	}
}
