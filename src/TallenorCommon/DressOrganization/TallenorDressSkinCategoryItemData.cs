namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// A skin item: a texture put on the dressed models of its category instead of their own.
	/// </summary>
	public class TallenorDressSkinCategoryItemData : TallenorDressIconCategoryItemData {
		public TallenorDressModelItemInfo linkedModelItemInfo;
		public TallenorDressModelPackBundleRefData linkedModelPackBundleData;

		public TallenorDressStyleItemInfo SkinItemInfo {
			get {
				return (TallenorDressStyleItemInfo)itemInfo;
			}
		}
	}
}
