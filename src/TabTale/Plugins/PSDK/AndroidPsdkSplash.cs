/*
 * Android splash setup: creates a Java UnitySplashDelegate and registers it through a static Java
 * call on the service manager's class.
 */
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class AndroidPsdkSplash : IPsdkService, IPsdkAndroidService, IPsdkSplash
    {
        private AndroidPsdkServiceMgr _sm;

        public AndroidPsdkSplash(IPsdkServiceManager sm)
        {
            // Uses an `as` cast, so _sm is null if the manager is not an AndroidPsdkServiceMgr.
            _sm = sm as AndroidPsdkServiceMgr;
        }

        #region IPsdkSplash implementation

        public bool SetupSplash()
        {
            AndroidJavaClass javaClass = _sm.JavaClass;
            AndroidJavaObject splashDelegate = new AndroidJavaObject("com.tabtale.publishingsdk.unity.UnitySplashDelegate");
            // The delegate object is created on the Java side before being handed to the static
            // setSplashDelegate method.
            javaClass.CallStatic("setSplashDelegate", splashDelegate);
            // Reports success unconditionally once the Java calls return without throwing.
            return true;
        }

        public IPsdkSplash GetImplementation()
        {
            return this;
        }

        #endregion
        public AndroidJavaObject GetUnityJavaObject()
        {
            return null;
        }

        public void psdkStartedEvent()
        {
            AndroidJavaObject pObject = GetUnityJavaObject();

        }
    }
}
