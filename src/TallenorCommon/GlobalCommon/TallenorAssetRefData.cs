using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A counted reference to one asset. Users take a use before showing the asset and give it back
    /// after; CleanAllUnusedDatas unloads the asset once no use is left, and the next use loads it
    /// again. An asset named in Resources is loaded from there; an asset handed in (a picked photo)
    /// has no name, so it is kept.
    /// </summary>
    public class TallenorAssetRefData {
        private string mAssetName;
        private Object mAsset;
        private int mUseCount;

        public TallenorAssetRefData() {
        }

        public TallenorAssetRefData(string pAssetName) {
            mAssetName = pAssetName;
        }

        public TallenorAssetRefData(Object pAsset) {
            mAsset = pAsset;
        }

        /// <summary>
        /// Assets here are local (Resources or handed in), so they are ready at once.
        /// </summary>
        public virtual bool IsDownloaded {
            get {
                return true;
            }
        }

        public virtual void CleanAllUnusedDatas() {
            if (mUseCount > 0 || mAsset == null || string.IsNullOrEmpty(mAssetName)) {
                return;
            }

            Resources.UnloadAsset(mAsset);
            mAsset = null;
        }

        protected Object UseAssetOfType(Type pType) {
            if (mAsset == null && !string.IsNullOrEmpty(mAssetName)) {
                mAsset = Resources.Load(mAssetName, pType);
            }

            mUseCount++;
            return mAsset;
        }

        protected void UnuseAssetOnce() {
            if (mUseCount > 0) {
                mUseCount--;
            }
        }
    }
}
