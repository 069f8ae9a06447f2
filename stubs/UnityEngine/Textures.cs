// Stand-in for Unity's textures (Unity is not rebuilt here): Texture2D keeps a real pixel buffer (row 0 at the
// bottom, as in Unity), PNG and JPEG go through StbImageSharp and StbImageWriteSharp; render textures and the
// web camera draw nothing.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Texture2D keeps one flat Color array indexed y * width + x, which GetPixel, SetPixel and the
    /// block calls share. LoadImage and EncodeToPNG flip rows against the top-first byte order of
    /// StbImageSharp and StbImageWriteSharp, so with a height of 3, byte row 0 becomes pixel row 2.
    /// </summary>
    public class Texture : Object
    {
        [SerializeField] protected int mWidth;
        [SerializeField] protected int mHeight;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;

        public Texture()
        {
        }

        public virtual int width {
            get { return mWidth; }
            set { mWidth = value; }
        }

        public virtual int height {
            get { return mHeight; }
            set { mHeight = value; }
        }
    }

    public class Texture2D : Texture
    {
        private Color[] mPixels;
        public TextureFormat format;

        public Texture2D(int pWidth, int pHeight) : this(pWidth, pHeight, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int pWidth, int pHeight, TextureFormat pFormat, bool pMipmap)
        {
            mWidth = Math.Max(1, pWidth);
            mHeight = Math.Max(1, pHeight);
            format = pFormat;
            mPixels = new Color[mWidth * mHeight];
            for (int i = 0; i < mPixels.Length; i++) {
                mPixels[i] = new Color(0.804f, 0.804f, 0.804f, 0.804f);
            }
        }

        public override int width {
            get { return mWidth; }
            set { }
        }

        public override int height {
            get { return mHeight; }
            set { }
        }

        /// <summary>Stand-in only: a blank white texture, the placeholder of missing texture art.</summary>
        internal static Texture2D Blank(string pName, int pSize)
        {
            Texture2D tTexture = new Texture2D(pSize, pSize);
            tTexture.name = pName;
            for (int i = 0; i < tTexture.mPixels.Length; i++) {
                tTexture.mPixels[i] = Color.white;
            }
            return tTexture;
        }

        private int Index(int pX, int pY)
        {
            if (wrapMode == TextureWrapMode.Clamp) {
                pX = Mathf.Clamp(pX, 0, mWidth - 1);
                pY = Mathf.Clamp(pY, 0, mHeight - 1);
            } else {
                pX = ((pX % mWidth) + mWidth) % mWidth;
                pY = ((pY % mHeight) + mHeight) % mHeight;
            }
            return pY * mWidth + pX;
        }

        public Color GetPixel(int pX, int pY)
        {
            return mPixels[Index(pX, pY)];
        }

        public Color GetPixelBilinear(float pU, float pV)
        {
            float tX = pU * mWidth - 0.5f;
            float tY = pV * mHeight - 0.5f;
            int tX0 = (int)Math.Floor(tX);
            int tY0 = (int)Math.Floor(tY);
            float tFx = tX - tX0;
            float tFy = tY - tY0;
            Color tBottom = Color.Lerp(GetPixel(tX0, tY0), GetPixel(tX0 + 1, tY0), tFx);
            Color tTop = Color.Lerp(GetPixel(tX0, tY0 + 1), GetPixel(tX0 + 1, tY0 + 1), tFx);
            return Color.Lerp(tBottom, tTop, tFy);
        }

        public void SetPixel(int pX, int pY, Color pColor)
        {
            if (pX >= 0 && pY >= 0 && pX < mWidth && pY < mHeight) {
                mPixels[pY * mWidth + pX] = pColor;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])mPixels.Clone();
        }

        public Color[] GetPixels(int pX, int pY, int pBlockWidth, int pBlockHeight)
        {
            Color[] tBlock = new Color[pBlockWidth * pBlockHeight];
            for (int y = 0; y < pBlockHeight; y++) {
                for (int x = 0; x < pBlockWidth; x++) {
                    tBlock[y * pBlockWidth + x] = mPixels[Index(pX + x, pY + y)];
                }
            }
            return tBlock;
        }

        public void SetPixels(Color[] pColors)
        {
            Array.Copy(pColors, mPixels, Math.Min(pColors.Length, mPixels.Length));
        }

        public void SetPixels(int pX, int pY, int pBlockWidth, int pBlockHeight, Color[] pColors)
        {
            for (int y = 0; y < pBlockHeight; y++) {
                for (int x = 0; x < pBlockWidth; x++) {
                    SetPixel(pX + x, pY + y, pColors[y * pBlockWidth + x]);
                }
            }
        }

        public Color32[] GetPixels32()
        {
            Color32[] tColors = new Color32[mPixels.Length];
            for (int i = 0; i < mPixels.Length; i++) {
                tColors[i] = mPixels[i];
            }
            return tColors;
        }

        public void SetPixels32(Color32[] pColors)
        {
            for (int i = 0; i < Math.Min(pColors.Length, mPixels.Length); i++) {
                mPixels[i] = pColors[i];
            }
        }

        public void Apply()
        {
        }

        public void Apply(bool pUpdateMipmaps)
        {
        }

        /// <summary>
        /// Every Apply overload does nothing, because GetPixels reads the same buffer that
        /// SetPixels writes. pMakeNoLongerReadable is ignored, so the pixels stay readable, unlike
        /// Unity, where reading them afterwards fails.
        /// </summary>
        public void Apply(bool pUpdateMipmaps, bool pMakeNoLongerReadable)
        {
        }

        public bool Resize(int pWidth, int pHeight)
        {
            mWidth = Math.Max(1, pWidth);
            mHeight = Math.Max(1, pHeight);
            mPixels = new Color[mWidth * mHeight];
            return true;
        }

        /// <summary>Copies a block of the active render target: nothing is drawn here, so it reads as black.</summary>
        public void ReadPixels(Rect pSource, int pDestX, int pDestY)
        {
            for (int y = 0; y < (int)pSource.height; y++) {
                for (int x = 0; x < (int)pSource.width; x++) {
                    SetPixel(pDestX + x, pDestY + y, Color.black);
                }
            }
        }

        /// <summary>Decodes a PNG or JPEG into this texture, which takes the image's size.</summary>
        public bool LoadImage(byte[] pData)
        {
            try {
                StbImageSharp.ImageResult tImage = StbImageSharp.ImageResult.FromMemory(pData, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                mWidth = tImage.Width;
                mHeight = tImage.Height;
                mPixels = new Color[mWidth * mHeight];
                for (int y = 0; y < mHeight; y++) {
                    for (int x = 0; x < mWidth; x++) {
                        int tSource = ((mHeight - 1 - y) * mWidth + x) * 4;
                        mPixels[y * mWidth + x] = new Color32(tImage.Data[tSource], tImage.Data[tSource + 1], tImage.Data[tSource + 2], tImage.Data[tSource + 3]);
                    }
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }

        public byte[] EncodeToPNG()
        {
            byte[] tData = new byte[mWidth * mHeight * 4];
            for (int y = 0; y < mHeight; y++) {
                for (int x = 0; x < mWidth; x++) {
                    Color32 tColor = mPixels[y * mWidth + x];
                    int tTarget = ((mHeight - 1 - y) * mWidth + x) * 4;
                    tData[tTarget] = tColor.r;
                    tData[tTarget + 1] = tColor.g;
                    tData[tTarget + 2] = tColor.b;
                    tData[tTarget + 3] = tColor.a;
                }
            }
            using (MemoryStream tStream = new MemoryStream()) {
                new StbImageWriteSharp.ImageWriter().WritePng(tData, mWidth, mHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, tStream);
                return tStream.ToArray();
            }
        }

        internal override Object CloneObject(Transform pParent)
        {
            Texture2D tCopy = new Texture2D(mWidth, mHeight, format, false);
            tCopy.mPixels = (Color[])mPixels.Clone();
            tCopy.wrapMode = wrapMode;
            tCopy.name = name + "(Clone)";
            return tCopy;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int pWidth, int pHeight, int pDepth)
        {
            mWidth = pWidth;
            mHeight = pHeight;
        }

        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }

        /// <summary>
        /// This is always true here, even before Create or after Release; in Unity it is false
        /// until the texture is created and again after it is released.
        /// </summary>
        public bool IsCreated()
        {
            return true;
        }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    /// <summary>This machine has no camera device: the list is empty and nothing plays.</summary>
    public sealed class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices {
            get { return new WebCamDevice[0]; }
        }

        public string deviceName;
        public int videoRotationAngle;
        public bool videoVerticallyMirrored;

        public WebCamTexture()
        {
        }

        public WebCamTexture(string pDeviceName, int pWidth, int pHeight)
        {
            deviceName = pDeviceName;
            mWidth = pWidth;
            mHeight = pHeight;
        }

        public WebCamTexture(string pDeviceName, int pWidth, int pHeight, int pFps) : this(pDeviceName, pWidth, pHeight)
        {
        }

        public bool isPlaying {
            get { return false; }
        }

        public bool didUpdateThisFrame {
            get { return false; }
        }

        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }
    }
}
