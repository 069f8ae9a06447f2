using System;
using System.Collections.Generic;
using UnityEngine;

namespace TallenorCommon.MakeupSalon
{
    /// <summary>
    /// A layered paint canvas on one texture of the target's material. The kit puts its own canvas texture in that
    /// texture's place; the canvas shows the original texture with the layers laid over it in ascending id order.
    /// </summary>
    public class TallenorMakeupPaintKit
    {
        /// <summary>Canvas side when the material has no texture of the property to start from.</summary>
        private const int DefaultCanvasSize = 512;

        private Texture2D mCanvas;
        private Color[] mBasePixels;
        private readonly SortedList<int, Color[]> mLayers = new SortedList<int, Color[]>();
        private Color[] mCurrentLayer;
        private bool mInStroke;
        private Vector2 mLastPoint;
        // Texel block changed since the canvas was last composited; empty when mDirtyMaxX < mDirtyMinX.
        private int mDirtyMinX, mDirtyMinY, mDirtyMaxX = -1, mDirtyMaxY = -1;

        public TallenorMakeupPaintKit(GameObject pTarget, string pTextureProperty = null)
        {
            Material tMaterial = pTarget.GetComponent<Renderer>().material;
            string tProperty = pTextureProperty ?? "_MainTex";
            Texture2D tBase = tMaterial.GetTexture(tProperty) as Texture2D;
            // The canvas keeps the covered texture's name, which the game reads to tell what is worn.
            if (tBase != null) {
                mCanvas = new Texture2D(tBase.width, tBase.height);
                mCanvas.name = tBase.name;
                mBasePixels = tBase.GetPixels();
            } else {
                mCanvas = new Texture2D(DefaultCanvasSize, DefaultCanvasSize);
                mCanvas.name = pTarget.name + tProperty;
                mBasePixels = new Color[DefaultCanvasSize * DefaultCanvasSize];
            }
            mCanvas.SetPixels(mBasePixels);
            mCanvas.Apply();
            tMaterial.SetTexture(tProperty, mCanvas);
        }

        public TallenorMakeupBrush CurrentBrush { get; set; }

        public TallenorMakeupMask CurrentPaintMask { get; set; }

        public TallenorMakeupPattern CurrentPattern { get; set; }

        /// <summary>Paint then takes paint off the current layer instead of laying it on.</summary>
        public bool IsEraseMode { get; set; }

        public void SetCurrentCanvasLayer(int pLayerId)
        {
            if (!mLayers.TryGetValue(pLayerId, out mCurrentLayer)) {
                mCurrentLayer = new Color[mBasePixels.Length];
                mLayers.Add(pLayerId, mCurrentLayer);
            }
        }

        /// <summary>
        /// Stamps the brush at a canvas UV into the current layer, and along the way from the stroke's last stamp.
        /// With pApply false the canvas texture is brought up to date by the next applying call, so two passes at
        /// one spot update it once.
        /// </summary>
        public void Paint(Vector2 pUV, bool pApply = true)
        {
            Vector2 tPoint = new Vector2(pUV.x * mCanvas.width, pUV.y * mCanvas.height);
            if (mInStroke) {
                // Stamps a quarter of the brush apart, so a fast drag leaves a line and not dots.
                float tSpacing = Mathf.Max(1f, CurrentBrush.Size / 4f);
                int tSteps = Mathf.CeilToInt(Vector2.Distance(mLastPoint, tPoint) / tSpacing);
                for (int i = 1; i < tSteps; i++) {
                    Stamp(Vector2.Lerp(mLastPoint, tPoint, (float)i / tSteps));
                }
            }
            Stamp(tPoint);
            mInStroke = true;
            mLastPoint = tPoint;
            if (pApply) {
                Composite();
            }
        }

        /// <summary>Ends the stroke: the next Paint starts a new one.</summary>
        public void PaintEnd()
        {
            mInStroke = false;
        }

        public void ResetCurrentLayer()
        {
            Array.Clear(mCurrentLayer, 0, mCurrentLayer.Length);
            MarkDirty(0, 0, mCanvas.width - 1, mCanvas.height - 1);
            Composite();
        }

        /// <summary>Clears every layer, which leaves the original texture showing.</summary>
        public void Reset()
        {
            foreach (Color[] tLayer in mLayers.Values) {
                Array.Clear(tLayer, 0, tLayer.Length);
            }
            MarkDirty(0, 0, mCanvas.width - 1, mCanvas.height - 1);
            Composite();
        }

