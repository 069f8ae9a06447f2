using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using TallenorCommon.GlobalCommon;

namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// Holds the dress configuration the game hands in (UI categories, model packs, light-effect
	/// categories, the dress pose animation) and the item catalogue of the model packs, read from the
	/// "DressCatalogue" resource: per style category its framing and slots, per pack its items. It
	/// answers the pack locks: a configured pack starts as its configuration says and a purchase
	/// unlocks it; a pack the game has not configured is hidden.
	/// </summary>
	public class TallenorDressAssetManager {
		private const string CatalogueResourceName = "DressCatalogue";

		private static TallenorDressAssetManager mSharedManager = null;

		private List<TallenorUIDressCategoryData> mUICategoryDatas = new List<TallenorUIDressCategoryData>();
		private Dictionary<string, TallenorDressModelPackConfigurationData> mPackConfigurations = new Dictionary<string, TallenorDressModelPackConfigurationData>();
		private HashSet<string> mLockedPacks = new HashSet<string>();
		// Packs unlocked by a new purchase, each with the ids of its items no longer flagged as new.
		private Dictionary<string, HashSet<string>> mNewUnlockedPacks = new Dictionary<string, HashSet<string>>();
		private HashSet<string> mLightEffectCategories = new HashSet<string>();
		private TallenorRoleIdleAnimPlayerData mRoleAnimationData;

		private bool mDatasAreReady = false;
		private Dictionary<string, TallenorDressGlobalCatetoryInfo> mCategoryInfos = new Dictionary<string, TallenorDressGlobalCatetoryInfo>();
		private List<TallenorDressModelPackBundleRefData> mPackBundles = new List<TallenorDressModelPackBundleRefData>();
		private List<List<TallenorDressStyleCategoryItemData>> mPackItemDatas = new List<List<TallenorDressStyleCategoryItemData>>();
		private Dictionary<string, TallenorDressStyleCategoryItemData> mStyleItemDatas = new Dictionary<string, TallenorDressStyleCategoryItemData>();
		private List<TallenorDressStyleCategoryItemData> mBasicItemDatas = new List<TallenorDressStyleCategoryItemData>();
		private Dictionary<string, Dictionary<string, TallenorDressIconCategoryItemData>> mSuitDatas = new Dictionary<string, Dictionary<string, TallenorDressIconCategoryItemData>>();

		public static TallenorDressAssetManager SharedManager {
			get {
				if (mSharedManager == null) {
					mSharedManager = new TallenorDressAssetManager();
				}
				return mSharedManager;
			}
		}

		#region Configuration
		/// <summary>
		/// Registers a UI category; one registered again under the same name replaces the old one.
		/// </summary>
		public void AddUICategoryData(TallenorUIDressCategoryData pUICategoryData) {
			mUICategoryDatas.RemoveAll(pData => pData.Name == pUICategoryData.Name);
			mUICategoryDatas.Add(pUICategoryData);
			if (mDatasAreReady) {
				LinkUICategoryItems(pUICategoryData);
			}
		}

		/// <summary>
		/// Sets the model packs the game uses; each starts locked or not as configured.
		/// </summary>
		public void InitConfigurationDatas(Dictionary<string, TallenorDressModelPackConfigurationData> pModelPackConfigurations) {
			mPackConfigurations = new Dictionary<string, TallenorDressModelPackConfigurationData>(pModelPackConfigurations);
			mLockedPacks.Clear();
			foreach (KeyValuePair<string, TallenorDressModelPackConfigurationData> tPair in mPackConfigurations) {
				if (tPair.Value.isLocked) {
					mLockedPacks.Add(tPair.Key);
				}
			}
		}

		/// <summary>
		/// Sets the categories whose dressed items show the dressed (light) effect. The set names them;
		/// the map, which the game fills with the same names, is not read.
		/// </summary>
		public void InitLightEffectCategoryConfigurationDatas(Dictionary<string, bool> pCategories, HashSet<string> pCategoryNames) {
			mLightEffectCategories = new HashSet<string>(pCategoryNames);
		}

		/// <summary>
		/// Sets the idle animation a character plays after dressing.
		/// </summary>
		public void InitRoleAnimationConfigurationDatas(TallenorRoleIdleAnimPlayerData pAnimPlayerData) {
			mRoleAnimationData = pAnimPlayerData;
		}
		#endregion

		#region Categories and suits
		public TallenorUIDressCategoryData DressUICategoryData(string pUICategoryName) {
			return mUICategoryDatas.Find(pData => pData.Name == pUICategoryName);
		}

		/// <summary>
		/// The framing and slots of a style category; one the catalogue does not describe keeps the
		/// whole character in view and takes no slot.
		/// </summary>
		public TallenorDressGlobalCatetoryInfo GetDressCategoryInfo(string pCategoryName) {
			TallenorDressGlobalCatetoryInfo tInfo;
			if (pCategoryName == null || !mCategoryInfos.TryGetValue(pCategoryName, out tInfo)) {
				tInfo = new TallenorDressGlobalCatetoryInfo();
			}
			return tInfo;
		}

		/// <summary>
		/// The items of each suit, by suit name and item name.
		/// </summary>
		public Dictionary<string, Dictionary<string, TallenorDressIconCategoryItemData>> SuitDatas {
			get {
				return mSuitDatas;
			}
		}
		#endregion

		#region Locks and new items
		public bool DressModelPackIsLocked(string pModelPack) {
			return mLockedPacks.Contains(pModelPack);
		}

		public bool DressModelPackIsHidden(string pModelPack) {
			return !mPackConfigurations.ContainsKey(pModelPack);
		}

		/// <summary>
		/// Unlocks the packs (a purchase's content). On a new purchase the items of a pack that was
		/// locked are flagged as new until each is picked.
		/// </summary>
		public void UnlockDressModelPack(string[] pModelPacks, bool pIsPurchasedNew) {
			foreach (string tModelPack in pModelPacks) {
				if (mLockedPacks.Remove(tModelPack) && pIsPurchasedNew) {
					mNewUnlockedPacks[tModelPack] = new HashSet<string>();
				}
			}
		}

		public bool DressStylePackIsItemNewUnlocked(TallenorDressStylePackInfo pPackInfo, string pItemId) {
			HashSet<string> tPickedIds;
			return mNewUnlockedPacks.TryGetValue(pPackInfo.name, out tPickedIds) && !tPickedIds.Contains(pItemId);
		}

		public void DressStylePackCancelNewUnlockFlag(TallenorDressStylePackInfo pPackInfo, string pItemId) {
			HashSet<string> tPickedIds;
			if (mNewUnlockedPacks.TryGetValue(pPackInfo.name, out tPickedIds)) {
				tPickedIds.Add(pItemId);
			}
		}
		#endregion

		#region Clean-up
		/// <summary>
		/// Drops the meshes and textures of the packs that no dressed item or painting uses.
		/// </summary>
		public void CleanAllUnusedModelDatas() {
			foreach (TallenorDressModelPackBundleRefData tBundle in mPackBundles) {
				tBundle.CleanAllUnusedModels();
			}
		}

		/// <summary>
		/// Drops the icon atlases that no icon button uses.
		/// </summary>
		public void CleanAllUnusedUiAtlasDatas() {
			foreach (TallenorDressModelPackBundleRefData tBundle in mPackBundles) {
				tBundle.CleanAllUnusedUiAtlases();
			}
		}
		#endregion

		#region For the dress controller
		internal bool DatasAreReady {
			get {
				return mDatasAreReady;
			}
		}

		internal List<TallenorDressStyleCategoryItemData> BasicItemDatas {
			get {
				return mBasicItemDatas;
			}
		}

		internal TallenorRoleIdleAnimPlayerData RoleAnimationData {
			get {
				return mRoleAnimationData;
			}
		}

		internal TallenorDressStyleCategoryItemData StyleItemData(string pItemName) {
			TallenorDressStyleCategoryItemData tItemData;
			mStyleItemDatas.TryGetValue(pItemName, out tItemData);
			return tItemData;
		}

		internal List<TallenorDressStyleCategoryItemData> StyleItemDatasOfCategory(string pCategory) {
			List<TallenorDressStyleCategoryItemData> tItemDatas = new List<TallenorDressStyleCategoryItemData>();
			foreach (TallenorDressStyleCategoryItemData tItemData in mStyleItemDatas.Values) {
				if (tItemData.StyleItemInfo.category == pCategory) {
					tItemDatas.Add(tItemData);
				}
			}
			return tItemDatas;
		}

		internal bool CategoryHasLightEffect(string pCategory) {
			return mLightEffectCategories.Contains(pCategory);
		}

		/// <summary>
		/// Reads the catalogue once and fills the registered UI categories with its items.
		/// </summary>
		internal void PrepareDatas() {
			if (!mDatasAreReady) {
				LoadCatalogue();
				mDatasAreReady = true;
			}
			foreach (TallenorUIDressCategoryData tUICategoryData in mUICategoryDatas) {
				LinkUICategoryItems(tUICategoryData);
			}
		}
		#endregion

		#region Catalogue
		private void LoadCatalogue() {
			XmlDocument tDocument = new XmlDocument();
			tDocument.LoadXml(Resources.Load(CatalogueResourceName).ToString());

			foreach (XmlElement tCategoryElement in tDocument.DocumentElement.SelectNodes("category")) {
				TallenorDressGlobalCatetoryInfo tCategoryInfo = new TallenorDressGlobalCatetoryInfo();
				if (tCategoryElement.HasAttribute("focus_pos")) {
					float[] tPos = ParseFloats(tCategoryElement.GetAttribute("focus_pos"));
					tCategoryInfo.focusPos = new Vector3(tPos[0], tPos[1], tPos[2]);
				}
				if (tCategoryElement.HasAttribute("focus_scale")) {
					tCategoryInfo.focusScale = ParseFloats(tCategoryElement.GetAttribute("focus_scale"))[0];
				}
				if (tCategoryElement.HasAttribute("focus_angle")) {
					tCategoryInfo.focusAngle = ParseFloats(tCategoryElement.GetAttribute("focus_angle"))[0];
				}
				// "slot:layers" pairs, e.g. "4:2" is layer bit 2 of slot 4.
				foreach (string tSlot in SplitList(tCategoryElement.GetAttribute("slots"))) {
					string[] tParts = tSlot.Split(':');
					int tSlotIndex = int.Parse(tParts[0], CultureInfo.InvariantCulture);
					tCategoryInfo.slotItemInfo.slotMaskCode |= 1 << tSlotIndex;
					tCategoryInfo.slotItemInfo.slotLayerMaskCodes[tSlotIndex] |= byte.Parse(tParts[1], CultureInfo.InvariantCulture);
				}
				mCategoryInfos[tCategoryElement.GetAttribute("name")] = tCategoryInfo;
			}

			foreach (XmlElement tPackElement in tDocument.DocumentElement.SelectNodes("pack")) {
				string tModelPack = tPackElement.GetAttribute("name");
				string tIconAtlas = tPackElement.GetAttribute("atlas");
				TallenorDressModelPackBundleRefData tBundle = new TallenorDressModelPackBundleRefData(tModelPack);
				List<TallenorDressStyleCategoryItemData> tPackItemDatas = new List<TallenorDressStyleCategoryItemData>();

				foreach (XmlElement tItemElement in tPackElement.SelectNodes("item")) {
					TallenorDressStyleItemInfo tItemInfo = new TallenorDressStyleItemInfo();
					tItemInfo.name = tItemElement.GetAttribute("name");
					tItemInfo.id = tItemInfo.name;
					tItemInfo.category = tItemElement.GetAttribute("category");
					tItemInfo.modelPack = tModelPack;
					tItemInfo.modelItem = AttributeOr(tItemElement, "model", tItemInfo.name);
					// Items of a pack with an icon atlas show their own name as the icon sprite.
					tItemInfo.iconInUiAtlas = tIconAtlas;
					tItemInfo.icon = string.IsNullOrEmpty(tIconAtlas) ? string.Empty : tItemInfo.name;
					tItemInfo.inSuits = SplitList(tItemElement.GetAttribute("suits"));

					TallenorDressMaterialInfo tMaterialInfo = new TallenorDressMaterialInfo();
					tMaterialInfo.commonPropertyInfo = new TallenorDressMaterialPropertyInfo();
					tMaterialInfo.commonPropertyInfo.textures = new string[] { AttributeOr(tItemElement, "texture", tItemInfo.name) };
					TallenorDressModelItemInfo tModelItemInfo = new TallenorDressModelItemInfo();
					tModelItemInfo.name = tItemInfo.modelItem;
					tModelItemInfo.materialInfos.Add(tMaterialInfo);
					tModelItemInfo.components = SplitList(tItemElement.GetAttribute("components"));

					TallenorDressStyleCategoryItemData tItemData = new TallenorDressStyleCategoryItemData();
					tItemData.itemInfo = tItemInfo;
					tItemData.linkedIconPackBundleData = tBundle;
					tItemData.linkedModelPackBundleData = tBundle;
					tItemData.linkedModelItemInfo = tModelItemInfo;
					tItemData.linkedSlotItemInfo = GetDressCategoryInfo(tItemInfo.category).slotItemInfo;

					tPackItemDatas.Add(tItemData);
					mStyleItemDatas[tItemInfo.name] = tItemData;
					if (tItemElement.GetAttribute("basic") == "true") {
						mBasicItemDatas.Add(tItemData);
					}
					foreach (string tSuit in tItemInfo.inSuits) {
						if (!mSuitDatas.ContainsKey(tSuit)) {
							mSuitDatas.Add(tSuit, new Dictionary<string, TallenorDressIconCategoryItemData>());
						}
						mSuitDatas[tSuit][tItemInfo.name] = tItemData;
					}
				}
				mPackBundles.Add(tBundle);
				mPackItemDatas.Add(tPackItemDatas);
			}
		}

		/// <summary>
		/// Gives the UI category, per pack in catalogue order, the pack's items in the category's style
		/// categories.
		/// </summary>
		private void LinkUICategoryItems(TallenorUIDressCategoryData pUICategoryData) {
			pUICategoryData.CategoryItemPackDatas.Clear();
			foreach (List<TallenorDressStyleCategoryItemData> tPackItemDatas in mPackItemDatas) {
				TallenorDressCategoryItemPackData tPackData = null;
				foreach (TallenorDressStyleCategoryItemData tItemData in tPackItemDatas) {
					if (Array.IndexOf(pUICategoryData.Categories, tItemData.StyleItemInfo.category) < 0) {
						continue;
					}
					if (tPackData == null) {
						tPackData = new TallenorDressCategoryItemPackData();
						pUICategoryData.CategoryItemPackDatas.Add(tPackData);
					}
					tPackData.ItemDatas.Add(tItemData.itemInfo.name, tItemData);
					tPackData.LinkedSlotItemInfo.AddSlotItemInfo(tItemData.linkedSlotItemInfo);
				}
			}
		}

		private static string AttributeOr(XmlElement pElement, string pName, string pDefault) {
			return pElement.HasAttribute(pName) ? pElement.GetAttribute(pName) : pDefault;
		}

		private static string[] SplitList(string pValue) {
			return pValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static float[] ParseFloats(string pValue) {
			return Array.ConvertAll(pValue.Split(','), pPart => float.Parse(pPart, CultureInfo.InvariantCulture));
		}
		#endregion
	}
}
