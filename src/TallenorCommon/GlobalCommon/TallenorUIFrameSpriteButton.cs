using UnityEngine;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A button made of an icon sprite (target) in a frame sprite (frameTarget); pressed, both show
    /// their selected forms.
    /// </summary>
    public class TallenorUIFrameSpriteButton : TallenorUIWidget<TallenorUIFrameSpriteButtonData> {
        public UISprite target;
        public UISprite frameTarget;

        /// <summary>
        /// The frame's depth; the icon lies one above it.
        /// </summary>
        public override int Depth {
            get {
                return frameTarget.depth;
            }
            set {
                frameTarget.depth = value;
                target.depth = value + 1;
            }
        }

        protected override void UpdateSprites() {
            SetSprite(target, Pressed && !string.IsNullOrEmpty(contentData.spriteSelectedName) ? contentData.spriteSelectedName : contentData.sprite);
            SetSprite(frameTarget, Pressed ? contentData.frameSelectedSprite : contentData.frameNormalSprite);
        }
    }
}
