// Stand-in for UnityEngine.Transform and RectTransform (Unity is not rebuilt here): the hierarchy and the
// composed local-to-world math (position, rotation, scale, points and directions).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Vector3 mLocalPosition = Vector3.zero;
        private Quaternion mLocalRotation = Quaternion.identity;
        private Vector3 mLocalScale = Vector3.one;
        private Transform mParent;
        internal readonly List<Transform> Children = new List<Transform>();

        internal void CopyLocal(Transform pOther)
        {
            mLocalPosition = pOther.mLocalPosition;
            mLocalRotation = pOther.mLocalRotation;
            mLocalScale = pOther.mLocalScale;
        }

        /// <summary>Takes the place of the object's former transform (a RectTransform replacing a Transform).</summary>
        internal void TakeOver(Transform pOther)
        {
            CopyLocal(pOther);
            if (pOther.mParent != null) {
                int tIndex = pOther.mParent.Children.IndexOf(pOther);
                mParent = pOther.mParent;
                mParent.Children[tIndex] = this;
            }
            foreach (Transform tChild in pOther.Children.ToArray()) {
                tChild.mParent = this;
                Children.Add(tChild);
            }
            pOther.Children.Clear();
        }

        public Vector3 localPosition {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Quaternion localRotation {
            get { return mLocalRotation; }
            set { mLocalRotation = value.Normalized(); }
        }

        public Vector3 localScale {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 localEulerAngles {
            get { return mLocalRotation.eulerAngles; }
            set { mLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = (mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value).Normalized(); }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale {
            get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Vector3 right {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromAxes(value.normalized, Vector3.Cross(Vector3.forward, value).normalized, Vector3.forward); }
        }

        public Vector3 up {
            // Read-only in this stub; Unity's Transform.up also has a setter that turns the object
            // so its up axis points along the given vector.
            get { return rotation * Vector3.up; }
        }

        public Vector3 forward {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Matrix4x4 localToWorldMatrix {
            get {
                Matrix4x4 tLocal = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
                return mParent == null ? tLocal : mParent.localToWorldMatrix * tLocal;
            }
        }

        public Matrix4x4 worldToLocalMatrix {
            get { return localToWorldMatrix.inverse; }
        }

        public Vector3 TransformPoint(Vector3 pPoint)
        {
            return localToWorldMatrix.MultiplyPoint3x4(pPoint);
        }

        public Vector3 TransformPoint(float pX, float pY, float pZ)
        {
            return TransformPoint(new Vector3(pX, pY, pZ));
        }

        public Vector3 InverseTransformPoint(Vector3 pPoint)
        {
            return worldToLocalMatrix.MultiplyPoint3x4(pPoint);
        }

        public Vector3 InverseTransformPoint(float pX, float pY, float pZ)
        {
            return InverseTransformPoint(new Vector3(pX, pY, pZ));
        }

        public Vector3 TransformDirection(Vector3 pDirection)
        {
            return rotation * pDirection;
        }

        public Vector3 InverseTransformDirection(Vector3 pDirection)
        {
            return Quaternion.Inverse(rotation) * pDirection;
        }

        public Vector3 TransformVector(Vector3 pVector)
        {
            return localToWorldMatrix.MultiplyVector(pVector);
        }

        public Vector3 InverseTransformVector(Vector3 pVector)
        {
            return worldToLocalMatrix.MultiplyVector(pVector);
        }

        public void Translate(Vector3 pTranslation)
        {
            Translate(pTranslation, Space.Self);
        }

        public void Translate(Vector3 pTranslation, Space pRelativeTo)
        {
            position += pRelativeTo == Space.World ? pTranslation : TransformDirection(pTranslation);
        }

        public void Translate(float pX, float pY, float pZ)
        {
            Translate(new Vector3(pX, pY, pZ), Space.Self);
        }

        public void Rotate(Vector3 pEulerAngles)
        {
            Rotate(pEulerAngles, Space.Self);
        }

        public void Rotate(Vector3 pEulerAngles, Space pRelativeTo)
        {
            Quaternion tRotation = Quaternion.Euler(pEulerAngles);
            if (pRelativeTo == Space.Self) {
                localRotation = mLocalRotation * tRotation;
            } else {
                rotation = tRotation * rotation;
            }
        }

        public void Rotate(float pX, float pY, float pZ)
        {
            Rotate(new Vector3(pX, pY, pZ), Space.Self);
        }

        public void Rotate(float pX, float pY, float pZ, Space pRelativeTo)
        {
            Rotate(new Vector3(pX, pY, pZ), pRelativeTo);
        }

        public void Rotate(Vector3 pAxis, float pAngle)
        {
            Rotate(pAxis, pAngle, Space.Self);
        }

        public void Rotate(Vector3 pAxis, float pAngle, Space pRelativeTo)
        {
            if (pRelativeTo == Space.Self) {
                localRotation = mLocalRotation * Quaternion.AngleAxis(pAngle, pAxis);
            } else {
                rotation = Quaternion.AngleAxis(pAngle, pAxis) * rotation;
            }
        }

        public void RotateAround(Vector3 pPoint, Vector3 pAxis, float pAngle)
        {
            Quaternion tRotation = Quaternion.AngleAxis(pAngle, pAxis);
            position = pPoint + tRotation * (position - pPoint);
            rotation = tRotation * rotation;
        }

        public void LookAt(Transform pTarget)
        {
            LookAt(pTarget.position, Vector3.up);
        }

        public void LookAt(Transform pTarget, Vector3 pWorldUp)
        {
            LookAt(pTarget.position, pWorldUp);
        }

        public void LookAt(Vector3 pWorldPosition)
        {
            LookAt(pWorldPosition, Vector3.up);
        }

        public void LookAt(Vector3 pWorldPosition, Vector3 pWorldUp)
        {
            Vector3 tForward = pWorldPosition - position;
            if (tForward.sqrMagnitude > 1E-12f) {
                rotation = Quaternion.LookRotation(tForward, pWorldUp);
            }
        }

        public Transform parent {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root {
            get {
                Transform tRoot = this;
                while (tRoot.mParent != null) {
                    tRoot = tRoot.mParent;
                }
                return tRoot;
            }
        }

        public int childCount {
            get { return Children.Count; }
        }

        public Transform GetChild(int pIndex)
        {
            return Children[pIndex];
        }

        public int GetSiblingIndex()
        {
            // A root object gets 0 here, whereas Unity gives a root object its index among the
            // scene's root objects.
            return mParent == null ? 0 : mParent.Children.IndexOf(this);
        }

        /// <summary>
        /// Does nothing for a root object in this stub, whereas Unity moves a root object to the
        /// given place among the scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int pIndex)
        {
            if (mParent != null) {
                mParent.Children.Remove(this);
                mParent.Children.Insert(Mathf.Clamp(pIndex, 0, mParent.Children.Count), this);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public bool IsChildOf(Transform pParent)
        {
            for (Transform tTrans = this; tTrans != null; tTrans = tTrans.mParent) {
                if (tTrans == pParent) {
                    return true;
                }
            }
            return false;
        }

        public void SetParent(Transform pParent)
        {
            SetParent(pParent, true);
        }

        /// <summary>Re-parents; with pWorldPositionStays the world position, rotation and scale are kept.</summary>
        public void SetParent(Transform pParent, bool pWorldPositionStays)
        {
            if (pParent == mParent) {
                return;
            }
            Vector3 tPosition = position;
            Quaternion tRotation = rotation;
            Vector3 tScale = lossyScale;
            bool tWasActive = gameObject.activeInHierarchy;
            if (mParent != null) {
                mParent.Children.Remove(this);
            }
            SetParentRaw(pParent);
            if (pWorldPositionStays) {
                position = tPosition;
                rotation = tRotation;
                Vector3 tParentScale = pParent == null ? Vector3.one : pParent.lossyScale;
                mLocalScale = new Vector3(Divide(tScale.x, tParentScale.x), Divide(tScale.y, tParentScale.y), Divide(tScale.z, tParentScale.z));
            }
            bool tIsActive = gameObject.activeInHierarchy;
            if (tWasActive != tIsActive && gameObject.IsLive) {
                if (tIsActive) {
                    EngineLoop.ActivateHierarchy(gameObject);
                } else {
                    EngineLoop.DeactivateHierarchy(gameObject);
                }
            }
        }

        private static float Divide(float pValue, float pBy)
        {
            return Math.Abs(pBy) < 1E-12f ? pValue : pValue / pBy;
        }

        internal void SetParentRaw(Transform pParent)
        {
            mParent = pParent;
            if (pParent != null) {
                pParent.Children.Add(this);
            }
        }

        internal void RemoveChild(Transform pChild)
        {
            Children.Remove(pChild);
            pChild.mParent = null;
        }

        public void DetachChildren()
        {
            foreach (Transform tChild in Children.ToArray()) {
                tChild.SetParent(null, true);
            }
        }

        /// <summary>A direct child by name, or a path of names separated by '/'; inactive children are found too.</summary>
        public Transform Find(string pName)
        {
            Transform tCurrent = this;
            foreach (string tPart in pName.Split('/')) {
                Transform tNext = null;
                foreach (Transform tChild in tCurrent.Children) {
                    if (tChild.name == tPart) {
                        tNext = tChild;
                        break;
                    }
                }
                if (tNext == null) {
                    return null;
                }
                tCurrent = tNext;
            }
            return tCurrent;
        }

        public Transform FindChild(string pName)
        {
            return Find(pName);
        }

        public IEnumerator GetEnumerator()
        {
            return Children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        /// <summary>
        /// These four properties and pivot are plain stored values in this stub, with no layout
        /// behind them. In Unity, offsetMin, offsetMax, anchoredPosition and sizeDelta are linked
        /// views of one rectangle, so setting one changes the others.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }
}
