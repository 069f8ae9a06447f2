using System;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// Sprite names of a sprite button: the normal one and the one shown while pressed or selected.
    /// </summary>
    [Serializable]
    public class TallenorUISpriteButtonData : TallenorUIWidgetData {
        public string normalSprite;
        public string selectedSprite;

        public TallenorUISpriteButtonData() {
        }

        public TallenorUISpriteButtonData(string pNormalSprite, string pSelectedSprite) {
            normalSprite = pNormalSprite;
            selectedSprite = pSelectedSprite;
        }
    }
}
