// Stand-in for Unity's colliders and ray casts (Unity is not rebuilt here): box, sphere, capsule and mesh colliders
// are hit by real ray intersection; a mesh hit reports the texture coordinate under it.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Vector2 textureCoord;
        public Vector3 barycentricCoordinate;
        public int triangleIndex;
        public Collider collider;

        public Transform transform {
            get { return collider == null ? null : collider.transform; }
        }

        public Vector2 textureCoord2 {
            // This stub repeats the first uv set; Unity interpolates the mesh's second uv set
            // here.
            get { return textureCoord; }
        }

        public Rigidbody rigidbody {
            // Always null in this stub; Unity gives the Rigidbody attached to the hit collider.
            get { return null; }
        }
    }

    /// <summary>
    /// The stub only stores these two flags and has no velocity, mass or forces, unlike Unity's
    /// Rigidbody.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class Collider : Component
    {
        [SerializeField] private bool mEnabled = true;
        public bool isTrigger;

        public bool enabled {
            get { return mEnabled; }
            set { mEnabled = value; }
        }

        public Bounds bounds {
            get {
                return Bounds.ToWorld(transform, LocalBounds);
            }
        }

        internal virtual Bounds LocalBounds {
            get { return new Bounds(Vector3.zero, Vector3.zero); }
        }

        /// <summary>Hits this collider alone, whatever its object's activity.</summary>
        public bool Raycast(Ray pRay, out RaycastHit pHit, float pMaxDistance)
        {
            pHit = new RaycastHit();
            Matrix4x4 tToLocal = transform.worldToLocalMatrix;
            Vector3 tOrigin = tToLocal.MultiplyPoint3x4(pRay.origin);
            Vector3 tDirection = tToLocal.MultiplyVector(pRay.direction);
            float tScale = tDirection.magnitude;
            if (tScale < 1E-12f) {
                return false;
            }
            tDirection /= tScale;
            float tLocalDistance;
            Vector3 tLocalNormal;
            if (!LocalRaycast(tOrigin, tDirection, ref pHit, out tLocalDistance, out tLocalNormal)) {
                return false;
            }
            float tDistance = tLocalDistance / tScale;
            if (tDistance < 0f || tDistance > pMaxDistance) {
                return false;
            }
            pHit.distance = tDistance;
            pHit.point = pRay.GetPoint(tDistance);
            pHit.normal = transform.TransformDirection(tLocalNormal).normalized;
            pHit.collider = this;
            return true;
        }

        internal virtual bool LocalRaycast(Vector3 pOrigin, Vector3 pDirection, ref RaycastHit pHit, out float pDistance, out Vector3 pNormal)
        {
            pDistance = 0f;
            pNormal = Vector3.zero;
            return false;
        }

        internal static bool SphereHit(Vector3 pOrigin, Vector3 pDirection, Vector3 pCenter, float pRadius, out float pDistance)
        {
            Vector3 tOffset = pOrigin - pCenter;
            float tB = Vector3.Dot(tOffset, pDirection);
            float tC = Vector3.Dot(tOffset, tOffset) - pRadius * pRadius;
            float tDiscriminant = tB * tB - tC;
            pDistance = 0f;
            if (tDiscriminant < 0f) {
                return false;
            }
            float tSqrt = (float)Math.Sqrt(tDiscriminant);
            pDistance = -tB - tSqrt;
            if (pDistance < 0f) {
                pDistance = -tB + tSqrt;
                if (pDistance < 0f) {
                    return false;
                }
                // A ray starting inside the sphere counts as a hit at distance 0 here; Unity's ray
                // casts skip colliders that contain the ray's origin.
                pDistance = 0f;
            }
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBounds {
            get { return new Bounds(center, size); }
        }

        internal override bool LocalRaycast(Vector3 pOrigin, Vector3 pDirection, ref RaycastHit pHit, out float pDistance, out Vector3 pNormal)
        {
            pNormal = Vector3.zero;
            if (!LocalBounds.IntersectRay(new Ray(pOrigin, pDirection), out pDistance)) {
                return false;
            }
            Vector3 tLocal = pOrigin + pDirection * pDistance - center;
            Vector3 tRelative = new Vector3(tLocal.x / Math.Max(size.x, 1E-6f), tLocal.y / Math.Max(size.y, 1E-6f), tLocal.z / Math.Max(size.z, 1E-6f));
            int tAxis = Math.Abs(tRelative.x) > Math.Abs(tRelative.y) ? (Math.Abs(tRelative.x) > Math.Abs(tRelative.z) ? 0 : 2) : (Math.Abs(tRelative.y) > Math.Abs(tRelative.z) ? 1 : 2);
            pNormal[tAxis] = Math.Sign(tRelative[tAxis]);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Bounds LocalBounds {
            get { return new Bounds(center, Vector3.one * radius * 2f); }
        }

        internal override bool LocalRaycast(Vector3 pOrigin, Vector3 pDirection, ref RaycastHit pHit, out float pDistance, out Vector3 pNormal)
        {
            bool tHit = SphereHit(pOrigin, pDirection, center, radius, out pDistance);
            pNormal = (pOrigin + pDirection * pDistance - center).normalized;
            return tHit;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Bounds LocalBounds {
            get {
                Vector3 tSize = Vector3.one * radius * 2f;
                tSize[direction] = Math.Max(height, radius * 2f);
                return new Bounds(center, tSize);
            }
        }

        internal override bool LocalRaycast(Vector3 pOrigin, Vector3 pDirection, ref RaycastHit pHit, out float pDistance, out Vector3 pNormal)
        {
            Vector3 tAxis = Vector3.zero;
            tAxis[direction] = 1f;
            float tHalf = Math.Max(0f, height * 0.5f - radius);
            Vector3 tA = center - tAxis * tHalf;
            Vector3 tB = center + tAxis * tHalf;
            pDistance = float.PositiveInfinity;
            float tDistance;
            if (SphereHit(pOrigin, pDirection, tA, radius, out tDistance)) {
                pDistance = Math.Min(pDistance, tDistance);
            }
            if (SphereHit(pOrigin, pDirection, tB, radius, out tDistance)) {
                pDistance = Math.Min(pDistance, tDistance);
            }
            // The side: the ray against the infinite cylinder, kept where it lies between the two caps.
            Vector3 tOffset = pOrigin - tA;
            Vector3 tDirPerp = pDirection - tAxis * Vector3.Dot(pDirection, tAxis);
            Vector3 tOffPerp = tOffset - tAxis * Vector3.Dot(tOffset, tAxis);
            float tQa = Vector3.Dot(tDirPerp, tDirPerp);
            float tQb = 2f * Vector3.Dot(tDirPerp, tOffPerp);
            float tQc = Vector3.Dot(tOffPerp, tOffPerp) - radius * radius;
            float tDisc = tQb * tQb - 4f * tQa * tQc;
            if (tQa > 1E-12f && tDisc >= 0f) {
                float tSide = (-tQb - (float)Math.Sqrt(tDisc)) / (2f * tQa);
                if (tSide < 0f && tQc < 0f) {
                    // As with the sphere, an origin inside the capsule's side gives a hit at
                    // distance 0, which Unity's ray casts would not report.
                    tSide = 0f;
                }
                float tAlong = Vector3.Dot(pOrigin + pDirection * tSide - tA, tAxis);
                if (tSide >= 0f && tAlong >= 0f && tAlong <= tHalf * 2f) {
                    pDistance = Math.Min(pDistance, tSide);
                }
            }
            if (float.IsPositiveInfinity(pDistance)) {
                pNormal = Vector3.zero;
                return false;
            }
            Vector3 tPoint = pOrigin + pDirection * pDistance;
            float tOn = Mathf.Clamp(Vector3.Dot(tPoint - tA, tAxis), 0f, tHalf * 2f);
            pNormal = (tPoint - (tA + tAxis * tOn)).normalized;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        /// <summary>
        /// convex is never read here, and rays always test the mesh's own triangles; Unity tests a
        /// convex hull for a convex mesh collider.
        /// </summary>
        public bool convex;

        internal override Bounds LocalBounds {
            get { return sharedMesh == null ? new Bounds(Vector3.zero, Vector3.zero) : sharedMesh.bounds; }
        }

        /// <summary>The nearest triangle hit; the texture coordinate is interpolated from the mesh's uv.</summary>
        internal override bool LocalRaycast(Vector3 pOrigin, Vector3 pDirection, ref RaycastHit pHit, out float pDistance, out Vector3 pNormal)
        {
            pDistance = float.PositiveInfinity;
            pNormal = Vector3.zero;
            if (sharedMesh == null) {
                return false;
            }
            Vector3[] tVertices = sharedMesh.vertices;
            int[] tTriangles = sharedMesh.triangles;
            Vector2[] tUv = sharedMesh.uv;
            bool tFound = false;
            for (int i = 0; i + 2 < tTriangles.Length; i += 3) {
                Vector3 tV0 = tVertices[tTriangles[i]];
                Vector3 tEdge1 = tVertices[tTriangles[i + 1]] - tV0;
                Vector3 tEdge2 = tVertices[tTriangles[i + 2]] - tV0;
                Vector3 tP = Vector3.Cross(pDirection, tEdge2);
                float tDet = Vector3.Dot(tEdge1, tP);
                // Triangles are hit from either side, because only the size of the determinant is
                // checked; Unity's mesh colliders by default ignore hits on back faces.
                if (Math.Abs(tDet) < 1E-12f) {
                    continue;
                }
                float tInvDet = 1f / tDet;
                Vector3 tT = pOrigin - tV0;
                float tU = Vector3.Dot(tT, tP) * tInvDet;
                if (tU < 0f || tU > 1f) {
                    continue;
                }
                Vector3 tQ = Vector3.Cross(tT, tEdge1);
                float tV = Vector3.Dot(pDirection, tQ) * tInvDet;
                if (tV < 0f || tU + tV > 1f) {
                    continue;
                }
                float tDistance = Vector3.Dot(tEdge2, tQ) * tInvDet;
                if (tDistance < 0f || tDistance >= pDistance) {
                    continue;
                }
                tFound = true;
                pDistance = tDistance;
                pNormal = Vector3.Cross(tEdge1, tEdge2).normalized;
                pHit.triangleIndex = i / 3;
                pHit.barycentricCoordinate = new Vector3(1f - tU - tV, tU, tV);
                if (tUv != null && tUv.Length == tVertices.Length) {
                    pHit.textureCoord = tUv[tTriangles[i]] * (1f - tU - tV) + tUv[tTriangles[i + 1]] * tU + tUv[tTriangles[i + 2]] * tV;
                }
            }
            return tFound;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray pRay, out RaycastHit pHit)
        {
            return Raycast(pRay, out pHit, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray pRay, out RaycastHit pHit, float pMaxDistance)
        {
            return Raycast(pRay, out pHit, pMaxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 pOrigin, Vector3 pDirection, out RaycastHit pHit, float pMaxDistance = float.PositiveInfinity, int pLayerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(pOrigin, pDirection), out pHit, pMaxDistance, pLayerMask);
        }

        public static bool Raycast(Ray pRay, float pMaxDistance = float.PositiveInfinity, int pLayerMask = DefaultRaycastLayers)
        {
            RaycastHit tHit;
            return Raycast(pRay, out tHit, pMaxDistance, pLayerMask);
        }

        /// <summary>The nearest hit among the enabled colliders of active objects in the layer mask.</summary>
        public static bool Raycast(Ray pRay, out RaycastHit pHit, float pMaxDistance, int pLayerMask)
        {
            pHit = new RaycastHit();
            bool tFound = false;
            foreach (Collider tCollider in EnabledColliders(pLayerMask)) {
                RaycastHit tHit;
                if (tCollider.Raycast(pRay, out tHit, pMaxDistance) && (!tFound || tHit.distance < pHit.distance)) {
                    pHit = tHit;
                    tFound = true;
                }
            }
            return tFound;
        }

        public static RaycastHit[] RaycastAll(Ray pRay, float pMaxDistance = float.PositiveInfinity, int pLayerMask = DefaultRaycastLayers)
        {
            System.Collections.Generic.List<RaycastHit> tHits = new System.Collections.Generic.List<RaycastHit>();
            foreach (Collider tCollider in EnabledColliders(pLayerMask)) {
                RaycastHit tHit;
                if (tCollider.Raycast(pRay, out tHit, pMaxDistance)) {
                    tHits.Add(tHit);
                }
            }
            tHits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return tHits.ToArray();
        }

        private static Collider[] EnabledColliders(int pLayerMask)
        {
            System.Collections.Generic.List<Collider> tColliders = new System.Collections.Generic.List<Collider>();
            foreach (Collider tCollider in Object.FindObjectsOfType<Collider>()) {
                if (tCollider.enabled && (pLayerMask & (1 << tCollider.gameObject.layer)) != 0) {
                    tColliders.Add(tCollider);
                }
            }
            return tColliders.ToArray();
        }
    }
}
