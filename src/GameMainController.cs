/*
 * Runs the game as one persistent controller. The first instance survives scene loads, finds the
 * tagged screen, UI and scene roots, adds shared gesture recognizers and sets up global data, then
 * loads per-scene manager prefabs from Resources. Update moves a small status machine from Init to
 * Play, and scene managers poll the IsReadyFor properties before they start or leave. A switch
 * runs through the ITallenorSceneManagerController callbacks: OnSceneWillExit starts
 * SceneSwitchTransition, which waits on flags set by the other callbacks while it shows a progress
 * overlay, prepares dress data once, may show an ad and activates the next scene. A back stack of
 * visited scene ids decides which kept managers survive and where a back request leads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.SceneManagement;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;

#pragma warning disable 618

[AddComponentMenu("Game/Main Controller")]

public class GameMainController : MonoBehaviour, ITallenorSceneManagerController
{
	/// <summary>
	/// Update only does work in Init, then passes through Prepare to Play in the same frame. Non is
	/// the default value before Start runs. Play is the status in which back-key events are
	/// forwarded and scenes may play or exit.
	/// </summary>
	private enum GameStatus
	{
		Non = 0,
		Init,
		Prepare,
		SwitchScene,
		Play
	}
	
	private GameStatus mGameStatus;
	

	/// <summary>
	/// Set by the first Awake. Any later instance destroys its own component, so this keeps
	/// pointing at the first one.
	/// </summary>
	private static GameMainController mSharedController = null;

	private GameData mData;
	private GamePluginManager mPluginManager;
	private TallenorDressController mDressController;
	/// <summary>
	/// Stays false until the first scene switch. SceneSwitchTransition then prepares dress data and
	/// the basic dress, and sets this true so later switches skip that wait.
	/// </summary>
	private bool mBasicDressStartPrepared;

	//backgroundMusics
	private string mCurrBgMusicName;
	/// <summary>
	/// Holds the last info passed to PlayBgMusic that named a different track; ResumeBgMusic
	/// replays it.
	/// </summary>
	private GameBgMusicContentInfo mGameBgMusinContentInfo;

	//UI
	private bool mGameQuitIsProcessing;
	
	//transform
	private Transform mScreenRootTrans;
	private Transform mUIRootTrans;
	private Transform mSceneRootTrans;
	private Transform mSceneContentRootTrans;
	private Transform mSceneCharacterMainBoneTrans;
	private Transform mSceneBackgroundRootTrans;
	private Transform mSceneCharacterRootTrans;
	private Transform mSceneMainCharacterTrans;
	private Camera mSceneMainCamera;
	//particle effect root
	private ParticleSystem mSceneMainCharacterSuitEffect;

	//simple gesture icons
	private GameGesturePanel mGesturePanel;

	//masks
	private TallenorUIScreenMask mScreenMask;

	//gestures
	private TapRecognizer mTapRecognizer;
	private DragRecognizer mDragRecognizer;
	private DragRecognizer mTwoFingerDragRecognizer;
	private PinchRecognizer mPinchRecognizer;
	private SwipeRecognizer mSwipeRecognizer;
	private LongPressRecognizer mPressRecognizer;
	private FingerDownDetector mFingeDown;
	private FingerUpDetector mFingeUp;

	//scene managers
	private Dictionary<GameSceneId, GameSceneData> mSceneManagerDatas;
	/// <summary>
	/// Holds inactive managers kept after they exited. ActivateWillEnteredScene reuses one of these
	/// instead of loading a new prefab, and destroys them when the back stack is cut below them.
	/// </summary>
	private Dictionary<GameSceneId, GameSceneManagerBase> mRetainedSceneManagers;
	/// <summary>
	/// Back stack of visited scene ids, oldest first; the last entry is the scene being shown.
	/// </summary>
	private List<GameSceneId> mPassedSceneIds;
	/// <summary>
	/// Target of the next switch. WillSwitchNextScene sets it, and it is reset to Non only after a
	/// fresh manager is created.
	/// </summary>
	private GameSceneId mWillEnteredSceneId;
	private GameSceneManagerBase mCurrSceneManager;

	//scene transitions
	private List<GameTransitionData> mSceneTransitionDatas;
	/// <summary>
	/// While true, IsReadyForScenePlay and IsReadyForSceneExit report false. The three flags below
	/// are handshakes with the scene callbacks: SceneSwitchTransition polls each one every frame
	/// and clears it once seen.
	/// </summary>
	private bool mSceneTransitionIsPlaying;
	private bool mOldSceneDidExit;
	private bool mNewSceneWillEnter;
	private bool mNewSceneDidEnter;
	private bool mTransitionIsRunning;

	//more apps
	private Vector3 mMoreAppOriginPos;
	private GameObject mNewMoreAppObj;

	/// <summary>
	/// Time.time of the last minute tick used by Update to count game duration.
	/// </summary>
	private float mGameTime;
	/// <summary>
	/// Starts true. While a caller holds it false through CopyDressStartPrepared,
	/// SceneSwitchTransition waits after the new scene's OnSceneWillEnter.
	/// </summary>
	private bool mCopyDressStartPrepared = true;

	//Interface
	//ITallenorSceneManager Protocol Methods
	void ITallenorSceneManagerController.OnSceneWillEnter (TallenorSceneManagerBase pSceneManager)
	{
		// Set for any caller. SceneSwitchTransition waits on it after activating the next scene.
		mNewSceneWillEnter = true;
	}
	
	void ITallenorSceneManagerController.OnSceneDidEnter (TallenorSceneManagerBase pSceneManager)
	{
		mNewSceneDidEnter = true;
	}
	
	void ITallenorSceneManagerController.OnSceneWillExit (TallenorSceneManagerBase pSceneManager)
	{
		// Only the current manager starts a switch; exit notices from other managers are ignored
		// here.
		if (pSceneManager != mCurrSceneManager) {
			return;
		}
		
		// The leaving manager is kept when the scene being entered is marked additive.
		// SceneSwitchTransition later reads IsSceneRetained to keep or destroy it.
		if (mSceneManagerDatas.ContainsKey(mWillEnteredSceneId)) {
			mCurrSceneManager.IsSceneRetained = mSceneManagerDatas[mWillEnteredSceneId].isAdditive;
		}
		
		// Cleared before the coroutine starts, so the coroutine waits for this manager's own
		// OnSceneDidExit.
		mOldSceneDidExit = false;
		StartCoroutine(SceneSwitchTransition());
	}
	
	void ITallenorSceneManagerController.OnSceneDidExit (TallenorSceneManagerBase pSceneManager)
	{
		// Every exiting manager is deactivated. One that is no longer current is destroyed here,
		// while the current one is left for SceneSwitchTransition to keep or destroy.
		pSceneManager.gameObject.SetActive(false);
		
		if (pSceneManager != mCurrSceneManager) {
			Destroy(pSceneManager.gameObject);
			return;
		}
		
		mOldSceneDidExit = true;
	}

	/// <summary>
	/// These recognizers are the ones added in InitGestureRecognizers, and they stay null until the
	/// first Update in Init status.
	/// </summary>
	TapRecognizer ITallenorSceneManagerController.GestureTapRecognizer {
		get {
			return mTapRecognizer;
		}
	}
	
	DragRecognizer ITallenorSceneManagerController.GestureDragRecognizer {
		get {
			return mDragRecognizer;
		}
	}
	
	PinchRecognizer ITallenorSceneManagerController.GesturePinchRecognizer {
		get {
			return mPinchRecognizer;
		}
	}
	
	SwipeRecognizer ITallenorSceneManagerController.GestureSwipeRecognizer {
		get {
			return mSwipeRecognizer;
		}
	}

	DragRecognizer ITallenorSceneManagerController.GestureTwoFingerDragRecognizer {
		get {
			return mTwoFingerDragRecognizer;
		}
	}
	
	FingerDownDetector ITallenorSceneManagerController.GestureFingerDownRecognizer {
		get {
			return mFingeDown;
		}
	}
	
	FingerUpDetector ITallenorSceneManagerController.GestureFingerUpRecognizer {
		get {
			return mFingeUp;
		}
	}
	
	/// <summary>
	/// Root transforms found by tag in InitGlobalRefences during Start.
	/// </summary>
	Transform ITallenorSceneManagerController.SceneContentRootTrans {
		get {
			return mSceneContentRootTrans;
		}
	}
	
	Transform ITallenorSceneManagerController.SceneBackgroundRootTrans {
		get {
			return mSceneBackgroundRootTrans;
		}
	}
	
	Transform ITallenorSceneManagerController.SceneUIRootTrans {
		get {
			return mUIRootTrans;
		}
	}
	
	/// <summary>
	/// True in Prepare or Play, so scene managers may initialise from the moment Update leaves
	/// Init.
	/// </summary>
	bool ITallenorSceneManagerController.IsReadyForSceneInit {
		get {
			return (mGameStatus == GameStatus.Play || mGameStatus == GameStatus.Prepare);
		}
	}
	
	/// <summary>
	/// Both play and exit wait while a transition overlay phase is flagged as playing.
	/// </summary>
	bool ITallenorSceneManagerController.IsReadyForScenePlay {
		get {
			return (mGameStatus == GameStatus.Play && !mSceneTransitionIsPlaying);
		}
	}
	
	bool ITallenorSceneManagerController.IsReadyForSceneExit {
		get {
			return (mGameStatus == GameStatus.Play && !mSceneTransitionIsPlaying);
		}
	}
	
	//call back
	void Awake ()
	{
		// The Unity object test is true while an earlier live instance exists. The duplicate
		// destroys only this component, not its GameObject.
		if (mSharedController) {
			Destroy(this);
			return;
		}
		
		DontDestroyOnLoad(this);
		mSharedController = this;
		// Assumes an AudioSource on this object.
		GetComponent<AudioSource>().volume = 0.7f;
	}
	
	//call back
	void Start ()
	{
		// Start runs after every Awake, so the tagged objects are looked up here. The mask starts
		// opaque white with its collider blocking input until PrepareGamePlay fades it.
		InitGlobalRefences();
		mScreenMask.MaskColor = Color.white;
		mScreenMask.ColliderEnabled = true;
		// Setting Init makes the next Update run the one-time setup.
		mGameStatus = GameStatus.Init;
	}


	#region IPhonePlugin methods for language
	void OnApplicationPause (bool pPause)
	{
		if (pPause) {
			if (mData != null) {
				// mData stays null until the first Update has run InitDataConfigurations.
				mData.SaveRecord();
			}
		}
		else {
			if (mPluginManager != null) {
				mPluginManager.CleanLocalNotifications();
			}
			
			// On resume the daily present check is flagged again.
			ShouldCheckDailyPresent = true;
		}
	}
	#endregion
	
	//call back
	void Update ()
	{
		// The setup order matters. Scene data must exist before ActivateWillEnteredScene looks up
		// the Main prefab, and the recognizers and global data are set before the first manager is
		// created.
		switch (mGameStatus) {
		case GameStatus.Init:
			InitSceneDatas();
			InitGestureRecognizers();
			InitDataConfigurations();
			// The first scene is entered directly, without SceneSwitchTransition or an overlay.
			mWillEnteredSceneId = GameSceneId.Main;
			ActivateWillEnteredScene();
			// Prepare is replaced by Play inside PrepareGamePlay within the same call.
			mGameStatus = GameStatus.Prepare;
			
			PrepareGamePlay("Main");

			break;
		}
		
		// The back key is polled every frame; ProcessBackKeyEvent forwards it only in Play.
		if (mPluginManager != null && mPluginManager.BackKeyIsTouched) {
			ProcessBackKeyEvent();
		}


		//duration time add 1 every 1 minute
		if (Time.time - mGameTime > 60) {
			mGameTime = Time.time;
			mData.GameDuration +=1;
		}

	}

	//Properties
	public static GameMainController SharedController {
		get {
			return mSharedController;
		}
	}


	
	/// <summary>
	/// Needs a current manager. mCurrSceneManager is null in SceneSwitchTransition between leaving
	/// the old scene and activating the next one.
	/// </summary>
	public GameSceneId CurSceneId {
		get {
			return mCurrSceneManager.SceneId;
		}
	}
	
	/// <summary>
	/// An id without an entry in GameData's name table yields an empty string.
	/// OnAppShelfButtonClicked then treats the scene as not the map.
	/// </summary>
	public string CurSceneName {
		get {
			if (GameData.SharedData.mSceneName.ContainsKey(CurSceneId)) {
				return GameData.SharedData.mSceneName[CurSceneId];
			}
			return string.Empty;
		}
	}
	
	public Transform ScreenRootTrans {
		get {
			return mScreenRootTrans;
		}
	}
	
	public Transform SceneRootTrans {
		get {
			return mSceneRootTrans;
		}
	}
	
	public Transform SceneCharacterRootTrans {
		get {
			return mSceneCharacterRootTrans;
		}
	}

	public Transform SceneCharacterMainBoneTrans {
		get {
			return mSceneCharacterMainBoneTrans;
		}
	}

	
	public Transform SceneCharacterTrans {
		get {
			return mSceneMainCharacterTrans;
		}
	}
	
	public TallenorUIScreenMask MainScreenMask {
		get {
			return mScreenMask;
		}
	}
	
	public float SceneContentScaleMaxRatio {
		get {
			return 6f;
		}
	}
	
	/// <summary>
	/// Built from the temporary cache directory and the platform's default image format.
	/// </summary>
	public string ScreenshotPath {
		get {
			return (Application.temporaryCachePath + "/" + "Cocoplay." + TallenorPlatformSpecialSettings.DefaultImageFormat);
		}
	}
	
	public bool ShouldCheckDailyPresent {
		get;set;
	}
	
	public bool ScreenPopupIsShowing {
		get;set;
	}
	
	public bool SceneSwitchTransitionFinished {
		get;set;
	}
	
	public bool IsLowEndDevice {
		get;set;
	}
	
	public bool IsHeighEndDevice {
		get;set;
	}

	/// <summary>
	/// True once anything has stored the key in PlayerPrefs; the stored value itself is not read.
	/// </summary>
	public bool HaveUsedMiniGameTip{
		get{
			return PlayerPrefs.HasKey("haveUsedTip");
		}
	}
	
	public float RoleHairColorValue {
		get;set;
	}

	//private methods
	
	private void PrepareGamePlay (string pLocation)
	{
		// Fades the white mask to transparent over one second and turns off its collider so input
		// reaches the scene. The status becomes Play at once, not when the fade ends.
		StartCoroutine(mScreenMask.FadeMask(new Color(1f, 1f, 1f, 0f), 1f));
		mScreenMask.ColliderEnabled = false;
		mGameStatus = GameStatus.Play;
	}

	
	private void InitGlobalRefences ()
	{
		// Each lookup reads .transform directly, so every tag listed here must exist in the
		// starting scene for Start to finish.
		mScreenRootTrans = GameObject.FindWithTag("Screen_Root").transform;
		mUIRootTrans = GameObject.FindWithTag("UI_Root").transform;
		mSceneRootTrans = GameObject.FindWithTag("Scene_Root").transform;
		
		mSceneContentRootTrans = GameObject.FindWithTag("Scene_Content_Root").transform;
		mSceneBackgroundRootTrans = GameObject.FindWithTag("Scene_Background_Root").transform;
		mSceneCharacterRootTrans = GameObject.FindWithTag("Scene_Character_Root").transform;
		
		mSceneMainCharacterTrans = GameObject.FindWithTag("Player").transform;
		// The pelvis bone is found by object name rather than by tag.
		mSceneCharacterMainBoneTrans = GameObject.Find("doll Pelvis").transform;
		mSceneMainCamera = Camera.main;
		mSceneMainCharacterSuitEffect = GameObject.FindWithTag("Scene_Character_ParticleEffect").GetComponent<ParticleSystem>();
		
		mGesturePanel = GameObject.FindWithTag("UIPanel_GestureIcon").GetComponent<GameGesturePanel>();
		IsLowEndDevice = TallenorPlatformSpecialSettings.IsLowEndDevice;
		IsHeighEndDevice = TallenorPlatformSpecialSettings.IsHighEndDevice;
		// Starts true, so anything polling this sees no switch in progress before the first
		// transition.
		SceneSwitchTransitionFinished = true;
		// 加入more appge
		mNewMoreAppObj = GameObject.FindWithTag("MoreApps_AppShelf");
		// The more-apps button is optional; its click is routed through NGUI's UIEventListener.
		GameObject tMoreAppButton = GameObject.Find("Texture_MoreApp");
		if(tMoreAppButton != null){
			UIEventListener.Get(tMoreAppButton).onClick = OnAppShelfButtonClicked;
		}
		
		// The mask must sit under the screen root.
		mScreenMask = mScreenRootTrans.GetComponentInChildren<TallenorUIScreenMask>();
		
		// DontDestroyOnLoad acts on root objects, hence .root on each transform.
		DontDestroyOnLoad(mScreenRootTrans.root);
		DontDestroyOnLoad(mUIRootTrans.root);
		DontDestroyOnLoad(mSceneRootTrans.root);
	}
	
	private void InitGestureRecognizers ()
	{
		// Clears any shown gesture icons.
		mGesturePanel.ResetShowedGestureTypes(null);
		
		// All recognizers are added to the object holding the FingerGestures component among this
		// object's children.
		FingerGestures tFgMainGesture = GetComponentInChildren<FingerGestures>();
		GameObject tMainGestureHolder = tFgMainGesture.gameObject;
	
		mTapRecognizer = tMainGestureHolder.AddComponent<TapRecognizer>();
		mTapRecognizer.UseSendMessage = false;
		mTapRecognizer.IsExclusive = true;
		
		mDragRecognizer = tMainGestureHolder.AddComponent<DragRecognizer>();
		mDragRecognizer.UseSendMessage = false;
		mDragRecognizer.IsExclusive = true;

		// This second DragRecognizer differs from the first only by needing two fingers.
		mTwoFingerDragRecognizer = tMainGestureHolder.AddComponent<DragRecognizer>();
		mTwoFingerDragRecognizer.RequiredFingerCount = 2;
		mTwoFingerDragRecognizer.UseSendMessage = false;
		mTwoFingerDragRecognizer.IsExclusive = true;
		
		mPinchRecognizer = tMainGestureHolder.AddComponent<PinchRecognizer>();
		mPinchRecognizer.UseSendMessage = false;
		mPinchRecognizer.IsExclusive = true;
		
		mSwipeRecognizer = tMainGestureHolder.AddComponent<SwipeRecognizer>();
		mSwipeRecognizer.UseSendMessage = false;
		mSwipeRecognizer.IsExclusive = true;
		
		mPressRecognizer = tMainGestureHolder.AddComponent<LongPressRecognizer>();
		mPressRecognizer.UseSendMessage = false;
		mPressRecognizer.IsExclusive = true;
		
		// The raw finger down and up detectors get no extra settings.
		mFingeDown = tMainGestureHolder.AddComponent<FingerDownDetector>();
		mFingeUp = tMainGestureHolder.AddComponent<FingerUpDetector>();
	}
	
	private void InitDataConfigurations ()
	{
		// Music is set on at every launch.
		TallenorGlobalDefs.Settings_MusicIsOn = true;
		ShouldCheckDailyPresent = true;
		ScreenPopupIsShowing = false;
		mGameQuitIsProcessing = false;
		
		mData = GameData.SharedData;
		// Data is initialised before the plugin notifications, which read RecordVersionIsChanged
		// from it.
		mData.Init();

		TallenorAdRewardController.SharedController.InitAdReward();

		mPluginManager = GamePluginManager.ShareManager;
		mPluginManager.Init();
		mPluginManager.InitLocalNotifications(mData.RecordVersionIsChanged);
		
		mDressController = TallenorDressController.SharedController;
		// Uses the particle system found in InitGlobalRefences, so Start must have run first.
		mDressController.MainCharacterSuitEffect = mSceneMainCharacterSuitEffect; 
		// Dress preparation is deferred to the first SceneSwitchTransition.
		mBasicDressStartPrepared = false;
	}
	
	private void InitSceneDatas ()
	{
		// Maps each scene id to its manager prefab name in Resources. ActivateWillEnteredScene
		// indexes this table directly, so an id missing here throws KeyNotFoundException, and
		// adding an id twice would throw ArgumentException.
		mSceneManagerDatas = new Dictionary<GameSceneId, GameSceneData>();
		
		GameSceneData tData = new GameSceneData(GameSceneId.Main, "scene_manager_main", false);
		mSceneManagerDatas.Add(tData.sceneId, tData);
		tData = new GameSceneData(GameSceneId.Map, "scene_manager_map", false);
		mSceneManagerDatas.Add(tData.sceneId, tData);
		tData = new GameSceneData(GameSceneId.PlayerChoose, "scene_manager_playerchoose", false);
		mSceneManagerDatas.Add(tData.sceneId, tData);
		tData = new GameSceneData(GameSceneId.Spa, "scene_manager_spa", false);
		mSceneManagerDatas.Add(tData.sceneId, tData);
		tData = new GameSceneData(GameSceneId.Makeup, "scene_manager_makeup", false);
		mSceneManagerDatas.Add(tData.sceneId, tData);
		tData = new GameSceneData(GameSceneId.Dress, "scene_manager_dress", false);
		mSceneManagerDatas.Add(tData.sceneId, tData);
		tData = new GameSceneData(GameSceneId.Photo, "scene_manager_photo", false);
		mSceneManagerDatas.Add(tData.sceneId, tData);
		tData = new GameSceneData(GameSceneId.Dance, "scene_manager_dance_01", false);
		mSceneManagerDatas.Add(tData.sceneId, tData);
		tData = new GameSceneData(GameSceneId.GroomDress, "scene_manager_groomdress", false);
		mSceneManagerDatas.Add(tData.sceneId, tData);
		tData = new GameSceneData(GameSceneId.Wedding, "scene_manager_wedding", false);
		mSceneManagerDatas.Add(tData.sceneId, tData);
		tData = new GameSceneData(GameSceneId.Role, "scene_manager_role", false);
		mSceneManagerDatas.Add(tData.sceneId, tData);
		
		
		
		// Resets navigation state to an empty back stack, no kept managers and no target.
		mRetainedSceneManagers = new Dictionary<GameSceneId, GameSceneManagerBase>();
		mPassedSceneIds = new List<GameSceneId>();
		mWillEnteredSceneId = GameSceneId.Non;
		mCurrSceneManager = null;
		
		mSceneTransitionDatas = new List<GameTransitionData>();
		// With one registered overlay, the random pick in SceneSwitchTransition always returns
		// this entry.
		mSceneTransitionDatas.Add(new GameTransitionData("UI Root (2D) - Transition", "in", "idle", "out"));
	}

	//Scene Transition
	public void WillSwitchNextScene (GameSceneId pSceneId)
	{
		// Only records the target; the switch starts when the current manager calls
		// OnSceneWillExit.
		mWillEnteredSceneId = pSceneId;
	}
	
	public void WillReturnPrevScene ()
	{
		// Pops the current scene and targets the one below it. For example, [Main, Map, Spa]
		// becomes [Main, Map] with Map targeted. With one or no entries the stack is cleared and
		// Map is targeted.
		if (mPassedSceneIds.Count > 1) {
			mPassedSceneIds.RemoveAt(mPassedSceneIds.Count - 1);
			WillSwitchNextScene(mPassedSceneIds[mPassedSceneIds.Count - 1]);
		}
		else {
			mPassedSceneIds.Clear();
			WillSwitchNextScene(GameSceneId.Map);
		}
	}
	
	private void ActivateWillEnteredScene ()
	{
		// There are three cases. A new id is pushed, an id already on top leaves the stack alone,
		// and an earlier id cuts what lies above it. For example, with [Main, Map, Spa, Dress] and
		// target Map at index 1, the loop destroys any kept Dress and Spa managers, and
		// RemoveRange(2, 2) leaves [Main, Map].
		int tSceneIndex = mPassedSceneIds.IndexOf(mWillEnteredSceneId);
		
		if (tSceneIndex < 0) {
			mPassedSceneIds.Add(mWillEnteredSceneId);
		}
		else if (tSceneIndex < mPassedSceneIds.Count - 1) {
			for (int i = mPassedSceneIds.Count - 1; i > tSceneIndex; i--) {
				GameSceneId tDroppedSceneId = mPassedSceneIds[i];
				if (mRetainedSceneManagers.ContainsKey(tDroppedSceneId)) {
					GameSceneManagerBase tDroppedManager = mRetainedSceneManagers[tDroppedSceneId];
					mRetainedSceneManagers.Remove(tDroppedSceneId);
					Destroy(tDroppedManager.gameObject);
				}
			}
			
			mPassedSceneIds.RemoveRange(tSceneIndex + 1, mPassedSceneIds.Count - tSceneIndex - 1);
		}

		// Stale flags are cleared before activation, so the waits in SceneSwitchTransition only
		// see callbacks raised afterwards.
		mNewSceneWillEnter = false;
		mNewSceneDidEnter = false;
		
		// A kept manager is reused and reactivated; mWillEnteredSceneId keeps its value on this
		// path, unlike the create path.
		if (mRetainedSceneManagers.ContainsKey(mWillEnteredSceneId)) {
			mCurrSceneManager = mRetainedSceneManagers[mWillEnteredSceneId];
			mRetainedSceneManagers.Remove(mWillEnteredSceneId);
			mCurrSceneManager.gameObject.SetActive(true);
			Debug.Log(Time.frameCount + " activate existed scene :" + mCurrSceneManager.SceneId);
			return;
		}
		
		string tManagerName = mSceneManagerDatas[mWillEnteredSceneId].managerNameInResources;
		GameObject tManagerObj = Resources.Load(tManagerName) as GameObject;
		// If the result is null, mCurrSceneManager is left unchanged.
		tManagerObj = TallenorGlobalDefs.AddChild(gameObject, tManagerName, tManagerObj);
		
		if (tManagerObj == null) {
			return;
		}
		
		// The prefab must carry a GameSceneManagerBase. The manager gets this controller and its
		// id before the target is reset to Non.
		mCurrSceneManager = tManagerObj.GetComponent<GameSceneManagerBase>();
		mCurrSceneManager.MainController = this;
		mCurrSceneManager.SceneId = mWillEnteredSceneId;
		mWillEnteredSceneId = GameSceneId.Non;
		Debug.Log(Time.frameCount + " create new scene :" + mCurrSceneManager.SceneId);
	}

	public Camera SceneMainCamera{
		get{
			return mSceneMainCamera;
		}
	}
	
	public bool MusicIsOn {
		get {
			return TallenorGlobalDefs.Settings_MusicIsOn;
		}
		set {
			// Setting the same value returns early.
			if (TallenorGlobalDefs.Settings_MusicIsOn == value) {
				return;
			}
			
			// A change updates the global flag, NGUI sound volume (1 or 0), the dress controller's
			// sound effects, the background AudioSource, the current scene's sounds and every
			// UIPlaySound under the screen root.
			TallenorGlobalDefs.Settings_MusicIsOn = value;
			NGUITools.soundVolume = (value ? 1f : 0f);
			mDressController.DressSoundEffectDisabled = (!TallenorGlobalDefs.Settings_MusicIsOn);
			
			if (GetComponent<AudioSource>() != null) {
				if (TallenorGlobalDefs.Settings_MusicIsOn) {
					GetComponent<AudioSource>().Play();
				}
				else {
					GetComponent<AudioSource>().Stop();
				}
			}
			
			if (mCurrSceneManager != null) {
				mCurrSceneManager.SwitchSceneSound(TallenorGlobalDefs.Settings_MusicIsOn);
			}
			
			if (mScreenRootTrans != null) {
				// The true argument includes inactive children.
				UIPlaySound[] tSoundObjs = mScreenRootTrans.GetComponentsInChildren<UIPlaySound>(true);
				if (tSoundObjs != null) {
					foreach (UIPlaySound tSound in tSoundObjs) {
						tSound.enabled = TallenorGlobalDefs.Settings_MusicIsOn;
					}
				}
			}
		}
	}

	
	#region Scene Switching
	
	/// <summary>
	/// Runs a whole switch in one coroutine. It shows overlay progress from 0 to 82 in parallel,
	/// waits for the old scene to exit, keeps or destroys it, and may clean assets. It prepares
	/// dress data once, activates the new scene and waits for its will-enter callback, and may show
	/// an ad. Then it finishes the overlay from 83 to 100, waits for the did-enter callback and
	/// cleans assets again.
	/// </summary>
	private IEnumerator SceneSwitchTransition ()
	{
		SceneSwitchTransitionFinished = false;
		
		GameTransitionData tTransData = null;
		GameObject tTransObj = null;

		mSceneTransitionIsPlaying = true;

		// The first progress run's callback sets this true, and the second run waits for it so the
		// two never overlap.
		bool transitionProgressComplete = true;

		// Random.Range with int bounds excludes the max, so the index stays inside the list.
		tTransData = mSceneTransitionDatas[UnityEngine.Random.Range(0, mSceneTransitionDatas.Count)];
		tTransObj = Instantiate(Resources.Load(tTransData.nameInResources)) as GameObject;
		// The overlay is kept across scene loads until it is destroyed further down.
		DontDestroyOnLoad(tTransObj);
		transitionProgressComplete = false;
		StartCoroutine(ShowTransitionProgress(tTransObj, 0, 82, 1f, delegate() {
			transitionProgressComplete = true;
		}));

		// Reset right after the first progress run starts, and raised again only around the final
		// phase.
		mSceneTransitionIsPlaying = false;
		
		// Waits for OnSceneDidExit from the current manager.
		while (!mOldSceneDidExit) {
			yield return new WaitForEndOfFrame();
		}
		mOldSceneDidExit = false;
		
		// OnSceneWillExit set IsSceneRetained from the target's additive flag.
		// ActivateWillEnteredScene removes the entry again when it reuses it.
		if (mCurrSceneManager.IsSceneRetained) {
			mRetainedSceneManagers.Add(mCurrSceneManager.SceneId, mCurrSceneManager);
		}
		else {
			Destroy(mCurrSceneManager.gameObject);
		}
		
		// Saved before the reference is cleared; the Map case below reads it.
		GameSceneId tLastSceneManagerID = mCurrSceneManager.SceneId;
		mCurrSceneManager = null;
		
		if (mPluginManager.ShouldCleanAssetsAfterSceneExited) {
			yield return StartCoroutine(TallenorGlobalDefs.CleanUnusedAssets());
		}
		

		// Runs once per app session: dress data first, then the character binding, then the basic
		// dress, each awaited by polling its readiness flag.
		if (!mBasicDressStartPrepared) {
			mBasicDressStartPrepared = true;
			mDressController.PrepareDressDatas();
			
			while (!mDressController.AllsDressDataPrepareIsReady) {
				yield return new WaitForEndOfFrame();
			}
			
			mDressController.SetDressCharacter(mSceneMainCharacterTrans, mData.CharacterRootBoneName);
			mDressController.PrepareBasicDress();
			while (!mDressController.AllBasicDressPrepareIsReady) {
				yield return new WaitForEndOfFrame();
			}
		}

		// The mask is made clear and the gesture icons are reset before the new scene appears.
		mScreenMask.MaskColor = Color.clear;
		mGesturePanel.ResetShowedGestureTypes(null);
		ActivateWillEnteredScene();

		// From here on, mCurrSceneManager is the newly activated manager.
		while (!mNewSceneWillEnter) {
			yield return new WaitForEndOfFrame();
		}
		mNewSceneWillEnter = false;
		
		//load mainCharcter finished..
		
		while (!mCopyDressStartPrepared) {
			yield return new WaitForEndOfFrame();
		}
		
		//show Ad cover..
		
		
		bool tMusicIsOn = MusicIsOn;
		// Music is turned off while an ad may show and restored to its saved value afterwards.
		MusicIsOn = false;
		// An ad may show on entering the listed activity scenes, and on Map only when coming from
		// PlayerChoose. No ad shows here when ads are removed.
		switch (mCurrSceneManager.SceneId) {
		case GameSceneId.Role:
		case GameSceneId.Spa:
			case GameSceneId.Makeup:
			case GameSceneId.Dress:
			case GameSceneId.Photo:
			case GameSceneId.GroomDress:
			case GameSceneId.Dance:
			if (!(mData.AdsIsRemoved)) {
				yield return StartCoroutine(ShowInterstitial());
			}

			break;
		case GameSceneId.Map:

			if (tLastSceneManagerID == GameSceneId.PlayerChoose && !(mData.AdsIsRemoved)) {
				yield return StartCoroutine(ShowInterstitial());
			}
			break;
		}
		MusicIsOn = tMusicIsOn;
		

		// Raised for the final phase, so scene managers hold play and exit until the overlay is
		// destroyed.
		mSceneTransitionIsPlaying = true;

		while(!transitionProgressComplete)
		{
			yield return new WaitForEndOfFrame();
		}
		// The second run covers 83 to 100 in half a second and is awaited.
		yield return StartCoroutine(ShowTransitionProgress(tTransObj, 83, 100 , 0.5f, null));

		// Hides the object that was moved along the path before the heart pulse.
		GameObject.Find("light").SetActive(false);

		GameObject heartSprite = GameObject.Find("Sprite - heart");
		if(heartSprite != null){
			// The heart grows to 1.2 times its size over 0.25 seconds and returns over 0.2
			// seconds, each step awaited with a matching WaitForSeconds.
			iTween.ScaleTo(heartSprite, iTween.Hash("scale", Vector3.one * 1.2f, "time", 0.25f,"easetype", iTween.EaseType.linear));
			yield return new WaitForSeconds(0.25f);
			iTween.ScaleTo(heartSprite, iTween.Hash("scale", Vector3.one * 1f, "time", 0.2f,"easetype", iTween.EaseType.linear));
			yield return new WaitForSeconds(0.2f);
		}


		
		Destroy(tTransObj);
		tTransObj = null;
		
		mSceneTransitionIsPlaying = false;

		// Waits for OnSceneDidEnter; by this point the overlay is already destroyed.
		while (!mNewSceneDidEnter) {
			yield return new WaitForEndOfFrame();
		}
		mNewSceneDidEnter = false;
		
		//clean unused asset finally ..
		yield return StartCoroutine(TallenorGlobalDefs.CleanUnusedAssets());
		
		// Marks completion only after the final asset clean.
		SceneSwitchTransitionFinished = true;
	}

	private IEnumerator ShowInterstitial(){
		// Skips the ad during the first 180 seconds of Time.time in session one. If
		// InterstitialShow returns true, this resets the end flag and polls it every frame until
		// the ad controller sets it again.
		yield return new WaitForEndOfFrame();
		//no interstitial during the first 3 minutes of the first session
		if (GameData.SharedData.SessionNumber == 1 && Time.time < 3 * 60)
		{
            yield break;

        }
		if (TallenorAdRewardController.SharedController.InterstitialShow("sceneTransitions"))
		{
			TallenorAdRewardController.SharedController.mInterstitialEnd = false;
			while (!TallenorAdRewardController.SharedController.mInterstitialEnd) {
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	private IEnumerator ShowTransitionProgress(GameObject pTransitionObj, int pStart, int pEnd, float pDuration, System.Action pAction = null)
	{
		// Maps elapsed time linearly onto a percent between pStart and pEnd. For example, with 0
		// to 82 over 1 second, at 0.5 seconds the value is (int)(0 + 0.5 * 82) = 41. Time is added
		// after drawing, so the last shown value can stay below pEnd. pAction runs after the loop.
		UILabel tLabel = pTransitionObj.GetComponentInChildren<UILabel>();
		UIProgressBar progress = pTransitionObj.GetComponentInChildren<UIProgressBar>();
		int sceneLoadPercent = 0;
		GameObject PathGameObject = GameObject.Find ("path");
		// Looks up one path point per UISprite under the path object, by child name path0 plus the
		// index.
		Transform[] paths = new Transform[PathGameObject.GetComponentsInChildren<UISprite> ().Length];
		for (int i = 0; i < PathGameObject.GetComponentsInChildren<UISprite>().Length; i++) {
			paths[i] = PathGameObject.transform.Find ("path0"+i);
		}
		float passedTime = 0;
		
		while(passedTime < pDuration)
		{
			sceneLoadPercent = (int)(pStart + passedTime / pDuration * (pEnd - pStart));
			// Clamps so the value never exceeds pEnd.
			if (sceneLoadPercent >= pEnd) {
				sceneLoadPercent = pEnd;
			}
			tLabel.text = sceneLoadPercent + "%";
			progress.value = sceneLoadPercent / 100.0f;
			iTween.PutOnPath(GameObject.Find ("light").transform,paths,progress.value);
			// The light turns one full circle over 0 to 100 percent, and its position along the
			// path follows the bar value.
			GameObject.Find ("light").transform.localEulerAngles = new Vector3(0,0,-360*progress.value);
			yield return new WaitForEndOfFrame();
			passedTime += Time.deltaTime;
		}
		if (pAction != null) {
			pAction();
		}
	}
	#endregion

	//UI Events
	public bool CopyDressStartPrepared {
		// This write-only flag is read by SceneSwitchTransition. Setting it false makes the switch
		// wait after OnSceneWillEnter until it is set true again.
		set {
			mCopyDressStartPrepared = value;
		}
	}
	
	public void RequestCleanAssets ()
	{
		// StartCoroutine needs an active object, so the request is dropped otherwise.
		if (gameObject.activeInHierarchy) {
			StartCoroutine(TallenorGlobalDefs.CleanUnusedAssets());
		}
	}
	
	public void ScreenFadeMask (Color pToColor, float pDuration)
	{
		StartCoroutine(MainScreenMask.FadeMask(pToColor, pDuration));
	}
	
	public void LoadGameObjectModel (GameObject pGo, string pModelResName)
	{
		// Moves a Resources model's skinned meshes onto pGo's skeleton. Each renderer's bones are
		// remapped by name to pGo's own transforms, skipping any that carry a SkinnedMeshRenderer.
		// The renderer is then reparented to pGo and put on its layer.
		if (pGo == null) {
			return;
		}
		if (string.IsNullOrEmpty(pModelResName)) {
			return;
		}
		
		GameObject tLoadModal = Instantiate(Resources.Load(pModelResName, typeof(GameObject))) as GameObject;
		if (tLoadModal == null) {
			return;
		}
		
		SkinnedMeshRenderer[] tRenders = tLoadModal.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (tRenders == null || tRenders.Length <= 0) {
			return;
		}
		
		Transform[] tSourceTrans = pGo.GetComponentsInChildren<Transform>();
		List<Transform> tDestTrans = new List<Transform>(tSourceTrans.Length);
		foreach (SkinnedMeshRenderer tRender in tRenders) {
			Transform[] tBones = tRender.bones;
			
			foreach (Transform tBone in tBones) {
				foreach (Transform tSource in tSourceTrans) {
					// The first name match wins. A bone with no match is dropped, so the new bones
					// array can be shorter than the original.
					if (tSource.name == tBone.name && tSource.GetComponent<SkinnedMeshRenderer>() == null) {
						tDestTrans.Add(tSource);
						break;
					}
				}
			}
			tRender.bones = tDestTrans.ToArray();
			// The list is reused for the next renderer.
			tDestTrans.Clear();
			tRender.transform.parent = pGo.transform;
			tRender.gameObject.layer = pGo.layer;
			tRender.updateWhenOffscreen = true;
		}
		
		// The renderers were moved out first, so destroying the loaded shell leaves them on pGo.
		Destroy(tLoadModal);
	}
	
	public void UnloadGameObjectModel (GameObject pGo)
	{
		if (pGo == null) {
			return;
		}
		
		// Destroys every object under pGo that has a SkinnedMeshRenderer, including pGo itself if
		// it has one.
		SkinnedMeshRenderer[] tRenders = pGo.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (tRenders == null || tRenders.Length <= 0) {
			return;
		}
		
		foreach (SkinnedMeshRenderer tRender in tRenders) {
			Destroy(tRender.gameObject);
		}
	}

	#region music
	public void MuteBgMusic (bool isMute = false)
	{
		if (GetComponent<AudioSource>() == null) {
			return;
		}
		
		GetComponent<AudioSource>().mute = isMute;
	}

	public void PlayBgMusic (GameBgMusicContentInfo pGameBgMusicContentInfo, bool pIsLooped = true)
	{
		if (GetComponent<AudioSource>() == null || string.IsNullOrEmpty(pGameBgMusicContentInfo.BgMusicName)) {
			return;
		}
		
		// With a disabled AudioSource nothing changes, including the stored track name.
		if (!GetComponent<AudioSource>().enabled) {
			return;
		}
		
		GetComponent<AudioSource>().volume = pGameBgMusicContentInfo.BgMusicVolum;
		
		// The volume is applied first in every case. Same track with a looping source and a looped
		// request only resumes it when stopped and music is on. A one-shot request on a looping
		// track turns looping off. Any request on a non-looping track turns looping on and resumes
		// it.
		if (mCurrBgMusicName == pGameBgMusicContentInfo.BgMusicName) {
			if (GetComponent<AudioSource>().loop && pIsLooped) {
				if (!GetComponent<AudioSource>().isPlaying && MusicIsOn) {
					GetComponent<AudioSource>().Play();
				}
				return;
			}
			else if (GetComponent<AudioSource>().loop) {
				GetComponent<AudioSource>().loop = false;
			}
			else {
				GetComponent<AudioSource>().loop = true;
				if (!GetComponent<AudioSource>().isPlaying && MusicIsOn) {
					GetComponent<AudioSource>().Play();
				}
			}
			return;
		}
		mGameBgMusinContentInfo = pGameBgMusicContentInfo;
		mCurrBgMusicName = pGameBgMusicContentInfo.BgMusicName;
		AudioClip tClip = Resources.Load(mCurrBgMusicName, typeof(AudioClip)) as AudioClip;
		
		// If the clip is missing, the stored name and info are already updated, but the old clip
		// stays assigned.
		if (tClip != null) {
			GetComponent<AudioSource>().loop = pIsLooped;
			GetComponent<AudioSource>().clip = tClip;
			
			if (MusicIsOn) {
				GetComponent<AudioSource>().Play();
			}
		}
	}
	
	public void StopBgMusic ()
	{
		if (GetComponent<AudioSource>() == null) {
			return;
		}
		
		GetComponent<AudioSource>().Stop();
	}
	
	public void PauseBgMusic ()
	{
		if (GetComponent<AudioSource>() == null) {
			return;
		}
		
		GetComponent<AudioSource>().Pause();
	}

	public void ResumeBgMusic ()
	{
		// Goes through PlayBgMusic, so a matching looping track only restarts when it is stopped.
		PlayBgMusic(mGameBgMusinContentInfo);
	}
	
	public GameBgMusicContentInfo CurrBgMusicContentInfo {
		get {
			return mGameBgMusinContentInfo;
		}
	}
	
	public bool BgMusicIsPlaying (GameBgMusicContentInfo pBgMusicInfo)
	{
		if (GetComponent<AudioSource>() == null) {
			return false;
		}

		if(GetComponent<AudioSource>().clip == null){
			return false;
		}

		// Compares the clip's asset name with the info's track name.
		if (GetComponent<AudioSource>().clip.name != pBgMusicInfo.BgMusicName) {
			return false;
		}
		
		return GetComponent<AudioSource>().isPlaying;
	}
	#endregion	
	
	public void GesturePromptResetIcons (GameSceneId pSceneId, params TallenorGestureType[] pGestureTypes)
	{
		// Used gesture types are replaced with None in the passed array itself before the panel
		// shows them.
		if (pGestureTypes != null) {
			for (int i = 0; i < pGestureTypes.Length; i++) {
				if (mData.GestureIconIsUsed(pSceneId, pGestureTypes[i])) {
					pGestureTypes[i] = TallenorGestureType.None;
				}
			}
		}
		mGesturePanel.ResetShowedGestureTypes(pGestureTypes);
	}
	
	public void GesturePromptGestureUsed (GameSceneId pSceneId, TallenorGestureType pGestureType)
	{
		// Hides the icon now and records its use, so GesturePromptResetIcons filters it out next
		// time.
		mGesturePanel.HideGestureIcon(pGestureType);
		mData.GestureIconUsed(pSceneId, pGestureType);
	}
	#region Price change

	public void UpdateStoreProductItemPriceLabels ()
	{
		if (mCurrSceneManager != null) {
			mCurrSceneManager.UpdateStoreProductItemPriceLabels();
		}
	}

	public GameSceneId EnterStoreFromScene {
		get; set;
	}
	#endregion

	#region Back key and quit

	private void ProcessBackKeyEvent ()
	{
		switch (mGameStatus) {
		case GameStatus.Play:
			if (mCurrSceneManager != null) {
				mCurrSceneManager.ProcessBackEvent();
			}
			break;
		}
	}

	public void WantEndGame ()
	{
		// Repeated calls save and quit only once.
		if (mGameQuitIsProcessing) {
			return;
		}

		if (mData != null) {
			mData.SaveRecord();
		}

		mGameQuitIsProcessing = true;
		mPluginManager.Clean();
		Application.Quit();
	}

	private void AskForGameQuitPromptFinished (bool pQuitCancelled)
	{
		// A cancelled prompt allows quitting to be requested again; otherwise the plugins are
		// cleaned and the app quits.
		if (pQuitCancelled) {
			mGameQuitIsProcessing = false;
			return;
		}

		mPluginManager.Clean();
		Application.Quit();
	}
	#endregion

	#region More apps

	private void OnAppShelfButtonClicked (GameObject pObj)
	{
		Debug.LogWarning("app shelf app shelf app shelf app shelf");
		// Shows the shelf only when its location is ready, then logs the click under Map or
		// Cover_Page according to the current scene name.
		if (TallenorAdRewardController.SharedController.AppShelfLocationIsReady("moreApps")) {
			TallenorAdRewardController.SharedController.AppShelfShow("moreApps");
			TallenorAdRewardController.SharedController.ActivitiesNumberCount(CurSceneName == "Map" ? "Map" : "Cover_Page", new Dictionary<string, string>() { { "Clicks", "More_Apps" } });
		}
	}

	public void ShowOrHideAppShelf (bool pIsShowAppShelf = true)
	{
		if (mNewMoreAppObj == null) {
			return;
		}

		if (pIsShowAppShelf) {
			// The string form of StartCoroutine lets StopCoroutine stop the pending slide by name.
			StartCoroutine("ShowAppShelfProgress");
		}
		else {
			StopCoroutine("ShowAppShelfProgress");
			iTween.MoveTo(mNewMoreAppObj, iTween.Hash("position", new Vector3(-62f, -101f, 0f), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		}
	}

	private IEnumerator ShowAppShelfProgress ()
	{
		yield return new WaitForEndOfFrame();
		// Polls readiness every frame before sliding the shelf into view with an elastic ease.
		while (!TallenorAdRewardController.SharedController.AppShelfLocationIsReady("moreApps")) {
			yield return new WaitForEndOfFrame();
		}
		iTween.MoveTo(mNewMoreAppObj, iTween.Hash("position", new Vector3(-62f, 50f, 0f), "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
	}
	#endregion

	public void ShowScreenMask (bool pShow)
	{
		// Showing sets the mask to depth 13, fades it to half-transparent black, blocks input with
		// its collider and moves the shelf to z 0.02 after saving its position. Hiding reverses
		// each of these steps and restores the saved shelf position.
		if (pShow) {
			MainScreenMask.ColliderEnabled = true;
			MainScreenMask.transform.localPosition = new Vector3(0f, 0f, 0.01f);
			MainScreenMask.GetComponent<UIWidget>().depth = 13;
			ScreenFadeMask(new Color(0f, 0f, 0f, 0.5f), 0.3f);
			ScreenPopupIsShowing = true;
			if (mNewMoreAppObj != null) {
				mMoreAppOriginPos = mNewMoreAppObj.transform.localPosition;
				mNewMoreAppObj.transform.localPosition = new Vector3(mMoreAppOriginPos.x, mMoreAppOriginPos.y, 0.02f);
			}
		}
		else {
			ScreenFadeMask(Color.clear, 0.3f);
			ScreenPopupIsShowing = false;
			MainScreenMask.ColliderEnabled = false;
			MainScreenMask.transform.localPosition = Vector3.zero;
			MainScreenMask.GetComponent<UIWidget>().depth = 0;
			if (mNewMoreAppObj != null) {
				mNewMoreAppObj.transform.localPosition = mMoreAppOriginPos;
			}
		}
	}
}
