namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// An icon button showing a dress item; the item data links back to it to mark it selected.
	/// </summary>
	public interface ITallenorUIDressIconWidget {
		bool Selected { get; set; }
	}
}
