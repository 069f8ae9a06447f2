/*
 * Tests TallenorMakeupPaintKit directly on a bare face object, with no game started. Face puts a
 * white texture on a SkinnedMeshRenderer, and Filled builds one- or two-colour textures for
 * brushes, patterns and masks. Shown reads a pixel at a UV from whatever texture the renderer's
 * material holds after painting, not from the original. The tests cover four things: a
 * SpaItemPropModel painting and erasing through its mask, layers shown by id with per-layer and
 * full resets, a mask with both pattern fill modes, and strokes that join until PaintEnd.
 */
using TallenorCommon.MakeupSalon;
using UnityEngine;
using Xunit;

public class MakeupPaintingTests : World
{
    private static readonly Color Red = new Color(1f, 0f, 0f, 1f);

    /// <summary>A texture of one colour, or of two: pLeft on the left half and pRight on the right.</summary>
    private static Texture2D Filled(int pSize, Color pLeft, Color pRight)
    {
        Texture2D tTexture = new Texture2D(pSize, pSize);
        for (int y = 0; y < pSize; y++) {
            for (int x = 0; x < pSize; x++) {
                // Columns below half the width take pLeft: for 32 px, columns 0 to 15 are left and
                // 16 to 31 right. Passing the same colour twice gives a plain texture.
                tTexture.SetPixel(x, y, x < pSize / 2 ? pLeft : pRight);
            }
        }
        return tTexture;
    }

    /// <summary>The bride's face: a renderer whose main texture is white texels, 32 unless said.</summary>
    private static GameObject Face(out Texture2D pOriginal, int pSize = 32)
    {
        GameObject tFace = new GameObject("character_face");
        pOriginal = Filled(pSize, Color.white, Color.white);
        // pOriginal is handed back so a test can check it stays white while the material shows the
        // painted result.
        tFace.AddComponent<SkinnedMeshRenderer>().material.mainTexture = pOriginal;
        return tFace;
    }

    private static Color Shown(GameObject pFace, float pU, float pV)
    {
        Texture2D tCanvas = (Texture2D)pFace.GetComponent<Renderer>().material.mainTexture;
        // The UV is scaled and truncated: u 0.25 on a 128 px canvas reads column 32, and v 0.9
        // reads row 115.
        return tCanvas.GetPixel((int)(pU * tCanvas.width), (int)(pV * tCanvas.height));
    }

    [Fact]
    public void SpaItemPaintsTheFaceWithinItsMaskAndItsEraserTakesThePaintOff()
    {
        Texture2D tOriginal;
        GameObject tFace = Face(out tOriginal, 128);
        // The cream's mask is red on its left half and clear on its right, so the cream should
        // paint only where u is below 0.5.
        Resources.Put("Spa/cream", Filled(32, Red, Color.clear));
        TallenorMakeupPaintKit tKit = new TallenorMakeupPaintKit(tFace);
        SpaItemPropModel tCream = new SpaItemPropModel { paintMask = "Spa/cream", brushSize = 0.5f, layer = 5 };
        // Each item is set up by InitPaintKitDates and then InitPaintKit on the shared kit before
        // its PaintKit is used.
        tCream.InitPaintKitDates();
        tCream.InitPaintKit(tKit);

        tCream.PaintKit.Paint(new Vector2(0.25f, 0.5f));
        tCream.PaintKit.PaintEnd();
        tCream.PaintKit.Paint(new Vector2(0.75f, 0.5f));
        tCream.PaintKit.PaintEnd();
        // u 0.25 lies in the mask's red half and gets paint; u 0.75 lies in the clear half and v
        // 0.9 lies away from the stroke, so both stay white.
        Assert.Equal(Red, Shown(tFace, 0.25f, 0.5f));
        Assert.Equal(Color.white, Shown(tFace, 0.75f, 0.5f));
        Assert.Equal(Color.white, Shown(tFace, 0.25f, 0.9f));
        // Texel (8, 16) of the 128 px original lies inside the painted area, yet it is still
        // white: the paint went to the shown texture only.
        Assert.Equal(Color.white, tOriginal.GetPixel(8, 16));

        // Same mask and layer with erase set, so it removes the cream's paint back to the face's
        // white.
        SpaItemPropModel tCleanser = new SpaItemPropModel { paintMask = "Spa/cream", brushSize = 0.5f, layer = 5, erase = true };
        tCleanser.InitPaintKitDates();
        tCleanser.InitPaintKit(tKit);
        tCleanser.PaintKit.Paint(new Vector2(0.25f, 0.5f));
        tCleanser.PaintKit.PaintEnd();
        Assert.Equal(Color.white, Shown(tFace, 0.25f, 0.5f));

        // With its kit given up, the cream sets up again and paints once more.
        tCream.DestoryPaintKit();
        // After DestoryPaintKit, the same two set-up calls make the cream paint red again.
        tCream.InitPaintKitDates();
        tCream.InitPaintKit(tKit);
        tCream.PaintKit.Paint(new Vector2(0.25f, 0.5f));
        tCream.PaintKit.PaintEnd();
        Assert.Equal(Red, Shown(tFace, 0.25f, 0.5f));
    }

