using UnityEngine;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// What depends on the device the game runs on.
    /// </summary>
    public static class TallenorPlatformSpecialSettings {

        /// <summary>
        /// The device's form of a Resources asset (atlas or texture); null when there is none. The
        /// game ships one form of each asset, so every device loads it under its own name.
        /// </summary>
        public static T LoadResourceMatchDevice<T>(string pResName) where T : Object {
            if (string.IsNullOrEmpty(pResName)) {
                return null;
            }

            return Resources.Load(pResName, typeof(T)) as T;
        }

        /// <summary>
        /// A device with less than 1 GB of memory.
        /// </summary>
        public static bool IsLowEndDevice {
            get {
                return SystemInfo.systemMemorySize < 1024;
            }
        }

        /// <summary>
        /// A device with at least 2 GB of memory and four cores.
        /// </summary>
        public static bool IsHighEndDevice {
            get {
                return SystemInfo.systemMemorySize >= 2048 && SystemInfo.processorCount >= 4;
            }
        }

        /// <summary>
        /// The file extension screenshots are saved with.
        /// </summary>
        public static string DefaultImageFormat {
            get {
                return "png";
            }
        }

        /// <summary>
        /// This device's id, the same on every run.
        /// </summary>
        public static string UUID {
            get {
                return SystemInfo.deviceUniqueIdentifier;
            }
        }

        public static bool CameraDeviceIsAvailable {
            get {
                return WebCamTexture.devices.Length > 0;
            }
        }
    }
}
