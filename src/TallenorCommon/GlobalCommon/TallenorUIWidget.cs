using UnityEngine;
using System;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A UI button showing the sprites of its contentData. NGUI's OnClick and OnPress messages reach
    /// it through its collider and are raised as onWidgetClicked and onWidgetPressed; the handlers
    /// decide, and set Pressed for the pressed look.
    /// </summary>
    public abstract class TallenorUIWidget<T> : MonoBehaviour where T : TallenorUIWidgetData, new() {
        public T contentData = new T();

        /// <summary>
        /// Sprites are sized to their pixels after each change.
        /// </summary>
        public bool pixelSnap;

        public event Action<TallenorUIWidget<T>> onWidgetClicked;
        public event Action<TallenorUIWidget<T>, bool> onWidgetPressed;

        private bool mPressed;

        public bool Pressed {
            get {
                return mPressed;
            }
            set {
                mPressed = value;
                UpdateSprites();
            }
        }

        public abstract int Depth { get; set; }

        /// <summary>
        /// Finds the parts the widget shows; subclasses add theirs after calling base.
        /// </summary>
        protected virtual void Init() {
        }

        /// <summary>
        /// Shows the sprites of the current state.
        /// </summary>
        protected abstract void UpdateSprites();

        protected virtual void OnClick() {
            if (onWidgetClicked != null) {
                onWidgetClicked(this);
            }
        }

        protected virtual void OnPress(bool pIsDown) {
            if (onWidgetPressed != null) {
                onWidgetPressed(this, pIsDown);
            }
        }

        private void Awake() {
            Init();
            UpdateSprites();
        }

        protected void SetSprite(UISprite pTarget, string pSpriteName) {
            if (pTarget == null || string.IsNullOrEmpty(pSpriteName)) {
                return;
            }

            pTarget.spriteName = pSpriteName;
            if (pixelSnap) {
                pTarget.MakePixelPerfect();
            }
        }
    }
}
