using UnityEngine;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A two-state button: its target sprite shows onSprite while on and offSprite while off. Its
    /// handlers switch it.
    /// </summary>
    public class TallenorUISwitchSpriteButton : TallenorUIWidget<TallenorUISwitchSpriteButtonData> {
        public UISprite target;
        public bool isOn;

        public bool IsOn {
            get {
                return isOn;
            }
            set {
                isOn = value;
                UpdateSprites();
            }
        }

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
            SetSprite(target, isOn ? contentData.onSprite : contentData.offSprite);
        }
    }
}
