/*
 * Tests the lifecycle and gesture routing of TallenorSceneManagerBase through a Scene subclass
 * whose overrides add to a log. That log is shared with a Controller implementing
 * ITallenorSceneManagerController. The controller holds readiness switches the tests flip and real
 * recognizer components, so tests raise gestures the way the game does. AddScene copies a scene
 * prefab under a controller object, then hands it the shared log and the controller. Tests step
 * the engine loop and compare the log with the expected order of calls.
 */
using System.Collections.Generic;
using TallenorCommon.SceneManagement;
using UnityEngine;
using Xunit;

public class SceneManagementTests : World
{
    /// <summary>The controller side of the lifecycle: readiness switches, callbacks logged, real recognizers.</summary>
    private class Controller : ITallenorSceneManagerController
    {
        /// <summary>
        /// The same list is given to the scene by AddScene, so scene and controller calls appear in
        /// one order.
        /// </summary>
        public readonly List<string> Log = new List<string>();
        /// <summary>
        /// All three switches start false, and the scene's steps wait on them until a test sets
        /// them.
        /// </summary>
        public bool InitReady, PlayReady, ExitReady;
        /// <summary>
        /// Every recognizer is added to this one holder object.
        /// </summary>
        private readonly GameObject mHolder = new GameObject("gestures");
        private readonly TapRecognizer mTap;
        private readonly DragRecognizer mDrag;
        private readonly SwipeRecognizer mSwipe;
        private readonly FingerDownDetector mDown;
        private readonly FingerUpDetector mUp;
        private readonly Transform mContent = new GameObject("content").transform;
        private readonly Transform mBackground = new GameObject("background").transform;
        private readonly Transform mUi = new GameObject("ui").transform;

        public Controller()
        {
            mTap = mHolder.AddComponent<TapRecognizer>();
            mDrag = mHolder.AddComponent<DragRecognizer>();
            mSwipe = mHolder.AddComponent<SwipeRecognizer>();
            mDown = mHolder.AddComponent<FingerDownDetector>();
            mUp = mHolder.AddComponent<FingerUpDetector>();
        }

        public void OnSceneWillEnter(TallenorSceneManagerBase pScene) { Log.Add("WillEnter"); }
        public void OnSceneDidEnter(TallenorSceneManagerBase pScene) { Log.Add("DidEnter"); }
        public void OnSceneWillExit(TallenorSceneManagerBase pScene) { Log.Add("WillExit"); }
        public void OnSceneDidExit(TallenorSceneManagerBase pScene) { Log.Add("DidExit"); }
        public TapRecognizer GestureTapRecognizer { get { return mTap; } }
        public DragRecognizer GestureDragRecognizer { get { return mDrag; } }
        public PinchRecognizer GesturePinchRecognizer { get { return null; } }
        public SwipeRecognizer GestureSwipeRecognizer { get { return mSwipe; } }
        public DragRecognizer GestureTwoFingerDragRecognizer { get { return null; } }
        public FingerDownDetector GestureFingerDownRecognizer { get { return mDown; } }
        public FingerUpDetector GestureFingerUpRecognizer { get { return mUp; } }
        public Transform SceneContentRootTrans { get { return mContent; } }
        public Transform SceneBackgroundRootTrans { get { return mBackground; } }
        public Transform SceneUIRootTrans { get { return mUi; } }
        public bool IsReadyForSceneInit { get { return InitReady; } }
        public bool IsReadyForScenePlay { get { return PlayReady; } }
        public bool IsReadyForSceneExit { get { return ExitReady; } }
        public bool MusicIsOn { get; set; }
    }

    private class Scene : TallenorSceneManagerBase
    {
        /// <summary>
        /// This stays null until AddScene sets it. That is in time because Init runs only a frame
        /// after the scene is added.
        /// </summary>
        public List<string> Log;
        /// <summary>
        /// These default to true, so only a test that needs a wait or a refusal changes them.
        /// </summary>
        public bool ReadyForInit = true, ReadyForExit = true, TouchAllowed = true, DragHandled = true;
        /// <summary>
        /// Counts PlayUpdate calls, so a test can check that play stops after PlayEnd.
        /// </summary>
        public int PlayUpdates;

        /// <summary>
        /// Exposes the UI copy's root, so a test can check its parent and see it cleared after
        /// exit.
        /// </summary>
        public Transform UiRoot { get { return mUiRootTrans; } }
        /// <summary>
        /// Lets a test call the protected PlayEnd to end play.
        /// </summary>
        public void End() { PlayEnd(); }

