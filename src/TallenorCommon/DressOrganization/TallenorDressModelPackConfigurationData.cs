namespace TallenorCommon.DressOrganization {

	/// <summary>
	/// How the game configures one model pack: whether it starts locked (until a purchase unlocks it).
	/// </summary>
	public class TallenorDressModelPackConfigurationData {
		public bool isLocked;

		public TallenorDressModelPackConfigurationData(bool pIsLocked) {
			isLocked = pIsLocked;
		}
	}
}
