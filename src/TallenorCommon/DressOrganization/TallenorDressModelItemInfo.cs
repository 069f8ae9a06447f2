using System.Collections.Generic;

namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// A model item of a pack: the mesh (and dressed object) name, its materials, and the components
	/// the model carries (such as a morph for face meshes).
	/// </summary>
	public class TallenorDressModelItemInfo {
		public string name;
		public List<TallenorDressMaterialInfo> materialInfos = new List<TallenorDressMaterialInfo>();
		public string[] components;
	}
}
