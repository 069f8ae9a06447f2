namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// An item as the UI offers it: its info, the pack bundle holding its icon, the icon button
	/// showing it (while one does) and the slots it takes.
	/// </summary>
	public class TallenorDressIconCategoryItemData {
		public TallenorDressItemInfo itemInfo;
		public TallenorDressModelPackBundleRefData linkedIconPackBundleData;
		public ITallenorUIDressIconWidget linkedUiIconItem;
		public TallenorDressSlotItemInfo linkedSlotItemInfo = new TallenorDressSlotItemInfo();
	}
}
