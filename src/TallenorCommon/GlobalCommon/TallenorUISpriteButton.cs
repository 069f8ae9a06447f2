/*
 * Shows one sprite that swaps between the data's normal and selected names as Pressed changes; the
 * base Awake calls Init before UpdateSprites, so a missing target is found first.
 */
using UnityEngine;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A button whose target sprite shows normalSprite, or selectedSprite while pressed.
    /// </summary>
    public class TallenorUISpriteButton : TallenorUIWidget<TallenorUISpriteButtonData> {
        public UISprite target;

        public override int Depth {
            get {
                return target.depth;
            }
            set {
                target.depth = value;
            }
        }

        protected override void Init() {
            base.Init();

            if (target == null) {
                target = GetComponentInChildren<UISprite>();
            }
        }

        protected override void UpdateSprites() {
            // SetSprite skips an empty name, so the sprite then stays as it was.
            SetSprite(target, Pressed ? contentData.selectedSprite : contentData.normalSprite);
        }
    }
}
