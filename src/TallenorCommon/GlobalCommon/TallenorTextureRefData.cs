using UnityEngine;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A counted reference to a texture: one in Resources by name, or one handed in (e.g. a photo
    /// picked from the album).
    /// </summary>
    public class TallenorTextureRefData : TallenorAssetRefData {

        public TallenorTextureRefData(string pTextureName) : base(pTextureName) {
        }

        public TallenorTextureRefData(Texture2D pTexture) : base(pTexture) {
        }

        public Texture2D UseTexture() {
            return UseAssetOfType(typeof(Texture2D)) as Texture2D;
        }

        public void UnuseTexture() {
            UnuseAssetOnce();
        }
    }
}
