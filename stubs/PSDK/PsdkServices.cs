// Stand-in for the publisher SDK's ("PSDK") service side that the project's own splash files and the back key call
// use (the SDK is not here): the service and manager interfaces, the editor's service manager, which reads the
// PSDK config JSON from StreamingAssets/psdk.json, the editor's app-lifecycle manager, which keeps whether the
// splash has said it is done, the Android manager (never used here: the player is the editor) and PSDKMgr.
using System.IO;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkService
    {
    }

    public interface IPsdkAndroidService
    {
    }

    public interface IPsdkAppLifecycleManager
    {
        IPsdkAppLifecycleManager GetImplementation();
    }

    public interface IPsdkServiceManager
    {
        /// <summary>The PSDK config JSON text; null when there is none.</summary>
        string ConfigJson { get; }

        IPsdkServiceManager GetImplementation();

        IPsdkAppLifecycleManager GetAppLifecycleManager();
    }

    /// <summary>The service manager on the editor: the host makes one to start the splash service with.</summary>
    public class UnityEditorPsdkServiceMgr : IPsdkServiceManager
    {
        private readonly UnityEditorPsdkAppLifeCycleManager mAppLifecycleManager = new UnityEditorPsdkAppLifeCycleManager();

        public string ConfigJson {
            get {
                string tPath = Path.Combine(Application.streamingAssetsPath, "psdk.json");
                return File.Exists(tPath) ? File.ReadAllText(tPath) : null;
            }
        }

        public IPsdkServiceManager GetImplementation()
        {
            return this;
        }

        public IPsdkAppLifecycleManager GetAppLifecycleManager()
        {
            return mAppLifecycleManager;
        }
    }

    public class UnityEditorPsdkAppLifeCycleManager : IPsdkAppLifecycleManager
    {
        /// <summary>True once the splash has called SplashIsDone.</summary>
        public bool SplashDone { get; private set; }

        public void SplashIsDone()
        {
            SplashDone = true;
        }

        public IPsdkAppLifecycleManager GetImplementation()
        {
            return this;
        }
    }

    public class AndroidPsdkServiceMgr
    {
        public AndroidJavaClass JavaClass { get; private set; }
    }

    public class PSDKMgr
    {
        public static PSDKMgr Instance { get; } = new PSDKMgr();

        /// <summary>Whether the SDK took the back key for itself (to close its own view); it shows none here.</summary>
        public bool OnBackPressed()
        {
            return false;
        }
    }
}
