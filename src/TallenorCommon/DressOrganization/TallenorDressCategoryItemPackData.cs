using System.Collections.Generic;

namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// The items of one model pack that a UI category shows, by item name, and the slots they take
	/// together.
	/// </summary>
	public class TallenorDressCategoryItemPackData {
		public Dictionary<string, TallenorDressIconCategoryItemData> ItemDatas = new Dictionary<string, TallenorDressIconCategoryItemData>();
		public TallenorDressSlotItemInfo LinkedSlotItemInfo = new TallenorDressSlotItemInfo();
	}
}
