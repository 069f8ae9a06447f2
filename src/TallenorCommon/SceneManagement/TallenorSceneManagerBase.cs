using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;

namespace TallenorCommon.SceneManagement {

    /// <summary>
    /// Base of a scene's manager. Once its controller is set it runs the scene's lifecycle:
    /// Init; then, when the controller and the scene are ready, the set-up of its elements
    /// (background, content, UI), its sound setting, gestures and OnSceneWillEnter; when the controller lets it play,
    /// PlayStart and OnSceneDidEnter, then PlayUpdate every frame; after PlayEnd, when both are ready
    /// to exit, OnSceneWillExit, the clean-up and OnSceneDidExit. Re-activated, it runs it again.
    /// While it plays, the controller's gestures reach its ProcessScene* hooks.
    /// </summary>
    public abstract class TallenorSceneManagerBase : MonoBehaviour {

        [Flags]
        public enum SceneElementType {
            None = 0,
            UI = 1,
            Content = 2,
            Background = 4
        }

        public enum SceneStatus {
            None,
            SceneInit,
            SceneWillEnter,
            ScenePlay,
            SceneExit
        }

        /// <summary>
        /// The scene's UI, put under the controller's UI root in InitUI and removed in CleanUI.
        /// </summary>
        public GameObject sceneUIObjectPrefab;

        /// <summary>
        /// A background object for scenes that build their own backgrounds.
        /// </summary>
        public GameObject sceneBackgroundObjectPrefab;

        protected ITallenorSceneManagerController mMainController;
        protected SceneStatus mSceneStatus;
        protected SceneElementType mOwnedSceneElementTypes;
        protected TallenorGestureType mValidGestureTypes;

        /// <summary>
        /// A gesture yields to the gestures listed for it: it is ignored while one of them has been
        /// handled since the finger went down.
        /// </summary>
        protected Dictionary<TallenorGestureType, TallenorGestureType[]> mInferiorityGestureMaps = new Dictionary<TallenorGestureType, TallenorGestureType[]>();

        protected Transform mUiRootTrans;
        protected Transform mContentRootTrans;
        protected Transform mBackgroundRootTrans;
        protected Camera mMainCamera;

        /// <summary>
        /// The distance from the camera to the background, which backgrounds are sized for.
        /// </summary>
        protected float mBackgroundDistance;

        /// <summary>
        /// The content root's world position when the scene was set up.
        /// </summary>
        protected Vector3 mContentRootOriginPos;

        private TallenorGestureType mHandledGestureTypes;
        private bool mGesturesAreSubscribed;
        private Vector3 mContentRootOriginLocalPos;
        private Quaternion mContentRootOriginRotation;
        private Vector3 mContentRootOriginScale;
        private Vector3 mBackgroundRootOriginLocalPos;
        private Quaternion mBackgroundRootOriginRotation;
        private Vector3 mBackgroundRootOriginScale;

        public virtual ITallenorSceneManagerController MainController {
            set {
                mMainController = value;

                if (mMainController != null) {
                    mContentRootTrans = mMainController.SceneContentRootTrans;
                    mBackgroundRootTrans = mMainController.SceneBackgroundRootTrans;
                }
                mMainCamera = Camera.main;
            }
        }

        /// <summary>
        /// A retained scene is kept when it exits and re-activated later.
        /// </summary>
        public bool IsSceneRetained { get; set; }

        /// <summary>
        /// Handles the back key; true when it was used. Outside play the scene takes it and does
        /// nothing.
        /// </summary>
        public virtual bool ProcessBackEvent() {
            return mSceneStatus != SceneStatus.ScenePlay;
        }

        /// <summary>
        /// Turns the scene's own sounds on or off: the UI's click sounds and the scene's audio sources.
        /// </summary>
        public virtual void SwitchSceneSound(bool pEnabled) {
            if (mUiRootTrans != null) {
                foreach (UIPlaySound tSound in mUiRootTrans.GetComponentsInChildren<UIPlaySound>(true)) {
                    tSound.enabled = pEnabled;
                }
            }

            foreach (AudioSource tAudioSource in GetComponentsInChildren<AudioSource>(true)) {
                tAudioSource.mute = !pEnabled;
            }
        }

        #region Lifecycle

        private void OnEnable() {
            StartCoroutine(RunScene());
        }

        private void Update() {
            if (mSceneStatus == SceneStatus.ScenePlay) {
                PlayUpdate();
            }
        }

