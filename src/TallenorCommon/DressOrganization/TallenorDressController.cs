using System;
using System.Collections.Generic;
using UnityEngine;
using TallenorCommon.GlobalCommon;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// Dresses one character at a time, the current dress character, and keeps for every character
	/// what it wears and what is queued for it. A dressed style item is a child object of the
	/// character named after its model item (the one it was built with, if any), whose
	/// SkinnedMeshRenderer (given the pack's mesh and textures, bound to the character's root bone) is
	/// listed under the item name. Changes are queued and
	/// applied by UpdateStyleItems: removals first, then additions, each addition taking off the
	/// dressed items of its category or of a clashing slot. The categories of the basic dress are
	/// never left empty: their items are only replaced, and a character gets the basic item of any of
	/// them it lacks. Locks are checked by the scenes; a random look uses only items the player has.
	/// </summary>
	public class TallenorDressController {
		private class CharacterDress {
			public Transform character;
			public Transform rootBone;
			public Dictionary<string, SkinnedMeshRenderer> renderers = new Dictionary<string, SkinnedMeshRenderer>();
			public Dictionary<string, TallenorDressStyleCategoryItemData> itemDatas = new Dictionary<string, TallenorDressStyleCategoryItemData>();
			public List<KeyValuePair<string, TallenorDressStyleCategoryItemData>> willAddItems = new List<KeyValuePair<string, TallenorDressStyleCategoryItemData>>();
			public List<KeyValuePair<string, TallenorDressStyleCategoryItemData>> willRemoveItems = new List<KeyValuePair<string, TallenorDressStyleCategoryItemData>>();
			// The skin put on each category, by category.
			public Dictionary<string, TallenorDressSkinCategoryItemData> skins = new Dictionary<string, TallenorDressSkinCategoryItemData>();
			public TallenorDressSkinCategoryItemData willSwitchSkin;
			public bool basicDressPrepared;
		}

		private static TallenorDressController mSharedController = null;

		private Dictionary<Transform, CharacterDress> mCharacterDresses = new Dictionary<Transform, CharacterDress>();
		private CharacterDress mCurrDress;
		private ParticleSystem mMainCharacterSuitEffect;
		private bool mDressSoundEffectDisabled;
		private HashSet<string> mRewardUnlockedModelItems = new HashSet<string>();

		/// <summary>
		/// The renderer of each item the current character wears, by item name.
		/// </summary>
		public Dictionary<string, SkinnedMeshRenderer> mDressedSytleItemLinkedRenderers = new Dictionary<string, SkinnedMeshRenderer>();

		/// <summary>
		/// The data of each item the current character wears, by item name.
		/// </summary>
		public Dictionary<string, TallenorDressStyleCategoryItemData> currentStyleItemDatas = new Dictionary<string, TallenorDressStyleCategoryItemData>();

		public static TallenorDressController SharedController {
			get {
				if (mSharedController == null) {
					mSharedController = new TallenorDressController();
				}
				return mSharedController;
			}
		}

		private TallenorDressAssetManager AssetManager {
			get {
				return TallenorDressAssetManager.SharedManager;
			}
		}

		/// <summary>
		/// The current character's dress, none once that character is destroyed.
		/// </summary>
		private CharacterDress CurrDress {
			get {
				return (mCurrDress != null && mCurrDress.character != null) ? mCurrDress : null;
			}
		}

		#region Characters and effects
		public void SetDressCharacter(Transform pCharacter, string pRootBoneName) {
			List<Transform> tDestroyed = new List<Transform>();
			foreach (Transform tCharacter in mCharacterDresses.Keys) {
				if (tCharacter == null) {
					tDestroyed.Add(tCharacter);
				}
			}
			foreach (Transform tCharacter in tDestroyed) {
				mCharacterDresses.Remove(tCharacter);
			}

			CharacterDress tDress;
			if (!mCharacterDresses.TryGetValue(pCharacter, out tDress)) {
				tDress = new CharacterDress();
				tDress.character = pCharacter;
				mCharacterDresses.Add(pCharacter, tDress);
			}
			tDress.rootBone = FindDescendant(pCharacter, pRootBoneName);
			mCurrDress = tDress;
			mDressedSytleItemLinkedRenderers = tDress.renderers;
			currentStyleItemDatas = tDress.itemDatas;
		}

		/// <summary>
		/// Takes off everything the character wears and forgets it.
		/// </summary>
		public void CleanDressCharacter(Transform pCharacter) {
			CharacterDress tDress;
			if (pCharacter == null || !mCharacterDresses.TryGetValue(pCharacter, out tDress)) {
				return;
			}
			foreach (string tItemName in new List<string>(tDress.itemDatas.Keys)) {
				Undress(tDress, tItemName);
			}
			mCharacterDresses.Remove(pCharacter);
			if (mCurrDress == tDress) {
				mCurrDress = null;
				mDressedSytleItemLinkedRenderers = new Dictionary<string, SkinnedMeshRenderer>();
				currentStyleItemDatas = new Dictionary<string, TallenorDressStyleCategoryItemData>();
			}
		}

		/// <summary>
		/// The effect played on the main character when a suit is completed, and by the effects below.
		/// </summary>
		public ParticleSystem MainCharacterSuitEffect {
			set {
				mMainCharacterSuitEffect = value;
			}
		}

		/// <summary>
		/// Mutes the sound of the effect (its AudioSource).
		/// </summary>
		public bool DressSoundEffectDisabled {
			set {
				mDressSoundEffectDisabled = value;
			}
		}

		/// <summary>
		/// Stops the current character's idle animation and, unless told otherwise, the effect.
		/// </summary>
		public void StopCharacterIdleAnimation(bool pStopEffect = true) {
			CharacterDress tDress = CurrDress;
			if (tDress != null) {
				TallenorRoleIdleAnimationPlayer tPlayer = tDress.character.GetComponent<TallenorRoleIdleAnimationPlayer>();
				if (tPlayer != null) {
					tPlayer.StopAnimation();
				}
			}
			if (pStopEffect && mMainCharacterSuitEffect != null) {
				mMainCharacterSuitEffect.Stop();
			}
		}

		/// <summary>
		/// Plays the dressed effect for a tapped item the character wears in a light-effect category.
		/// </summary>
		public void ShowTappedDressEffect(TallenorDressStyleCategoryItemData pItemData) {
			if (pItemData != null && StyleItemIsDressed(pItemData.itemInfo.name) && AssetManager.CategoryHasLightEffect(pItemData.StyleItemInfo.category)) {
				PlayEffect();
			}
		}

		public void DressShowPhotoSuitEffect() {
			PlayEffect();
		}

		/// <summary>
		/// Plays the dressed effect when the character wears an item of a light-effect category.
		/// </summary>
		public void DressShowPhotoDressedEffect() {
			foreach (TallenorDressStyleCategoryItemData tItemData in currentStyleItemDatas.Values) {
				if (AssetManager.CategoryHasLightEffect(tItemData.StyleItemInfo.category)) {
					PlayEffect();
					return;
				}
			}
		}
		#endregion

		#region Preparing
		/// <summary>
		/// Reads the pack catalogue (once) and fills the UI categories with its items.
		/// </summary>
		public void PrepareDressDatas() {
			AssetManager.PrepareDatas();
		}

		public bool AllsDressDataPrepareIsReady {
			get {
				return AssetManager.DatasAreReady;
			}
		}

		/// <summary>
		/// Queues the basic dress on the current character.
		/// </summary>
		public void PrepareBasicDress() {
			CharacterDress tDress = CurrDress;
			if (tDress == null) {
				return;
			}
			foreach (TallenorDressStyleCategoryItemData tItemData in AssetManager.BasicItemDatas) {
				PrepareAddStyleItem(tItemData.itemInfo.name, tItemData);
			}
			tDress.basicDressPrepared = true;
		}

		/// <summary>
		/// True once the basic dress of the current character is queued and its packs are loaded.
		/// </summary>
		public bool AllBasicDressPrepareIsReady {
			get {
				CharacterDress tDress = CurrDress;
				return tDress != null && tDress.basicDressPrepared && AssetManager.DatasAreReady;
			}
		}

		/// <summary>
		/// Queues an item to be dressed, under the name it is withdrawn by.
		/// </summary>
		public void PrepareAddStyleItem(string pStyleItemName, TallenorDressStyleCategoryItemData pItemData) {
			CharacterDress tDress = CurrDress;
			if (tDress == null) {
				return;
			}
			tDress.willAddItems.RemoveAll(pPair => pPair.Key == pStyleItemName);
			tDress.willAddItems.Add(new KeyValuePair<string, TallenorDressStyleCategoryItemData>(pStyleItemName, pItemData));
		}

		public void removePrepareAddStyleItem(string pStyleItemName) {
			CharacterDress tDress = CurrDress;
			if (tDress != null) {
				tDress.willAddItems.RemoveAll(pPair => pPair.Key == pStyleItemName);
			}
		}

		/// <summary>
		/// Queues a dressed item to be taken off; an item also queued to be dressed stays on.
		/// </summary>
		public void PrepareRemoveStyleItem(string pStyleItemName, TallenorDressStyleCategoryItemData pItemData) {
			CharacterDress tDress = CurrDress;
			if (tDress != null) {
				tDress.willRemoveItems.Add(new KeyValuePair<string, TallenorDressStyleCategoryItemData>(pStyleItemName, pItemData));
			}
		}

		/// <summary>
		/// Queues every dressed item of the UI category's style categories to be taken off.
		/// </summary>
		public void PrepareRemoveStyleItemsByUICategory(TallenorUIDressCategoryData pUICategoryData) {
			foreach (KeyValuePair<string, TallenorDressStyleCategoryItemData> tPair in currentStyleItemDatas) {
				if (Array.IndexOf(pUICategoryData.Categories, tPair.Value.StyleItemInfo.category) >= 0) {
					PrepareRemoveStyleItem(tPair.Key, tPair.Value);
				}
			}
		}

		/// <summary>
		/// Queues a design: the item named for each category.
		/// </summary>
		public void PrepareDesignStyleItems(Dictionary<string, string> pDesignItems) {
			foreach (KeyValuePair<string, string> tPair in pDesignItems) {
				TallenorDressStyleCategoryItemData tItemData = AssetManager.StyleItemData(tPair.Value);
				if (tItemData == null) {
					Debug.LogWarning("No dress item " + tPair.Value + " for " + tPair.Key);
					continue;
				}
				PrepareAddStyleItem(tPair.Value, tItemData);
			}
		}

		/// <summary>
		/// Queues a random look: for each category of the basic dress one of its items, taken from the
		/// basic item and the items of visible packs the player has unlocked (or of locked packs too
		/// when asked).
		/// </summary>
		public void PrepareRandomStyleItems(bool pIncludeLockedItems) {
			foreach (TallenorDressStyleCategoryItemData tBasicItemData in AssetManager.BasicItemDatas) {
				List<TallenorDressStyleCategoryItemData> tItemDatas = AssetManager.StyleItemDatasOfCategory(tBasicItemData.StyleItemInfo.category).FindAll(pItemData =>
					pItemData == tBasicItemData
					|| (!AssetManager.DressModelPackIsHidden(pItemData.StyleItemInfo.modelPack)
						&& (pIncludeLockedItems || !AssetManager.DressModelPackIsLocked(pItemData.StyleItemInfo.modelPack) || DressItemIsRewardUnlocked(pItemData.StyleItemInfo.modelItem))));
				TallenorDressStyleCategoryItemData tItemData = tItemDatas[Random.Range(0, tItemDatas.Count)];
				PrepareAddStyleItem(tItemData.itemInfo.name, tItemData);
			}
		}

		/// <summary>
		/// True once the packs of the queued items are loaded (they load with the catalogue).
		/// </summary>
		public bool AllWillAddedStyleItemsIsReady {
			get {
				return AssetManager.DatasAreReady;
			}
		}

		public void PrepareSwitchSkin(TallenorDressSkinCategoryItemData pSkinItemData) {
			CharacterDress tDress = CurrDress;
			if (tDress != null) {
				tDress.willSwitchSkin = pSkinItemData;
			}
		}

		public bool AllWillSwitchSkinItemsIsReady {
			get {
				return AssetManager.DatasAreReady;
			}
		}
		#endregion

		#region Applying
		/// <summary>
		/// Applies the queued changes to the current character. pShowDressEffect plays the effect when
		/// an added item completes a suit; pPlayDressPose gives the character's idle player the dress
		/// pose animation; pCleanUnusedDatas then drops the pack data nothing uses any more.
		/// </summary>
		public void UpdateStyleItems(bool pShowDressEffect = true, bool pPlayDressPose = true, bool pCleanUnusedDatas = true) {
			CharacterDress tDress = CurrDress;
			if (tDress == null) {
				return;
			}

			foreach (KeyValuePair<string, TallenorDressStyleCategoryItemData> tPair in tDress.willRemoveItems) {
				string tItemName = (tPair.Value != null) ? tPair.Value.itemInfo.name : tPair.Key;
				if (!tDress.itemDatas.ContainsKey(tItemName) || IsBasicCategory(tDress.itemDatas[tItemName].StyleItemInfo.category)
				    || tDress.willAddItems.Exists(pAdd => pAdd.Value != null && pAdd.Value.itemInfo.name == tItemName)) {
					continue;
				}
				Undress(tDress, tItemName);
			}

			List<TallenorDressStyleCategoryItemData> tAddedItemDatas = new List<TallenorDressStyleCategoryItemData>();
			foreach (KeyValuePair<string, TallenorDressStyleCategoryItemData> tPair in tDress.willAddItems) {
				if (tPair.Value == null || tDress.itemDatas.ContainsKey(tPair.Value.itemInfo.name)) {
					continue;
				}
				Dress(tDress, tPair.Value);
				tAddedItemDatas.Add(tPair.Value);
			}
			tDress.willAddItems.Clear();
			tDress.willRemoveItems.Clear();

			foreach (TallenorDressStyleCategoryItemData tBasicItemData in AssetManager.BasicItemDatas) {
				string tCategory = tBasicItemData.StyleItemInfo.category;
				if (!WearsCategory(tDress, tCategory)) {
					Dress(tDress, tBasicItemData);
				}
			}

			if (pShowDressEffect && tAddedItemDatas.Exists(pItemData => CompletesSuit(tDress, pItemData))) {
				PlayEffect();
			}
			if (pPlayDressPose && AssetManager.RoleAnimationData != null) {
				TallenorRoleIdleAnimationPlayer tPlayer = tDress.character.GetComponent<TallenorRoleIdleAnimationPlayer>();
				if (tPlayer != null) {
					tPlayer.UpdateAnimationDatas(AssetManager.RoleAnimationData);
				}
			}
			if (pCleanUnusedDatas) {
				AssetManager.CleanAllUnusedModelDatas();
			}
		}

		/// <summary>
		/// Puts the queued skin's texture on the dressed items of its category.
		/// </summary>
		public void UpdateDressSkin() {
			CharacterDress tDress = CurrDress;
			if (tDress == null || tDress.willSwitchSkin == null) {
				return;
			}
			TallenorDressSkinCategoryItemData tSkin = tDress.willSwitchSkin;
			tDress.willSwitchSkin = null;
			string tCategory = tSkin.SkinItemInfo.category;

			TallenorDressSkinCategoryItemData tOldSkin;
			if (tDress.skins.TryGetValue(tCategory, out tOldSkin)) {
				tOldSkin.linkedModelPackBundleData.UnuseTexture(SkinTextureName(tOldSkin));
			}
			tDress.skins[tCategory] = tSkin;
			Texture tTexture = tSkin.linkedModelPackBundleData.UseTexture(SkinTextureName(tSkin));
			foreach (KeyValuePair<string, TallenorDressStyleCategoryItemData> tPair in tDress.itemDatas) {
				if (tPair.Value.StyleItemInfo.category == tCategory) {
					tDress.renderers[tPair.Key].material.mainTexture = tTexture;
				}
			}
		}
		#endregion

		#region Queries
		public TallenorDressStyleCategoryItemData CurrStyleItemData(string pStyleItemName) {
			TallenorDressStyleCategoryItemData tItemData;
			currentStyleItemDatas.TryGetValue(pStyleItemName, out tItemData);
			return tItemData;
		}

		/// <summary>
		/// The item whose dressed object is the given one.
		/// </summary>
		public TallenorDressStyleCategoryItemData GetDressStyleCategoryItemData(GameObject pRendererObject) {
			foreach (KeyValuePair<string, SkinnedMeshRenderer> tPair in mDressedSytleItemLinkedRenderers) {
				if (tPair.Value != null && tPair.Value.gameObject == pRendererObject) {
					return CurrStyleItemData(tPair.Key);
				}
			}
			return null;
		}

		public bool StyleItemIsDressed(string pStyleItemName) {
			return currentStyleItemDatas.ContainsKey(pStyleItemName);
		}

		public bool StyleItemIsSkinned(string pSkinItemName) {
			CharacterDress tDress = CurrDress;
			return tDress != null && new List<TallenorDressSkinCategoryItemData>(tDress.skins.Values).Exists(pSkin => pSkin.SkinItemInfo.name == pSkinItemName);
		}

		/// <summary>
		/// True once the icon atlases of the category can be used (they load with the catalogue).
		/// </summary>
		public bool UiCategoryIconUiAtlasesIsReady(TallenorUIDressCategoryData pUICategoryData) {
			return pUICategoryData != null && AssetManager.DatasAreReady;
		}

		/// <summary>
		/// The slots the current character's items of the UI category take, as a new object.
		/// </summary>
		public TallenorDressSlotItemInfo CollectDressedUICategorySlotInfo(TallenorUIDressCategoryData pUICategoryData) {
			TallenorDressSlotItemInfo tSlotInfo = new TallenorDressSlotItemInfo();
			foreach (TallenorDressStyleCategoryItemData tItemData in currentStyleItemDatas.Values) {
				if (Array.IndexOf(pUICategoryData.Categories, tItemData.StyleItemInfo.category) >= 0) {
					tSlotInfo.AddSlotItemInfo(tItemData.linkedSlotItemInfo);
				}
			}
			return tSlotInfo;
		}
		#endregion

		#region Reward unlocks
		/// <summary>
		/// Unlocks a model item for this run (a rewarded video was watched for it).
		/// </summary>
		public void AddRewardUnlockDressItem(string pModelItem) {
			mRewardUnlockedModelItems.Add(pModelItem);
		}

		public bool DressItemIsRewardUnlocked(string pModelItem) {
			return mRewardUnlockedModelItems.Contains(pModelItem);
		}
		#endregion

		#region Dressing
		private void Dress(CharacterDress pDress, TallenorDressStyleCategoryItemData pItemData) {
			string tCategory = pItemData.StyleItemInfo.category;
			foreach (KeyValuePair<string, TallenorDressStyleCategoryItemData> tPair in new List<KeyValuePair<string, TallenorDressStyleCategoryItemData>>(pDress.itemDatas)) {
				if (tPair.Value.StyleItemInfo.category == tCategory || !tPair.Value.linkedSlotItemInfo.IsCompatible(pItemData.linkedSlotItemInfo)) {
					Undress(pDress, tPair.Key);
				}
			}

			// A character built with the model's object (as the bride is with her body and face) wears
			// that object; otherwise it is made.
			TallenorDressModelItemInfo tModelItemInfo = pItemData.linkedModelItemInfo;
			TallenorDressModelPackBundleRefData tBundle = pItemData.linkedModelPackBundleData;
			Transform tItemTrans = pDress.character.Find(tModelItemInfo.name);
			if (tItemTrans == null) {
				tItemTrans = new GameObject(tModelItemInfo.name).transform;
				tItemTrans.gameObject.layer = pDress.character.gameObject.layer;
				tItemTrans.SetParent(pDress.character, false);
			}
			GameObject tItemObject = tItemTrans.gameObject;

			SkinnedMeshRenderer tRenderer = tItemObject.GetComponent<SkinnedMeshRenderer>();
			if (tRenderer == null) {
				tRenderer = tItemObject.AddComponent<SkinnedMeshRenderer>();
			}
			tRenderer.sharedMesh = tBundle.UseMesh(tModelItemInfo.name);
			tRenderer.rootBone = pDress.rootBone;
			Material[] tMaterials = new Material[tModelItemInfo.materialInfos.Count];
			for (int i = 0; i < tMaterials.Length; i++) {
				tMaterials[i] = new Material(Shader.Find("Standard"));
				tMaterials[i].mainTexture = tBundle.UseTexture(tModelItemInfo.materialInfos[i].commonPropertyInfo.textures[0]);
			}
			tRenderer.sharedMaterials = tMaterials;
			foreach (string tComponentName in tModelItemInfo.components) {
				Type tComponentType = FindType(tComponentName);
				if (tComponentType != null && tItemObject.GetComponent(tComponentType) == null) {
					tItemObject.AddComponent(tComponentType);
				}
			}

			pDress.renderers[pItemData.itemInfo.name] = tRenderer;
			pDress.itemDatas[pItemData.itemInfo.name] = pItemData;
		}

		private void Undress(CharacterDress pDress, string pItemName) {
			TallenorDressStyleCategoryItemData tItemData = pDress.itemDatas[pItemName];
			TallenorDressModelItemInfo tModelItemInfo = tItemData.linkedModelItemInfo;
			tItemData.linkedModelPackBundleData.UnuseMesh(tModelItemInfo.name);
			foreach (TallenorDressMaterialInfo tMaterialInfo in tModelItemInfo.materialInfos) {
				tItemData.linkedModelPackBundleData.UnuseTexture(tMaterialInfo.commonPropertyInfo.textures[0]);
			}

			// Taken out of the character at once, as Destroy only acts at the end of the frame.
			SkinnedMeshRenderer tRenderer = pDress.renderers[pItemName];
			if (tRenderer != null) {
				tRenderer.gameObject.SetActive(false);
				tRenderer.transform.SetParent(null, false);
				Object.Destroy(tRenderer.gameObject);
			}
			pDress.renderers.Remove(pItemName);
			pDress.itemDatas.Remove(pItemName);
		}

		private static bool WearsCategory(CharacterDress pDress, string pCategory) {
			foreach (TallenorDressStyleCategoryItemData tItemData in pDress.itemDatas.Values) {
				if (tItemData.StyleItemInfo.category == pCategory) {
					return true;
				}
			}
			return false;
		}

		private bool IsBasicCategory(string pCategory) {
			return AssetManager.BasicItemDatas.Exists(pItemData => pItemData.StyleItemInfo.category == pCategory);
		}

		private bool CompletesSuit(CharacterDress pDress, TallenorDressStyleCategoryItemData pItemData) {
			foreach (string tSuit in pItemData.StyleItemInfo.inSuits) {
				if (new List<string>(AssetManager.SuitDatas[tSuit].Keys).TrueForAll(pItemName => pDress.itemDatas.ContainsKey(pItemName))) {
					return true;
				}
			}
			return false;
		}

		private void PlayEffect() {
			if (mMainCharacterSuitEffect == null) {
				return;
			}
			mMainCharacterSuitEffect.Play();
			AudioSource tSound = mMainCharacterSuitEffect.GetComponent<AudioSource>();
			if (tSound != null && !mDressSoundEffectDisabled) {
				tSound.Play();
			}
		}

		private static string SkinTextureName(TallenorDressSkinCategoryItemData pSkin) {
			return pSkin.linkedModelItemInfo.materialInfos[0].commonPropertyInfo.textures[0];
		}

		private static Transform FindDescendant(Transform pParent, string pName) {
			foreach (Transform tChild in pParent) {
				if (tChild.name == pName) {
					return tChild;
				}
				Transform tFound = FindDescendant(tChild, pName);
				if (tFound != null) {
					return tFound;
				}
			}
			return null;
		}

		/// <summary>
		/// A component type a model item carries, looked up by name in the loaded assemblies.
		/// </summary>
		private static Type FindType(string pTypeName) {
			foreach (System.Reflection.Assembly tAssembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type tType = tAssembly.GetType(pTypeName);
				if (tType != null) {
					return tType;
				}
			}
			return null;
		}
		#endregion
	}
}