        private void Stamp(Vector2 pCenter)
        {
            int tWidth = mCanvas.width;
            int tHeight = mCanvas.height;
            float tSize = CurrentBrush.Size;
            float tLeft = pCenter.x - tSize / 2f;
            float tBottom = pCenter.y - tSize / 2f;
            int tMinX = Mathf.Max(0, Mathf.FloorToInt(tLeft));
            int tMinY = Mathf.Max(0, Mathf.FloorToInt(tBottom));
            int tMaxX = Mathf.Min(tWidth - 1, Mathf.CeilToInt(tLeft + tSize) - 1);
            int tMaxY = Mathf.Min(tHeight - 1, Mathf.CeilToInt(tBottom + tSize) - 1);
            for (int y = tMinY; y <= tMaxY; y++) {
                for (int x = tMinX; x <= tMaxX; x++) {
                    float tBrushU = (x + 0.5f - tLeft) / tSize;
                    float tBrushV = (y + 0.5f - tBottom) / tSize;
                    if (tBrushU < 0f || tBrushU > 1f || tBrushV < 0f || tBrushV > 1f) {
                        continue;
                    }
                    float tCanvasU = (x + 0.5f) / tWidth;
                    float tCanvasV = (y + 0.5f) / tHeight;
                    float tStrength = CurrentBrush.AlphaAt(tBrushU, tBrushV);
                    if (CurrentPaintMask != null) {
                        tStrength *= CurrentPaintMask.AlphaAt(tCanvasU, tCanvasV);
                    }
                    int tIndex = y * tWidth + x;
                    if (IsEraseMode) {
                        mCurrentLayer[tIndex].a *= 1f - tStrength;
                    } else {
                        Color tColor = CurrentPattern.ColorAt(tCanvasU, tCanvasV, tBrushU, tBrushV);
                        mCurrentLayer[tIndex] = Over(tColor, tColor.a * tStrength, mCurrentLayer[tIndex]);
                    }
                }
            }
            MarkDirty(tMinX, tMinY, tMaxX, tMaxY);
        }

        private void MarkDirty(int pMinX, int pMinY, int pMaxX, int pMaxY)
        {
            if (pMaxX < pMinX || pMaxY < pMinY) {
                return;
            }
            if (mDirtyMaxX < mDirtyMinX) {
                mDirtyMinX = pMinX;
                mDirtyMinY = pMinY;
                mDirtyMaxX = pMaxX;
                mDirtyMaxY = pMaxY;
                return;
            }
            mDirtyMinX = Math.Min(mDirtyMinX, pMinX);
            mDirtyMinY = Math.Min(mDirtyMinY, pMinY);
            mDirtyMaxX = Math.Max(mDirtyMaxX, pMaxX);
            mDirtyMaxY = Math.Max(mDirtyMaxY, pMaxY);
        }

        /// <summary>Lays the layers over the original texture in the changed block and applies the canvas.</summary>
        private void Composite()
        {
            int tWidth = mCanvas.width;
            IList<Color[]> tLayers = mLayers.Values;
            for (int y = mDirtyMinY; y <= mDirtyMaxY; y++) {
                for (int x = mDirtyMinX; x <= mDirtyMaxX; x++) {
                    int tIndex = y * tWidth + x;
                    Color tColor = mBasePixels[tIndex];
                    for (int i = 0; i < tLayers.Count; i++) {
                        tColor = Over(tLayers[i][tIndex], tLayers[i][tIndex].a, tColor);
                    }
                    mCanvas.SetPixel(x, y, tColor);
                }
            }
            mDirtyMaxX = mDirtyMaxY = -1;
            mDirtyMinX = mDirtyMinY = 0;
            mCanvas.Apply();
        }

        /// <summary>Colour pTop at opacity pAlpha laid over pBottom (colours with straight alpha).</summary>
        private static Color Over(Color pTop, float pAlpha, Color pBottom)
        {
            if (pAlpha <= 0f) {
                return pBottom;
            }
            float tBelow = pBottom.a * (1f - pAlpha);
            float tAlpha = pAlpha + tBelow;
            return new Color((pTop.r * pAlpha + pBottom.r * tBelow) / tAlpha, (pTop.g * pAlpha + pBottom.g * tBelow) / tAlpha,
                (pTop.b * pAlpha + pBottom.b * tBelow) / tAlpha, tAlpha);
        }
    }
}
