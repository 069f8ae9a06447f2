// Stand-in for NGUI's widgets (UIWidget, UIBasicSprite, UISprite, UITexture, UILabel), its atlas and sprite data:
// nothing is drawn, but sizes, depths, colours, sprite names and textures keep what was set, a sprite finds its
// data in its atlas, and MakePixelPerfect sizes a widget to its art.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected bool mAutoResizeBoxCollider;

    public int width {
        get { return mWidth; }
        set { SetDimensions(value, mHeight); }
    }

    public int height {
        get { return mHeight; }
        set { SetDimensions(mWidth, value); }
    }

    public int depth {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Color color {
        get { return mColor; }
        set { mColor = value; }
    }

    public Vector2 localSize {
        get { return new Vector2(mWidth, mHeight); }
    }

    /// <summary>When set, the BoxCollider on the widget's object follows the widget's size.</summary>
    public bool autoResizeBoxCollider {
        get { return mAutoResizeBoxCollider; }
        set {
            mAutoResizeBoxCollider = value;
            ResizeCollider();
        }
    }

    public void SetDimensions(int pWidth, int pHeight)
    {
        mWidth = pWidth;
        mHeight = pHeight;
        ResizeCollider();
    }

    /// <summary>Sizes the widget to its art; a widget without art keeps its size.</summary>
    public virtual void MakePixelPerfect()
    {
    }

    /// <summary>The widget's four corners in world space (bottom left, top left, top right, bottom right), the
    /// widget being centred on its transform.</summary>
    internal Vector3[] WorldCorners()
    {
        float tX = mWidth * 0.5f;
        float tY = mHeight * 0.5f;
        return new Vector3[] {
            transform.TransformPoint(-tX, -tY, 0f),
            transform.TransformPoint(-tX, tY, 0f),
            transform.TransformPoint(tX, tY, 0f),
            transform.TransformPoint(tX, -tY, 0f)
        };
    }

    private void ResizeCollider()
    {
        if (!mAutoResizeBoxCollider) {
            return;
        }
        BoxCollider tBox = GetComponent<BoxCollider>();
        if (tBox != null) {
            tBox.center = Vector3.zero;
            tBox.size = new Vector3(mWidth, mHeight, tBox.size.z);
        }
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced
    }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected float mFillAmount = 1f;

    public Type type {
        get { return mType; }
        set { mType = value; }
    }

    public float fillAmount {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x;
    public int y;
    public int width;
    public int height;
    public int paddingLeft;
    public int paddingTop;
}

/// <summary>A set of named sprites cut from one texture. A missing atlas resource loads as a blank one.</summary>
[ArtAsset]
public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
    [SerializeField] private Texture mTexture;

    /// <summary>The atlas texture; an atlas without one (missing art) has a blank texture.</summary>
    public Texture texture {
        get {
            if (mTexture == null) {
                mTexture = Texture2D.Blank(name, 64);
            }
            return mTexture;
        }
        set { mTexture = value; }
    }

    public UISpriteData GetSprite(string pName)
    {
        foreach (UISpriteData tSprite in spriteList) {
            if (tSprite.name == pName) {
                return tSprite;
            }
        }
        return null;
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] private UIAtlas mAtlas;
    [SerializeField] private string mSpriteName;

    public UIAtlas atlas {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public UISpriteData GetAtlasSprite()
    {
        return mAtlas == null ? null : mAtlas.GetSprite(mSpriteName);
    }

    public override void MakePixelPerfect()
    {
        UISpriteData tSprite = GetAtlasSprite();
        if (tSprite != null && (mType == Type.Simple || mType == Type.Filled)) {
            SetDimensions(tSprite.width, tSprite.height);
        }
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] private Texture mTexture;
    [SerializeField] private Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture {
        get { return mTexture; }
        set { mTexture = value; }
    }

    public Rect uvRect {
        get { return mRect; }
        set { mRect = value; }
    }

    public override void MakePixelPerfect()
    {
        if (mTexture != null) {
            SetDimensions(Mathf.RoundToInt(mTexture.width * mRect.width), Mathf.RoundToInt(mTexture.height * mRect.height));
        }
    }
}

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified
    }
}

public class UILabel : UIWidget
{
    [SerializeField] private string mText = string.Empty;
    [SerializeField] private NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

    public string text {
        get { return mText; }
        set { mText = value; }
    }

    public NGUIText.Alignment alignment {
        get { return mAlignment; }
        set { mAlignment = value; }
    }
}
