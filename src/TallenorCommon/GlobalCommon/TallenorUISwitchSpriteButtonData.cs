using System;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// Sprite names of a switch button: the one shown while on and the one shown while off.
    /// </summary>
    [Serializable]
    public class TallenorUISwitchSpriteButtonData : TallenorUIWidgetData {
        public string onSprite;
        public string offSprite;
    }
}