        private IEnumerator RunScene() {
            // Activation happens inside the controller's set-up, before it sets the controller.
            do {
                yield return null;
            } while (mMainController == null);

            mSceneStatus = SceneStatus.SceneInit;
            Init();

            // At least one frame between Init and the set-up: Init may load a level.
            do {
                yield return null;
            } while (!mMainController.IsReadyForSceneInit || !IsSceneReadyForInitialization);

            InitSceneElementTypes();
            RecordInitSceneInfos();
            InitBackgroundDistance();
            if (OwnsElement(SceneElementType.Background)) {
                InitBackground();
            }
            if (OwnsElement(SceneElementType.Content)) {
                InitContent();
            }
            if (OwnsElement(SceneElementType.UI)) {
                InitUI();
            }
            // Every scene starts in the current sound setting, not its prefab's.
            SwitchSceneSound(TallenorGlobalDefs.Settings_MusicIsOn);
            InitSceneGestureTypes();
            InitSceneGestureMaps();
            SubscribeGestures(true);
            ProcessWhenSceneInited();

            mSceneStatus = SceneStatus.SceneWillEnter;
            mMainController.OnSceneWillEnter(this);

            while (!mMainController.IsReadyForScenePlay) {
                yield return null;
            }

            PlayStart();
            // PlayStart itself may have ended the play.
            if (mSceneStatus == SceneStatus.SceneWillEnter) {
                mSceneStatus = SceneStatus.ScenePlay;
            }
            mMainController.OnSceneDidEnter(this);

            while (mSceneStatus == SceneStatus.ScenePlay) {
                yield return null;
            }

            // At least one frame's end between the end of play and the exit: what the scene winds up at the end
            // of the frame (a tutorial it closes) runs before the scene goes.
            do {
                yield return null;
            } while (!mMainController.IsReadyForSceneExit || !IsSceneReadyForExit);

            mMainController.OnSceneWillExit(this);

            SubscribeGestures(false);
            if (OwnsElement(SceneElementType.UI)) {
                CleanUI();
            }
            if (OwnsElement(SceneElementType.Content)) {
                CleanContent();
            }
            if (OwnsElement(SceneElementType.Background)) {
                CleanBackground();
            }
            ResumeInitSceneInfos();
            Clean();

            mSceneStatus = SceneStatus.None;
            mMainController.OnSceneDidExit(this);
        }

        private bool OwnsElement(SceneElementType pType) {
            return (mOwnedSceneElementTypes & pType) != 0;
        }

        protected virtual void Init() {
        }

        protected virtual void Clean() {
        }

        /// <summary>
        /// Subclasses add the elements they own: UI, Content, Background.
        /// </summary>
        protected virtual void InitSceneElementTypes() {
            mOwnedSceneElementTypes = SceneElementType.None;
        }

        protected virtual void InitBackgroundDistance() {
            if (mMainCamera == null || mBackgroundRootTrans == null) {
                mBackgroundDistance = 0f;
                return;
            }

            mBackgroundDistance = Vector3.Dot(mBackgroundRootTrans.position - mMainCamera.transform.position, mMainCamera.transform.forward);
        }

        protected virtual void InitBackground() {
        }

        protected virtual void CleanBackground() {
        }

        protected virtual void InitContent() {
        }

        protected virtual void CleanContent() {
        }

        protected virtual void InitUI() {
            if (sceneUIObjectPrefab != null && mMainController.SceneUIRootTrans != null) {
                mUiRootTrans = TallenorGlobalDefs.AddChild(mMainController.SceneUIRootTrans.gameObject, sceneUIObjectPrefab).transform;
            }
        }

        protected virtual void CleanUI() {
            if (mUiRootTrans != null) {
                Destroy(mUiRootTrans.gameObject);
                mUiRootTrans = null;
            }
        }

        /// <summary>
        /// Continuous gestures (drag, pinch, two-finger drag) reach every scene; subclasses add the
        /// others they take.
        /// </summary>
        protected virtual void InitSceneGestureTypes() {
            mValidGestureTypes = TallenorGestureType.Drag | TallenorGestureType.Pinch | TallenorGestureType.TwoFingerDrag;
        }

        protected virtual void InitSceneGestureMaps() {
            mInferiorityGestureMaps.Clear();
        }

        /// <summary>
        /// Records the roots' transforms that scenes move, to be put back when the scene exits.
        /// </summary>
        protected virtual void RecordInitSceneInfos() {
            if (mContentRootTrans != null) {
                mContentRootOriginPos = mContentRootTrans.position;
                mContentRootOriginLocalPos = mContentRootTrans.localPosition;
                mContentRootOriginRotation = mContentRootTrans.localRotation;
                mContentRootOriginScale = mContentRootTrans.localScale;
            }

            if (mBackgroundRootTrans != null) {
                mBackgroundRootOriginLocalPos = mBackgroundRootTrans.localPosition;
                mBackgroundRootOriginRotation = mBackgroundRootTrans.localRotation;
                mBackgroundRootOriginScale = mBackgroundRootTrans.localScale;
            }
        }

