using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// The assets of one bundle, loaded by name from the resources under the bundle's name and held
	/// while they have users. Each Use takes a user and each Unuse gives one back; a clean-up drops
	/// the assets nobody uses, so the next Use loads them again.
	/// </summary>
	public class TallenorAssetBundleRefData {
		private class AssetRef {
			public Type type;
			public Object asset;
			public int uses;
		}

		private string mBundleName;
		private Dictionary<string, AssetRef> mAssetRefs = new Dictionary<string, AssetRef>();

		public TallenorAssetBundleRefData(string pBundleName) {
			mBundleName = pBundleName;
		}

		protected Object UseAsset(string pName, Type pType) {
			AssetRef tRef;
			if (!mAssetRefs.TryGetValue(pType.Name + ":" + pName, out tRef)) {
				tRef = new AssetRef();
				tRef.type = pType;
				tRef.asset = Resources.Load(mBundleName + "/" + pName, pType);
				mAssetRefs.Add(pType.Name + ":" + pName, tRef);
			}
			tRef.uses++;
			return tRef.asset;
		}

		protected void UnuseAsset(string pName, Type pType) {
			AssetRef tRef;
			if (mAssetRefs.TryGetValue(pType.Name + ":" + pName, out tRef) && tRef.uses > 0) {
				tRef.uses--;
			}
		}

		/// <summary>
		/// Drops the unused assets whose type the filter accepts (all of them when it is null).
		/// </summary>
		protected void CleanUnusedAssets(Predicate<Type> pOfType) {
			List<string> tUnusedKeys = new List<string>();
			foreach (KeyValuePair<string, AssetRef> tPair in mAssetRefs) {
				if (tPair.Value.uses <= 0 && (pOfType == null || pOfType(tPair.Value.type))) {
					tUnusedKeys.Add(tPair.Key);
				}
			}
			foreach (string tKey in tUnusedKeys) {
				mAssetRefs.Remove(tKey);
			}
		}

		public UIAtlas UseUiAtlas(string pAtlasName) {
			return UseAsset(pAtlasName, typeof(UIAtlas)) as UIAtlas;
		}

		public void UnuseUiAtlas(string pAtlasName) {
			UnuseAsset(pAtlasName, typeof(UIAtlas));
		}

		public void CleanAllUnusedDatas() {
			CleanUnusedAssets(null);
		}

		internal void CleanAllUnusedUiAtlases() {
			CleanUnusedAssets(pType => pType == typeof(UIAtlas));
		}
	}
}