        protected override void Init() { base.Init(); Log.Add("Init"); }
        protected override void Clean() { base.Clean(); Log.Add("Clean"); }
        protected override void InitSceneElementTypes()
        {
            base.InitSceneElementTypes();
            // Only UI and content are owned, not the background, so InitBackground and
            // CleanBackground never appear in the expected logs.
            mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content;
            Log.Add("ElementTypes");
        }
        protected override void RecordInitSceneInfos() { base.RecordInitSceneInfos(); Log.Add("Record"); }
        protected override void ResumeInitSceneInfos() { base.ResumeInitSceneInfos(); Log.Add("Resume"); }
        protected override void InitBackground() { Log.Add("InitBackground"); }
        protected override void CleanBackground() { Log.Add("CleanBackground"); }
        /// <summary>
        /// Moves the content root to x = 3, which lets the exit check show that the position is
        /// back at zero.
        /// </summary>
        protected override void InitContent() { Log.Add("InitContent"); mContentRootTrans.localPosition = new Vector3(3f, 0f, 0f); }
        protected override void CleanContent() { Log.Add("CleanContent"); }
        protected override void InitUI() { base.InitUI(); Log.Add("InitUI"); }
        /// <summary>
        /// Logs before base.CleanUI, after which the exit assertions find mUiRootTrans null.
        /// </summary>
        protected override void CleanUI() { Log.Add("CleanUI"); base.CleanUI(); }
        protected override void InitSceneGestureTypes()
        {
            base.InitSceneGestureTypes();
            // Tap and swipe are added to the base set, but finger up is not, so ProcessSceneUp is
            // not reached in the gesture test.
            mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Swipe;
        }
        protected override void InitSceneGestureMaps()
        {
            base.InitSceneGestureMaps();
            // Marks swipe as giving way to drag: a swipe is dropped when a drag was handled during
            // the same touch.
            mInferiorityGestureMaps.Add(TallenorGestureType.Swipe, new[] { TallenorGestureType.Drag });
        }
        protected override void ProcessWhenSceneInited() { Log.Add("Inited"); }
        protected override void PlayStart() { Log.Add("PlayStart"); }
        protected override void PlayUpdate() { PlayUpdates++; }
        protected override void PlayEnd() { base.PlayEnd(); Log.Add("PlayEnd"); }
        protected override bool IsSceneReadyForInitialization { get { return ReadyForInit; } }
        protected override bool IsSceneReadyForExit { get { return ReadyForExit; } }
        protected override bool AllowSceneTouch { get { return TouchAllowed; } }
        protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture) { Log.Add("Tap"); return true; }
        /// <summary>
        /// Returning false marks the drag as unhandled, which lets a later swipe through.
        /// </summary>
        protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture) { Log.Add("Drag"); return DragHandled; }
        protected override bool ProcessSceneSwipeAfterBase(SwipeGesture pSwipeGesture) { Log.Add("Swipe"); return true; }
        protected override bool ProcessSceneUp(FingerUpEvent pUpEvent) { Log.Add("Up"); return true; }
    }

    /// <summary>As the game's controller adds a scene: its prefab copied under the controller, then the controller set.</summary>
    private static Scene AddScene(Controller pController)
    {
        // The prefab's root gets the Scene component, and AddChild below copies that prefab.
        GameObject tPrefab = Resources.PutPrefab("scene_manager_test", pRoot => pRoot.AddComponent<Scene>());
        // Copies the prefab under a new "controller" object and takes the Scene from the copy.
        Scene tScene = TallenorCommon.GlobalCommon.TallenorGlobalDefs.AddChild(new GameObject("controller"), "scene_manager_test", tPrefab).GetComponent<Scene>();
        tScene.Log = pController.Log;
        // Log and controller are set on the copy in the same frame, before Init runs.
        tScene.MainController = pController;
        return tScene;
    }

    [Fact]
    public void LifecycleRunsInOrderWaitingForTheControllerAndTheScene()
    {
        Controller tController = new Controller();
        Scene tScene = AddScene(tController);
        GameObject tUiPrefab = Resources.PutPrefab("scene ui", pRoot => { });
        // With a UI prefab set, InitUI puts a copy of it under the controller's UI root, as
        // checked below.
        tScene.sceneUIObjectPrefab = tUiPrefab;
        // The scene is held unready so the test can show that controller readiness alone does not
        // start setup.
        tScene.ReadyForInit = false;
        Assert.Empty(tController.Log);

        // Init runs a frame later, then the set-up waits for both the controller and the scene.
        EngineLoop.Step(3);
        Assert.Equal(new[] { "Init" }, tController.Log);
        tController.InitReady = true;
        EngineLoop.Step(2);
        // Two frames with only the controller ready add nothing after Init.
        Assert.Equal(new[] { "Init" }, tController.Log);
        tScene.ReadyForInit = true;
        EngineLoop.Step(1);
        // One frame runs the whole setup chain. It stops at WillEnter because PlayReady is still
        // false.
        Assert.Equal(new[] { "Init", "ElementTypes", "Record", "InitContent", "InitUI", "Inited", "WillEnter" }, tController.Log);
        Assert.Equal(tController.SceneUIRootTrans, tScene.UiRoot.parent);

        EngineLoop.Step(2);
        Assert.Equal("WillEnter", tController.Log[tController.Log.Count - 1]);
        // No PlayUpdate has run before PlayReady is set.
        Assert.Equal(0, tScene.PlayUpdates);
        tController.PlayReady = true;
        EngineLoop.Step(4);
        // PlayStart and DidEnter follow the seven setup entries at indices 7 and 8, and updates
        // then run each frame.
        Assert.Equal(new[] { "PlayStart", "DidEnter" }, tController.Log.GetRange(7, 2));
        Assert.True(tScene.PlayUpdates >= 3);

        // After PlayEnd play stops at once; the exit waits for the controller and for the scene.
        tController.Log.Clear();
        tScene.End();
        // Snapshot of the update count, to show that no update runs after PlayEnd.
        int tUpdates = tScene.PlayUpdates;
        // The controller is ready to exit and the scene is not, so the exit has to wait for the
        // scene.
        tScene.ReadyForExit = false;
        tController.ExitReady = true;
        EngineLoop.Step(3);
        Assert.Equal(tUpdates, tScene.PlayUpdates);
        Assert.Equal(new[] { "PlayEnd" }, tController.Log);
        tScene.ReadyForExit = true;
        EngineLoop.Step(2);
        // The exit runs in reverse: UI, then content, then the recorded infos are resumed, then
        // Clean. There is no background step.
        Assert.Equal(new[] { "PlayEnd", "WillExit", "CleanUI", "CleanContent", "Resume", "Clean", "DidExit" }, tController.Log);
        Assert.Null(tScene.UiRoot);
        Assert.Equal(0, tController.SceneUIRootTrans.childCount);
        // The x of 3 set in InitContent is back at zero after exit.
        Assert.Equal(Vector3.zero, tController.SceneContentRootTrans.localPosition);

        // A re-activated scene runs its lifecycle again.
        tController.Log.Clear();
        tScene.gameObject.SetActive(false);
        // Turning the object off and on reruns the lifecycle. With every switch now true, the
        // chain runs through DidEnter in two frames.
        tScene.gameObject.SetActive(true);
        EngineLoop.Step(2);
        Assert.Equal(new[] { "Init", "ElementTypes", "Record", "InitContent", "InitUI", "Inited", "WillEnter", "PlayStart", "DidEnter" }, tController.Log);
    }

    [Fact]
    public void GesturesReachTheSceneOnlyInPlayWhenTakenAllowedAndNotYieldingToAHandledOne()
    {
        Controller tController = new Controller();
        // Every switch is on, so the scene reaches play after a few frames.
        tController.InitReady = tController.PlayReady = tController.ExitReady = true;
        Scene tScene = AddScene(tController);
        List<string> tLog = tController.Log;

        // Raised before the scene has reached play, so no Tap is logged.
        tController.GestureTapRecognizer.Raise(new TapGesture());
        EngineLoop.Step(3);
        Assert.DoesNotContain("Tap", tLog);
        tLog.Clear();

        // Up is not taken by this scene; tap is, and drag is taken by every scene.
        tController.GestureFingerUpRecognizer.Raise(new FingerUpEvent());
        tController.GestureTapRecognizer.Raise(new TapGesture());
        tController.GestureDragRecognizer.Raise(new DragGesture());
        // Up is missing from the log even though it was raised first.
        Assert.Equal(new[] { "Tap", "Drag" }, tLog);

        // The swipe yields to the drag handled during this touch, until the next finger goes down.
        tController.GestureSwipeRecognizer.Raise(new SwipeGesture());
        Assert.Equal(new[] { "Tap", "Drag" }, tLog);
        // A finger down starts a new touch and clears the handled drag, so the next swipe gets
        // through.
        tController.GestureFingerDownRecognizer.Raise(new FingerDownEvent());
        tController.GestureSwipeRecognizer.Raise(new SwipeGesture());
        Assert.Equal(new[] { "Tap", "Drag", "Swipe" }, tLog);

        // A drag the scene did not handle holds no swipe back.
        tLog.Clear();
        tController.GestureFingerDownRecognizer.Raise(new FingerDownEvent());
        tScene.DragHandled = false;
        tController.GestureDragRecognizer.Raise(new DragGesture());
        tController.GestureSwipeRecognizer.Raise(new SwipeGesture());
        Assert.Equal(new[] { "Drag", "Swipe" }, tLog);

        tLog.Clear();
        // While touch is not allowed, the tap is dropped.
        tScene.TouchAllowed = false;
        tController.GestureTapRecognizer.Raise(new TapGesture());
        tScene.TouchAllowed = true;
        tScene.End();
        tController.GestureTapRecognizer.Raise(new TapGesture());
        EngineLoop.Step(2);
        tController.GestureTapRecognizer.Raise(new TapGesture());
        // Neither the refused tap nor the taps after PlayEnd reach the scene; only lifecycle
        // entries remain.
        Assert.Equal(new[] { "PlayEnd", "WillExit", "CleanUI", "CleanContent", "Resume", "Clean", "DidExit" }, tLog);
    }
}
