using UnityEngine;

namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// The bundle of one model pack: the icon atlases of its items, and the meshes and textures of its
	/// model items.
	/// </summary>
	public class TallenorDressModelPackBundleRefData : TallenorAssetBundleRefData {
		public TallenorDressStylePackInfo IconPackInfo;

		public TallenorDressModelPackBundleRefData(string pModelPack) : base(pModelPack) {
			IconPackInfo = new TallenorDressStylePackInfo(pModelPack);
		}

		public Texture UseTexture(string pTextureName) {
			return UseAsset(pTextureName, typeof(Texture2D)) as Texture;
		}

		public void UnuseTexture(string pTextureName) {
			UnuseAsset(pTextureName, typeof(Texture2D));
		}

		internal Mesh UseMesh(string pMeshName) {
			return UseAsset(pMeshName, typeof(Mesh)) as Mesh;
		}

		internal void UnuseMesh(string pMeshName) {
			UnuseAsset(pMeshName, typeof(Mesh));
		}

		internal void CleanAllUnusedModels() {
			CleanUnusedAssets(pType => pType != typeof(UIAtlas));
		}
	}
}
