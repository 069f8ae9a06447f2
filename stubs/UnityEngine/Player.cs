// Stand-in for Unity's player services (Unity is not rebuilt here): Time, Screen, Input, Debug, Application,
// PlayerPrefs and SystemInfo. The player here is the editor on this machine: no internet, a fixed screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        private static float sTimeScale = 1f;

        public static float timeScale {
            get { return sTimeScale; }
            set { sTimeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float pSeconds)
        {
            frameCount++;
            unscaledDeltaTime = pSeconds;
            unscaledTime += pSeconds;
            realtimeSinceStartup += pSeconds;
            deltaTime = pSeconds * sTimeScale;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            sTimeScale = 1f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768 in this stub, where Unity reports the current window or display
        /// size in pixels.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
        public static float dpi { get { return 132f; } }
        /// <summary>
        /// Always true here, and a value set is ignored; in Unity, setting it switches the player
        /// between full screen and windowed mode.
        /// </summary>
        public static bool fullScreen { get { return true; } set { } }
        public static int sleepTimeout { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> sPressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; }

        /// <summary>Stand-in only: the key goes down in the next frame and up again after it.</summary>
        public static void PressKey(KeyCode pKey)
        {
            sPressed.Add(pKey);
        }

        public static bool GetKeyDown(KeyCode pKey)
        {
            return sDown.Contains(pKey);
        }

        public static bool GetKey(KeyCode pKey)
        {
            return sDown.Contains(pKey);
        }

        public static bool GetKeyUp(KeyCode pKey)
        {
            // Always false in this stub, so a key pressed with PressKey never reports its release;
            // Unity returns true in the frame the key is released.
            return false;
        }

        /// <summary>
        /// Every mouse button query here gives false and touchCount gives zero, while Unity reports
        /// the real mouse and touch state.
        /// </summary>
        public static bool GetMouseButton(int pButton)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int pButton)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int pButton)
        {
            return false;
        }

        public static int touchCount {
            get { return 0; }
        }

        internal static void BeginFrame()
        {
            sDown.Clear();
            sDown.UnionWith(sPressed);
            sPressed.Clear();
        }

        internal static void ResetState()
        {
            sPressed.Clear();
            sDown.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Menu = 319
    }

    public static class Debug
    {
        /// <summary>
        /// Fixed to false here, unlike Unity, where it is always true in the editor, even though
        /// Application.isEditor below is true.
        /// </summary>
        public static bool isDebugBuild {
            get { return false; }
        }

        public static void Log(object pMessage)
        {
            Write("Log", pMessage);
        }

        /// <summary>
        /// The context argument is ignored here; Unity uses it to highlight that object when the
        /// message is selected in the console.
        /// </summary>
        public static void Log(object pMessage, Object pContext)
        {
            Write("Log", pMessage);
        }

        public static void LogWarning(object pMessage)
        {
            Write("Warning", pMessage);
        }

        public static void LogWarning(object pMessage, Object pContext)
        {
            Write("Warning", pMessage);
        }

        public static void LogError(object pMessage)
        {
            Write("Error", pMessage);
        }

        public static void LogError(object pMessage, Object pContext)
        {
            Write("Error", pMessage);
        }

        public static void LogFormat(string pFormat, params object[] pArgs)
        {
            Write("Log", string.Format(pFormat, pArgs));
        }

        public static void LogWarningFormat(string pFormat, params object[] pArgs)
        {
            Write("Warning", string.Format(pFormat, pArgs));
        }

        public static void LogErrorFormat(string pFormat, params object[] pArgs)
        {
            Write("Error", string.Format(pFormat, pArgs));
        }

        public static void LogException(Exception pException)
        {
            Write("Exception", pException);
        }

        /// <summary>
        /// The Draw methods do nothing here, where Unity draws the line or ray in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 pStart, Vector3 pEnd)
        {
        }

        public static void DrawLine(Vector3 pStart, Vector3 pEnd, Color pColor)
        {
        }

        public static void DrawRay(Vector3 pStart, Vector3 pDirection)
        {
        }

        public static void DrawRay(Vector3 pStart, Vector3 pDirection, Color pColor)
        {
        }

        /// <summary>The console of the player: standard error, so a program's own output stays apart.</summary>
        private static void Write(string pKind, object pMessage)
        {
            Console.Error.WriteLine("[" + pKind + "] " + pMessage);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Application
    {
        public static RuntimePlatform platform {
            // A fixed platform whatever machine runs the stub; Unity reports the platform it is
            // actually running on.
            get { return RuntimePlatform.WindowsEditor; }
        }

        public static bool isEditor {
            get { return true; }
        }

        public static bool isMobilePlatform {
            get { return false; }
        }

        public static NetworkReachability internetReachability {
            get { return NetworkReachability.NotReachable; }
        }

        public static SystemLanguage systemLanguage {
            get { return SystemLanguage.English; }
        }

        public static string dataPath {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets"); }
        }

        public static string streamingAssetsPath {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string persistentDataPath {
            get { return CreatedFolder("persistent"); }
        }

        public static string temporaryCachePath {
            get { return CreatedFolder("cache"); }
        }

        private static string CreatedFolder(string pName)
        {
            string tPath = Path.Combine(Path.GetTempPath(), "wedding-game-" + Environment.UserName, pName);
            Directory.CreateDirectory(tPath);
            return tPath;
        }

        public static string loadedLevelName { get; internal set; } = string.Empty;

        public static bool isQuitting { get; private set; }

        public static string unityVersion {
            get { return "5.6.7f1"; }
        }

        public static int targetFrameRate { get; set; }

        /// <summary>Loads the level at the end of the frame; objects not kept by DontDestroyOnLoad go.</summary>
        public static void LoadLevel(string pName)
        {
            EngineLoop.RequestLevel(pName);
        }

        public static void Quit()
        {
            isQuitting = true;
        }

        /// <summary>No browser is opened here; the last address asked for is kept.</summary>
        public static void OpenURL(string pUrl)
        {
            lastOpenedURL = pUrl;
        }

        public static string lastOpenedURL { get; private set; }

        /// <summary>
        /// Writes nothing here, where Unity saves a PNG screenshot under the given file name.
        /// </summary>
        public static void CaptureScreenshot(string pFileName)
        {
        }

        internal static void ResetState()
        {
            isQuitting = false;
            lastOpenedURL = null;
            loadedLevelName = string.Empty;
        }
    }

    /// <summary>Values set are read back at once; Save keeps them on the device, so that they are there again when
    /// the app is opened anew (EngineLoop.Reset(true)), while values not saved are lost then.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();
        private static readonly Dictionary<string, object> sSaved = new Dictionary<string, object>();

        public static void SetInt(string pKey, int pValue) { sValues[pKey] = pValue; }
        public static void SetFloat(string pKey, float pValue) { sValues[pKey] = pValue; }
        public static void SetString(string pKey, string pValue) { sValues[pKey] = pValue; }

        public static int GetInt(string pKey, int pDefault = 0)
        {
            object tValue;
            return sValues.TryGetValue(pKey, out tValue) && tValue is int ? (int)tValue : pDefault;
        }

        public static float GetFloat(string pKey, float pDefault = 0f)
        {
            object tValue;
            return sValues.TryGetValue(pKey, out tValue) && tValue is float ? (float)tValue : pDefault;
        }

        public static string GetString(string pKey, string pDefault = "")
        {
            object tValue;
            return sValues.TryGetValue(pKey, out tValue) && tValue is string ? (string)tValue : pDefault;
        }

        public static bool HasKey(string pKey) { return sValues.ContainsKey(pKey); }
        public static void DeleteKey(string pKey) { sValues.Remove(pKey); }
        public static void DeleteAll() { sValues.Clear(); }

        public static void Save()
        {
            sSaved.Clear();
            foreach (KeyValuePair<string, object> tPair in sValues) {
                sSaved[tPair.Key] = tPair.Value;
            }
        }

        /// <summary>The app opens anew: the saved values come back, or, on a new device, none.</summary>
        internal static void Reload(bool pKeepSaved)
        {
            sValues.Clear();
            if (!pKeepSaved) {
                sSaved.Clear();
            }
            foreach (KeyValuePair<string, object> tPair in sSaved) {
                sValues[tPair.Key] = tPair.Value;
            }
        }
    }

    public static class SystemInfo
    {
        /// <summary>Stable on this machine: derived from the machine's id or its name.</summary>
        public static string deviceUniqueIdentifier {
            get {
                string tSeed = Environment.MachineName;
                try {
                    if (File.Exists("/etc/machine-id")) {
                        tSeed = File.ReadAllText("/etc/machine-id").Trim();
                    }
                } catch (IOException) {
                }
                using (System.Security.Cryptography.SHA1 tSha = System.Security.Cryptography.SHA1.Create()) {
                    byte[] tHash = tSha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(tSeed));
                    return BitConverter.ToString(tHash).Replace("-", string.Empty).ToLowerInvariant();
                }
            }
        }

        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 2048; } }
        public static int graphicsMemorySize { get { return 512; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }
}
