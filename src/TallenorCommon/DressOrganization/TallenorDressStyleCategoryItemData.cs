namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// A style item: a model dressed on the character.
	/// </summary>
	public class TallenorDressStyleCategoryItemData : TallenorDressIconCategoryItemData {
		public TallenorDressModelItemInfo linkedModelItemInfo;
		public TallenorDressModelPackBundleRefData linkedModelPackBundleData;

		public TallenorDressStyleItemInfo StyleItemInfo {
			get {
				return (TallenorDressStyleItemInfo)itemInfo;
			}
		}
	}
}
