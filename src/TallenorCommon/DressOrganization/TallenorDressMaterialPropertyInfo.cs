namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// The textures of a material, by name inside the model pack; the first is the main texture.
	/// </summary>
	public class TallenorDressMaterialPropertyInfo {
		public string[] textures;
	}
}
