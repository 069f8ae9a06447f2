// Stand-in only (Unity is not rebuilt here): the player's frame loop. It keeps the live objects, calls the message
// methods (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationPause), resumes coroutines,
// destroys at the end of the frame and loads levels. The host and the tests drive it; the game never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<GameObject> sObjects = new List<GameObject>();
        private static readonly List<Component> sComponents = new List<Component>();
        private static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
        private static readonly Dictionary<string, Action> sLevels = new Dictionary<string, Action>();
        private static string sPendingLevel;
        [ThreadStatic] private static int sBuildingAsset;

        /// <summary>Seconds of game time one Step advances (before Time.timeScale).</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>Exceptions thrown by message methods and coroutines; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static bool BuildingAsset {
            get { return sBuildingAsset > 0; }
        }

        /// <summary>Objects created inside the action are assets (a prefab's parts): not in the scene, never woken.</summary>
        internal static void BuildAsset(Action pBuild)
        {
            sBuildingAsset++;
            try {
                pBuild();
            } finally {
                sBuildingAsset--;
            }
        }

        /// <summary>Puts in a level that Application.LoadLevel can load: the action creates its objects.</summary>
        public static void PutLevel(string pName, Action pBuild)
        {
            sLevels[pName] = pBuild;
        }

        /// <summary>Advances the given number of frames.</summary>
        public static void Step(int pFrames = 1)
        {
            for (int i = 0; i < pFrames; i++) {
                StepFrame();
            }
        }

        /// <summary>Steps frames until the condition holds; false when the given game seconds pass first.</summary>
        public static bool RunUntil(Func<bool> pCondition, float pMaxSeconds = 60f)
        {
            float tEnd = Time.realtimeSinceStartup + pMaxSeconds;
            while (!pCondition()) {
                if (Time.realtimeSinceStartup >= tEnd) {
                    return false;
                }
                StepFrame();
            }
            return true;
        }

        /// <summary>Sends OnApplicationPause to every active script, as the player does when the app is suspended or resumed.</summary>
        public static void SendApplicationPause(bool pPause)
        {
            foreach (Component tComponent in sComponents.ToArray()) {
                if (tComponent is MonoBehaviour && IsActive(tComponent)) {
                    InvokeMessage(tComponent, "OnApplicationPause", pPause, true);
                }
            }
        }

        /// <summary>Closes the app: destroys every object and clears the clock (and FrameTime), input, put-in assets and levels. The app
        /// then opens anew on the same device (keeping what PlayerPrefs saved and the store's purchases) or, by default,
        /// on a new one.</summary>
        public static void Reset(bool pKeepSavedPrefs = false)
        {
            foreach (GameObject tGo in sObjects.ToArray()) {
                if (tGo.transform.parent == null) {
                    tGo.DestroyNow();
                }
            }
            sObjects.Clear();
            sComponents.Clear();
            sCoroutines.Clear();
            sDestroyQueue.Clear();
            sLevels.Clear();
            sPendingLevel = null;
            Exceptions.Clear();
            FrameTime = 1f / 30f;
            Time.ResetClock();
            Input.ResetState();
            PlayerPrefs.Reload(pKeepSavedPrefs);
            Resources.ResetAssets();
            Application.ResetState();
            if (!pKeepSavedPrefs) {
                Unibiller.ResetState();
            }
        }

        private static void StepFrame()
        {
            // Each frame advances the clock by the fixed FrameTime in this stub, unlike Unity,
            // where deltaTime is the real time the last frame took.
            Time.Advance(FrameTime);
            Input.BeginFrame();

            foreach (Component tComponent in sComponents.ToArray()) {
                MonoBehaviour tBehaviour = tComponent as MonoBehaviour;
                if (tBehaviour != null && !tBehaviour.mStarted && tBehaviour.mAwoken && tBehaviour.enabled && IsActive(tBehaviour)) {
                    tBehaviour.mStarted = true;
                    InvokeMessage(tBehaviour, "Start", null, false);
                }
            }
            // FixedUpdate runs exactly once per frame in this stub; Unity runs it zero or more
            // times per frame, once per Time.fixedDeltaTime of elapsed game time.
            CallOnStarted("FixedUpdate");
            CallOnStarted("Update");
            RunCoroutines(false);
            foreach (Component tComponent in sComponents.ToArray()) {
                IEngineTick tTick = tComponent as IEngineTick;
                if (tTick != null && (!(tComponent is Behaviour) || ((Behaviour)tComponent).enabled) && IsActive(tComponent)) {
                    tTick.EngineTick(Time.deltaTime);
                }
            }
            CallOnStarted("LateUpdate");
            GUI.Labels.Clear();
            // OnGUI is called once per frame in this stub; Unity calls it several times per frame,
            // once for layout and repaint and once for each input event.
            CallOnStarted("OnGUI");
            RunCoroutines(true);
            ProcessDestroyQueue();
            if (sPendingLevel != null) {
                LoadPendingLevel();
            }
        }

        private static void CallOnStarted(string pMessage)
        {
            foreach (Component tComponent in sComponents.ToArray()) {
                MonoBehaviour tBehaviour = tComponent as MonoBehaviour;
                if (tBehaviour != null && tBehaviour.mStarted && tBehaviour.enabled && IsActive(tBehaviour)) {
                    InvokeMessage(tBehaviour, pMessage, null, false);
                }
            }
        }

        private static bool IsActive(Component pComponent)
        {
            return !pComponent.mDestroyed && pComponent.mGameObject.IsLive && pComponent.mGameObject.activeInHierarchy;
        }

        private static void RunCoroutines(bool pAtEndOfFrame)
        {
            foreach (Coroutine tCoroutine in sCoroutines.ToArray()) {
                if (!tCoroutine.mDone && tCoroutine.IsReady(pAtEndOfFrame)) {
                    tCoroutine.Advance(pAtEndOfFrame);
                }
            }
            sCoroutines.RemoveAll(c => c.mDone);
        }

        internal static void StartRoutine(Coroutine pCoroutine)
        {
            sCoroutines.Add(pCoroutine);
            pCoroutine.Advance(false);
        }

        internal static void StopRoutines(MonoBehaviour pOwner, string pMethodName, IEnumerator pRoutine)
        {
            foreach (Coroutine tCoroutine in sCoroutines) {
                if (tCoroutine.mOwner != pOwner) {
                    continue;
                }
                if ((pMethodName == null && pRoutine == null) || (pMethodName != null && tCoroutine.mMethodName == pMethodName) || (pRoutine != null && tCoroutine.mRoutine == pRoutine)) {
                    tCoroutine.Stop();
                }
            }
        }

        internal static void ReportException(Exception pException)
        {
            if (pException is TargetInvocationException && pException.InnerException != null) {
                pException = pException.InnerException;
            }
            Exceptions.Add(pException);
            Debug.LogException(pException);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return sObjects.ToArray();
        }

        internal static void Register(GameObject pObject)
        {
            if (!pObject.mIsAsset) {
                sObjects.Add(pObject);
            }
        }

        internal static void Unregister(GameObject pObject)
        {
            sObjects.Remove(pObject);
        }

        internal static void RegisterComponent(Component pComponent)
        {
            sComponents.Add(pComponent);
        }

        internal static void QueueDestroy(Object pObject, float pDelay)
        {
            sDestroyQueue.Add(new KeyValuePair<Object, float>(pObject, Time.time + pDelay));
        }

        private static void ProcessDestroyQueue()
        {
            foreach (KeyValuePair<Object, float> tEntry in sDestroyQueue.ToArray()) {
                if (tEntry.Value <= Time.time) {
                    sDestroyQueue.Remove(tEntry);
                    tEntry.Key.DestroyNow();
                }
            }
        }

        internal static void RequestLevel(string pName)
        {
            sPendingLevel = pName;
        }

        private static void LoadPendingLevel()
        {
            string tName = sPendingLevel;
            sPendingLevel = null;
            foreach (GameObject tGo in sObjects.ToArray()) {
                if (tGo.transform.parent == null && !tGo.mDontDestroyOnLoad) {
                    tGo.DestroyNow();
                }
            }
            Action tBuild;
            if (sLevels.TryGetValue(tName, out tBuild)) {
                tBuild();
            } else {
                // Unlike this stub, Unity refuses to load a level that is not in the build: it
                // logs an error and keeps the current scene, so no objects are destroyed.
                Debug.LogWarning("Level '" + tName + "' was not put in; an empty level is loaded.");
            }
            Application.loadedLevelName = tName;
        }

        /// <summary>Awake once, then OnEnable when enabled, for a component on an active live object.</summary>
        internal static void AwakeAndEnable(Component pComponent)
        {
            MonoBehaviour tBehaviour = pComponent as MonoBehaviour;
            if (tBehaviour == null) {
                if (pComponent is Behaviour && !((Behaviour)pComponent).enabled) {
                    return;
                }
                pComponent.EngineEnable();
                return;
            }
            if (!tBehaviour.mAwoken) {
                tBehaviour.mAwoken = true;
                InvokeMessage(tBehaviour, "Awake", null, false);
            }
            if (tBehaviour.enabled && !tBehaviour.mEnableCalled && IsActive(tBehaviour)) {
                tBehaviour.mEnableCalled = true;
                InvokeMessage(tBehaviour, "OnEnable", null, false);
            }
        }

        internal static void Disable(Component pComponent)
        {
            MonoBehaviour tBehaviour = pComponent as MonoBehaviour;
            if (tBehaviour == null) {
                pComponent.EngineDisable();
                return;
            }
            if (tBehaviour.mEnableCalled) {
                tBehaviour.mEnableCalled = false;
                InvokeMessage(tBehaviour, "OnDisable", null, false);
            }
        }

        internal static void ActivateHierarchy(GameObject pRoot)
        {
            if (!pRoot.activeInHierarchy) {
                return;
            }
            foreach (Component tComponent in pRoot.mComponents.ToArray()) {
                if (tComponent.mGameObject == pRoot && pRoot.activeInHierarchy) {
                    AwakeAndEnable(tComponent);
                }
            }
            foreach (Transform tChild in pRoot.transform.Children.ToArray()) {
                ActivateHierarchy(tChild.gameObject);
            }
        }

        internal static void DeactivateHierarchy(GameObject pRoot)
        {
            if (!pRoot.activeSelf && pRoot.activeInHierarchy) {
                return;
            }
            foreach (Component tComponent in pRoot.mComponents.ToArray()) {
                Disable(tComponent);
                if (tComponent is MonoBehaviour) {
                    StopRoutines((MonoBehaviour)tComponent, null, null);
                }
            }
            foreach (Transform tChild in pRoot.transform.Children.ToArray()) {
                if (tChild.gameObject.activeSelf) {
                    DeactivateHierarchy(tChild.gameObject);
                }
            }
        }

        internal static void TearDown(Component pComponent, bool pWasActive)
        {
            if (pComponent.mDestroyed) {
                return;
            }
            MonoBehaviour tBehaviour = pComponent as MonoBehaviour;
            if (pWasActive) {
                Disable(pComponent);
            }
            if (tBehaviour != null) {
                if (tBehaviour.mAwoken) {
                    InvokeMessage(tBehaviour, "OnDestroy", null, false);
                }
                StopRoutines(tBehaviour, null, null);
            }
            pComponent.mDestroyed = true;
            sComponents.Remove(pComponent);
            if (!(pComponent is Transform)) {
                pComponent.mGameObject.mComponents.Remove(pComponent);
            }
        }

        private static MethodInfo FindMethod(Type pType, string pName)
        {
            string tKey = pType.FullName + "::" + pName;
            MethodInfo tMethod;
            if (sMethods.TryGetValue(tKey, out tMethod)) {
                return tMethod;
            }
            for (Type tType = pType; tType != null && tType != typeof(MonoBehaviour); tType = tType.BaseType) {
                foreach (MethodInfo tCandidate in tType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (tCandidate.Name == pName && tCandidate.GetParameters().Length <= 1 && !tCandidate.IsGenericMethodDefinition) {
                        tMethod = tCandidate;
                        break;
                    }
                }
                if (tMethod != null) {
                    break;
                }
            }
            sMethods[tKey] = tMethod;
            return tMethod;
        }

        /// <summary>Calls a message method by name; a coroutine method is started as a coroutine.</summary>
        internal static bool InvokeMessage(Component pTarget, string pName, object pValue, bool pHasValue)
        {
            MethodInfo tMethod = FindMethod(pTarget.GetType(), pName);
            if (tMethod == null) {
                return false;
            }
            object[] tArgs = tMethod.GetParameters().Length == 1 ? new object[] { pValue } : null;
            try {
                object tResult = tMethod.Invoke(pTarget, tArgs);
                if (tResult is IEnumerator && pTarget is MonoBehaviour) {
                    ((MonoBehaviour)pTarget).StartCoroutine((IEnumerator)tResult);
                }
            } catch (Exception e) {
                ReportException(e);
            }
            return true;
        }

        internal static IEnumerator InvokeForRoutine(MonoBehaviour pTarget, string pName, object pValue)
        {
            MethodInfo tMethod = FindMethod(pTarget.GetType(), pName);
            if (tMethod == null) {
                return null;
            }
            object[] tArgs = tMethod.GetParameters().Length == 1 ? new object[] { pValue } : null;
            return tMethod.Invoke(pTarget, tArgs) as IEnumerator;
        }
    }

    /// <summary>A built-in component that advances with the clock (animation, audio, particles).</summary>
    internal interface IEngineTick
    {
        void EngineTick(float pDeltaTime);
    }
}
