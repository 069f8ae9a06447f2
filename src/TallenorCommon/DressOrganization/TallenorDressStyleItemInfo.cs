namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// A style item: its category, the model pack and model item it is made of, and the suits it
	/// belongs to.
	/// </summary>
	public class TallenorDressStyleItemInfo : TallenorDressItemInfo {
		public string id;
		public string category;
		public string modelPack;
		public string modelItem;
		public string[] inSuits;
	}
}
