using TallenorCommon.GlobalCommon;

namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// A dress UI category of style items with a framed button; a button without a sprite is not shown
	/// in the panel.
	/// </summary>
	public class TallenorUIDressStyleCategoryData : TallenorUIDressCategoryData {
		public TallenorUIDressStyleCategoryData(string pName, TallenorUIFrameSpriteButtonData pButtonData, string[] pCategories)
			: base(pName, pButtonData, pCategories, !string.IsNullOrEmpty(pButtonData.sprite)) {
		}
	}
}
