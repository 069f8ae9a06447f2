using UnityEngine;

namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// What belongs to a style category as a whole: how the scene frames the character for it and the
	/// slots its items occupy.
	/// </summary>
	public class TallenorDressGlobalCatetoryInfo {
		public Vector3 focusPos = Vector3.zero;
		public float focusScale = 1f;
		public float focusAngle = 0f;
		public TallenorDressSlotItemInfo slotItemInfo = new TallenorDressSlotItemInfo();
	}
}
