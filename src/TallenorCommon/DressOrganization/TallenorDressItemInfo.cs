namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// An item of a pack catalogue: its name and the icon sprite showing it in a UI atlas (both empty
	/// for items that have no icon).
	/// </summary>
	public class TallenorDressItemInfo {
		public string name;
		public string icon;
		public string iconInUiAtlas;
	}
}
