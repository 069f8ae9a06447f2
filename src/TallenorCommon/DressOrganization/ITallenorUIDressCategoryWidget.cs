namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// A button showing a UI dress category.
	/// </summary>
	public interface ITallenorUIDressCategoryWidget {
	}
}
