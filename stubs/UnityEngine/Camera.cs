// Stand-in for UnityEngine.Camera (Unity is not rebuilt here): nothing is rendered, but the projection between
// world, screen and viewport is real and invertible (perspective or orthographic, looking along local +z).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = Color.black;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;

        public static Camera main {
            get {
                foreach (Camera tCamera in allCameras) {
                    if (tCamera.CompareTag("MainCamera")) {
                        return tCamera;
                    }
                }
                return null;
            }
        }

        public static Camera current {
            // This stub gives the main camera; Unity gives the camera that is rendering at that
            // moment, which is null outside rendering.
            get { return main; }
        }

        /// <summary>The enabled cameras on active objects, in order of depth.</summary>
        public static Camera[] allCameras {
            get {
                List<Camera> tCameras = new List<Camera>();
                foreach (Camera tCamera in FindObjectsOfType<Camera>()) {
                    if (tCamera.enabled) {
                        tCameras.Add(tCamera);
                    }
                }
                tCameras.Sort((a, b) => a.depth.CompareTo(b.depth));
                return tCameras.ToArray();
            }
        }

        public static int allCamerasCount {
            get { return allCameras.Length; }
        }

        public float aspect {
            get { return pixelWidth / (float)pixelHeight; }
        }

        public Rect pixelRect {
            // This stub always scales by the screen size and ignores targetTexture; Unity scales
            // by the render texture's size when one is set.
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        public int pixelWidth {
            get { return (int)pixelRect.width; }
        }

        public int pixelHeight {
            get { return (int)pixelRect.height; }
        }

        public void Render()
        {
        }

        /// <summary>Camera space (x right, y up, z the distance along the view) to world, without scale.</summary>
        private Matrix4x4 CameraToWorld {
            get { return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one); }
        }

        private Vector2 HalfExtentsAt(float pDepth)
        {
            float tHalfHeight = orthographic ? orthographicSize : pDepth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(tHalfHeight * aspect, tHalfHeight);
        }

        public Vector3 WorldToViewportPoint(Vector3 pPosition)
        {
            Vector3 tLocal = CameraToWorld.inverse.MultiplyPoint3x4(pPosition);
            Vector2 tHalf = HalfExtentsAt(tLocal.z);
            if (Math.Abs(tHalf.x) < 1E-12f || Math.Abs(tHalf.y) < 1E-12f) {
                return new Vector3(0.5f, 0.5f, tLocal.z);
            }
            return new Vector3((tLocal.x / tHalf.x + 1f) * 0.5f, (tLocal.y / tHalf.y + 1f) * 0.5f, tLocal.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 pPosition)
        {
            Vector2 tHalf = HalfExtentsAt(pPosition.z);
            Vector3 tLocal = new Vector3((pPosition.x * 2f - 1f) * tHalf.x, (pPosition.y * 2f - 1f) * tHalf.y, pPosition.z);
            return CameraToWorld.MultiplyPoint3x4(tLocal);
        }

        public Vector3 WorldToScreenPoint(Vector3 pPosition)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(pPosition));
        }

        public Vector3 ScreenToWorldPoint(Vector3 pPosition)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(pPosition));
        }

        public Vector3 ViewportToScreenPoint(Vector3 pPosition)
        {
            Rect tRect = pixelRect;
            return new Vector3(tRect.x + pPosition.x * tRect.width, tRect.y + pPosition.y * tRect.height, pPosition.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 pPosition)
        {
            Rect tRect = pixelRect;
            return new Vector3((pPosition.x - tRect.x) / tRect.width, (pPosition.y - tRect.y) / tRect.height, pPosition.z);
        }

        public Ray ScreenPointToRay(Vector3 pPosition)
        {
            return ViewportPointToRay(ScreenToViewportPoint(pPosition));
        }

        public Ray ViewportPointToRay(Vector3 pPosition)
        {
            Vector3 tNear = ViewportToWorldPoint(new Vector3(pPosition.x, pPosition.y, nearClipPlane));
            Vector3 tFar = ViewportToWorldPoint(new Vector3(pPosition.x, pPosition.y, nearClipPlane + 1f));
            return new Ray(tNear, tFar - tNear);
        }
    }
}
