// Stand-in for Unity's Quaternion and Matrix4x4 (Unity is not rebuilt here): rotations in Unity's conventions
// (Euler order Z, X, Y; left-handed), and the matrices Transform and Camera compose.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Quaternion builds rotations as products of axis-angle quaternions, rotates vectors with the
    /// expanded rotation matrix, and converts orthonormal axes to rotations with the trace-based
    /// branch. Matrix4x4 keeps its sixteen entries as named fields, reached by a flat row-major
    /// index through one switch for reading and one for writing.
    /// </summary>
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float pX, float pY, float pZ, float pW)
        {
            x = pX;
            y = pY;
            z = pZ;
            w = pW;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis(float pAngle, Vector3 pAxis)
        {
            pAxis = pAxis.normalized;
            double tHalf = pAngle * Mathf.Deg2Rad * 0.5;
            float tSin = (float)Math.Sin(tHalf);
            return new Quaternion(pAxis.x * tSin, pAxis.y * tSin, pAxis.z * tSin, (float)Math.Cos(tHalf));
        }

        public static Quaternion Euler(float pX, float pY, float pZ)
        {
            return AngleAxis(pY, Vector3.up) * AngleAxis(pX, Vector3.right) * AngleAxis(pZ, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 pEuler)
        {
            return Euler(pEuler.x, pEuler.y, pEuler.z);
        }

        public Vector3 eulerAngles {
            get {
                // Rotation matrix terms of this quaternion, read back in the Z, X, Y order of Euler.
                float tM12 = 2f * (y * z - w * x);
                float tSinX = Mathf.Clamp(-tM12, -1f, 1f);
                float tX = (float)Math.Asin(tSinX);
                float tY;
                float tZ;
                if (Math.Abs(tSinX) < 0.9999f) {
                    tY = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
                    tZ = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
                } else {
                    tY = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
                    tZ = 0f;
                }
                return new Vector3(Normalize360(tX * Mathf.Rad2Deg), Normalize360(tY * Mathf.Rad2Deg), Normalize360(tZ * Mathf.Rad2Deg));
            }
            set { this = Euler(value); }
        }

        private static float Normalize360(float pAngle)
        {
            pAngle %= 360f;
            if (pAngle < 0f) {
                pAngle += 360f;
            }
            if (pAngle >= 359.9999f) {
                pAngle = 0f;
            }
            return pAngle;
        }

        public static Quaternion Inverse(Quaternion pRotation)
        {
            float tSqr = pRotation.x * pRotation.x + pRotation.y * pRotation.y + pRotation.z * pRotation.z + pRotation.w * pRotation.w;
            if (tSqr < 1E-12f) {
                return identity;
            }
            return new Quaternion(-pRotation.x / tSqr, -pRotation.y / tSqr, -pRotation.z / tSqr, pRotation.w / tSqr);
        }

        public static float Dot(Quaternion pA, Quaternion pB)
        {
            return pA.x * pB.x + pA.y * pB.y + pA.z * pB.z + pA.w * pB.w;
        }

        public static float Angle(Quaternion pA, Quaternion pB)
        {
            float tDot = Math.Min(Math.Abs(Dot(pA, pB)), 1f);
            return tDot > 0.999999f ? 0f : (float)(Math.Acos(tDot) * 2.0 * Mathf.Rad2Deg);
        }

        public static Quaternion LookRotation(Vector3 pForward)
        {
            return LookRotation(pForward, Vector3.up);
        }

        public static Quaternion LookRotation(Vector3 pForward, Vector3 pUp)
        {
            // A near-zero forward gives identity silently here; Unity also returns identity, but
            // it logs that the look rotation viewing vector is zero.
            if (pForward.sqrMagnitude < 1E-12f) {
                return identity;
            }
            Vector3 tForward = pForward.normalized;
            Vector3 tRight = Vector3.Cross(pUp, tForward);
            if (tRight.sqrMagnitude < 1E-12f) {
                tRight = Vector3.Cross(Math.Abs(tForward.y) < 0.9f ? Vector3.up : Vector3.right, tForward);
            }
            tRight = tRight.normalized;
            Vector3 tUp = Vector3.Cross(tForward, tRight);
            return FromAxes(tRight, tUp, tForward);
        }

        /// <summary>The rotation whose local x, y and z axes are the given orthonormal vectors.</summary>
        internal static Quaternion FromAxes(Vector3 pRight, Vector3 pUp, Vector3 pForward)
        {
            float m00 = pRight.x, m01 = pUp.x, m02 = pForward.x;
            float m10 = pRight.y, m11 = pUp.y, m12 = pForward.y;
            float m20 = pRight.z, m21 = pUp.z, m22 = pForward.z;
            float tTrace = m00 + m11 + m22;
            Quaternion q;
            if (tTrace > 0f) {
                float s = (float)Math.Sqrt(tTrace + 1f) * 2f;
                q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            } else if (m00 > m11 && m00 > m22) {
                float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            } else if (m11 > m22) {
                float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            } else {
                float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
                q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
            }
            return q.Normalized();
        }

        internal Quaternion Normalized()
        {
            float tLength = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
            return tLength < 1E-12f ? identity : new Quaternion(x / tLength, y / tLength, z / tLength, w / tLength);
        }

        public static Quaternion Slerp(Quaternion pA, Quaternion pB, float pT)
        {
            return SlerpUnclamped(pA, pB, Mathf.Clamp01(pT));
        }

        public static Quaternion SlerpUnclamped(Quaternion pA, Quaternion pB, float pT)
        {
            float tDot = Dot(pA, pB);
            if (tDot < 0f) {
                pB = new Quaternion(-pB.x, -pB.y, -pB.z, -pB.w);
                tDot = -tDot;
            }
            if (tDot > 0.9995f) {
                return Lerp(pA, pB, pT);
            }
            double tTheta = Math.Acos(tDot);
            double tSin = Math.Sin(tTheta);
            float tA = (float)(Math.Sin((1 - pT) * tTheta) / tSin);
            float tB = (float)(Math.Sin(pT * tTheta) / tSin);
            return new Quaternion(pA.x * tA + pB.x * tB, pA.y * tA + pB.y * tB, pA.z * tA + pB.z * tB, pA.w * tA + pB.w * tB).Normalized();
        }

        public static Quaternion Lerp(Quaternion pA, Quaternion pB, float pT)
        {
            pT = Mathf.Clamp01(pT);
            if (Dot(pA, pB) < 0f) {
                pB = new Quaternion(-pB.x, -pB.y, -pB.z, -pB.w);
            }
            return new Quaternion(pA.x + (pB.x - pA.x) * pT, pA.y + (pB.y - pA.y) * pT, pA.z + (pB.z - pA.z) * pT, pA.w + (pB.w - pA.w) * pT).Normalized();
        }

        public static Quaternion RotateTowards(Quaternion pFrom, Quaternion pTo, float pMaxDegrees)
        {
            float tAngle = Angle(pFrom, pTo);
            return tAngle == 0f ? pTo : SlerpUnclamped(pFrom, pTo, Math.Min(1f, pMaxDegrees / tAngle));
        }

        public static Quaternion operator *(Quaternion pA, Quaternion pB)
        {
            return new Quaternion(
                pA.w * pB.x + pA.x * pB.w + pA.y * pB.z - pA.z * pB.y,
                pA.w * pB.y + pA.y * pB.w + pA.z * pB.x - pA.x * pB.z,
                pA.w * pB.z + pA.z * pB.w + pA.x * pB.y - pA.y * pB.x,
                pA.w * pB.w - pA.x * pB.x - pA.y * pB.y - pA.z * pB.z);
        }

        public static Vector3 operator *(Quaternion pRotation, Vector3 pPoint)
        {
            float tX = pRotation.x * 2f, tY = pRotation.y * 2f, tZ = pRotation.z * 2f;
            float xx = pRotation.x * tX, yy = pRotation.y * tY, zz = pRotation.z * tZ;
            float xy = pRotation.x * tY, xz = pRotation.x * tZ, yz = pRotation.y * tZ;
            float wx = pRotation.w * tX, wy = pRotation.w * tY, wz = pRotation.w * tZ;
            return new Vector3(
                (1f - (yy + zz)) * pPoint.x + (xy - wz) * pPoint.y + (xz + wy) * pPoint.z,
                (xy + wz) * pPoint.x + (1f - (xx + zz)) * pPoint.y + (yz - wx) * pPoint.z,
                (xz - wy) * pPoint.x + (yz + wx) * pPoint.y + (1f - (xx + yy)) * pPoint.z);
        }

        public static bool operator ==(Quaternion pA, Quaternion pB) { return Dot(pA, pB) > 0.999999f; }
        public static bool operator !=(Quaternion pA, Quaternion pB) { return !(pA == pB); }

        /// <summary>
        /// Equals uses the same tolerant dot test as ==, unlike Unity, whose Equals compares the
        /// four components exactly: (0, 0, 0, 1) and (0.0005, 0, 0, 0.999999875) have a dot of
        /// about 0.999999875, so they are Equal here but not in Unity.
        /// </summary>
        public override bool Equals(object pOther) { return pOther is Quaternion && this == (Quaternion)pOther; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
    }

    [Serializable]
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 identity {
            get {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = m.m11 = m.m22 = m.m33 = 1f;
                return m;
            }
        }

        public float this[int pRow, int pColumn] {
            get { return Get(pRow * 4 + pColumn); }
            set { Set(pRow * 4 + pColumn, value); }
        }

        /// <summary>
        /// A flat index outside 0 to 15 reads m33 here rather than throwing
        /// IndexOutOfRangeException as Unity does; for example this[3, 4] gives index 16 and reads
        /// m33.
        /// </summary>
        private float Get(int i)
        {
            switch (i) {
            case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
            case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
            case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
            case 12: return m30; case 13: return m31; case 14: return m32; default: return m33;
            }
        }

        /// <summary>
        /// Likewise, an index outside 0 to 15 overwrites m33 instead of throwing.
        /// </summary>
        private void Set(int i, float v)
        {
            switch (i) {
            case 0: m00 = v; break; case 1: m01 = v; break; case 2: m02 = v; break; case 3: m03 = v; break;
            case 4: m10 = v; break; case 5: m11 = v; break; case 6: m12 = v; break; case 7: m13 = v; break;
            case 8: m20 = v; break; case 9: m21 = v; break; case 10: m22 = v; break; case 11: m23 = v; break;
            case 12: m30 = v; break; case 13: m31 = v; break; case 14: m32 = v; break; default: m33 = v; break;
            }
        }

        public static Matrix4x4 TRS(Vector3 pPosition, Quaternion pRotation, Vector3 pScale)
        {
            Vector3 tRight = pRotation * new Vector3(pScale.x, 0f, 0f);
            Vector3 tUp = pRotation * new Vector3(0f, pScale.y, 0f);
            Vector3 tForward = pRotation * new Vector3(0f, 0f, pScale.z);
            Matrix4x4 m = identity;
            m.m00 = tRight.x; m.m10 = tRight.y; m.m20 = tRight.z;
            m.m01 = tUp.x; m.m11 = tUp.y; m.m21 = tUp.z;
            m.m02 = tForward.x; m.m12 = tForward.y; m.m22 = tForward.z;
            m.m03 = pPosition.x; m.m13 = pPosition.y; m.m23 = pPosition.z;
            return m;
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        public Vector3 MultiplyPoint(Vector3 p)
        {
            Vector3 tResult = MultiplyPoint3x4(p);
            float tW = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            // A w of zero leaves the point undivided here, whereas Unity divides by it anyway and
            // gives infinite or NaN coordinates; for example, a bottom row of (0, 0, 1, 0) applied
            // to the point (1, 2, 0) gives w 0, and the 3x4 result comes back unchanged.
            return tW == 0f || tW == 1f ? tResult : tResult / tW;
        }

        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int i = 0; i < 4; i++) {
                for (int j = 0; j < 4; j++) {
                    float s = 0f;
                    for (int k = 0; k < 4; k++) {
                        s += a[i, k] * b[k, j];
                    }
                    r[i, j] = s;
                }
            }
            return r;
        }

        public Matrix4x4 inverse {
            get {
                float[] a = new float[16];
                float[] inv = new float[16];
                for (int i = 0; i < 16; i++) {
                    a[i] = Get(i);
                }
                inv[0] = a[5] * a[10] * a[15] - a[5] * a[11] * a[14] - a[9] * a[6] * a[15] + a[9] * a[7] * a[14] + a[13] * a[6] * a[11] - a[13] * a[7] * a[10];
                inv[4] = -a[4] * a[10] * a[15] + a[4] * a[11] * a[14] + a[8] * a[6] * a[15] - a[8] * a[7] * a[14] - a[12] * a[6] * a[11] + a[12] * a[7] * a[10];
                inv[8] = a[4] * a[9] * a[15] - a[4] * a[11] * a[13] - a[8] * a[5] * a[15] + a[8] * a[7] * a[13] + a[12] * a[5] * a[11] - a[12] * a[7] * a[9];
                inv[12] = -a[4] * a[9] * a[14] + a[4] * a[10] * a[13] + a[8] * a[5] * a[14] - a[8] * a[6] * a[13] - a[12] * a[5] * a[10] + a[12] * a[6] * a[9];
                inv[1] = -a[1] * a[10] * a[15] + a[1] * a[11] * a[14] + a[9] * a[2] * a[15] - a[9] * a[3] * a[14] - a[13] * a[2] * a[11] + a[13] * a[3] * a[10];
                inv[5] = a[0] * a[10] * a[15] - a[0] * a[11] * a[14] - a[8] * a[2] * a[15] + a[8] * a[3] * a[14] + a[12] * a[2] * a[11] - a[12] * a[3] * a[10];
                inv[9] = -a[0] * a[9] * a[15] + a[0] * a[11] * a[13] + a[8] * a[1] * a[15] - a[8] * a[3] * a[13] - a[12] * a[1] * a[11] + a[12] * a[3] * a[9];
                inv[13] = a[0] * a[9] * a[14] - a[0] * a[10] * a[13] - a[8] * a[1] * a[14] + a[8] * a[2] * a[13] + a[12] * a[1] * a[10] - a[12] * a[2] * a[9];
                inv[2] = a[1] * a[6] * a[15] - a[1] * a[7] * a[14] - a[5] * a[2] * a[15] + a[5] * a[3] * a[14] + a[13] * a[2] * a[7] - a[13] * a[3] * a[6];
                inv[6] = -a[0] * a[6] * a[15] + a[0] * a[7] * a[14] + a[4] * a[2] * a[15] - a[4] * a[3] * a[14] - a[12] * a[2] * a[7] + a[12] * a[3] * a[6];
                inv[10] = a[0] * a[5] * a[15] - a[0] * a[7] * a[13] - a[4] * a[1] * a[15] + a[4] * a[3] * a[13] + a[12] * a[1] * a[7] - a[12] * a[3] * a[5];
                inv[14] = -a[0] * a[5] * a[14] + a[0] * a[6] * a[13] + a[4] * a[1] * a[14] - a[4] * a[2] * a[13] - a[12] * a[1] * a[6] + a[12] * a[2] * a[5];
                inv[3] = -a[1] * a[6] * a[11] + a[1] * a[7] * a[10] + a[5] * a[2] * a[11] - a[5] * a[3] * a[10] - a[9] * a[2] * a[7] + a[9] * a[3] * a[6];
                inv[7] = a[0] * a[6] * a[11] - a[0] * a[7] * a[10] - a[4] * a[2] * a[11] + a[4] * a[3] * a[10] + a[8] * a[2] * a[7] - a[8] * a[3] * a[6];
                inv[11] = -a[0] * a[5] * a[11] + a[0] * a[7] * a[9] + a[4] * a[1] * a[11] - a[4] * a[3] * a[9] - a[8] * a[1] * a[7] + a[8] * a[3] * a[5];
                inv[15] = a[0] * a[5] * a[10] - a[0] * a[6] * a[9] - a[4] * a[1] * a[10] + a[4] * a[2] * a[9] + a[8] * a[1] * a[6] - a[8] * a[2] * a[5];
                float tDet = a[0] * inv[0] + a[1] * inv[4] + a[2] * inv[8] + a[3] * inv[12];
                Matrix4x4 r = new Matrix4x4();
                if (Math.Abs(tDet) < 1E-20f) {
                    return r;
                }
                for (int i = 0; i < 16; i++) {
                    r.Set(i, inv[i] / tDet);
                }
                return r;
            }
        }
    }
}
