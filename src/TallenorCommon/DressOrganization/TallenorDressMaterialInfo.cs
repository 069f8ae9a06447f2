namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// One material of a model item.
	/// </summary>
	public class TallenorDressMaterialInfo {
		public TallenorDressMaterialPropertyInfo commonPropertyInfo;
	}
}