        protected virtual void ResumeInitSceneInfos() {
            if (mContentRootTrans != null) {
                mContentRootTrans.localPosition = mContentRootOriginLocalPos;
                mContentRootTrans.localRotation = mContentRootOriginRotation;
                mContentRootTrans.localScale = mContentRootOriginScale;
            }

            if (mBackgroundRootTrans != null) {
                mBackgroundRootTrans.localPosition = mBackgroundRootOriginLocalPos;
                mBackgroundRootTrans.localRotation = mBackgroundRootOriginRotation;
                mBackgroundRootTrans.localScale = mBackgroundRootOriginScale;
            }
        }

        protected virtual void ProcessWhenSceneInited() {
        }

        protected virtual void PlayStart() {
        }

        protected virtual void PlayUpdate() {
        }

        /// <summary>
        /// Leaves play: PlayUpdate and gestures stop, and the scene exits when it may.
        /// </summary>
        protected virtual void PlayEnd() {
            mSceneStatus = SceneStatus.SceneExit;
        }

        protected virtual bool IsSceneReadyForInitialization {
            get {
                return true;
            }
        }

        protected virtual bool IsSceneReadyForExit {
            get {
                return true;
            }
        }

        protected virtual bool AllowSceneTouch {
            get {
                return true;
            }
        }

        #endregion

        #region Gestures

        private void SubscribeGestures(bool pSubscribe) {
            if (pSubscribe == mGesturesAreSubscribed) {
                return;
            }
            mGesturesAreSubscribed = pSubscribe;
            mHandledGestureTypes = TallenorGestureType.None;

            TapRecognizer tTap = mMainController.GestureTapRecognizer;
            DragRecognizer tDrag = mMainController.GestureDragRecognizer;
            PinchRecognizer tPinch = mMainController.GesturePinchRecognizer;
            SwipeRecognizer tSwipe = mMainController.GestureSwipeRecognizer;
            DragRecognizer tTwoFingerDrag = mMainController.GestureTwoFingerDragRecognizer;
            FingerDownDetector tFingerDown = mMainController.GestureFingerDownRecognizer;
            FingerUpDetector tFingerUp = mMainController.GestureFingerUpRecognizer;

            if (pSubscribe) {
                if (tTap != null) tTap.OnGesture += OnTapGesture;
                if (tDrag != null) tDrag.OnGesture += OnDragGesture;
                if (tPinch != null) tPinch.OnGesture += OnPinchGesture;
                if (tSwipe != null) tSwipe.OnGesture += OnSwipeGesture;
                if (tTwoFingerDrag != null) tTwoFingerDrag.OnGesture += OnTwoFingerDragGesture;
                if (tFingerDown != null) tFingerDown.OnFingerDown += OnFingerDown;
                if (tFingerUp != null) tFingerUp.OnFingerUp += OnFingerUp;
            } else {
                if (tTap != null) tTap.OnGesture -= OnTapGesture;
                if (tDrag != null) tDrag.OnGesture -= OnDragGesture;
                if (tPinch != null) tPinch.OnGesture -= OnPinchGesture;
                if (tSwipe != null) tSwipe.OnGesture -= OnSwipeGesture;
                if (tTwoFingerDrag != null) tTwoFingerDrag.OnGesture -= OnTwoFingerDragGesture;
                if (tFingerDown != null) tFingerDown.OnFingerDown -= OnFingerDown;
                if (tFingerUp != null) tFingerUp.OnFingerUp -= OnFingerUp;
            }
        }

        /// <summary>
        /// A gesture reaches the hooks only while the scene plays, takes it and allows touch, and
        /// none of the gestures it yields to has been handled since the finger went down.
        /// </summary>
        private bool GestureIsAllowed(TallenorGestureType pType) {
            if (mSceneStatus != SceneStatus.ScenePlay || (mValidGestureTypes & pType) == 0 || !AllowSceneTouch) {
                return false;
            }

            TallenorGestureType[] tSuperiors;
            if (mInferiorityGestureMaps.TryGetValue(pType, out tSuperiors) && tSuperiors != null) {
                foreach (TallenorGestureType tSuperior in tSuperiors) {
                    if ((mHandledGestureTypes & tSuperior) != 0) {
                        return false;
                    }
                }
            }

            return true;
        }

        private void RecordHandled(TallenorGestureType pType, bool pHandled) {
            if (pHandled) {
                mHandledGestureTypes |= pType;
            }
        }

