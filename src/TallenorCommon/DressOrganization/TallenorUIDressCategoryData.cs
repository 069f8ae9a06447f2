using System.Collections.Generic;
using TallenorCommon.GlobalCommon;

namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// A category of the dress UI: its button, the style categories it covers and, once the pack
	/// catalogue is loaded, the items of each pack in those categories.
	/// </summary>
	public class TallenorUIDressCategoryData {
		private string mName;
		private string[] mCategories;
		private TallenorUIWidgetData mUIItemData;
		private bool mShouldShowInPanel;
		private List<TallenorDressCategoryItemPackData> mCategoryItemPackDatas = new List<TallenorDressCategoryItemPackData>();

		protected TallenorUIDressCategoryData(string pName, TallenorUIWidgetData pUIItemData, string[] pCategories, bool pShouldShowInPanel) {
			mName = pName;
			mUIItemData = pUIItemData;
			mCategories = pCategories;
			mShouldShowInPanel = pShouldShowInPanel;
		}

		public string Name {
			get {
				return mName;
			}
		}

		public string[] Categories {
			get {
				return mCategories;
			}
		}

		public TallenorUIWidgetData UIItemData {
			get {
				return mUIItemData;
			}
		}

		public List<TallenorDressCategoryItemPackData> CategoryItemPackDatas {
			get {
				return mCategoryItemPackDatas;
			}
		}

		/// <summary>
		/// False for the categories registered only for their style categories, which have no button.
		/// </summary>
		public bool ShouldShowInPanel {
			get {
				return mShouldShowInPanel;
			}
		}

		/// <summary>
		/// True while an item of the category is flagged as newly unlocked.
		/// </summary>
		public bool IsNew {
			get {
				TallenorDressAssetManager tAssetManager = TallenorDressAssetManager.SharedManager;
				foreach (TallenorDressCategoryItemPackData tPackData in mCategoryItemPackDatas) {
					foreach (TallenorDressIconCategoryItemData tItemData in tPackData.ItemDatas.Values) {
						TallenorDressStyleItemInfo tItemInfo = tItemData.itemInfo as TallenorDressStyleItemInfo;
						if (tItemInfo != null && tAssetManager.DressStylePackIsItemNewUnlocked(tItemData.linkedIconPackBundleData.IconPackInfo, tItemInfo.id)) {
							return true;
						}
					}
				}
				return false;
			}
		}
	}
}
