namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A switch button of the dance scene's rings; the scene only holds them, so it adds nothing to
    /// the switch button.
    /// </summary>
    public class TallenorUILockSwitchSpriteButtonWithStringID : TallenorUISwitchSpriteButton {
    }
}
