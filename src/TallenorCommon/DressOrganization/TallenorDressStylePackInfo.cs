namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// Names the pack whose icons an item shows; the "new item" flags are kept per pack.
	/// </summary>
	public class TallenorDressStylePackInfo {
		public string name;

		public TallenorDressStylePackInfo(string pName) {
			name = pName;
		}
	}
}
