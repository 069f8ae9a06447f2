using UnityEngine;

/// <summary>The colours paint takes: a texture laid over the whole canvas or over each brush stamp.</summary>
public class TallenorMakeupPattern
{
    public enum FillMode
    {
        CanvasArea,
        BrushArea
    }

    private Texture2D mPattern;
    private FillMode mFillMode;

    public TallenorMakeupPattern(Texture2D pPattern, FillMode pFillMode = FillMode.CanvasArea)
    {
        mPattern = pPattern;
        mFillMode = pFillMode;
    }

    /// <summary>The colour at a texel, given its canvas UV and its place in the brush square.</summary>
    internal Color ColorAt(float pCanvasU, float pCanvasV, float pBrushU, float pBrushV)
    {
        if (mFillMode == FillMode.BrushArea) {
            return mPattern.GetPixelBilinear(pBrushU, pBrushV);
        }
        return mPattern.GetPixelBilinear(pCanvasU, pCanvasV);
    }
}