        private void OnTapGesture(TapGesture pGesture) {
            if (GestureIsAllowed(TallenorGestureType.Tap)) {
                RecordHandled(TallenorGestureType.Tap, ProcessSceneTapBeforeBase(pGesture) || ProcessSceneTapAfterBase(pGesture));
            }
        }

        private void OnDragGesture(DragGesture pGesture) {
            if (GestureIsAllowed(TallenorGestureType.Drag)) {
                RecordHandled(TallenorGestureType.Drag, ProcessSceneDragAfterBase(pGesture));
            }
        }

        private void OnPinchGesture(PinchGesture pGesture) {
            if (GestureIsAllowed(TallenorGestureType.Pinch)) {
                RecordHandled(TallenorGestureType.Pinch, ProcessScenePinchAfterBase(pGesture));
            }
        }

        private void OnSwipeGesture(SwipeGesture pGesture) {
            if (GestureIsAllowed(TallenorGestureType.Swipe)) {
                RecordHandled(TallenorGestureType.Swipe, ProcessSceneSwipeAfterBase(pGesture));
            }
        }

        private void OnTwoFingerDragGesture(DragGesture pGesture) {
            if (GestureIsAllowed(TallenorGestureType.TwoFingerDrag)) {
                RecordHandled(TallenorGestureType.TwoFingerDrag, ProcessSceneTwoFingerDragAfterBase(pGesture));
            }
        }

        private void OnFingerDown(FingerDownEvent pEvent) {
            // A new touch: what was handled during the last one no longer holds other gestures back.
            mHandledGestureTypes = TallenorGestureType.None;

            if (GestureIsAllowed(TallenorGestureType.Down)) {
                RecordHandled(TallenorGestureType.Down, ProcessScenePress(pEvent));
            }
        }

        private void OnFingerUp(FingerUpEvent pEvent) {
            if (GestureIsAllowed(TallenorGestureType.Up)) {
                RecordHandled(TallenorGestureType.Up, ProcessSceneUp(pEvent));
            }
        }

        /// <summary>
        /// The gesture hooks return true when they handled the gesture; the base handles none.
        /// </summary>
        protected virtual bool ProcessSceneTapBeforeBase(TapGesture pTapGesture) {
            return false;
        }

        protected virtual bool ProcessSceneTapAfterBase(TapGesture pTapGesture) {
            return false;
        }

        protected virtual bool ProcessSceneDragAfterBase(DragGesture pDragGesture) {
            return false;
        }

        protected virtual bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture) {
            return false;
        }

        protected virtual bool ProcessSceneSwipeAfterBase(SwipeGesture pSwipeGesture) {
            return false;
        }

        protected virtual bool ProcessSceneTwoFingerDragAfterBase(DragGesture pDragGesture) {
            return false;
        }

        protected virtual bool ProcessScenePress(FingerDownEvent pDownEvent) {
            return false;
        }

        protected virtual bool ProcessSceneUp(FingerUpEvent pUpEvent) {
            return false;
        }

        #endregion

        /// <summary>
        /// A background texture under the background root: pPrefab's copy (or a new object) with a
        /// UITexture as large as the camera's view at the background distance, scaled by pScale,
        /// showing the Resources texture pTextureResName undistorted.
        /// </summary>
        protected UITexture GenerateBackgroundUiTexture(Vector3 pScale, int pDepth, GameObject pPrefab, string pTextureResName) {
            GameObject tObject = (pPrefab != null) ? TallenorGlobalDefs.AddChild(mBackgroundRootTrans.gameObject, pPrefab)
                : TallenorGlobalDefs.AddChild(mBackgroundRootTrans.gameObject, "Background - " + pTextureResName);

            UITexture tUiTexture = tObject.GetComponent<UITexture>();
            if (tUiTexture == null) {
                tUiTexture = tObject.AddComponent<UITexture>();
            }

            tUiTexture.depth = pDepth;
            tObject.transform.localScale = pScale;

            if (mMainCamera != null) {
                float tViewHeight = mMainCamera.orthographic ? mMainCamera.orthographicSize * 2f
                    : 2f * mBackgroundDistance * Mathf.Tan(mMainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
                Vector3 tRootScale = mBackgroundRootTrans.lossyScale;
                tUiTexture.width = Mathf.Max(2, Mathf.RoundToInt(tViewHeight * mMainCamera.aspect / Mathf.Abs(tRootScale.x)));
                tUiTexture.height = Mathf.Max(2, Mathf.RoundToInt(tViewHeight / Mathf.Abs(tRootScale.y)));
            }

            if (!string.IsNullOrEmpty(pTextureResName)) {
                tUiTexture.mainTexture = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture>(pTextureResName);
                TallenorGlobalDefs.NormalizeUITextureUVRect(tUiTexture);
            }

            return tUiTexture;
        }
    }
}
