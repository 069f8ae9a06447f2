// Stand-in for Unity's vector math (Unity is not rebuilt here): Vector2, Vector3 and Vector4 with real arithmetic.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float pX, float pY)
        {
            x = pX;
            y = pY;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }
        public static Vector2 down { get { return new Vector2(0f, -1f); } }
        public static Vector2 left { get { return new Vector2(-1f, 0f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }

        /// <summary>
        /// Any index other than 0 reads or writes y in this stub, whereas Unity throws
        /// IndexOutOfRangeException for an index outside 0 and 1.
        /// </summary>
        public float this[int pIndex] {
            get { return pIndex == 0 ? x : y; }
            set { if (pIndex == 0) { x = value; } else { y = value; } }
        }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public float sqrMagnitude { get { return x * x + y * y; } }

        public Vector2 normalized {
            get {
                float tLength = magnitude;
                return tLength > 1E-05f ? this / tLength : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public void Set(float pX, float pY)
        {
            x = pX;
            y = pY;
        }

        public static float Distance(Vector2 pA, Vector2 pB) { return (pA - pB).magnitude; }
        public static float Dot(Vector2 pA, Vector2 pB) { return pA.x * pB.x + pA.y * pB.y; }
        public static float Angle(Vector2 pFrom, Vector2 pTo)
        {
            float tDenominator = pFrom.magnitude * pTo.magnitude;
            return tDenominator < 1E-15f ? 0f : (float)Math.Acos(Mathf.Clamp(Dot(pFrom, pTo) / tDenominator, -1f, 1f)) * Mathf.Rad2Deg;
        }
        public static Vector2 Lerp(Vector2 pA, Vector2 pB, float pT) { pT = Mathf.Clamp01(pT); return new Vector2(pA.x + (pB.x - pA.x) * pT, pA.y + (pB.y - pA.y) * pT); }
        public static Vector2 MoveTowards(Vector2 pCurrent, Vector2 pTarget, float pMaxDelta)
        {
            Vector2 tDelta = pTarget - pCurrent;
            float tLength = tDelta.magnitude;
            return tLength <= pMaxDelta || tLength == 0f ? pTarget : pCurrent + tDelta / tLength * pMaxDelta;
        }
        public static Vector2 Scale(Vector2 pA, Vector2 pB) { return new Vector2(pA.x * pB.x, pA.y * pB.y); }
        public static Vector2 Min(Vector2 pA, Vector2 pB) { return new Vector2(Math.Min(pA.x, pB.x), Math.Min(pA.y, pB.y)); }
        public static Vector2 Max(Vector2 pA, Vector2 pB) { return new Vector2(Math.Max(pA.x, pB.x), Math.Max(pA.y, pB.y)); }

        public static Vector2 operator +(Vector2 pA, Vector2 pB) { return new Vector2(pA.x + pB.x, pA.y + pB.y); }
        public static Vector2 operator -(Vector2 pA, Vector2 pB) { return new Vector2(pA.x - pB.x, pA.y - pB.y); }
        public static Vector2 operator -(Vector2 pA) { return new Vector2(-pA.x, -pA.y); }
        public static Vector2 operator *(Vector2 pA, float pD) { return new Vector2(pA.x * pD, pA.y * pD); }
        public static Vector2 operator *(float pD, Vector2 pA) { return new Vector2(pA.x * pD, pA.y * pD); }
        public static Vector2 operator /(Vector2 pA, float pD) { return new Vector2(pA.x / pD, pA.y / pD); }
        public static bool operator ==(Vector2 pA, Vector2 pB) { return (pA - pB).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector2 pA, Vector2 pB) { return !(pA == pB); }
        public static implicit operator Vector2(Vector3 pV) { return new Vector2(pV.x, pV.y); }
        public static implicit operator Vector3(Vector2 pV) { return new Vector3(pV.x, pV.y, 0f); }

        public override bool Equals(object pOther) { return pOther is Vector2 && x.Equals(((Vector2)pOther).x) && y.Equals(((Vector2)pOther).y); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
    }

    /// <summary>
    /// Unity's Vector3 also has Slerp, Reflect, ProjectOnPlane, ClampMagnitude, SignedAngle,
    /// SmoothDamp and RotateTowards, and none of these is in this stub.
    /// </summary>
    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float pX, float pY, float pZ)
        {
            x = pX;
            y = pY;
            z = pZ;
        }

        public Vector3(float pX, float pY)
        {
            x = pX;
            y = pY;
            z = 0f;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

        /// <summary>
        /// Any index other than 0 or 1 reads or writes z here, whereas Unity throws
        /// IndexOutOfRangeException for an index outside 0 to 2.
        /// </summary>
        public float this[int pIndex] {
            get { return pIndex == 0 ? x : pIndex == 1 ? y : z; }
            set { if (pIndex == 0) { x = value; } else if (pIndex == 1) { y = value; } else { z = value; } }
        }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public Vector3 normalized {
            get {
                float tLength = magnitude;
                return tLength > 1E-05f ? this / tLength : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public void Set(float pX, float pY, float pZ)
        {
            x = pX;
            y = pY;
            z = pZ;
        }

        public void Scale(Vector3 pScale)
        {
            x *= pScale.x;
            y *= pScale.y;
            z *= pScale.z;
        }

        public static Vector3 Scale(Vector3 pA, Vector3 pB) { return new Vector3(pA.x * pB.x, pA.y * pB.y, pA.z * pB.z); }
        public static float Distance(Vector3 pA, Vector3 pB) { return (pA - pB).magnitude; }
        public static float SqrMagnitude(Vector3 pA) { return pA.sqrMagnitude; }
        public static float Magnitude(Vector3 pA) { return pA.magnitude; }
        public static Vector3 Normalize(Vector3 pA) { return pA.normalized; }
        public static float Dot(Vector3 pA, Vector3 pB) { return pA.x * pB.x + pA.y * pB.y + pA.z * pB.z; }
        public static Vector3 Cross(Vector3 pA, Vector3 pB) { return new Vector3(pA.y * pB.z - pA.z * pB.y, pA.z * pB.x - pA.x * pB.z, pA.x * pB.y - pA.y * pB.x); }
        public static Vector3 Project(Vector3 pVector, Vector3 pNormal)
        {
            float tSqr = Dot(pNormal, pNormal);
            return tSqr < 1E-15f ? zero : pNormal * Dot(pVector, pNormal) / tSqr;
        }
        public static float Angle(Vector3 pFrom, Vector3 pTo)
        {
            float tDenominator = pFrom.magnitude * pTo.magnitude;
            return tDenominator < 1E-15f ? 0f : (float)Math.Acos(Mathf.Clamp(Dot(pFrom, pTo) / tDenominator, -1f, 1f)) * Mathf.Rad2Deg;
        }
        public static Vector3 Lerp(Vector3 pA, Vector3 pB, float pT) { pT = Mathf.Clamp01(pT); return LerpUnclamped(pA, pB, pT); }
        public static Vector3 LerpUnclamped(Vector3 pA, Vector3 pB, float pT) { return new Vector3(pA.x + (pB.x - pA.x) * pT, pA.y + (pB.y - pA.y) * pT, pA.z + (pB.z - pA.z) * pT); }
        public static Vector3 MoveTowards(Vector3 pCurrent, Vector3 pTarget, float pMaxDelta)
        {
            Vector3 tDelta = pTarget - pCurrent;
            float tLength = tDelta.magnitude;
            return tLength <= pMaxDelta || tLength == 0f ? pTarget : pCurrent + tDelta / tLength * pMaxDelta;
        }
        public static Vector3 Min(Vector3 pA, Vector3 pB) { return new Vector3(Math.Min(pA.x, pB.x), Math.Min(pA.y, pB.y), Math.Min(pA.z, pB.z)); }
        public static Vector3 Max(Vector3 pA, Vector3 pB) { return new Vector3(Math.Max(pA.x, pB.x), Math.Max(pA.y, pB.y), Math.Max(pA.z, pB.z)); }

        public static Vector3 operator +(Vector3 pA, Vector3 pB) { return new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z); }
        public static Vector3 operator -(Vector3 pA, Vector3 pB) { return new Vector3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z); }
        public static Vector3 operator -(Vector3 pA) { return new Vector3(-pA.x, -pA.y, -pA.z); }
        public static Vector3 operator *(Vector3 pA, float pD) { return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD); }
        public static Vector3 operator *(float pD, Vector3 pA) { return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD); }
        public static Vector3 operator /(Vector3 pA, float pD) { return new Vector3(pA.x / pD, pA.y / pD, pA.z / pD); }
        public static bool operator ==(Vector3 pA, Vector3 pB) { return (pA - pB).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector3 pA, Vector3 pB) { return !(pA == pB); }

        public override bool Equals(object pOther) { return pOther is Vector3 && x.Equals(((Vector3)pOther).x) && y.Equals(((Vector3)pOther).y) && z.Equals(((Vector3)pOther).z); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    /// <summary>
    /// This stub has only indexing, addition, subtraction, multiplication by a float, comparison
    /// and conversions. Unity's Vector4 also has magnitude, normalized, Dot, Lerp, division and
    /// negation.
    /// </summary>
    [Serializable]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float pX, float pY, float pZ, float pW)
        {
            x = pX;
            y = pY;
            z = pZ;
            w = pW;
        }

        public Vector4(float pX, float pY, float pZ)
        {
            x = pX;
            y = pY;
            z = pZ;
            w = 0f;
        }

        public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
        public static Vector4 one { get { return new Vector4(1f, 1f, 1f, 1f); } }

        /// <summary>
        /// Any index other than 0, 1 or 2 reads or writes w here, whereas Unity throws
        /// IndexOutOfRangeException for an index outside 0 to 3.
        /// </summary>
        public float this[int pIndex] {
            get { return pIndex == 0 ? x : pIndex == 1 ? y : pIndex == 2 ? z : w; }
            set { if (pIndex == 0) { x = value; } else if (pIndex == 1) { y = value; } else if (pIndex == 2) { z = value; } else { w = value; } }
        }

        public static Vector4 operator +(Vector4 pA, Vector4 pB) { return new Vector4(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z, pA.w + pB.w); }
        public static Vector4 operator -(Vector4 pA, Vector4 pB) { return new Vector4(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z, pA.w - pB.w); }
        public static Vector4 operator *(Vector4 pA, float pD) { return new Vector4(pA.x * pD, pA.y * pD, pA.z * pD, pA.w * pD); }
        public static bool operator ==(Vector4 pA, Vector4 pB) { Vector4 d = pA - pB; return d.x * d.x + d.y * d.y + d.z * d.z + d.w * d.w < 9.99999944E-11f; }
        public static bool operator !=(Vector4 pA, Vector4 pB) { return !(pA == pB); }
        public static implicit operator Vector4(Vector3 pV) { return new Vector4(pV.x, pV.y, pV.z, 0f); }
        public static implicit operator Vector3(Vector4 pV) { return new Vector3(pV.x, pV.y, pV.z); }
        public static implicit operator Vector4(Vector2 pV) { return new Vector4(pV.x, pV.y, 0f, 0f); }
        public static implicit operator Vector2(Vector4 pV) { return new Vector2(pV.x, pV.y); }

        /// <summary>
        /// Equals here uses the tolerance of ==, so two nearly equal vectors count as Equal.
        /// Unity's Vector4.Equals compares each component exactly, as Vector2 and Vector3 do in
        /// this stub.
        /// </summary>
        public override bool Equals(object pOther) { return pOther is Vector4 && this == (Vector4)pOther; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
    }
}
