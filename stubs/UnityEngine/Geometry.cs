// Stand-in for Unity's Rect, Bounds, Ray and Plane (Unity is not rebuilt here).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float pX, float pY, float pWidth, float pHeight)
        {
            x = pX;
            y = pY;
            width = pWidth;
            height = pHeight;
        }

        public Rect(Vector2 pPosition, Vector2 pSize) : this(pPosition.x, pPosition.y, pSize.x, pSize.y)
        {
        }

        public static Rect MinMaxRect(float pXMin, float pYMin, float pXMax, float pYMax)
        {
            return new Rect(pXMin, pYMin, pXMax - pXMin, pYMax - pYMin);
        }

        /// <summary>
        /// For a negative width or height these properties order the edges, so x 10 and width -4
        /// give xMin 6 and xMax 10, while Unity's Rect returns x and x + width as they are, here 10
        /// and 6; Contains and Overlaps therefore also treat such a rect unlike Unity.
        /// </summary>
        public float xMin { get { return Math.Min(x, x + width); } set { float tMax = xMax; x = value; width = tMax - x; } }
        public float yMin { get { return Math.Min(y, y + height); } set { float tMax = yMax; y = value; height = tMax - y; } }
        public float xMax { get { return Math.Max(x, x + width); } set { width = value - x; } }
        public float yMax { get { return Math.Max(y, y + height); } set { height = value - y; } }
        public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
        public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
        public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } set { x = value.x - width / 2f; y = value.y - height / 2f; } }

        public bool Contains(Vector2 pPoint)
        {
            return pPoint.x >= xMin && pPoint.x < xMax && pPoint.y >= yMin && pPoint.y < yMax;
        }

        public bool Contains(Vector3 pPoint)
        {
            return Contains(new Vector2(pPoint.x, pPoint.y));
        }

        public bool Overlaps(Rect pOther)
        {
            return pOther.xMax > xMin && pOther.xMin < xMax && pOther.yMax > yMin && pOther.yMin < yMax;
        }

        public static bool operator ==(Rect pA, Rect pB) { return pA.x == pB.x && pA.y == pB.y && pA.width == pB.width && pA.height == pB.height; }
        public static bool operator !=(Rect pA, Rect pB) { return !(pA == pB); }
        public override bool Equals(object pOther) { return pOther is Rect && this == (Rect)pOther; }
        public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
    }

    [Serializable]
    public struct Bounds
    {
        private Vector3 mCenter;
        private Vector3 mExtents;

        public Bounds(Vector3 pCenter, Vector3 pSize)
        {
            mCenter = pCenter;
            mExtents = pSize * 0.5f;
        }

        public Vector3 center { get { return mCenter; } set { mCenter = value; } }
        public Vector3 size { get { return mExtents * 2f; } set { mExtents = value * 0.5f; } }
        public Vector3 extents { get { return mExtents; } set { mExtents = value; } }
        public Vector3 min { get { return mCenter - mExtents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return mCenter + mExtents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 pMin, Vector3 pMax)
        {
            mExtents = (pMax - pMin) * 0.5f;
            mCenter = pMin + mExtents;
        }

        public void Encapsulate(Vector3 pPoint)
        {
            SetMinMax(Vector3.Min(min, pPoint), Vector3.Max(max, pPoint));
        }

        public void Encapsulate(Bounds pBounds)
        {
            Encapsulate(pBounds.min);
            Encapsulate(pBounds.max);
        }

        /// <summary>Stand-in only: the world box around local bounds under a transform (its eight corners moved),
        /// as a collider's and a renderer's bounds are.</summary>
        internal static Bounds ToWorld(Transform pTransform, Bounds pLocal)
        {
            Bounds tWorld = new Bounds(pTransform.TransformPoint(pLocal.center), Vector3.zero);
            Vector3 tExtents = pLocal.extents;
            for (int i = 0; i < 8; i++) {
                Vector3 tCorner = pLocal.center + new Vector3((i & 1) == 0 ? -tExtents.x : tExtents.x, (i & 2) == 0 ? -tExtents.y : tExtents.y, (i & 4) == 0 ? -tExtents.z : tExtents.z);
                tWorld.Encapsulate(pTransform.TransformPoint(tCorner));
            }
            return tWorld;
        }

        public bool Contains(Vector3 pPoint)
        {
            Vector3 tMin = min;
            Vector3 tMax = max;
            return pPoint.x >= tMin.x && pPoint.x <= tMax.x && pPoint.y >= tMin.y && pPoint.y <= tMax.y && pPoint.z >= tMin.z && pPoint.z <= tMax.z;
        }

        public bool Intersects(Bounds pOther)
        {
            return min.x <= pOther.max.x && max.x >= pOther.min.x && min.y <= pOther.max.y && max.y >= pOther.min.y && min.z <= pOther.max.z && max.z >= pOther.min.z;
        }

        public bool IntersectRay(Ray pRay)
        {
            float tDistance;
            return IntersectRay(pRay, out tDistance);
        }

        /// <summary>Slab test; the distance is where the ray enters the box (0 when it starts inside).</summary>
        public bool IntersectRay(Ray pRay, out float pDistance)
        {
            float tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            Vector3 tMin = min;
            Vector3 tMax = max;
            pDistance = 0f;
            for (int i = 0; i < 3; i++) {
                float tOrigin = pRay.origin[i];
                float tDirection = pRay.direction[i];
                if (Math.Abs(tDirection) < 1E-12f) {
                    if (tOrigin < tMin[i] || tOrigin > tMax[i]) {
                        return false;
                    }
                    continue;
                }
                float t1 = (tMin[i] - tOrigin) / tDirection;
                float t2 = (tMax[i] - tOrigin) / tDirection;
                tNear = Math.Max(tNear, Math.Min(t1, t2));
                tFar = Math.Min(tFar, Math.Max(t1, t2));
            }
            if (tNear > tFar || tFar < 0f) {
                return false;
            }
            pDistance = Math.Max(tNear, 0f);
            return true;
        }

        public override string ToString() { return "Center: " + mCenter + ", Extents: " + mExtents; }
    }

    public struct Ray
    {
        private Vector3 mOrigin;
        private Vector3 mDirection;

        public Ray(Vector3 pOrigin, Vector3 pDirection)
        {
            mOrigin = pOrigin;
            mDirection = pDirection.normalized;
        }

        public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
        public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }

        public Vector3 GetPoint(float pDistance)
        {
            return mOrigin + mDirection * pDistance;
        }

        public override string ToString() { return "Origin: " + mOrigin + ", Dir: " + mDirection; }
    }

    public struct Plane
    {
        private Vector3 mNormal;
        private float mDistance;

        public Plane(Vector3 pNormal, Vector3 pPoint)
        {
            mNormal = pNormal.normalized;
            mDistance = -Vector3.Dot(mNormal, pPoint);
        }

        public Plane(Vector3 pNormal, float pDistance)
        {
            mNormal = pNormal.normalized;
            mDistance = pDistance;
        }

        public Vector3 normal { get { return mNormal; } }
        public float distance { get { return mDistance; } }

        public float GetDistanceToPoint(Vector3 pPoint)
        {
            return Vector3.Dot(mNormal, pPoint) + mDistance;
        }

        public bool Raycast(Ray pRay, out float pEnter)
        {
            float tDot = Vector3.Dot(pRay.direction, mNormal);
            float tOriginDistance = -Vector3.Dot(pRay.origin, mNormal) - mDistance;
            if (Math.Abs(tDot) < 1E-12f) {
                pEnter = 0f;
                return false;
            }
            pEnter = tOriginDistance / tDot;
            return pEnter > 0f;
        }
    }
}
