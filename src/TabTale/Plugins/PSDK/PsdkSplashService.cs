/*
 * Facade that picks a platform splash implementation once, at construction, from
 * Application.platform, then forwards every call to it. The iPhone, Android and editor platforms
 * each get their own class, and any other platform throws at construction.
 */
using System;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PsdkSplashService : IPsdkService, IPsdkSplash
    {
        private IPsdkSplash _impl;

        public PsdkSplashService(IPsdkServiceManager sm)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    // Implementations receive the manager's inner implementation, not the facade
                    // manager itself.
                    _impl = new IphonePsdkSplash(sm.GetImplementation());
                    break;
                case RuntimePlatform.Android:
                    _impl = new AndroidPsdkSplash(sm.GetImplementation());
                    break;
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    _impl = new UnityEditorPsdkSplash(sm.GetImplementation());
                    break;
                default:
                    // Standalone players and other runtimes stop here, so a service is never built
                    // without an implementation.
                    throw new Exception("Platform not supported for Splash.");
            }
        }

        #region IPsdkSplash implementation

        public bool SetupSplash()
        {
            return _impl.SetupSplash();
        }

        public IPsdkSplash GetImplementation()
        {
            // Returns the wrapped platform object, not this facade.
            return _impl;
        }

        #endregion

        public void psdkStartedEvent()
        {
            _impl.psdkStartedEvent();
        }
    }
}
