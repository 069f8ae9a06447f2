using System;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// Sprite names of a framed button: the icon and its frame, each with a normal and a selected
    /// form.
    /// </summary>
    [Serializable]
    public class TallenorUIFrameSpriteButtonData : TallenorUIWidgetData {
        public string sprite;
        public string frameNormalSprite;
        public string frameSelectedSprite;
        public string spriteSelectedName;

        public TallenorUIFrameSpriteButtonData() {
        }

        public TallenorUIFrameSpriteButtonData(string pSprite, string pFrameNormalSprite, string pFrameSelectedSprite, string pSpriteSelectedName) {
            sprite = pSprite;
            frameNormalSprite = pFrameNormalSprite;
            frameSelectedSprite = pFrameSelectedSprite;
            spriteSelectedName = pSpriteSelectedName;
        }
    }
}
