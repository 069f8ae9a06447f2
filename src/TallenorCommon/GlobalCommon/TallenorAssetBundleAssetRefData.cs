using UnityEngine;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A counted reference to one asset of type T of a content pack (the packs' assets are in
    /// Resources here).
    /// </summary>
    public class TallenorAssetBundleAssetRefData<T> : TallenorAssetRefData where T : Object {

        public TallenorAssetBundleAssetRefData(string pAssetName) : base(pAssetName) {
        }

        public T UseAsset() {
            return UseAssetOfType(typeof(T)) as T;
        }

        public void UnuseAsset() {
            UnuseAssetOnce();
        }
    }
}
