namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// The body slots an item occupies: bit i of slotMaskCode marks slot i, and slotLayerMaskCodes[i]
	/// the layers it takes in that slot. Two items clash when they take a common layer of a common
	/// slot.
	/// </summary>
	public class TallenorDressSlotItemInfo {
		public int slotMaskCode;
		public byte[] slotLayerMaskCodes = new byte[32];

		public void AddSlotItemInfo(TallenorDressSlotItemInfo pOther) {
			if (pOther == null) {
				return;
			}
			slotMaskCode |= pOther.slotMaskCode;
			for (int i = 0; i < 32; i++) {
				slotLayerMaskCodes[i] |= pOther.slotLayerMaskCodes[i];
			}
		}

		public bool IsCompatible(TallenorDressSlotItemInfo pOther) {
			if (pOther == null) {
				return true;
			}
			int tCommonSlots = slotMaskCode & pOther.slotMaskCode;
			for (int i = 0; i < 32; i++) {
				if ((tCommonSlots & (1 << i)) != 0 && (slotLayerMaskCodes[i] & pOther.slotLayerMaskCodes[i]) != 0) {
					return false;
				}
			}
			return true;
		}
	}
}
