using UnityEngine;
using System;
using System.Collections;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// Global settings and helpers shared by every scene. Games derive their own defs from it.
    /// </summary>
    public class TallenorGlobalDefs {

        /// <summary>
        /// The global sound switch: scenes and helpers play no sound while it is off.
        /// </summary>
        public static bool Settings_MusicIsOn { get; set; }

        /// <summary>
        /// Instantiates pPrefab under pParent with an identity local transform and the parent's
        /// layer, and returns it; with no prefab the child is a new empty object.
        /// </summary>
        public static GameObject AddChild(GameObject pParent, GameObject pPrefab) {
            return AddChild(pParent, null, pPrefab);
        }

        /// <summary>
        /// Adds an empty child named pName under pParent.
        /// </summary>
        public static GameObject AddChild(GameObject pParent, string pName) {
            GameObject tChild = new GameObject(pName);
            AttachChild(pParent, tChild);
            return tChild;
        }

        /// <summary>
        /// As AddChild(pParent, pPrefab), naming the copy pName; a null name keeps the prefab's name.
        /// </summary>
        public static GameObject AddChild(GameObject pParent, string pName, GameObject pPrefab) {
            if (pPrefab == null) {
                return AddChild(pParent, pName ?? "GameObject");
            }

            GameObject tChild = UnityEngine.Object.Instantiate(pPrefab);
            tChild.name = (pName != null) ? pName : pPrefab.name;
            AttachChild(pParent, tChild);
            return tChild;
        }

        private static void AttachChild(GameObject pParent, GameObject pChild) {
            if (pParent == null) {
                return;
            }

            Transform tTrans = pChild.transform;
            tTrans.parent = pParent.transform;
            tTrans.localPosition = Vector3.zero;
            tTrans.localRotation = Quaternion.identity;
            tTrans.localScale = Vector3.one;
            pChild.layer = pParent.layer;
        }

        /// <summary>
        /// Unloads the assets nothing refers to any more, then collects garbage.
        /// </summary>
        public static IEnumerator CleanUnusedAssets() {
            yield return Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        /// <summary>
        /// The T on pObject or on its nearest ancestor; null when there is none.
        /// </summary>
        public static T FindInParents<T>(GameObject pObject) where T : Component {
            if (pObject == null) {
                return null;
            }

            for (Transform tTrans = pObject.transform; tTrans != null; tTrans = tTrans.parent) {
                T tComponent = tTrans.GetComponent<T>();
                if (tComponent != null) {
                    return tComponent;
                }
            }

            return null;
        }

        /// <summary>
        /// The world point seen at screen point pScreenPos on the plane z = pWorldZ.
        /// </summary>
        public static Vector3 GetWorldPos(Camera pCamera, Vector2 pScreenPos, float pWorldZ) {
            return PointOnPlaneZ(pCamera.ScreenPointToRay(pScreenPos), pWorldZ);
        }

        /// <summary>
        /// The world point seen at viewport point pViewportPos on the plane z = pWorldZ.
        /// </summary>
        public static Vector3 GetWorldPosFromViewport(Camera pCamera, Vector3 pViewportPos, float pWorldZ) {
            return PointOnPlaneZ(pCamera.ViewportPointToRay(pViewportPos), pWorldZ);
        }

        private static Vector3 PointOnPlaneZ(Ray pRay, float pWorldZ) {
            Vector3 tDirection = pRay.direction;
            // A ray parallel to the plane never meets it: its origin is taken, moved onto the plane.
            if (Mathf.Abs(tDirection.z) < 1e-6f) {
                return new Vector3(pRay.origin.x, pRay.origin.y, pWorldZ);
            }

            float tDistance = (pWorldZ - pRay.origin.z) / tDirection.z;
            return pRay.origin + tDirection * tDistance;
        }

        /// <summary>
        /// Sets the texture's uvRect so the texture shows undistorted on the widget's shape (its size
        /// times its local scale), cropping the texture's centre to fill it. With pFitWholeTexture the
        /// whole texture shows instead and the widget's width follows the texture's aspect.
        /// </summary>
        public static void NormalizeUITextureUVRect(UITexture pUiTexture, bool pFitWholeTexture = false) {
            if (pUiTexture == null || pUiTexture.mainTexture == null) {
                return;
            }

            Texture tTexture = pUiTexture.mainTexture;
            if (tTexture.width <= 0 || tTexture.height <= 0 || pUiTexture.width <= 0 || pUiTexture.height <= 0) {
                return;
            }

            float tTextureAspect = (float)tTexture.width / tTexture.height;

            if (pFitWholeTexture) {
                pUiTexture.uvRect = new Rect(0f, 0f, 1f, 1f);
                pUiTexture.width = Mathf.Max(1, Mathf.RoundToInt(pUiTexture.height * tTextureAspect));
                return;
            }

            Vector3 tScale = pUiTexture.transform.localScale;
            float tWidgetAspect = (pUiTexture.width * Mathf.Abs(tScale.x)) / (pUiTexture.height * Mathf.Abs(tScale.y));

            if (tTextureAspect > tWidgetAspect) {
                float tWidth = tWidgetAspect / tTextureAspect;
                pUiTexture.uvRect = new Rect((1f - tWidth) * 0.5f, 0f, tWidth, 1f);
            } else {
                float tHeight = tTextureAspect / tWidgetAspect;
                pUiTexture.uvRect = new Rect(0f, (1f - tHeight) * 0.5f, 1f, tHeight);
            }
        }

        /// <summary>
        /// The object whose collider a ray through pScreenPos hits first, among pLayerMask; null when
        /// none.
        /// </summary>
        public static GameObject PickObject(Camera pCamera, Vector2 pScreenPos, int pLayerMask) {
            RaycastHit tHit;
            if (Physics.Raycast(pCamera.ScreenPointToRay(pScreenPos), out tHit, float.PositiveInfinity, pLayerMask)) {
                return tHit.collider.gameObject;
            }

            return null;
        }

        /// <summary>
        /// The angle brought into (-180, 180].
        /// </summary>
        public static float WrapAngle(float pAngle) {
            pAngle %= 360f;
            if (pAngle > 180f) {
                pAngle -= 360f;
            } else if (pAngle <= -180f) {
                pAngle += 360f;
            }
            return pAngle;
        }
    }
}