    [Fact]
    public void LayersShowInIdOrderAndResetsClearOneLayerOrAll()
    {
        Texture2D tOriginal;
        GameObject tFace = Face(out tOriginal);
        TallenorMakeupPaintKit tKit = new TallenorMakeupPaintKit(tFace);
        tKit.CurrentBrush = new TallenorMakeupBrush(Filled(8, Color.white, Color.white));
        tKit.CurrentBrush.Size = 64f;
        tKit.SetCurrentCanvasLayer(2);
        tKit.CurrentPattern = new TallenorMakeupPattern(Filled(4, Red, Red));
        tKit.Paint(new Vector2(0.5f, 0.5f));
        tKit.SetCurrentCanvasLayer(1);
        tKit.CurrentPattern = new TallenorMakeupPattern(Filled(4, Color.blue, Color.blue));
        tKit.Paint(new Vector2(0.5f, 0.5f));
        // Red on layer 2 shows over blue on layer 1 at the same point: the higher id is drawn on
        // top.
        Assert.Equal(Red, Shown(tFace, 0.5f, 0.5f));

        tKit.SetCurrentCanvasLayer(2);
        tKit.IsEraseMode = true;
        tKit.Paint(new Vector2(0.5f, 0.5f));
        // Erasing on layer 2 uncovers layer 1's blue underneath.
        Assert.Equal(Color.blue, Shown(tFace, 0.5f, 0.5f));

        tKit.SetCurrentCanvasLayer(1);
        tKit.ResetCurrentLayer();
        // ResetCurrentLayer clears layer 1 only; layer 2 is already erased, so white shows.
        Assert.Equal(Color.white, Shown(tFace, 0.5f, 0.5f));

        tKit.IsEraseMode = false;
        tKit.Paint(new Vector2(0.5f, 0.5f));
        // Reset clears every layer, so even the fresh paint is gone.
        tKit.Reset();
        Assert.Equal(Color.white, Shown(tFace, 0.1f, 0.1f));
    }

    [Fact]
    public void MaskLimitsThePaintAndThePatternFillsByCanvasPlaceOrByPlaceInTheStamp()
    {
        Texture2D tOriginal;
        GameObject tFace = Face(out tOriginal);
        TallenorMakeupPaintKit tKit = new TallenorMakeupPaintKit(tFace);
        tKit.CurrentBrush = new TallenorMakeupBrush(Filled(8, Color.white, Color.white));
        tKit.CurrentBrush.Size = 8f;
        tKit.SetCurrentCanvasLayer(1);

        tKit.CurrentPattern = new TallenorMakeupPattern(Filled(32, Red, Color.green));
        tKit.Paint(new Vector2(0.75f, 0.5f));
        // In the default fill mode the pattern is sampled by canvas place: u 0.66 falls in the
        // pattern's right half, which is green.
        Assert.Equal(Color.green, Shown(tFace, 0.66f, 0.5f));

        // BrushArea spreads the pattern over the stamp instead: left of the stamp centre at u 0.75
        // reads red, right of it green.
        tKit.CurrentPattern = new TallenorMakeupPattern(Filled(32, Red, Color.green), TallenorMakeupPattern.FillMode.BrushArea);
        tKit.Paint(new Vector2(0.75f, 0.5f));
        Assert.Equal(Red, Shown(tFace, 0.66f, 0.5f));
        Assert.Equal(Color.green, Shown(tFace, 0.84f, 0.5f));
        tKit.PaintEnd();

        // This mask is white on its left half and clear on its right. A stamp centred at u 0.5
        // therefore paints red at 0.44 and leaves 0.56 white.
        tKit.CurrentPaintMask = new TallenorMakeupMask(Filled(32, Color.white, Color.clear));
        tKit.Paint(new Vector2(0.5f, 0.9f));
        Assert.Equal(Red, Shown(tFace, 0.44f, 0.9f));
        Assert.Equal(Color.white, Shown(tFace, 0.56f, 0.9f));
    }

    [Fact]
    public void StrokesJoinUntilPaintEndAndAnUnappliedStampShowsAtTheNextPaint()
    {
        Texture2D tOriginal;
        GameObject tFace = Face(out tOriginal);
        TallenorMakeupPaintKit tKit = new TallenorMakeupPaintKit(tFace);
        tKit.CurrentBrush = new TallenorMakeupBrush(Filled(8, Color.white, Color.white));
        tKit.CurrentBrush.Size = 4f;
        tKit.CurrentPattern = new TallenorMakeupPattern(Filled(4, Red, Red));
        tKit.SetCurrentCanvasLayer(1);

        tKit.Paint(new Vector2(0.1f, 0.2f));
        tKit.PaintEnd();
        tKit.Paint(new Vector2(0.9f, 0.2f));
        // PaintEnd between the points makes two separate stamps, so the midpoint u 0.5 stays
        // white.
        Assert.Equal(Color.white, Shown(tFace, 0.5f, 0.2f));
        tKit.PaintEnd();

        tKit.Paint(new Vector2(0.1f, 0.8f));
        // Without PaintEnd the second point joins the stroke, but the false argument leaves it
        // unapplied, so the midpoint is still white.
        tKit.Paint(new Vector2(0.9f, 0.8f), false);
        Assert.Equal(Color.white, Shown(tFace, 0.5f, 0.8f));
        tKit.PaintEnd();
        tKit.Paint(new Vector2(0.1f, 0.5f));
        // The next Paint applies the pending stroke, turning the midpoint of the earlier row red.
        Assert.Equal(Red, Shown(tFace, 0.5f, 0.8f));
    }
}
