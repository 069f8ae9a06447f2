/*
 * iOS splash implementation that forwards setup to a native function linked into the app binary
 * and ignores the started event.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    class IphonePsdkSplash : IPsdkService, IPsdkSplash
    {

        #region interface
        /// <summary>
        /// "__Internal" binds to a symbol statically linked into the iOS player rather than a
        /// separate library.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "psdkSetupUnitySplash")]
        private static extern bool psdkSetupUnitySplash();
        #endregion

        /// <summary>
        /// The manager argument is not kept, because setup needs only the native call.
        /// </summary>
        public IphonePsdkSplash(IPsdkServiceManager sm)
        {
        }

        public bool SetupSplash()
        {
            return psdkSetupUnitySplash();
        }

        public IPsdkSplash GetImplementation()
        {
            return this;
        }

        #region IPsdkService
        public void psdkStartedEvent()
        {

        }
        #endregion
    }
}
