/*
 * Runs a wedding dance scene as a chain of coroutines, each started by ChangePlayStatus. After the
 * level loads, the player, a groom and three bridesmaid stooges are created and dressed one after
 * another, and then an entrance camera sequence plays. A difficulty popup follows, then a JSON
 * beat chart loads from streaming assets, and a timed loop spawns tap buttons while every
 * performer steps through the same list of dance clips. Hits and misses arrive through
 * DanceSceneButton.sendScore into AddScore, which keeps the score, the combo and the miss streak
 * that StartDance reads. After the dance, an award sequence and a score card combine the dance
 * score with earlier scene scores before the scene switches to the map. Pause, the first-time mini
 * store and the screenshot step are coordinated through shared flags such as mPaused,
 * isShowMiniStore and mIsScreenshotCapturing, and through Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.SceneManagement;
using TallenorCommon.GlobalCommon;
using TallenorCommon.DressOrganization;
using TallenorCommon.EmbeddedAdvertising;

/// <summary>
/// Most fields below are filled by InitUI, InitContent or InitCharacters from objects in the loaded
/// dance level, so the later coroutines depend on those setup methods having already run.
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - Main")]
public class GameDanceSceneManager : GameSceneManagerBase
{
    /// <summary>
    /// Defines the play state of Dance scene while dancing.
    /// </summary>
    private enum PlayStatus
    {
        /// <summary>
        /// None of any status
        /// </summary>
        None,
        /// <summary>
        /// Init 
        /// </summary>
        Init,
        /// <summary>
        /// Display the initial stage before the dance begins.
        /// </summary>
        ShowStart,
        /// <summary>
        /// Display the total scores of close-up photos after the dance ends.
        /// </summary>
        ShowScore,
        /// <summary>
        /// Score has finish displing.
        /// </summary>
        ShowScoreFinished,
        /// <summary>
        /// Display the page for selecting dance levels.
        /// </summary>
        SelectDanceHard,
        /// <summary>
        /// During the dance.
        /// </summary>
        Dance,
        /// <summary>
        /// Display the total scores after the dance ends.
        /// </summary>
        ShowFinishedScore,
        /// <summary>
        /// Show balange panel.
        /// </summary>
        GetAwards,
        /// <summary>
        /// Dancing finished.
        /// </summary>
        DanceFinished,
    };

    #region Public Memebar

    #region GameObject
    /// <summary>
    /// The stoodge prefab to be instantiated
    /// </summary>
    public GameObject dancerPrefab;
    /// <summary>
    /// Prefab for Dance Tutorial
    /// </summary>
    public GameObject mPopupDanceTutorial;
    /// <summary>
    /// Prefab for Dance Pause
    /// </summary>
    public GameObject mPopupDancePause;

    /// <summary>
    /// Name of the Unity level that Init loads. That level must hold the tagged and named objects
    /// that InitUI, InitContent and InitDanceData look up.
    /// </summary>
    public string DanceLevelName = "Dance";
    #endregion

    #endregion

    #region Private Memebar

    #region GameObject

    /// <summary>
    /// The game object of 3D Scene Root
    /// </summary>
    private GameObject m3DSceneRoot;
    /// <summary>
    /// Game object of dance tutorial
    /// </summary>
    private GameObject mDanceTutorialObj;
    /// <summary>
    /// Game object of dance pause
    /// </summary>
    private GameObject mDancePauseObj;
    #endregion

    #region Bool
    /// <summary>
    /// If pause is going on with ShowTimed
    /// </summary>
    private bool mIsShowTimed;

    /// <summary>
    /// Set while the pause popup or the first-time mini store is up. ShowPausePopup returns early
    /// while it is set, so it cannot open two popups.
    /// </summary>
    private bool mPaused;
    #endregion

    #region Transform
    /// <summary>
    /// The transformation of the camera for dance entrance
    /// </summary>
    private Transform mCameraDanceTrans;

    /// <summary>
    /// The transformation of the camera for dance entrance position
    /// </summary>
    private Transform mCameraDancePosTrans;

    /// <summary>
    /// The transformation of the camera for dance entrance Focus
    /// </summary>
    private Transform mCameraDanceFocusTrans;

    #endregion

    #region Data
    /// <summary>
    /// The index data for dance dare download
    /// </summary>
    private TallenorDanceButtonIndexData mDanceIndexData;

    /// <summary>
    /// Whether the dance is running
    /// </summary>
    private bool mIsDancing;

    /// <summary>
    /// Current Dance button index
    /// </summary>
    private int mCurDanceBtnIndex;

    /// <summary>
    /// Start Dance time
    /// </summary>
    private float mStartDanceTime;
    #endregion

    /// <summary>
    /// Game object of Dance Position
    /// </summary>
    private GameObject mDancePositionObj;
    /// <summary>
    /// Show time sprite
    /// </summary>
    private GameObject mShowTime;
    /// <summary>
    /// The particles of the show time sprite
    /// </summary>
    private ParticleSystem[] mShowTimeParticles;
    /// <summary>
    /// Dance score position
    /// </summary>
    private GameObject mScorePositionObj;
    /// <summary>
    /// My own game object
    /// </summary>
    private GameObject mFirstScore;

    /// <summary>
    /// The game object reference to the score sprite the two dancers
    /// </summary>
    private GameObject mScondScore;
    private GameObject mThirdScore;
    /// <summary>
    /// Running dance score label. AddScore rewrites it on each hit or miss, and InitDanceData looks
    /// it up again on every Dance start.
    /// </summary>
    private UILabel mTallenorScoreLabel;
    private UILabel mDancer1ScoreLabel;
    private UILabel mDancer2ScoreLabel;
    private UILabel mTallenorName;
    private UILabel mDance1Name;
    private UILabel mDance2Name;
    /// <summary>
    /// Sized to mDancerNumber in InitCharacters. Only slot 0 is filled, by InitDanceData.
    /// </summary>
    private GameObject[] mDanceScoreObj;
    /// <summary>
    /// The play status of the dance scene
    /// </summary>
    private PlayStatus mPlayStatus;
    /// <summary>
    /// My own game data
    /// </summary>
    private GameData mData;
    /// <summary>
    /// The animation player of the character
    /// </summary>
    private TallenorRoleIdleAnimationPlayer[] mCharacterAnimPlayers;
    #region NEW PARAMETERS

    /// <summary>
    /// The character's cursor game object when select costume.
    /// </summary>
    private GameObject mRoleRingObj;
    /// <summary>
    /// The animation controller of the cursor game object
    /// </summary>
    private TallenorSceneRoleAnimationFlowController mAnimFlowController;

    private List<TallenorSceneRoleAnimFlowClipInfo[]> mCurrAnimFlowInfos;

    /// <summary>
    /// The characters who will roleplay in the scene, and each character's data have been buffered in here.
    /// </summary>
    private TallenorAnimationFlowRole[] mAnimFlowRoles;

    /// <summary>
    /// The camera will follow to the target which player choosed.
    /// </summary>
    private TallenorSceneObjectFollow mCameraFollow;
    /// <summary>
    /// NavMesh caculator
    /// </summary>
    private NavMeshAgent mCharacterRootAgent;
    /// <summary>
    /// Indicate that player is walking
    /// </summary>
    private bool mCharacterIsWalking;
    /// <summary>
    /// Indicate that player is stop
    /// </summary>
    private bool mCharacterIsStoping;

    private UIAtlas mNeedMatchedUIAtlas = null;
    private TallenorUILockSwitchSpriteButtonWithStringID[] mRingButtons;
    private GameUISpriteIDButton mRingNextButton;
    /// <summary>
    /// The screenshot indicator of the scene
    /// </summary>
    private GameScreenshotCapture mGameScreenshotCapture;
    /// <summary>
    /// Indicate is the scene capturing screenshot now.
    /// </summary>
    private bool mIsScreenshotCapturing;
    /// <summary>
    /// The game object of scene environment.
    /// </summary>
    private GameObject mEnvironmentRootObj;
    /// <summary>
    /// Determine Whether character should move towards another direction
    /// </summary>
    private bool mHasWaitingContent;
    /// <summary>
    /// The point character will move to if there is another direction waitting
    /// </summary>
    private Vector3 mExpectedMovePoint;

    /// <summary>
    /// Shared dress controller. It dresses one target at a time, so CreateDancers switches it from
    /// stooge to stooge and then back to the player.
    /// </summary>
    private TallenorDressController mDressController;

    private Transform mDanceStarTrans;

    #region GameObject

    /// <summary>
    /// The game object of background
    /// </summary>
    private GameObject mBackground;
    /// <summary>
    /// The game object of background 2
    /// </summary>
    private GameObject mBackground2;
    /// <summary>
    /// The game object of dance hall
    /// </summary>
    private GameObject mHall;
    /// <summary>
    /// the game object of the dance playing drag effects
    /// </summary>
    private GameObject mDanceDragEffect;

    private UnityEngine.Mesh mCurLongDressMesh;
    /// <summary>
    /// Scene assets and particle references for the dance stage.
    /// </summary>
    private SkinnedMeshRenderer mCurSkinMeshRender;
    private ParticleSystem[] mParticles;

    //explosion effects
    private GameObject mExplosionParticlesParentObj;
    /// <summary>
    /// Particle systems stopped by OnParticleFinished when its flag is true.
    /// </summary>
    private ParticleSystem[] mExplosionParticles;
    //hearts effects
    private GameObject mHeartsPartticleParentObj;
    /// <summary>
    /// Particle systems stopped by OnParticleFinished when its flag is false.
    /// </summary>
    private ParticleSystem[] mHeartParticles;
    #endregion

    /// <summary>
    /// Determine whether the first time has showed "Showtime" sign.
    /// </summary>
    private bool mFristShowTime;
    /// <summary>
    /// Determine whether the first time has showed "Showtime" sign finished.
    /// </summary>
    private bool mFristShowTimeEnd;
    /// <summary>
    /// Determine whether the second time has showed "Showtime" sign.
    /// </summary>
    private bool mSecondShowTime;
    /// <summary>
    /// Determine whether the second time has showed "Showtime" sign finished.
    /// </summary>
    private bool mSecondShowTimeEnd;
    /// <summary>
    /// Determine whether :Read go+_+! has finished
    /// </summary>
    private bool mReadGo;
    /// <summary>
    /// Determine whether ready go is showing
    /// </summary>
    private bool mFristRead321;
    /// <summary>
    /// Determine whether second ready go is showing
    /// </summary>
    private bool mSecondShowRead321;
    /// <summary>
    /// Determine whether third ready go is showing
    /// </summary>
    private bool mThirdShowRead321;

    /// <summary>
    /// Records whether the combo effect was showing when a showtime began, so the matching
    /// showtime-end block can show it again.
    /// </summary>
    private bool mComboShowingBeforeShowtime;

    /// <summary>
    /// Seconds after mStartDanceTime at which StartDance fires each countdown and showtime cue. The
    /// keys are read with the indexer, so a missing or misspelt key throws KeyNotFoundException
    /// during the dance.
    /// </summary>
    Dictionary<string, float> mEventTimes;

    /// <summary>
    /// Name label prefab, instantiated once for each dancer under the 3D scene root.
    /// </summary>
    public GameObject danceNamePrefab;

    #region DanceData

    /// <summary>
    /// Slot 0 is the player and slots 1 to 3 are the stooges. CleanContent loops 1..3 directly, and
    /// mDancerScores keeps only 3 entries whatever this value is.
    /// </summary>
    private int mDancerNumber = 4;

    /// <summary>
    /// The player's name at corresponding index
    /// </summary>
    private string[] mPlayerName;
    /// <summary>
    /// the names of the dancers
    /// </summary>
    private string[] mDanceName = { "Anna", "Betty", "Cindy", "Diana", "Emily", "Jenny", "Kate", "Lisa", "Susan", "Tracy", "Wendy" };
    /// <summary>
    /// the game objects of player names
    /// </summary>
    private GameObject[] mDanceNameObjects;
    /// <summary>
    /// The scores of the dancers
    /// </summary>
    private int[] mDancerScores = new int[3];
    #endregion

    private GameObject mCharacterShadowObject;
    private GameObject mPartyQueen;
    /// <summary>
    /// The dance rank
    /// </summary>
    private GameObject mDanceRanking;
    /// <summary>
    /// the game object belongs to final score menu
    /// </summary>
    private GameObject mFinalScoreMenuObj;
    /// <summary>
    /// the second score menu
    /// </summary>
    private GameObject mFinalScoreMenuObj_01;
    /// <summary>
    /// the game object belongs to select popup ui
    /// </summary>
    private GameObject mSelectHardPopupObj;
    /// <summary>
    /// the game object belongs to select popup ui
    /// </summary>
    private GameObject mSelectHardPopupObj_Tutorial;
    //the game object belongs to show time effects
    private GameObject mShowTimeEffects;
    //the game object belongs to award effects
    private GameObject mAwardEffects;
    //the game object belongs to fire work effects
    private GameObject mFireWorkEffects;
    //the game object belongs to congratulation effects
    private GameObject mCongratulationEffects;
    /// <summary>
    /// the game object belongs to ReadGO effects
    /// </summary>
    private GameObject mReadGoObj;

    /// <summary>
    /// the game object belongs to READY GO
    /// </summary>
    private GameObject mRead321Obj;

    /// <summary>
    /// The names of the bridesmaids' dresses and hair styles
    /// </summary>
    private string[] mBridemaidsdress = new string[] { "bridemaidsdress1", "bridemaidsdress2", "bridemaidsdress3" };
    /// <summary>
    /// Hair style names, rotated across the bridesmaids in InitContent.
    /// </summary>
    private string[] mBridemaidshair = new string[] { "bridemaidshair1", "bridemaidshair2", "bridemaidshair3" };
    /// <summary>
    /// One row per bridesmaid: column 0 holds the dress and column 1 the hair. CreateDancers reads
    /// row i-1 for stooge i.
    /// </summary>
    private string[,] mBridemaidsCloth = new string[3, 2];

    /// <summary>
    /// the first dance order
    /// </summary>
    public string[] mDanceOrder1;
    /// <summary>
    /// The current dance order
    /// </summary>
    public string[] mCurDanceOrder;
    /// <summary>
    /// The dancers will angry when player pos wrong location 3 times, and this will help to control when the dancers punch.
    /// </summary>
    private bool isAngery;

    /// <summary>
    /// Consecutive miss streak. AddScore resets it on any hit, and StartDance starts the punch
    /// animation once it reaches 3.
    /// </summary>
    private int mMissCount;
    /// <summary>
    /// Hit counters by grade (3 perfect, 2 cool, 1 good), zeroed by Try Again.
    /// </summary>
    private int mPerfectCount;
    private int mCoolCount;
    private int mGoodCount;
    /// <summary>
    /// Current run of hits. A miss resets it, and AddScore passes mCombo - 1 to the combo effect.
    /// </summary>
    private int mCombo;

    /// <summary>
    /// Cleared by any miss. It is checked at each showtime start and set back to true at each
    /// showtime end, so each segment between showtimes is judged on its own.
    /// </summary>
    private bool mAllCombo = true;

    /// <summary>
    /// mLHand is the tallenor's left hand
    /// </summary>
    private GameObject mLHand;
    /// <summary>
    /// mRHand is the tallenor's right hand
    /// </summary>
    private GameObject mRHand;
    /// <summary>
    /// The trail effects the character's left hand
    /// </summary>
    private GameObject mLHandTrail;
    /// <summary>
    /// The trail effects the character's right hand
    /// </summary>
    private GameObject mRHandTrail;

    #region Dance Tutorial

    /// <summary>
    /// the game object belongs to dance sence
    /// </summary>
    private GameObject mDanceScene;
    /// <summary>
    /// the game object belongs to dance sence effects
    /// </summary>
    private GameObject mDanceSceneEffect;
    /// <summary>
    /// the game object belongs to pause button
    /// </summary>
    private GameUISwitchSpriteIDButton mPauseDance;

    /// <summary>
    /// the game object belongs to home button
    /// </summary>
    private GameObject mHomeBtn;
    /// <summary>
    /// the game object to animation
    /// </summary>
    private GameUIScoreEffects mComboObj;
    /// <summary>
    /// the game object about all combo
    /// </summary>
    private GameObject mAllComboObj;

    private UILabel mComboUILabel;
    #endregion

    /// <summary>
    /// Passed to mData.DanceSceneResult in CleanContent. Only ShowDressScore sets it to true, and
    /// only when the score level reaches 0.45.
    /// </summary>
    private bool mDanceResult;

    #endregion

    #endregion

    #region privare member new

    private int tFristIndex;
    private int tScondIndex = 1;
    private int tThirdIndex = 2;
    private Transform mGroomTrans;
    /// <summary>
    /// Worn renderers hidden for the dance by InitCharacters. CleanContent makes them active again.
    /// </summary>
    private List<SkinnedMeshRenderer> mHideCategorys;
    /// <summary>
    /// Rebuilt for each stooge in CreateDancers with the dress and hair keys that
    /// PrepareDesignStyleItems receives.
    /// </summary>
    private Dictionary<string, string> mBridemaidsDesigndCloth;

    /// <summary>
    /// the mask of the dance canvas
    /// </summary>
    private GameObject mDanceMask;

    /// <summary>
    /// the single click btn obj
    /// </summary>
    public GameObject singleClickBtn;
    /// <summary>
    /// the double-click btn obj
    /// </summary>
    public GameObject doubleClickBtn;

    /// <summary>
    /// Play entrance show only once.
    /// </summary>
    private bool mIsEntranceAnimating;

    /// <summary>
    /// Score card instantiated under the DanceScorePos object by ShowDressScore.
    /// </summary>
    private GameObject mNo1ScoreTotalObj;

    /// <summary>
    /// While true, FristShowTimeEndOpenMiniStore keeps waiting. Only a Store_Mini_BuySucceed result
    /// in OnSceneLockMaskProcessFinished clears it.
    /// </summary>
    private bool isShowMiniStore = false;
    /// <summary>
    /// First holds the Time.time at which the mini store opened. Afterwards it holds the length of
    /// the pause, which StartDance subtracts from elapsed time so later buttons and cues shift by
    /// that amount.
    /// </summary>
    private float MiniStoreShowTime = 0;
    private GameSceneLockMask mGameSceneLockMask;
    #endregion

    #region Scene Score
    /// <summary>
    /// Per-scene maximums summed in CalculateBrideScore as the denominator of mBrideScoreLevel.
    /// Before the chart loads the sum is 180 * 3 + 460 = 1000.
    /// </summary>
    private int mSpaHighScore = 180;
    private int mMakeupHighScore = 180;
    private int mDressupHighScore = 180;
    /// <summary>
    /// Overwritten with the chart entry count * 3 in DanceDataDownloadFinished. With 120 entries it
    /// becomes 360, and the denominator becomes 900.
    /// </summary>
    public int mDanceHighScore = 460;
    private int mBrideTotalScore = 0;
    /// <summary>
    /// Mirrors mDancerScores[0]. AddScore copies it across on every scored tap.
    /// </summary>
    private int mBrideDanceScore = 0;
    private int mBrideDressScore = 0;
    private int mBrideMakeupScore = 0;
    private int mBrideSPAScore = 0;
    /// <summary>
    /// mBrideTotalScore divided by the summed maximums. The 0.45 threshold gates the award effects,
    /// the screenshot and mDanceResult, and the star animation is chosen from the same ratio.
    /// </summary>
    private float mBrideScoreLevel = 0;
    #endregion

    /// <summary>
    /// Beat chart file name under streaming assets. The difficulty buttons set it to the normal or
    /// hard chart before switching to Dance.
    /// </summary>
    private string mDanceDataFile = "dance_normal.json";

    #region Dance scene screenshot.
    /// <summary>
    /// Resources path of the screenshot capture prefab that ShowAward instantiates on a passing
    /// score.
    /// </summary>
    public string screenshotCaptureObjectPrefabName = "common_screenshot_capture";
    #endregion

    #region Public Memebar

    /// <summary>
    /// Gets or sets the main controller of the scene.
    /// </summary>
    /// <value>
    /// The <see cref="ITallenorSceneManagerController"/> main controller of the scene.
    /// </value>
    public override ITallenorSceneManagerController MainController
    {
        set
        {
            // Runs the base setter first so that mGameMainController and mCharacterTrans are set
            // before the player's animation player is looked up.
            base.MainController = value;
            if (mGameMainController != null)
            {
                // The array is created here, so InitCharacters and CleanContent rely on the main
                // controller having been assigned before they index it.
                mCharacterAnimPlayers = new TallenorRoleIdleAnimationPlayer[mDancerNumber];
                mCharacterAnimPlayers[0] = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
                if (mCharacterAnimPlayers[0] == null)
                {
                    mCharacterAnimPlayers[0] = mCharacterTrans.gameObject.AddComponent<TallenorRoleIdleAnimationPlayer>();
                }
                // The player's idle animation player stays off during the scene so the dance clips
                // play without interference. CleanContent turns it back on.
                mCharacterAnimPlayers[0].enabled = false;
            }
        }
    }

    #endregion

    #region Private Memebar

    /// <summary>
    /// Changes the state of the play.
    /// </summary>
    /// <param name='pPlayStatus'>
    /// The play state to be changed.
    /// </param>
    private void ChangePlayStatus(PlayStatus pPlayStatus)
    {
        // The status is stored before the switch, so a coroutine started below already sees the
        // new status. Init, None, ShowScoreFinished, ShowFinishedScore and DanceFinished only
        // record the value.
        mPlayStatus = pPlayStatus;

        switch (mPlayStatus)
        {
            case PlayStatus.ShowStart:
                StartCoroutine(StartEntrance());
                break;
            case PlayStatus.ShowScore:
                StartCoroutine(ShowDressScore());
                break;
            case PlayStatus.SelectDanceHard:
                StartCoroutine(SelectDanceHard());
                break;
            case PlayStatus.Dance:
                // Dance only starts loading the chart here. The dance loop begins in
                // DanceDataDownloadFinished once the data arrives.
                InitDanceData();
                break;
            case PlayStatus.ShowFinishedScore:
                break;
            case PlayStatus.GetAwards:
                StartCoroutine(ShowAward());
                break;
        }
    }

    #endregion

    #region BaseScene Interface Methods

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        mData = GameData.SharedData;
        mDressController = TallenorDressController.SharedController;
        // Stays false until CreateDancers has dressed all stooges and pointed the dress controller
        // back at the player.
        mGameMainController.CopyDressStartPrepared = false;

        // Loads the dance level whose objects InitUI and InitContent look up.
        Application.LoadLevel(DanceLevelName);
    }

    protected override void Clean()
    {
        base.Clean();
    }

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();

        // Marks UI and Content as owned by this scene, in addition to the element types set by the
        // base class.
        mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content;
    }

    /// <summary>
    /// Gets a value indicating whether this scene is ready-for-exit.
    /// </summary>
    /// <value>
    /// <c>true</c> if this scene is ready-for-exit; otherwise, <c>false</c>.
    /// </value>
    protected override bool IsSceneReadyForExit
    {
        get
        {
            return base.IsSceneReadyForExit;
        }
    }

    /// <summary>
    /// Initializes the content.
    /// </summary>
    protected override void InitContent()
    {
        base.InitContent();

        // Cleared on every entry. Only a passing score sets it in ShowDressScore.
        mDanceResult = false;
        ChangePlayStatus(PlayStatus.Init);

        #region NEW PARAMETERS

        // These objects come from the loaded dance level. Tags that no object carries give null
        // here.
        m3DSceneRoot = GameObject.Find("3D_Scene_Root");
        mShowTimeEffects = GameObject.FindWithTag("ShowTimeEffect");
        mAwardEffects = GameObject.FindWithTag("BanJiangEffect");
        mDanceScene = GameObject.FindWithTag("DanceScene");
        mDanceSceneEffect = GameObject.FindWithTag("DanceSceneEffect");

        if (mShowTimeEffects != null)
        {
            // Showtime and award effects start hidden and are switched on at their moments in
            // StartDance and ShowAward.
            mShowTimeEffects.SetActive(false);
        }

        if (mAwardEffects != null)
        {
            mAwardEffects.SetActive(false);
        }

        // Hit results reach AddScore through this static event. CleanContent removes the handler,
        // and a second subscription would count each hit twice.
        DanceSceneButton.sendScore += AddScore;

        string[] tBridemaidsDress = new string[mBridemaidsdress.Length];
        // A single random index is used for every slot of the loop below, so all bridesmaids get
        // the same dress.
        int tDressStartLocation = UnityEngine.Random.Range(0, mBridemaidsdress.Length);
        for (int i = 0; i < mBridemaidsdress.Length; i++)
        {
            tBridemaidsDress[i] = mBridemaidsdress[tDressStartLocation];
        }

        string[] tBridemaidsHair = new string[mBridemaidshair.Length];
        // Rotates the hair list by a random offset so every bridesmaid gets a different style.
        // With offset 1, i=0 maps to index 2 (0-1+3), i=1 to 0 and i=2 to 1.
        int tHairStartLocation = UnityEngine.Random.Range(0, mBridemaidshair.Length);
        for (int i = 0; i < mBridemaidshair.Length; i++)
        {
            int tIndex = i - tHairStartLocation;
            if (tIndex < 0)
            {
                tIndex += mBridemaidshair.Length;
            }
            tBridemaidsHair[i] = mBridemaidshair[tIndex];
        }

        // Fixed at 3 rows, matching the three stooges and the three-entry name arrays above.
        for (int i = 0; i < 3; i++)
        {
            mBridemaidsCloth[i, 0] = tBridemaidsDress[i];
            mBridemaidsCloth[i, 1] = tBridemaidsHair[i];
        }

        // Cue times in seconds after the dance starts. Each ready countdown comes a few seconds
        // before its showtime.
        mEventTimes = new Dictionary<string, float>();
        // The first countdown is compared with raw elapsed time. The later cues subtract
        // MiniStoreShowTime.
        mEventTimes.Add("firsShowtRead321", 5);
        mEventTimes.Add("firstShowTimeStart", 33.33f);
        mEventTimes.Add("firstShowTimeEnd", 48f);
        mEventTimes.Add("secondShowRead321", 46);
        mEventTimes.Add("secondShowTimeStart", 66.8f);
        mEventTimes.Add("secondShowTimeEnd", 84f);
        mEventTimes.Add("thirdShowRead321", 82.1f);

        // Sets up the characters and starts CreateDancers. CreateDancers moves the scene to
        // ShowStart when dressing is done.
        InitCharacters();

        #endregion
    }
    /// <summary>
    /// Cleans the content.
    /// </summary>
    protected override void CleanContent()
    {
        // Moves to None before teardown so any status-based logic stops acting on the dance.
        ChangePlayStatus(PlayStatus.None);
        // Uses up one invitation and records the dance result before the scene's objects are
        // released.
        mData.InvitationAddRemainingTimes(-1);
        mData.DanceSceneResult(mDanceResult);
        StopAnimFlowAudio();
        // Restores the cover/map background music for the next scene.
        mGameMainController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.CoverAndMap), true);

        #region NEW PARAMETERS
        if (mAnimFlowRoles != null)
        {
            // Only the stooges (1..3) are cleaned and destroyed. Slot 0 is the shared player
            // character, which is reset below and hidden.
            for (int i = 1; i < 4; i++)
            {
                if (TallenorDressController.SharedController != null)
                {
                    TallenorDressController.SharedController.CleanDressCharacter(mAnimFlowRoles[i].RoleObject.transform);
                }
                Destroy(mAnimFlowRoles[i].RoleObject);
            }
            mAnimFlowRoles = null;
        }
        #endregion
        // Drops the prefab references so the assets can be unloaded further down.
        if (singleClickBtn != null)
        {
            singleClickBtn = null;
        }
        if (doubleClickBtn != null)
        {
            doubleClickBtn = null;
        }
        if (mLHandTrail != null)
        {
            Destroy(mLHandTrail);
            mLHandTrail = null;
        }
        if (mRHandTrail != null)
        {
            Destroy(mRHandTrail);
            mRHandTrail = null;
        }
        // Gives the player back its idle animation player, which was disabled in the
        // MainController setter.
        if (mCharacterAnimPlayers[0] != null)
        {
            mCharacterAnimPlayers[0].enabled = true;
        }

        if (mCharacterRootTrans != null)
        {
            // Undoes the WindowAutoYaw disable from InitCharacters before the root is hidden.
            mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = true;
        }
        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.gameObject.SetActive(false);
        }
        if (mCharacterTrans != null)
        {
            mCharacterTrans.gameObject.SetActive(false);
            mCharacterTrans.localPosition = Vector3.zero;
            mCharacterTrans.localRotation = Quaternion.identity;
            mCharacterTrans.localScale = Vector3.one;
        }
        // Matches the subscription in InitContent, so a later dance scene does not also call this
        // handler.
        DanceSceneButton.sendScore -= AddScore;
        //Revert hide categorys.
        foreach (var tRenderer in mHideCategorys)
        {
            if (tRenderer != null)
            {
                tRenderer.gameObject.SetActive(true);
            }
        }

        // Releases assets after the stooges, trails and prefab references are gone, then hands
        // cleanup to the base and loads the Empty level.
        TallenorGlobalDefs.CleanUnusedAssets();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        base.CleanContent();

        Application.LoadLevel("Empty");
    }

    /// <summary>
    /// Inits the characters.
    /// </summary>
    private void InitCharacters()
    {
        //Init Tallenor.
        mCharacterRootTrans.gameObject.SetActive(true);
        // Resets the player's local transform before it is shown on stage.
        mCharacterTrans.localPosition = new Vector3(0, 0, 0);
        mCharacterTrans.localRotation = Quaternion.identity;
        mCharacterTrans.localScale = Vector3.one;
        // WindowAutoYaw on the root stays off for the whole scene and is re-enabled in
        // CleanContent.
        mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = false;
        mCharacterTrans.gameObject.SetActive(true);//Sure active.
        // Applies the player's current dress so the renderer search below sees what is actually
        // worn.
        mDressController.UpdateStyleItems(false, true, true);
        mHideCategorys = new List<SkinnedMeshRenderer>();
        // For each category listed in mData.danceHideCategorys, the worn renderer is hidden and
        // remembered so CleanContent can show it again.
        foreach (var tCategoryName in mData.danceHideCategorys)
        {
            var tRenderer = FindCurDressedStyleMeshRenderer(tCategoryName);
            if (tRenderer != null)
            {
                tRenderer.gameObject.SetActive(false);
                mHideCategorys.Add(tRenderer);
            }
        }

        // Names start empty. Only slot 0 is filled with the player's name, so the stooge labels
        // show empty text.
        mPlayerName = new string[mDancerNumber];
        for (int i = 0; i < mPlayerName.Length; i++)
        {
            mPlayerName[i] = string.Empty;
        }
        mDanceScoreObj = new GameObject[mDancerNumber];
        mAnimFlowRoles = new TallenorAnimationFlowRole[mDancerNumber];
        mDanceNameObjects = new GameObject[mDancerNumber];

        // Places the player at the world origin, where the groom and the stooge row are laid out
        // around it.
        mCharacterTrans.position = Vector3.zero;
        mAnimFlowRoles[0] = new TallenorAnimationFlowRole(mCharacterTrans.gameObject, mData.CharacterRootBoneName);
        // Name label for the player. Its text is cleared and it is pushed to z 0.5.
        mDanceNameObjects[0] = m3DSceneRoot.AddChild(null, danceNamePrefab);
        mPlayerName[0] = mData.CurrentPlayerDatas(mData.CurrentPlayerType).playerName;
        mDanceNameObjects[0].GetComponentInChildren<UILabel>().text = string.Empty;
        mDanceNameObjects[0].transform.localPosition = new Vector3(mDanceNameObjects[0].transform.localPosition.x,
                                                                    mDanceNameObjects[0].transform.localPosition.y,
                                                                    0.5f);
        mCharacterAnimPlayers[0].GetComponent<Animation>().Play("breath_01");
        // The groom prefab and its skin colour come from the GroomData entry at CurrentGroomDress.
        // The colour is applied to the head and body renderers.
        GroomData tGDatas = mData.GetGroomDatas()[mData.CurrentGroomDress];
        mGroomTrans = AddDynamicChildObject<Transform>(m3DSceneRoot, Resources.Load(tGDatas.groomPerfab) as GameObject);
        SetSkinnedMeshRendererMainTextureColor(mGroomTrans, "head", tGDatas.groomSkinColor);
        SetSkinnedMeshRendererMainTextureColor(mGroomTrans, "body", tGDatas.groomSkinColor);
        mGroomTrans.localPosition = new Vector3(0f, 0f, 0f);
        mGroomTrans.name = "groom";
        mGroomTrans.GetComponent<Animation>().Play("breath_01");
        //Init other characters.
        for (int i = 1; i < mDancerNumber; i++)
        {
            // Spreads the three stooges in a row behind the couple: i=1 gives x -0.6, i=2 gives 0
            // and i=3 gives 0.6, all at z -0.5.
            float tOffset = (i - 2) * 0.6f;
            GameObject tDancer = AddDynamicChildObject<Transform>(m3DSceneRoot, dancerPrefab).gameObject;
            tDancer.transform.localPosition = new Vector3(tOffset, 0f, -0.5f);
            tDancer.name = "stooge " + i;

            // Stooges use "stooge" as their root bone name, while the player uses
            // CharacterRootBoneName.
            mAnimFlowRoles[i] = new TallenorAnimationFlowRole(tDancer, "stooge");
            // A fresh idle animation player is added to each stooge and kept off until
            // ShowDressScore turns it on.
            mCharacterAnimPlayers[i] = tDancer.AddComponent<TallenorRoleIdleAnimationPlayer>();
            mCharacterAnimPlayers[i].enabled = false;
            mCharacterAnimPlayers[i].GetComponent<Animation>().Play("banniang_stay");

            mDanceNameObjects[i] = m3DSceneRoot.AddChild(null, danceNamePrefab);
            mDanceNameObjects[i].GetComponentInChildren<UILabel>().text = mPlayerName[i];
            // Each name label gets the same x offset as its stooge so it sits above that dancer.
            mDanceNameObjects[i].transform.localPosition = new Vector3(tOffset, mDanceNameObjects[i].transform.localPosition.y, mDanceNameObjects[i].transform.localPosition.z);
        }
        string tTrailName = "TrailBox";

        // Finger bones are found by object name, and a trail prefab is attached to each. The
        // trails stay inactive until StartDance switches them on.
        mLHand = GameObject.Find("doll L Finger4");
        mRHand = GameObject.Find("doll R Finger4");
        mLHandTrail = mLHand.AddChild((GameObject)Resources.Load(tTrailName, typeof(GameObject)));
        mRHandTrail = mRHand.AddChild((GameObject)Resources.Load(tTrailName, typeof(GameObject)));
        mLHandTrail.SetActive(false);
        mRHandTrail.SetActive(false);
        // Dressing has to wait for asset loading, so it continues in a coroutine over several
        // frames.
        StartCoroutine(CreateDancers());
    }

    /// <summary>
    /// Dresses each stooge in turn. It targets the controller at that stooge, applies random items,
    /// then applies the bridesmaid dress and hair from row i-1, waiting each time until
    /// AllWillAddedStyleItemsIsReady. The work runs one stooge at a time because the controller has
    /// a single target.
    /// </summary>
    IEnumerator CreateDancers()
    {
        for (int i = 1; i < mDancerNumber; i++)
        {
            mDressController.SetDressCharacter(mAnimFlowRoles[i].RoleObject.transform, mData.CharacterRootBoneName);
            mDressController.PrepareRandomStyleItems(false);
            while (!mDressController.AllWillAddedStyleItemsIsReady)
            {
                yield return new WaitForEndOfFrame();
            }
            mDressController.UpdateStyleItems(false, true, true);

            mBridemaidsDesigndCloth = new Dictionary<string, string>();
            mBridemaidsDesigndCloth.Add("bridemaidsdress", mBridemaidsCloth[i - 1, 0]);
            mBridemaidsDesigndCloth.Add("bridemaidshair", mBridemaidsCloth[i - 1, 1]);
            mDressController.PrepareDesignStyleItems(mBridemaidsDesigndCloth);
            while (!mDressController.AllWillAddedStyleItemsIsReady)
            {
                yield return new WaitForEndOfFrame();
            }
            mDressController.UpdateStyleItems(false, true, true);
        }

        // Points the controller back at the player, because the last stooge would otherwise stay
        // its target.
        mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);
        mGameMainController.CopyDressStartPrepared = true;

        // Only here, after all dressing has finished, does the entrance sequence start.
        ChangePlayStatus(PlayStatus.ShowStart);
    }

    /// <summary>
    /// Stooge pIndex 1..3 uses entry pIndex - 1 of the entrance data. It plays the entrance clip,
    /// waits for that clip's length, then switches to the matching cycle clip.
    /// </summary>
    IEnumerator PlayCharacterEntanceAnimation(int pIndex)
    {
        int tIndex = pIndex - 1;
        mCharacterAnimPlayers[pIndex].StopAnimation();
        mCharacterAnimPlayers[pIndex].enabled = false;
        mAnimFlowRoles[pIndex].RoleObject.GetComponent<Animation>().Play(mData.mCharacterDanceEntanceAnimDatas[tIndex].AnimName);
        float animDuration = mAnimFlowRoles[pIndex].RoleObject.GetComponent<Animation>().GetClip(mData.mCharacterDanceEntanceAnimDatas[tIndex].AnimName).length;
        yield return new WaitForSeconds(animDuration);
        mAnimFlowRoles[pIndex].RoleObject.GetComponent<Animation>().Play(mData.mCharacterDanceEntanceCycleAnimDatas[tIndex].AnimName);
    }

    /// <summary>
    /// Plays the camera entrance, starts the performers partway through, then moves on to
    /// difficulty selection. mIsEntranceAnimating blocks a second run while one is in progress, for
    /// example when OnStoreProcessEvent requests ShowStart again.
    /// </summary>
    IEnumerator StartEntrance()
    {
        if (mIsEntranceAnimating)
        {
            yield break;
        }
        mIsEntranceAnimating = true;

        // Anchor, position and focus transforms for the entrance camera, taken by tag from the
        // dance level.
        Transform tCameraEntranceTrans = GameObject.FindWithTag("CameraEntrance").transform;
        Transform tCameraEntrancePosTrans = GameObject.FindWithTag("CameraEntrance_Pos").transform;
        Transform tCameraEntranceFocusTrans = GameObject.FindWithTag("CameraEntrance_Focus").transform;

        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Dance_Entrance), false);

        // Holds the camera animation back until the scene switch transition has finished.
        while (!mGameMainController.SceneSwitchTransitionFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        tCameraEntranceTrans.GetComponent<Animation>().Play();
        float tAnimClipLength = tCameraEntranceTrans.GetComponent<Animation>().GetClip("entrance").length;
        float tEntranceStartTime = Time.time;
        //Play dancers entrance anim.
        bool tPlayerEntranceAnimPlayed = false;
        while (tCameraEntranceTrans.GetComponent<Animation>().isPlaying)
        {
            // The performers start once 200/540 of the camera clip has passed, which is 3.33 s of
            // a 9 s clip. The flag makes this happen once.
            if (Time.time - tEntranceStartTime > tAnimClipLength * 200 / 540 && !tPlayerEntranceAnimPlayed)
            {
                tPlayerEntranceAnimPlayed = true;
                for (int i = 1; i < mDancerNumber; i++)
                {
                    StartCoroutine(PlayCharacterEntanceAnimation(i));
                }
                StartCoroutine(BrideAndGroomEntranceAnim());
            }
            // The main camera is snapped to the animated anchor every frame and turned toward the
            // focus object.
            mMainCamera.transform.position = tCameraEntrancePosTrans.position;
            mMainCamera.transform.LookAt(tCameraEntranceFocusTrans);
            yield return new WaitForEndOfFrame();
        }

        // The entrance audio plays only after the camera clip ends, and only when music is on.
        if (TallenorGlobalDefs.Settings_MusicIsOn)
        {
            tCameraEntranceTrans.GetComponent<AudioSource>().Play();
        }

        mHomeBtn.SetActive(false);
        // Moves the home button to local x -67 with a short elastic tween while it is inactive.
        iTween.MoveTo(mHomeBtn, iTween.Hash("position", new Vector3(-67f, mHomeBtn.transform.localPosition.y, mHomeBtn.transform.localPosition.z), "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeInOutElastic));
        mIsEntranceAnimating = false;

        // A locked scene waits here. OnStoreProcessEvent restarts from ShowStart after a purchase
        // or restore unlocks it.
        if (!mSceneIsLocking)
        {
            ChangePlayStatus(PlayStatus.SelectDanceHard);
        }
    }
    /// <summary>
    /// The coroutine to Bride And Groom Entrance Anim
    /// </summary>
    private IEnumerator BrideAndGroomEntranceAnim()
    {
        mGroomTrans.localPosition = new Vector3(0f, 0f, 0f);
        mCharacterTrans.localPosition = new Vector3(0f, 0f, 0f);
        mGroomTrans.GetComponent<Animation>().Play("photo_02_001");
        mAnimFlowRoles[0].RoleObject.GetComponent<Animation>().Play("photo_02_001");
        AnimationClip tClip = mAnimFlowRoles[0].RoleObject.GetComponent<Animation>().GetClip("photo_02_001");
        yield return new WaitForSeconds(tClip.length);
        mGroomTrans.GetComponent<Animation>().Play("photo_001");
        mAnimFlowRoles[0].RoleObject.GetComponent<Animation>().Play("photo_001");
    }

    /// <summary>
    /// Shows the difficulty popup that matches whether this is the first invitation, scaling it up
    /// from 0.01 over 1 s. After that second it spreads the couple to x -0.25 and 0.25.
    /// </summary>
    private IEnumerator SelectDanceHard()
    {
        PSDKAnimationScene("PopUp_Diffculty_Opened");
        mGameMainController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Dance_Select), true);
        mDanceMask.SetActive(true);
        if (mData.isFristOpenInvitation)
        {
            mSelectHardPopupObj_Tutorial.SetActive(true);
            iTween.ScaleFrom(mSelectHardPopupObj_Tutorial, iTween.Hash("scale", Vector3.one * 0.01f, "time", 1, "easetype", iTween.EaseType.easeOutBounce));
        }
        else
        {
            mSelectHardPopupObj.SetActive(true);
            iTween.ScaleFrom(mSelectHardPopupObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 1, "easetype", iTween.EaseType.easeOutBounce));
        }
        yield return new WaitForSeconds(1f);
        mGroomTrans.localPosition = new Vector3(0.25f, 0f, 0f);
        mCharacterTrans.localPosition = new Vector3(-0.25f, 0f, 0f);
    }

    /// <summary>
    /// The tutorial popup is created under the screen root, and its buttons are wired to the
    /// scene's sprite handlers. A half-black fade mask with its collider enabled blocks touches
    /// behind the popup.
    /// </summary>
    private void ShowDanceTutorial()
    {
        mDanceTutorialObj = TallenorGlobalDefs.AddChild(GameMainController.SharedController.ScreenRootTrans.gameObject, mPopupDanceTutorial);
        iTween.ScaleFrom(mDanceTutorialObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 1, "easetype", iTween.EaseType.easeOutBack));
        foreach (var tSpriteButton in mDanceTutorialObj.GetComponentsInChildren<GameUISpriteIDButton>())
        {
            tSpriteButton.onWidgetClicked += OnSpriteButtonClicked;
            tSpriteButton.onWidgetPressed += OnSpriteButtonPressed;
        }
        if (mGameMainController != null)
        {
            mGameMainController.ScreenFadeMask(new Color(0f, 0f, 0f, 0.5f), 0.3f);
            mGameMainController.MainScreenMask.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Destroys the tutorial if one is open, then clears the mask and its collider whether or not a
    /// tutorial was open.
    /// </summary>
    private void HideDanceTutorial()
    {
        if (mDanceTutorialObj != null)
        {
            Destroy(mDanceTutorialObj);
            mDanceTutorialObj = null;
        }
        if (mGameMainController != null)
        {
            mGameMainController.ScreenFadeMask(new Color(0f, 0f, 0f, 0.0f), 0f);
            mGameMainController.MainScreenMask.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }

    IEnumerator ShowAward()
    {
        // The score must be computed first, because the effects, the screenshot and the stars
        // below all depend on mBrideScoreLevel.
        CalculateBrideScore();
        Transform tCameraCelebrateTrans = GameObject.FindWithTag("CameraCelebrate").transform;
        Transform tCameraCelebratePosTrans = GameObject.FindWithTag("CameraCelebrate_Pos").transform;
        Transform tCameraCelebrateFocusTrans = GameObject.FindWithTag("CameraCelebrate_Focus").transform;
        Transform tPositionAwardTrans = GameObject.FindWithTag("PositionAward").transform;

        mGameMainController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Dance_Finished), false);
        // Hides every name label. Try Again switches them back on.
        for (int i = 0; i < mDanceNameObjects.Length; i++)
        {
            mDanceNameObjects[i].SetActive(false);
        }

        // Fades to white so the pose and camera changes below happen while the screen is covered.
        yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.white, 0.5f));
        for (int i = 0; i < mDancerNumber; i++)
        {
            // Stops every idle animation player so the clap and victory clips below are not
            // overridden.
            mCharacterAnimPlayers[i].StopAnimation();
            mCharacterAnimPlayers[i].enabled = false;
        }
        // The stooges loop "clap" while the couple plays "shengli".
        for (int i = 1; i < mAnimFlowRoles.Length; i++)
        {
            mAnimFlowRoles[i].RoleAnimation.Play("clap");
            mAnimFlowRoles[i].RoleAnimation.wrapMode = WrapMode.Loop;
        }
        mGroomTrans.localPosition = new Vector3(0f, 0f, 0f);
        mCharacterTrans.localPosition = new Vector3(0f, 0f, 0f);
        mCharacterAnimPlayers[0].GetComponent<Animation>().Stop();
        mGroomTrans.GetComponent<Animation>().Stop();
        mAnimFlowRoles[0].RoleAnimation.GetComponent<Animation>().Play("shengli");
        mGroomTrans.GetComponent<Animation>().Play("shengli");
        tCameraCelebrateTrans.GetComponent<Animation>().Play();
        tPositionAwardTrans.GetComponent<Animation>().Play();

        // Award, congratulation and firework effects appear only for a score level of at least
        // 0.45. ShowDressScore switches them off with the same test.
        if (mBrideScoreLevel >= 0.45f)
        {
            if (mAwardEffects != null)
            {
                mAwardEffects.SetActive(true);
            }
            if (mCongratulationEffects != null)
            {
                mCongratulationEffects.SetActive(true);
            }
            if (mFireWorkEffects != null)
            {
                mFireWorkEffects.SetActive(true);
            }
        }

        yield return new WaitForSeconds(0.3f);

        yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.clear, 0.5f));

        if (TallenorGlobalDefs.Settings_MusicIsOn)
        {
            tCameraCelebrateTrans.GetComponent<AudioSource>().Play();
        }

        // The camera is reset, then follows the celebrate anchor for as long as its animation
        // plays.
        mMainCamera.transform.position = Vector3.zero;

        while (tCameraCelebrateTrans.GetComponent<Animation>().isPlaying)
        {
            mMainCamera.transform.position = tCameraCelebratePosTrans.position;
            mMainCamera.transform.LookAt(tCameraCelebrateFocusTrans);
            yield return new WaitForEndOfFrame();
        }
        // On a passing score a screenshot capture object is created with delayShotCapture set.
        // ShowDressScore clears that flag later, and OnScreenshotProcessFinished runs when the
        // capture ends.
        if (mBrideScoreLevel >= 0.45f)
        {
            if (mGameScreenshotCapture != null)
            {
                Debug.LogWarning("mGameScreenshotCapture is not null !!");
            }
            GameObject screenshotCaptureObj = Instantiate(Resources.Load(screenshotCaptureObjectPrefabName)) as GameObject;

            if (screenshotCaptureObj != null)
            {
                mGameScreenshotCapture = screenshotCaptureObj.GetComponent<GameScreenshotCapture>();
                mGameScreenshotCapture.delayShotCapture = true;
                mGameScreenshotCapture.onScreenshotProcessFinished += OnScreenshotProcessFinished;

                // While this is set, scene touches are refused and the back key goes to the
                // capture object.
                mIsScreenshotCapturing = true;
            }
        }

        yield return new WaitForSeconds(1f);

        // Moves on to the score card.
        ChangePlayStatus(PlayStatus.ShowScore);
    }

    /// <summary>
    /// Show the dress score.
    /// </summary>
    private IEnumerator ShowDressScore()
    {
        // Set before the score card is shown.
        mData.canShowRetausPopup = true;
        yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.white, 0.5f));

        if (mBrideScoreLevel >= 0.45f)
        {
            if (mAwardEffects != null)
            {
                mAwardEffects.SetActive(false);
            }
            if (mCongratulationEffects != null)
            {
                mCongratulationEffects.SetActive(false);
            }
            if (mFireWorkEffects)
            {
                mFireWorkEffects.SetActive(false);
            }
        }

        // The stooges switch to idle dance poses from CharacterDancePoseAnimPlayerData while the
        // score card is up.
        for (int i = 1; i < mDancerNumber; i++)
        {
            mCharacterAnimPlayers[i].enabled = true;
            mCharacterAnimPlayers[i].UpdateAnimationDatas(mData.CharacterDancePoseAnimPlayerData, true, true);
        }

        mMainCamera.transform.localPosition = new Vector3(0f, 0.3f, 1.8f);
        // Runs the couple's photo poses alongside the score reveal.
        StartCoroutine(PlayAnimOnScoreLink());
        yield return new WaitForSeconds(0.3f);
        mGameMainController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Dance_Finished), false);

        yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.clear, 0.5f));

        mDanceMask.SetActive(true);

        mFirstScore = mAnimFlowRoles[0].RoleObject;

        mScorePositionObj = GameObject.FindWithTag("DanceScorePos");

        // Loads the total score card from Resources under the DanceScorePos object and places it
        // at local x 1000.
        mNo1ScoreTotalObj = mScorePositionObj.AddChild((GameObject)Resources.Load("UI - GameObject - ScoreTotal - NO1", typeof(GameObject)));
        mNo1ScoreTotalObj.transform.localPosition = new Vector3(1000, 0, 0);
        if (TallenorGlobalDefs.Settings_MusicIsOn)
        {
            mNo1ScoreTotalObj.GetComponent<AudioSource>().Play();
        }

        // The card's parts are found by child name, so renaming them in the prefab breaks these
        // lookups.
        var tHighScoreObj = mNo1ScoreTotalObj.transform.FindChild("UI - Sprite - NewHigh").gameObject;
        tHighScoreObj.SetActive(false);
        var tDance = mNo1ScoreTotalObj.transform.FindChild("UI - Label - ScoreDance").GetComponent<UILabel>();
        var tDressUp = mNo1ScoreTotalObj.transform.FindChild("UI - Label - ScoreDressUp").GetComponent<UILabel>();
        var tMakeUp = mNo1ScoreTotalObj.transform.FindChild("UI - Label - ScoreMakeUp").GetComponent<UILabel>();
        var tSpa = mNo1ScoreTotalObj.transform.FindChild("UI - Label - ScoreSpa").GetComponent<UILabel>();
        var tTotal = mNo1ScoreTotalObj.transform.FindChild("UI - Label - ScoreTotal").GetComponent<UILabel>();
        tDance.text = mBrideDanceScore.ToString();
        tDressUp.text = mBrideDressScore.ToString();
        tMakeUp.text = mBrideMakeupScore.ToString();
        tSpa.text = mBrideSPAScore.ToString();
        tTotal.text = "0";
        // All labels start hidden. The part scores then appear one by one at 0.3 s intervals, and
        // the total appears with the last of them.
        tDance.enabled = false;
        tDressUp.enabled = false;
        tMakeUp.enabled = false;
        tSpa.enabled = false;
        tTotal.enabled = false;
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(0.3f);
        tDance.enabled = true;
        yield return new WaitForSeconds(0.3f);
        tDressUp.enabled = true;
        yield return new WaitForSeconds(0.3f);
        tMakeUp.enabled = true;
        yield return new WaitForSeconds(0.3f);
        tSpa.enabled = true;
        tTotal.enabled = true;
        int tBrideScoreInt = mBrideTotalScore;
        float tBrideScore = (float)tBrideScoreInt;
        float tCountScore = 0;
        var tAudioSource = tTotal.transform.GetComponentInChildren<AudioSource>();
        if (TallenorGlobalDefs.Settings_MusicIsOn)
        {
            tAudioSource.Play();
        }
        while (tCountScore < tBrideScore)
        {
            // Counts up at total/1.8 per second, so the count takes about 1.8 s whatever the
            // total. For a total of 540 it adds 300 per second. The clamp makes the last value
            // shown equal the total, and a total of 0 skips the loop.
            tCountScore += Time.deltaTime * tBrideScore / 1.8f;
            if (tCountScore > tBrideScore)
            {
                tCountScore = tBrideScore;
            }
            tTotal.text = ((int)tCountScore).ToString();
            yield return new WaitForEndOfFrame();
        }
        tAudioSource.Stop();

        yield return new WaitForSeconds(0.3f);
        var tFristStarAni = mNo1ScoreTotalObj.transform.FindChild("UI - Obj - Stars").GetComponent<Animation>();
        // The star animation is picked by score level. For example 0.70 is at least 0.68 but below
        // 0.75, so it plays Dance_UI_Star4. Anything below 0.20 gets one star.
        if (mBrideScoreLevel >= 0.9)
        {
            tFristStarAni.Play("Dance_UI_Star5");
        }
        else if (mBrideScoreLevel >= 0.75)
        {
            tFristStarAni.Play("Dance_UI_Star4_5");
        }
        else if (mBrideScoreLevel >= 0.68)
        {
            tFristStarAni.Play("Dance_UI_Star4");
        }
        else if (mBrideScoreLevel >= 0.6)
        {
            tFristStarAni.Play("Dance_UI_Star3_5");
        }
        else if (mBrideScoreLevel >= 0.53)
        {
            tFristStarAni.Play("Dance_UI_Star3");
        }
        else if (mBrideScoreLevel >= 0.45)
        {
            tFristStarAni.Play("Dance_UI_Star2_5");
        }
        else if (mBrideScoreLevel >= 0.20)
        {
            tFristStarAni.Play("Dance_UI_Star2");
        }
        else
        {
            tFristStarAni.Play("Dance_UI_Star1");
        }
        yield return new WaitForSeconds(1f);

        // PlayerPrefs.GetInt returns 0 when the key has never been set. The banner shows and the
        // record is saved only when the new total is strictly higher.
        int tHighScoreN = PlayerPrefs.GetInt("HighScore");
        if (mBrideTotalScore > tHighScoreN)
        {
            tHighScoreObj.SetActive(true);
            if (TallenorGlobalDefs.Settings_MusicIsOn)
            {
                tHighScoreObj.GetComponent<AudioSource>().Play();
            }
            iTween.ScaleFrom(tHighScoreObj, iTween.Hash("scale", Vector3.one * 10, "time", 0.3f, "easetype", iTween.EaseType.easeOutCubic));
            yield return new WaitForSeconds(0.3f);
            PlayerPrefs.SetInt("HighScore", mBrideTotalScore);
            mData.SaveRecord();
        }



        yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.clear, 0.5f));

        // In ShowScoreFinished a scene tap replays the award sequence (see
        // ProcessSceneTapAfterBase).
        ChangePlayStatus(PlayStatus.ShowScoreFinished);
        yield return new WaitForSeconds(3f);
        mDanceMask.SetActive(false);

        // A pass releases the delayed screenshot and records success. A fail leaves directly
        // through OnScreenshotProcessFinished, which enters the map.
        if (mBrideScoreLevel >= 0.45f)
        {
            if (mGameScreenshotCapture != null)
            {
                mGameScreenshotCapture.delayShotCapture = false;
            }
            mDanceResult = true;
        }
        else
        {
            OnScreenshotProcessFinished();
        }
    }
    /// <summary>
    /// Play the shows the close up photo 
    /// </summary>
    private IEnumerator PlayAnimOnScoreLink()
    {
        // Plays the photo_001 pose on the couple after one frame, then switches both to photo_003
        // once that clip's length has passed.
        yield return new WaitForEndOfFrame();
        mGroomTrans.GetComponent<Animation>().Play("photo_001");
        mCharacterTrans.GetComponent<Animation>().Play("photo_001");
        AnimationClip tAnimclip = mCharacterTrans.GetComponent<Animation>().GetClip("photo_001");
        yield return new WaitForSeconds(tAnimclip.length);
        mGroomTrans.GetComponent<Animation>().Play("photo_003");
        mCharacterTrans.GetComponent<Animation>().Play("photo_003");
    }

    /// <summary>
    /// Wilds the main camera word position to ui camera word position.
    /// </summary>
    /// <returns>
    /// The main camera word position to ui camera word position.
    /// </returns>
    /// <param name='pDancerTrans'>
    /// P dancer trans.
    /// </param>
    private Vector3 MainCameraWordPosToUiCameraWordPos(Transform pDancerTrans)
    {
        // Projects the dancer to screen space, sets screen y and z to 0, and converts back with
        // the UI camera. The result keeps only the horizontal screen position, with y forced to 0.
        Vector3 tWordPos = pDancerTrans.position;
        Vector3 tScreenPos = mMainCamera.WorldToScreenPoint(pDancerTrans.position);
        tScreenPos.y = 0f;
        tScreenPos.z = 0f;
        Camera tUICamera = mMainController.SceneUIRootTrans.GetComponent<Camera>();
        Vector3 tUIWorldPos = tUICamera.ScreenToWorldPoint(tScreenPos);
        tUIWorldPos.y = 0f;

        // Stooge 1 is moved 0.1 left and stooge 2 is moved 0.1 right in UI space. Other transforms
        // keep the projected x.
        if (pDancerTrans == mAnimFlowRoles[1].RoleObject.transform)
        {
            tUIWorldPos.x -= 0.1f;
        }
        else if (pDancerTrans == mAnimFlowRoles[2].RoleObject.transform)
        {
            tUIWorldPos.x += 0.1f;
        }
        return tUIWorldPos;
    }

    /// <summary>
    /// Preparations and actions before the dance play.
    /// </summary>
    private void InitDanceData()
    {
        // Looks up the dance-time camera, the showtime sprite and the score UI on every Dance
        // start, including Try Again.
        mShowTime = GameObject.FindWithTag("DanceShowTime");
        mShowTimeParticles = mShowTime.GetComponentsInChildren<ParticleSystem>();
        mCameraDanceTrans = GameObject.FindWithTag("CameraDance").transform;
        mCameraDancePosTrans = GameObject.FindWithTag("CameraDance_Pos").transform;
        mCameraDanceFocusTrans = GameObject.FindWithTag("CameraDance_Focus").transform;

        mTallenorName = GameObject.Find("Label - Tallenor").GetComponent<UILabel>();
        mTallenorScoreLabel = GameObject.Find("Label - Tallenor - Score").GetComponent<UILabel>();
        mDanceScoreObj[0] = GameObject.Find("Score - Tallenor");
        mTallenorName.text = mPlayerName[0];
        mTallenorScoreLabel.text = mDancerScores[0].ToString();

        mDancePositionObj = GameObject.FindWithTag("DanceButtonPos");

        // Loads the chart chosen by the difficulty buttons. StartDance runs only from the
        // callback.
        TallenorDanceDataManager tDataManager = new TallenorDanceDataManager();
        string tPath = System.IO.Path.Combine(Application.streamingAssetsPath, mDanceDataFile);
        StartCoroutine(tDataManager.DownloadDanceData(tPath, DanceDataDownloadFinished));
    }

    /// <summary>
    /// Called when the dance data has been loaded.
    /// </summary>
    /// <param name='pIndexData'>
    /// P index data.
    /// </param>
    private void DanceDataDownloadFinished(TallenorDanceButtonIndexData pIndexData)
    {
        // On a failed or empty load it logs and returns, leaving the status at Dance with no dance
        // running.
        if (pIndexData == null)
        {
            Debug.LogWarning(GetType() + "->DanceDataDownloadFinished: index data download failed.");
            return;
        }

        if (pIndexData.AppDatas == null || pIndexData.AppDatas.Length <= 0)
        {
            Debug.LogWarning(GetType() + "->DanceDataDownloadFinished: can NOT get app datas.");
            return;
        }

        mDanceIndexData = pIndexData;

        mIsDancing = false;
        mStartDanceTime = 0;
        mCurDanceBtnIndex = 0;
        // Each chart entry can score at most 3, so the dance maximum is entries * 3. With 150
        // entries it is 450.
        mDanceHighScore = mDanceIndexData.AppDatas.Length * 3;
        StartCoroutine(StartDance());
    }

    IEnumerator StartDance()
    {
        // On the first invitation, the first-time flags are cleared in memory and in PlayerPrefs
        // so the tutorial path is not taken again.
        mData.SetNextDailyPresentStartTime();
        if (mData.isFristOpenInvitation)
        {
            mData.FirstFromDance = true;
            mData.isFristOpenInvitation = false;
            PlayerPrefs.SetInt("isFristOpenInvitation", 0);
            mData.FirstFromCover = false;
            PlayerPrefs.SetInt("FirstFromCover", 0);
        }
        // A white flash marks the start. The pause button then slides in to local x 67.
        yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.white, 0.5f));
        yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.clear, 0.5f));
        iTween.MoveTo(mPauseDance.gameObject, iTween.Hash("position", new Vector3(67f, mPauseDance.transform.localPosition.y, mPauseDance.transform.localPosition.z), "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeInOutElastic));
        // Step index into mCurDanceOrder for each performer: slots 0 to 3 are the roles and slot 4
        // is the groom.
        int[] tCurDanceOrderNumber = new int[5];
        // DanceDataDownloadFinished always clears mIsDancing, so this reset block runs on every
        // start, retries included.
        if (!mIsDancing)
        {
            mCurDanceOrder = mDanceOrder1;
            GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Dance_Music), false);
            // Idle players are stopped so they do not fight the dance clips started in the loop.
            for (int i = 0; i < mDancerNumber; i++)
            {
                mCharacterAnimPlayers[i].StopAnimation();
                mCharacterAnimPlayers[i].enabled = false;
            }
            mCameraDanceTrans.GetComponent<Animation>().Play();
            mIsDancing = true;
            // Reference point for every elapsed-time test below, together with MiniStoreShowTime.
            mStartDanceTime = Time.time;
            MiniStoreShowTime = 0;
            mCurDanceBtnIndex = 0;
            mFristShowTime = false;
            mFristShowTimeEnd = false;
            mSecondShowTime = false;
            mSecondShowTimeEnd = false;
            mSecondShowRead321 = false;
            mThirdShowRead321 = false;
            mFristRead321 = false;
            mReadGo = false;
            isAngery = false;
            mMissCount = 0;
            mCombo = 0;
            mDanceResult = false;
            mDanceRanking.GetComponent<Animation>().Play("Dance_UI_Ranking_Appear");
            mLHandTrail.SetActive(true);
            mRHandTrail.SetActive(true);
        }


        // Stooge 1 paces the whole dance: the loop runs until it has started every clip in the
        // order and its last clip has finished.
        while (tCurDanceOrderNumber[1] < mCurDanceOrder.Length || mAnimFlowRoles[1].RoleObject.GetComponent<Animation>().isPlaying)
        {
            mMainCamera.transform.position = mCameraDancePosTrans.position;
            mMainCamera.transform.LookAt(mCameraDanceFocusTrans.position);
            // The ready and countdown sprites hide themselves once their animations stop.
            if (!mReadGoObj.GetComponent<Animation>().isPlaying)
            {
                mReadGoObj.SetActive(false);
            }
            if (!mRead321Obj.GetComponent<Animation>().isPlaying)
            {
                mRead321Obj.SetActive(false);
            }

            // Once the bride's punch clip ends, she rejoins at the normalized time of the clip the
            // first bridesmaid is playing, so the two stay in step. If that bridesmaid is between
            // two steps, the bride takes her step index and the loop below starts both on it.
            if (isAngery)
            {
                string tCurName = null;
                // The bride rejoins only after the punch clip started at the miss check has
                // finished.
                if (!mAnimFlowRoles[0].RoleObject.GetComponent<Animation>().isPlaying)
                {
                    isAngery = false;
                    mLHandTrail.SetActive(true);
                    mRHandTrail.SetActive(true);
                    // Clears the streak so the punch is not started again straight away.
                    mMissCount = 0;

                    foreach (string tName in mCurDanceOrder)
                    {
                        if (mAnimFlowRoles[1].RoleObject.GetComponent<Animation>().IsPlaying(tName))
                        {
                            tCurName = tName;
                            break;
                        }
                    }
                    tCurDanceOrderNumber[0] = tCurDanceOrderNumber[1];
                    if (tCurName != null)
                    {
                        float tNormalizedTime = mAnimFlowRoles[1].RoleObject.GetComponent<Animation>()[tCurName].normalizedTime;
                        mAnimFlowRoles[0].RoleObject.GetComponent<Animation>()[tCurName].normalizedTime = tNormalizedTime;
                        mAnimFlowRoles[0].RoleObject.GetComponent<Animation>().Play(tCurName);
                    }

                }
            }

            // Each performer moves to its next clip independently whenever its current clip ends,
            // so they stay in step only while clip lengths line up.
            for (int i = 0; i < 5; i++)
            {
                if (i == 4)
                {
                    if (!mGroomTrans.GetComponent<Animation>().isPlaying)
                    {
                        mGroomTrans.GetComponent<Animation>().Play(mCurDanceOrder[tCurDanceOrderNumber[i]]);
                        tCurDanceOrderNumber[i]++;
                    }
                }
                else
                {
                    if (!mAnimFlowRoles[i].RoleObject.GetComponent<Animation>().isPlaying)
                    {
                        mAnimFlowRoles[i].RoleObject.GetComponent<Animation>().Play(mCurDanceOrder[tCurDanceOrderNumber[i]]);
                        tCurDanceOrderNumber[i]++;
                    }
                }
            }
            // Chart entries are spawned one second before their ShowTime, measured from the dance
            // start minus any mini-store pause. With ShowTime 10 and a start at 100 s, the entry
            // spawns when Time.time reaches 109. Entries must be sorted by ShowTime because the
            // loop stops at the first one that is not yet due.
            while (mCurDanceBtnIndex < mDanceIndexData.AppDatas.Length && (mDanceIndexData.AppDatas[mCurDanceBtnIndex].ShowTime - 1) <= Time.time - mStartDanceTime - MiniStoreShowTime)
            {

                if (mDanceIndexData.AppDatas[mCurDanceBtnIndex].oneButtonClickDatas != null)
                {
                    foreach (var oneBtnClickData in mDanceIndexData.AppDatas[mCurDanceBtnIndex].oneButtonClickDatas)
                    {

                        GameObject tOneClickObj = mDancePositionObj.AddChild(singleClickBtn);
                        DanceSceneButtonClick tButton = tOneClickObj.GetComponent<DanceSceneButtonClick>();
                        tButton.Init();
                        // The second argument is false while the bride is punching, so buttons
                        // spawned then are created in their non-clickable form.
                        tButton.SetButtonPosition(oneBtnClickData, !isAngery);

                        // With music off, each button's click sounds are disabled.
                        if (!TallenorGlobalDefs.Settings_MusicIsOn)
                        {
                            foreach (var uiPlaySound in tButton.GetComponentsInChildren<UIPlaySound>())
                            {
                                uiPlaySound.enabled = false;
                            }
                        }
                    }
                }
                if (mDanceIndexData.AppDatas[mCurDanceBtnIndex].twoButtonClickDatas != null)
                {
                    foreach (var twoBtnClickData in mDanceIndexData.AppDatas[mCurDanceBtnIndex].twoButtonClickDatas)
                    {

                        GameObject tTwoClickObj = mDancePositionObj.AddChild(doubleClickBtn);
                        var tButton = tTwoClickObj.GetComponent<DanceSceneButtonDoubleClick>();
                        tButton.init();
                        tButton.setButtonPosition(twoBtnClickData, !isAngery);

                        if (!TallenorGlobalDefs.Settings_MusicIsOn)
                        {
                            foreach (var uiPlaySound in tButton.GetComponentsInChildren<UIPlaySound>())
                            {
                                uiPlaySound.enabled = false;
                            }
                        }
                    }
                }
                mCurDanceBtnIndex++;
            }
            // Three straight misses play the punch clip and hide the hand trails. The isAngery
            // block above restores both when the clip ends.
            if (mMissCount >= 3)
            {
                mAnimFlowRoles[0].RoleObject.GetComponent<Animation>().Play("daduan");
                isAngery = true;
                mLHandTrail.SetActive(false);
                mRHandTrail.SetActive(false);
            }
            // Each cue fires once, guarded by its flag, as soon as elapsed time passes its entry
            // in mEventTimes.
            if (Time.time - mStartDanceTime >= mEventTimes["firsShowtRead321"] && !mFristRead321)
            {
                mFristRead321 = true;
                mRead321Obj.SetActive(true);
                mRead321Obj.GetComponent<Animation>().Play();
            }
            if (Time.time - mStartDanceTime >= mEventTimes["firstShowTimeStart"] && !mFristShowTime)
            {
                mIsShowTimed = true;
                // Showtime hides the combo effect while it lasts. AddScore also avoids
                // reactivating the effect while mIsShowTimed is set.
                mComboShowingBeforeShowtime = mComboObj.IsEffectShowing();
                mComboObj.hideEffect();
                // The all-combo banner shows only if no miss happened since the last showtime
                // ended.
                if (mAllCombo)
                {
                    mAllComboObj.SetActive(true);
                    mAllComboObj.GetComponent<Animation>().Play("Dance_UI_ShowAllCombo");

                }
                mFristShowTime = true;
                if (mShowTimeEffects != null)
                {
                    mShowTimeEffects.SetActive(true);
                }
                mShowTime.GetComponent<Animation>().Play("Dance_UI_ShowTime_Appear");
                if (TallenorGlobalDefs.Settings_MusicIsOn)
                {
                    mShowTime.GetComponent<AudioSource>().Play();
                }
                foreach (var particle in mShowTimeParticles)
                {
                    particle.Play();
                }
                mDanceRanking.GetComponent<Animation>().Play("Dance_UI_Ranking_DisAppear");
            }
            if (Time.time - mStartDanceTime >= mEventTimes["firstShowTimeEnd"] && !mFristShowTimeEnd)
            {
                mIsShowTimed = false;
                if (mComboShowingBeforeShowtime)
                {
                    mComboObj.showEffect();
                }
                if (mAllCombo)
                {
                    mAllComboObj.SetActive(false);
                }
                // Starts the next segment with a clean all-combo record.
                mAllCombo = true;
                mFristShowTimeEnd = true;
                if (mShowTimeEffects != null)
                {
                    mShowTimeEffects.SetActive(false);
                }
                mDanceRanking.GetComponent<Animation>().Play("Dance_UI_Ranking_Appear");

                // Only the first time, and only while the GroomDress scene is not yet released,
                // the dance pauses here for the mini store.
                if (mData.isFristShowTimeEndOpenMiniStore && !mData.IsSceneReleasedAllowEnter(GameSceneId.GroomDress))
                {
                    // Waits for the ranking panel to finish appearing before pausing.
                    while (mDanceRanking.GetComponent<Animation>().IsPlaying("Dance_UI_Ranking_Appear"))
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    mPaused = true;
                    isShowMiniStore = true;
                    MiniStoreShowTime = Time.time;
                    // Freezes the dance camera animation and records the pause start in
                    // MiniStoreShowTime.
                    mCameraDanceTrans.GetComponent<Animation>()["dance"].speed = 0f;
                    yield return StartCoroutine(FristShowTimeEndOpenMiniStore());

                    mCameraDanceTrans.GetComponent<Animation>()["dance"].speed = 1f;
                    yield return new WaitForSeconds(1f);
                    // After the store closes and one more second passes, MiniStoreShowTime becomes
                    // the pause length. Opening at 150 s and resuming at 162 s gives 12, which
                    // delays all later buttons and cues by 12 s.
                    MiniStoreShowTime = Time.time - MiniStoreShowTime;
                    mGameMainController.ResumeBgMusic();

                    mPaused = false;
                }
            }
            // From here on, cues use elapsed time minus the mini-store pause.
            if ((Time.time - mStartDanceTime - MiniStoreShowTime) >= mEventTimes["secondShowRead321"] && !mSecondShowRead321)
            {
                mSecondShowRead321 = true;
                mRead321Obj.SetActive(true);
                mRead321Obj.GetComponent<Animation>().Play();
            }
            if ((Time.time - mStartDanceTime - MiniStoreShowTime) >= mEventTimes["secondShowTimeStart"] && !mSecondShowTime)
            {
                mIsShowTimed = true;
                mComboShowingBeforeShowtime = mComboObj.IsEffectShowing();
                mComboObj.hideEffect();
                if (mAllCombo)
                {
                    mAllComboObj.SetActive(true);
                    mAllComboObj.GetComponent<Animation>().Play("Dance_UI_ShowAllCombo");
                }
                mSecondShowTime = true;
                if (mShowTimeEffects != null)
                {
                    mShowTimeEffects.SetActive(true);
                }
                mShowTime.GetComponent<Animation>().Play("Dance_UI_ShowTime_Appear");
                if (TallenorGlobalDefs.Settings_MusicIsOn)
                {
                    mShowTime.GetComponent<AudioSource>().Play();
                }
                foreach (var particle in mShowTimeParticles)
                {
                    particle.Play();
                }
                mDanceRanking.GetComponent<Animation>().Play("Dance_UI_Ranking_DisAppear");
            }
            if ((Time.time - mStartDanceTime - MiniStoreShowTime) >= mEventTimes["secondShowTimeEnd"] && !mSecondShowTimeEnd)
            {
                mIsShowTimed = false;
                if (mComboShowingBeforeShowtime)
                {
                    mComboObj.showEffect();
                }
                if (mAllCombo)
                {
                    mAllComboObj.SetActive(false);
                }
                mAllCombo = true;
                mSecondShowTimeEnd = true;
                mShowTimeEffects.SetActive(false);
                mDanceRanking.GetComponent<Animation>().Play("Dance_UI_Ranking_Appear");
            }
            if ((Time.time - mStartDanceTime - MiniStoreShowTime) >= mEventTimes["thirdShowRead321"] && !mThirdShowRead321)
            {
                mThirdShowRead321 = true;
                mRead321Obj.SetActive(true);
                mRead321Obj.GetComponent<Animation>().Play();
            }
            // The loop checks state roughly every frame. Time.time and WaitForSeconds both stop
            // under Time.timeScale 0, so the pause popup also freezes the schedule.
            yield return new WaitForSeconds(0.01f);
        }
        // After the last step: hides the dance UI and trails, slides the pause button back to x
        // -67, and moves to the award sequence.
        if (TallenorGlobalDefs.Settings_MusicIsOn)
        {
            mCameraDanceTrans.GetComponent<AudioSource>().Play();
        }
        mDanceRanking.GetComponent<Animation>().Play("Dance_UI_Ranking_DisAppear");
        mLHandTrail.SetActive(false);
        mRHandTrail.SetActive(false);
        mComboObj.hideEffect();
        mAllComboObj.SetActive(false);
        iTween.MoveTo(mPauseDance.gameObject, iTween.Hash("position", new Vector3(-67f, mPauseDance.transform.localPosition.y, mPauseDance.transform.localPosition.z), "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeInOutElastic));
        yield return new WaitForEndOfFrame();
        ChangePlayStatus(PlayStatus.GetAwards);
    }

    /// <summary>
    /// the event function on the store button clicked
    /// </summary>
    /// <param name='pBtnName'>
    /// the button's name
    /// </param>
    private void OnStoreProductButtonClick(string pBtnName)
    {
        // Logs an analytics event when the name of the clicked store product contains "full", in
        // any case.
        if (pBtnName.ToLower().Contains("full"))
        {
            PSDKAnimationScene("PopUp_Buy_Click_FV");
        }
    }

    private void OnStoreProcressButtonClick(GameStoreController.EventState pStatus)
    {
        // Logs an analytics event when the store reports it was closed.
        if (pStatus == GameStoreController.EventState.Closed)
        {
            PSDKAnimationScene("PopUp_Buy_Close");
        }
    }
    /// <summary>
    /// Open the mini store the first time the first show time ends
    /// </summary>
    private IEnumerator FristShowTimeEndOpenMiniStore()
    {
        // Pauses the music and persists that the first-time mini store has now been shown, so it
        // never opens again.
        mGameMainController.PauseBgMusic();
        mData.isFristShowTimeEndOpenMiniStore = false;
        PlayerPrefs.SetInt("isFristShowTimeEndOpenMiniStore", 0);
        PSDKAnimationScene("PopUp_Buy_Opened");
        GameStoreController.SharedController.onStoreProductButtonClickEvent += OnStoreProductButtonClick;
        GameStoreController.SharedController.onStoreProcressButtonClickEvent += OnStoreProcressButtonClick;

        // The lock mask prefab shows the mini store. Its result comes back through
        // OnSceneLockMaskProcessFinished.
        GameObject sceneLockMaskObject = Instantiate(Resources.Load(sceneLockMaskObjectPrefabName)) as GameObject;

        if (sceneLockMaskObject != null)
        {
            mGameSceneLockMask = sceneLockMaskObject.GetComponent<GameSceneLockMask>();
            mGameSceneLockMask.OwenerSceneId = GameSceneId.Dance;
            mGameSceneLockMask.mSelfLockMaskType = GameSceneLockMaskType.ShowMiniStoreFirst;
            mGameSceneLockMask.onSceneLockMaskProcessFinished += OnSceneLockMaskProcessFinished;
        }
        // Waits here until a successful purchase clears isShowMiniStore.
        while (isShowMiniStore)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    protected override void OnSceneLockMaskProcessFinished(GameButtonId pButtonId)
    {
        // Removes the store handlers added in FristShowTimeEndOpenMiniStore.
        GameStoreController.SharedController.onStoreProductButtonClickEvent -= OnStoreProductButtonClick;
        GameStoreController.SharedController.onStoreProcressButtonClickEvent -= OnStoreProcressButtonClick;
        mGameSceneLockMask = null;
        mGameMainController.RequestCleanAssets();
        // Map leaves the scene, and a successful mini-store purchase ends the wait in
        // FristShowTimeEndOpenMiniStore. Other button ids leave isShowMiniStore unchanged.
        switch (pButtonId)
        {
            case GameButtonId.Common_Map:
                EnterGameScene(GameSceneId.Map);
                break;
            case GameButtonId.Store_Mini_BuySucceed:
                isShowMiniStore = false;
                break;
        }
    }

    #region Scene Score

    /// <summary>
    /// Calculates the bride score.
    /// </summary>
    private void CalculateBrideScore()
    {
        // The denominator is the sum of the four scene maximums. The numerator adds the SPA,
        // makeup and dress-up scores kept by GameScoreManager to the dance score. For example, 150
        // + 160 + 170 + 300 = 780 over 1000 gives a level of 0.78.
        int tTotalScore = mSpaHighScore + mMakeupHighScore + mDressupHighScore + mDanceHighScore;
        mBrideSPAScore = GameScoreManager.SharedScore.SceneScore(GameSceneNames.SPA);
        mBrideMakeupScore = GameScoreManager.SharedScore.SceneScore(GameSceneNames.MakeUp);
        mBrideDressScore = GameScoreManager.SharedScore.SceneScore(GameSceneNames.DressUp);
        mBrideTotalScore = mBrideSPAScore + mBrideMakeupScore + mBrideDressScore + mBrideDanceScore;
        mBrideScoreLevel = (float)mBrideTotalScore / (float)tTotalScore;
    }

    /// <summary>
    /// Adds the score of the dance.
    /// </summary>
    /// <param name='pScore'>
    /// P score.
    /// </param>
    private void AddScore(int pScore, bool pCanClick)
    {
        // A score of 0 is a miss. It breaks the combo and the all-combo run, but it adds to the
        // miss streak only when pCanClick is true.
        if (pScore == 0)
        {
            mAllCombo = false;
            if (pCanClick)
            {
                mMissCount++;
            }
            mCombo = 0;
            mComboObj.hideEffect();
        }
        else
        {
            // Scores 1, 2 and 3 count as good, cool and perfect. Any hit clears the miss streak
            // and extends the combo.
            if (pScore == 1)
            {
                mGoodCount++;
            }
            if (pScore == 2)
            {
                mCoolCount++;
            }
            if (pScore == 3)
            {
                mPerfectCount++;
            }
            mMissCount = 0;
            mCombo++;


            // The combo effect is switched on from the second hit in a row, but never during
            // showtime.
            if (mCombo > 1 && !mComboObj.gameObject.activeSelf && !mIsShowTimed)
            {
                mComboObj.gameObject.SetActive(true);
            }
            mComboObj.addScoreEffect(mCombo - 1);
        }
        // The raw value is added to the dance score. Three hits of 3, 2 and 3 add 8.
        mDancerScores[0] += pScore;
        mBrideDanceScore = mDancerScores[0];
        mTallenorScoreLabel.text = mDancerScores[0].ToString();
    }
    #endregion

    #region Private Functions UI and Gesture

    #region UI

    /// <summary>
    /// Inits the UI.
    /// </summary>
    protected override void InitUI()
    {
        // Finds the popups, banners and effects in the dance level by object name. Most of them
        // start hidden.
        base.InitUI();

        mFinalScoreMenuObj = GameObject.Find("UI Panel - Popup DanceContinue");
        mFinalScoreMenuObj_01 = GameObject.Find("UI Panel - Popup DanceContinue_01");
        mSelectHardPopupObj = GameObject.Find("UI Panel - Popup DanceHardSelect");
        mSelectHardPopupObj_Tutorial = GameObject.Find("UI Panel - Popup DanceHardSelect_Tutorial");
        mDanceRanking = GameObject.Find("UI - Texture - Score BG");
        mReadGoObj = GameObject.Find("UI - Texture - Read GO");
        mRead321Obj = GameObject.Find("UI - Texture - 321");
        mHomeBtn = GameObject.Find("UI - Sprite Button (map)");
        mDanceMask = GameObject.Find("UI - Texture - Mask");
        mCongratulationEffects = GameObject.Find("CongratulationParticle");
        mFireWorkEffects = GameObject.Find("Puppy_fireworks_001");

        if (mCongratulationEffects != null)
        {
            mCongratulationEffects.SetActive(false);
        }
        if (mFireWorkEffects != null)
        {
            mFireWorkEffects.SetActive(false);
        }
        mDanceMask.SetActive(false);
        mComboObj = GameObject.Find("Sprite - Combo").GetComponent<GameUIScoreEffects>();
        mAllComboObj = GameObject.Find("Sprite - AllCombo");

        // The first switch button under the UI root is used as the pause toggle.
        mPauseDance = mUiRootTrans.GetComponentInChildren<GameUISwitchSpriteIDButton>();
        mPauseDance.onWidgetClicked += OnSwitchSpriteButtonClicked;
        mPauseDance.onWidgetPressed += OnSwitchSpriteButtonPressed;
        // Every sprite button in the UI root is routed to the shared click handlers, which reach
        // ProcessButtonClick.
        foreach (var tSpriteButton in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
        {
            tSpriteButton.onWidgetClicked += OnSpriteButtonClicked;
            tSpriteButton.onWidgetPressed += OnSpriteButtonPressed;
        }

        mFinalScoreMenuObj.SetActive(false);
        mFinalScoreMenuObj_01.SetActive(false);
        mSelectHardPopupObj.SetActive(false);
        mSelectHardPopupObj_Tutorial.SetActive(false);
        mReadGoObj.SetActive(false);
        mRead321Obj.SetActive(false);

        mComboObj.gameObject.SetActive(false);
        mAllComboObj.SetActive(false);
        // Store events can unlock a locked scene (see OnStoreProcessEvent). CleanUI removes this
        // handler.
        mStoreController.onStoreEvent += OnStoreProcessEvent;
    }

    /// <summary>
    /// Cleans the UI.
    /// </summary>
    protected override void CleanUI()
    {
        if (mTallenorName != null)
        {
            mTallenorName = null;
        }
        if (mDance1Name != null)
        {
            mDance1Name = null;
        }
        if (mDance2Name != null)
        {
            mDance2Name = null;
        }
        // Clears all scores so a later visit starts from zero.
        for (int i = 0; i < mDancerScores.Length; i++)
        {
            mDancerScores[i] = 0;
        }

        mStoreController.onStoreEvent -= OnStoreProcessEvent;
        singleClickBtn = null;
        doubleClickBtn = null;


        // Drops the inspector prefab references before the base cleans the UI.
        danceNamePrefab = null;
        dancerPrefab = null;
        mPopupDanceTutorial = null;
        mPopupDancePause = null;

        CleanUIRootTextures();
        base.CleanUI();
    }

    /// <summary>
    /// Switchs the state of the scene sound.
    /// </summary>
    /// <param name='pEnabled'>
    /// If set to <c>true</c> enabled.
    /// </param>
    public override void SwitchSceneSound(bool pEnabled)
    {
        base.SwitchSceneSound(pEnabled);
        // With music off, environment sources that play on awake are stopped.
        if (mEnvironmentRootObj != null && !TallenorGlobalDefs.Settings_MusicIsOn)
        {
            AudioSource[] tEnvAudioSources = mEnvironmentRootObj.GetComponentsInChildren<AudioSource>();
            if (tEnvAudioSources != null)
            {
                foreach (AudioSource tSource in tEnvAudioSources)
                {
                    if (tSource.playOnAwake)
                    {
                        tSource.Stop();
                    }
                }
            }
        }
    }
    #endregion
    #endregion

    #region Override Methods

    /// <summary>
    /// Dances Update.
    /// </summary>
    protected override void PlayUpdate()
    {
        // No per-status work runs each frame. The dance itself runs in the StartDance coroutine.
        base.PlayUpdate();

        switch (mPlayStatus)
        {
            case PlayStatus.Dance:
                break;

            default:
                break;
        }
    }

    protected override void PlayStart()
    {
        PSDKAnimationScene("Dance_Scene_Started");
        base.PlayStart();
    }

    protected override void PlayEnd()
    {
        // Moves to None before the base ends play.
        ChangePlayStatus(PlayStatus.None);
        base.PlayEnd();
    }
    /// <summary>
    /// Determine whether the onback button is clicked
    /// </summary>
    /// <returns>
    /// <c>true</c>, onback clicked
    /// <c>false</c>, onback not clicked
    /// </returns>
    public override bool ProcessBackEvent()
    {
        // The back key is handled by the first match, in this order: base, the store, the mini
        // store, the screenshot, the tutorial, the pause popup, the difficulty popup, then pausing
        // or leaving.
        if (base.ProcessBackEvent())
        {
            return true;
        }

        if (mStoreController.StoreIsProcessing)
        {
            GameStoreController.SharedController.ProcessBackEvent();
            return true;
        }

        if (isShowMiniStore)
        {
            GameStoreController.SharedController.onStoreProductButtonClickEvent -= OnStoreProductButtonClick;
            GameStoreController.SharedController.onStoreProcressButtonClickEvent -= OnStoreProcressButtonClick;
            // Unhooks the store handlers itself before handing the back key to the lock mask.
            FindObjectOfType<GameSceneLockMask>().ProcessBackEvent();
            return true;
        }

        if (mIsScreenshotCapturing)
        {
            if (mGameScreenshotCapture != null)
            {
                mGameScreenshotCapture.ProcessBackEvent();
            }
            return true;
        }

        //Back home pressed when watching dance tutorial.
        if (mDanceTutorialObj != null)
        {
            // Closing the tutorial with back starts the dance, just as its close button does.
            HideDanceTutorial();
            ChangePlayStatus(PlayStatus.Dance);
            return true;
        }

        //Back home pressed when click dance pause popup.
        if (mDancePauseObj != null)
        {
            // Same resume steps as the Continue button.
            mPaused = false;
            mPauseDance.IsOn = !mPaused;
            mGameMainController.ResumeBgMusic();
            Time.timeScale = 1.0f;
            HidePausePopup();
            return true;
        }

        //Back home pressed when select popup ui shows.
        if (mSelectHardPopupObj.activeSelf || mSelectHardPopupObj_Tutorial.activeSelf)
        {
            // Back on the difficulty popup acts like choosing Beginner.
            mDanceMask.SetActive(false);
            mDanceDataFile = "dance_normal.json";
            if (mData.isFristOpenInvitation)
            {
                mSelectHardPopupObj_Tutorial.SetActive(false);
                ShowDanceTutorial();
            }
            else
            {
                mSelectHardPopupObj.SetActive(false);
                ChangePlayStatus(PlayStatus.Dance);
            }
            return true;
        }

        if (mSelectHardPopupObj_Tutorial.activeSelf)
        {
            return true;
        }
        //Back home while dancing.
        if (mPlayStatus == PlayStatus.Dance)
        {
            // During the dance, back opens the pause popup. In any other status it leaves for the
            // map.
            ShowPausePopup();
        }
        else//Back home when dance was finished.
        {
            PSDKAnimationScene("Dance_Click_Home_through_Pause");
            mGameMainController.WillSwitchNextScene(GameSceneId.Map);
            PlayEnd();
        }
        return true;
    }
    /// <summary>
    /// Gets a value indicating whether [allow UI touch].
    /// </summary>
    /// <value>
    /// <c>true</c> if [allow UI touch]; otherwise, <c>false</c>.
    /// </value>
    protected override bool AllowUITouch
    {
        get
        {
            // Refuses UI touch outside ScenePlay before consulting the base.
            if (mSceneStatus != SceneStatus.ScenePlay)
            {
                return false;
            }
            return base.AllowUITouch;
        }
    }

    /// <summary>
    /// Process the button click.
    /// </summary>
    /// <returns>
    /// <c>true</c>, if button clicked
    /// <c>false</c>, no button was clicked
    /// </returns>
    /// <param name='pButton'>
    /// P button.
    /// </param>
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        // Handled ids return true. Unhandled ones fall through to the base.
        bool tResult = true;

        switch (pButton.ButtonId)
        {
            case GameButtonId.Dance_Photo:
                break;
            case GameButtonId.Dance_Start:
                break;
            case GameButtonId.Dance_TryAgain:
                // If the scene is released, Try Again resets the counters and scores and restarts
                // at Dance, which reloads the chart. Otherwise the same reset runs only after a
                // rewarded video reports success.
                if (mData.IsSceneReleasedAllowEnter(SceneId))
                {
                    mFinalScoreMenuObj.SetActive(false);
                    for (int i = 0; i < mDanceNameObjects.Length; i++)
                    {
                        mDanceNameObjects[i].SetActive(true);
                    }
                    mGoodCount = 0;
                    mCoolCount = 0;
                    mPerfectCount = 0;
                    mMissCount = 0;
                    mCombo = 0;
                    for (int i = 0; i < mDancerScores.Length; i++)
                    {
                        mDancerScores[i] = 0;
                    }
                    ChangePlayStatus(PlayStatus.Dance);
                }
                else
                {
                    StartCoroutine(TallenorAdRewardController.SharedController.PlayRewardVideo((bool pResult) =>
                     {
                         if (pResult)
                         {
                             mFinalScoreMenuObj.SetActive(false);
                             for (int i = 0; i < mDanceNameObjects.Length; i++)
                             {
                                 mDanceNameObjects[i].SetActive(true);
                             }
                             mGoodCount = 0;
                             mCoolCount = 0;
                             mPerfectCount = 0;
                             mMissCount = 0;
                             mCombo = 0;
                             for (int i = 0; i < mDancerScores.Length; i++)
                             {
                                 mDancerScores[i] = 0;
                             }
                             ChangePlayStatus(PlayStatus.Dance);
                         }
                     }));
                }
                break;
            case GameButtonId.Dance_Pause:
                ShowPausePopup();
                break;
            case GameButtonId.Dance_Continue:
                Debug.LogWarning("GameButtonId.Dance_Continue");
                // Resumes music, restores Time.timeScale to 1 and removes the popup. Shows the
                // pause toggle as on again.
                mPaused = false;
                mPauseDance.IsOn = !mPaused;
                mGameMainController.ResumeBgMusic();
                Time.timeScale = 1.0f;
                HidePausePopup();
                break;
            case GameButtonId.Dance_Map:
                // Resumes first so the scene does not leave with time frozen, then heads for the
                // map.
                mPaused = false;
                mPauseDance.IsOn = !mPaused;
                mGameMainController.ResumeBgMusic();
                Time.timeScale = 1.0f;
                HidePausePopup();

                PSDKAnimationScene("Dance_Click_Home_through_Pause");
                mGameMainController.WillSwitchNextScene(GameSceneId.Map);
                PlayEnd();
                break;
            case GameButtonId.Dance_Beginner:
                PSDKAnimationScene("PopUp_Diffculty_Beginner");
                mDanceMask.SetActive(false);
                // Beginner uses the normal chart. First-time players see the tutorial before the
                // dance, and its close button or back starts the dance.
                mDanceDataFile = "dance_normal.json";
                if (mData.isFristOpenInvitation)
                {
                    mSelectHardPopupObj_Tutorial.SetActive(false);
                    ShowDanceTutorial();
                }
                else
                {
                    mSelectHardPopupObj.SetActive(false);
                    ChangePlayStatus(PlayStatus.Dance);
                }
                break;
            case GameButtonId.Dance_Master:
                PSDKAnimationScene("PopUp_Diffculty_Master");
                mDanceMask.SetActive(false);

                if (mData.isFristOpenInvitation)
                {
                    mSelectHardPopupObj_Tutorial.SetActive(false);
                }
                else
                {
                    mSelectHardPopupObj.SetActive(false);
                }
                // Master uses the hard chart and starts at once, skipping the tutorial even on a
                // first visit.
                mDanceDataFile = "dance_hard.json";
                ChangePlayStatus(PlayStatus.Dance);
                break;
            case GameButtonId.Dance_Tutorial_Close:
                PSDKAnimationScene("PopUp_Diffculty_Close");
                mDanceMask.SetActive(false);
                HideDanceTutorial();
                ChangePlayStatus(PlayStatus.Dance);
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

    #endregion

    #region Gesture
    /// <summary>
    /// Inits the gesture types.
    /// </summary>
    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();

        // Adds tap, drag and pinch to the gesture types the base allows.
        mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch;
    }
    /// <summary>
    /// Gets a value indicating whether [allow scene touch].
    /// </summary>
    /// <value>
    /// <c>true</c> if [allow scene touch]; otherwise, <c>false</c>.
    /// </value>
    protected override bool AllowSceneTouch
    {
        get
        {
            // Scene touches are blocked while a screenshot capture is running.
            if (mIsScreenshotCapturing)
            {
                return false;
            }
            return base.AllowSceneTouch;
        }
    }

    /// <summary>
    /// Processes the scene tap after base.
    /// </summary>
    /// <returns>
    /// <c>true</c>, if scene tap after base was processed, <c>false</c> otherwise.
    /// </returns>
    /// <param name='pTapGesture'>
    /// P tap gesture.
    /// </param>
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        if (base.ProcessSceneTapAfterBase(pTapGesture))
        {
            return true;
        }
        // Taps are consumed in every status except ShowScoreFinished. In that status a tap
        // restarts the award sequence.
        if (mPlayStatus != PlayStatus.ShowScoreFinished)
        {
            return true;
        }

        ChangePlayStatus(PlayStatus.GetAwards);
        return false;
    }

    /// <summary>
    /// Processes the scene drag after base.
    /// </summary>
    /// <returns>
    /// <c>true</c>, if scene drag after base was processed, <c>false</c> otherwise.
    /// </returns>
    /// <param name='pDragGesture'>
    /// P drag gesture.
    /// </param>
    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        if (base.ProcessSceneDragAfterBase(pDragGesture))
        {
            return true;
        }

        // Every drag phase is consumed without any scene effect.
        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                break;

            case ContinuousGesturePhase.Updated:
                break;

            case ContinuousGesturePhase.Ended:
                break;
        }
        return true;
    }
    

    /// <summary>
    /// Processes the scene pinch after base.
    /// </summary>
    /// <returns>
    /// <c>true</c>, if process scene pinch after base, <c>false</c> otherwise.
    /// </returns>
    /// <param name='pPinchGesture'>
    /// P pinch gesture.
    /// </param>
    protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
    {
        if (base.ProcessScenePinchAfterBase(pPinchGesture))
        {
            return true;
        }
        // Pinches are always consumed.
        return true;
    }

    #endregion

    #endregion

    #region Screenshot Capture
    /// <summary>
    /// Raises the screenshot process finished event.
    /// </summary>
    private void OnScreenshotProcessFinished()
    {
        // Runs after a screenshot or straight from a failing score. It clears the capture state
        // and enters the map scene.
        mGameScreenshotCapture = null;
        mGameMainController.RequestCleanAssets();
        mIsScreenshotCapturing = false;
        EnterGameScene(GameSceneId.Map);
    }
    #endregion

    #region Particles Functions
    private void OnParticleFinished(bool pIsExplosion)
    {
        // True stops the explosion particles, false stops the heart particles.
        if (pIsExplosion)
        {
            foreach (ParticleSystem tParticle in mExplosionParticles)
            {
                tParticle.Stop();
            }
        }
        else
        {
            foreach (ParticleSystem tParticle in mHeartParticles)
            {
                tParticle.Stop();
            }
        }
    }

    private IEnumerator OnSceneFinish(bool pIsExplosion)
    {
        // Stops the chosen particles, fades to white, then switches to the map and ends play.
        OnParticleFinished(pIsExplosion);

        yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.white, 0.5f));

        mGameMainController.WillSwitchNextScene(GameSceneId.Map);
        PlayEnd();
    }

    #endregion

    #region private functions new
    /// <summary>
    /// Plays the anim flow audio.
    /// </summary>
    /// <param name='pAudioResName'>
    /// P audio res name.
    /// </param>
    /// <param name='pIsLooped'>
    /// P is looped.
    /// </param>
    private void PlayAnimFlowAudio(string pAudioResName, bool pIsLooped = false)
    {
        // Plays a Resources clip on the player's AudioSource. It returns silently when music is
        // off, the source is missing or the clip fails to load.
        if (!TallenorGlobalDefs.Settings_MusicIsOn)
        {
            return;
        }
        AudioSource tAudioSrc = mCharacterTrans.GetComponent<AudioSource>();
        if (tAudioSrc == null)
        {
            return;
        }
        AudioClip tAudioClip = Resources.Load(pAudioResName, typeof(AudioClip)) as AudioClip;
        if (tAudioClip == null)
        {
            return;
        }
        tAudioSrc.clip = tAudioClip;
        tAudioSrc.loop = pIsLooped;
        tAudioSrc.Play();
    }

    /// <summary>
    /// Stops the anim flow audio.
    /// </summary>
    private void StopAnimFlowAudio()
    {
        if (mCharacterTrans == null)
        {
            return;
        }
        AudioSource tAudioSrc = mCharacterTrans.GetComponent<AudioSource>();
        if (tAudioSrc == null)
        {
            return;
        }
        if (tAudioSrc.clip == null)
        {
            return;
        }
        // Stops the player's source and unloads its clip from Resources. CleanContent calls this
        // during teardown.
        tAudioSrc.Stop();
        tAudioSrc.loop = false;
        Resources.UnloadAsset(tAudioSrc.clip);
        tAudioSrc.clip = null;
    }
    #endregion

    #region ApplicationEvent
    /// <summary>
    /// Raises the application pause event.
    /// </summary>
    /// <param name='paused'>
    /// Paused.
    /// </param>
    private void OnApplicationPause(bool paused)
    {
        // Unity passes false when the app resumes, so coming back to the app during the dance
        // opens the pause popup.
        if (mPlayStatus == PlayStatus.Dance && !paused)
        {
            ShowPausePopup();
        }
    }
    #endregion

    /// <summary>
    /// Shows the pause popup.
    /// </summary>
    private void ShowPausePopup()
    {
        if (mPaused)
        {
            return;
        }
        mPaused = true;
        // The toggle shows its off state while paused, and the resume paths set it back.
        mPauseDance.IsOn = !mPaused;
        mGameMainController.PauseBgMusic();
        mDancePauseObj = TallenorGlobalDefs.AddChild(GameMainController.SharedController.ScreenRootTrans.gameObject, mPopupDancePause);
        mDancePauseObj.transform.localPosition = new Vector3(0f, 0f, -1f);
        // Time.timeScale becomes 0 below, so the popup tween ignores time scale in order to
        // animate at all.
        iTween.ScaleFrom(mDancePauseObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 1, "easetype", iTween.EaseType.easeOutBounce, "ignoretimescale", true));
        foreach (var tButton in mDancePauseObj.GetComponentsInChildren<GameUISpriteIDButton>())
        {
            tButton.onWidgetClicked += OnSpriteButtonClicked;
            tButton.onWidgetPressed += OnSpriteButtonPressed;
        }
        if (mGameMainController != null)
        {
            mGameMainController.ScreenFadeMask(new Color(0f, 0f, 0f, 0.5f), 0.3f);
            mGameMainController.MainScreenMask.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        // Freezes Time.time and scaled waits, which stops the dance schedule and its coroutines
        // until a resume path restores 1.
        Time.timeScale = 0.0f;
    }

    /// <summary>
    /// Hides the pause popup.
    /// </summary>
    private void HidePausePopup()
    {
        if (mDancePauseObj != null)
        {
            // Unhooks the handlers and clears the popup's textures before destroying it, so the
            // textures can be unloaded.
            foreach (var tButton in mDancePauseObj.GetComponentsInChildren<GameUISpriteIDButton>())
            {
                tButton.onWidgetClicked -= OnSpriteButtonClicked;
                tButton.onWidgetPressed -= OnSpriteButtonPressed;
            }
            foreach (var tTexture in mDancePauseObj.GetComponentsInChildren<UITexture>())
            {
                tTexture.mainTexture = null;
            }
            Resources.UnloadUnusedAssets();

            Destroy(mDancePauseObj);
            mDancePauseObj = null;
        }
        if (mGameMainController != null)
        {
            mGameMainController.ScreenFadeMask(new Color(0f, 0f, 0f, 0.0f), 0f);
            mGameMainController.MainScreenMask.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Called when the store reports an event; unlocks the scene after a purchase or restore.
    /// </summary>
    /// <param name="pState">PState.</param>
    private void OnStoreProcessEvent(GameStoreController.EventState pState)
    {
        // Only a purchase or restore that leaves the scene no longer needing a lock resumes it
        // from the entrance.
        if (pState == GameStoreController.EventState.BuySuccessful
            || pState == GameStoreController.EventState.Restored)
        {
            if (mSceneIsLocking && !ShouldLockScene)
            {
                mSceneIsLocking = false;
                ChangePlayStatus(PlayStatus.ShowStart);
            }
        }
    }

    private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer(string categoryName)
    {
        // Returns null for an empty category. Otherwise returns the first dressed renderer whose
        // item category matches, ignoring case, or null when none does.
        if (string.IsNullOrEmpty(categoryName))
        {
            return null;
        }

        foreach (var tPair in mDressController.mDressedSytleItemLinkedRenderers)
        {
            var tRenderer = tPair.Value;
            if (tRenderer != null)
            {
                var tItemData = mDressController.GetDressStyleCategoryItemData(tRenderer.gameObject);
                if (tItemData != null && tItemData.StyleItemInfo.category.Equals(categoryName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return tRenderer;
                }
            }
        }

        return null;
    }
}
