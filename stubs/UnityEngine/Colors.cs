// Stand-in for UnityEngine.Color and Color32 (Unity is not rebuilt here).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float pR, float pG, float pB, float pA)
        {
            r = pR;
            g = pG;
            b = pB;
            a = pA;
        }

        public Color(float pR, float pG, float pB) : this(pR, pG, pB, 1f)
        {
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color grey { get { return gray; } }

        public float this[int pIndex] {
            // Any index other than 0 to 2 reads or writes alpha in this stub, unlike Unity, which
            // throws IndexOutOfRangeException for an index outside 0 to 3.
            get { return pIndex == 0 ? r : pIndex == 1 ? g : pIndex == 2 ? b : a; }
            set { if (pIndex == 0) { r = value; } else if (pIndex == 1) { g = value; } else if (pIndex == 2) { b = value; } else { a = value; } }
        }

        public float grayscale {
            get { return 0.299f * r + 0.587f * g + 0.114f * b; }
        }

        public static Color Lerp(Color pA, Color pB, float pT)
        {
            pT = Mathf.Clamp01(pT);
            return new Color(pA.r + (pB.r - pA.r) * pT, pA.g + (pB.g - pA.g) * pT, pA.b + (pB.b - pA.b) * pT, pA.a + (pB.a - pA.a) * pT);
        }

        public static Color operator +(Color pA, Color pB) { return new Color(pA.r + pB.r, pA.g + pB.g, pA.b + pB.b, pA.a + pB.a); }
        public static Color operator -(Color pA, Color pB) { return new Color(pA.r - pB.r, pA.g - pB.g, pA.b - pB.b, pA.a - pB.a); }
        public static Color operator *(Color pA, Color pB) { return new Color(pA.r * pB.r, pA.g * pB.g, pA.b * pB.b, pA.a * pB.a); }
        public static Color operator *(Color pA, float pB) { return new Color(pA.r * pB, pA.g * pB, pA.b * pB, pA.a * pB); }
        public static Color operator *(float pB, Color pA) { return new Color(pA.r * pB, pA.g * pB, pA.b * pB, pA.a * pB); }
        public static Color operator /(Color pA, float pB) { return new Color(pA.r / pB, pA.g / pB, pA.b / pB, pA.a / pB); }
        public static bool operator ==(Color pA, Color pB) { return (Vector4)pA == (Vector4)pB; }
        public static bool operator !=(Color pA, Color pB) { return !(pA == pB); }
        public static implicit operator Vector4(Color pC) { return new Vector4(pC.r, pC.g, pC.b, pC.a); }
        public static implicit operator Color(Vector4 pV) { return new Color(pV.x, pV.y, pV.z, pV.w); }

        public override bool Equals(object pOther) { return pOther is Color && this == (Color)pOther; }
        public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    [Serializable]
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte pR, byte pG, byte pB, byte pA)
        {
            r = pR;
            g = pG;
            b = pB;
            a = pA;
        }

        public static implicit operator Color32(Color pC)
        {
            return new Color32(ToByte(pC.r), ToByte(pC.g), ToByte(pC.b), ToByte(pC.a));
        }

        public static implicit operator Color(Color32 pC)
        {
            return new Color(pC.r / 255f, pC.g / 255f, pC.b / 255f, pC.a / 255f);
        }

        private static byte ToByte(float pValue)
        {
            return (byte)Math.Round(Mathf.Clamp01(pValue) * 255f);
        }

        public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
    }
}
