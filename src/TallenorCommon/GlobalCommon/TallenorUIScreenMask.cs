using UnityEngine;
using System;
using System.Collections;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A full-screen coloured widget over the scene. Its collider, while enabled, takes the touches,
    /// so nothing under the mask can be touched; a click on it raises onMaskClicked.
    /// </summary>
    public class TallenorUIScreenMask : MonoBehaviour {
        public event Action onMaskClicked;

        private int mFadeSerial;

        public Color MaskColor {
            set {
                mFadeSerial++;
                GetComponent<UIWidget>().color = value;
            }
        }

        public bool ColliderEnabled {
            set {
                GetComponent<Collider>().enabled = value;
            }
        }

        /// <summary>
        /// Fades the mask's colour to pToColor over pDuration seconds; a later fade or colour takes
        /// over from this one.
        /// </summary>
        public IEnumerator FadeMask(Color pToColor, float pDuration) {
            int tSerial = ++mFadeSerial;
            UIWidget tWidget = GetComponent<UIWidget>();
            Color tFromColor = tWidget.color;

            for (float tTime = 0f; tTime < pDuration; tTime += Time.deltaTime) {
                tWidget.color = Color.Lerp(tFromColor, pToColor, tTime / pDuration);
                yield return null;
                if (tSerial != mFadeSerial) {
                    yield break;
                }
            }

            tWidget.color = pToColor;
        }

        private void OnClick() {
            if (onMaskClicked != null) {
                onMaskClicked();
            }
        }
    }
}
