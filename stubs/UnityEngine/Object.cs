// Stand-in for UnityEngine.Object (Unity is not rebuilt here): identity, Unity's "destroyed equals null" comparison,
// deferred Destroy, Instantiate as a deep copy, DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int sNextInstanceId;
        private int mInstanceId = ++sNextInstanceId;
        internal bool mDestroyed;
        [SerializeField] private string mName = string.Empty;

        public virtual string name {
            get { return mName; }
            set { mName = value; }
        }

        public int GetInstanceID()
        {
            return mInstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object tOther = other as Object;
            if (ReferenceEquals(tOther, null) && other != null) {
                return false;
            }
            return CompareBaseObjects(this, tOther);
        }

        public override int GetHashCode()
        {
            return mInstanceId;
        }

        private static bool CompareBaseObjects(Object pLhs, Object pRhs)
        {
            bool tLhsNull = ReferenceEquals(pLhs, null);
            bool tRhsNull = ReferenceEquals(pRhs, null);
            if (tLhsNull && tRhsNull) {
                return true;
            }
            if (tRhsNull) {
                return pLhs.mDestroyed;
            }
            if (tLhsNull) {
                return pRhs.mDestroyed;
            }
            return ReferenceEquals(pLhs, pRhs);
        }

        public static bool operator ==(Object pLhs, Object pRhs)
        {
            return CompareBaseObjects(pLhs, pRhs);
        }

        public static bool operator !=(Object pLhs, Object pRhs)
        {
            return !CompareBaseObjects(pLhs, pRhs);
        }

        public static implicit operator bool(Object pObject)
        {
            return !ReferenceEquals(pObject, null) && !pObject.mDestroyed;
        }

        public static void Destroy(Object pObject)
        {
            Destroy(pObject, 0f);
        }

        public static void Destroy(Object pObject, float pDelay)
        {
            if (!pObject) {
                return;
            }
            EngineLoop.QueueDestroy(pObject, pDelay);
        }

        public static void DestroyImmediate(Object pObject)
        {
            if (!pObject) {
                return;
            }
            pObject.DestroyNow();
        }

        /// <summary>Marks the object destroyed; GameObject and Component tear down their parts.</summary>
        internal virtual void DestroyNow()
        {
            mDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object pTarget)
        {
            GameObject tGo = pTarget as GameObject;
            if (tGo == null && pTarget is Component) {
                tGo = ((Component)pTarget).gameObject;
            }
            if (tGo != null) {
                // A child marks its whole root hierarchy as kept here; Unity applies
                // DontDestroyOnLoad only to root objects and warns for others.
                tGo.transform.root.gameObject.mDontDestroyOnLoad = true;
            }
        }

        public static Object Instantiate(Object pOriginal)
        {
            if (ReferenceEquals(pOriginal, null)) {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return pOriginal.CloneObject(null);
        }

        public static Object Instantiate(Object pOriginal, Vector3 pPosition, Quaternion pRotation)
        {
            Object tClone = Instantiate(pOriginal);
            Transform tTrans = tClone is GameObject ? ((GameObject)tClone).transform : tClone is Component ? ((Component)tClone).transform : null;
            if (tTrans != null) {
                tTrans.position = pPosition;
                tTrans.rotation = pRotation;
            }
            return tClone;
        }

        public static T Instantiate<T>(T pOriginal) where T : Object
        {
            return (T)Instantiate((Object)pOriginal);
        }

        /// <summary>Copies an asset (a material, a texture); GameObject and Component clone their hierarchy.</summary>
        internal virtual Object CloneObject(Transform pParent)
        {
            Object tCopy = (Object)MemberwiseClone();
            tCopy.ResetIdentity();
            tCopy.name = name + "(Clone)";
            return tCopy;
        }

        private void ResetIdentity()
        {
            mInstanceId = ++sNextInstanceId;
            mDestroyed = false;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type pType)
        {
            foreach (GameObject tGo in EngineLoop.SceneObjects()) {
                if (!tGo.activeInHierarchy) {
                    continue;
                }
                if (pType.IsInstanceOfType(tGo)) {
                    return tGo;
                }
                Component tComponent = tGo.GetComponent(pType);
                if (tComponent != null) {
                    return tComponent;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> tFound = new List<T>();
            foreach (GameObject tGo in EngineLoop.SceneObjects()) {
                if (!tGo.activeInHierarchy) {
                    continue;
                }
                // Only components are matched, so asking for GameObject gives an empty array in
                // this stub, while Unity returns the active game objects.
                foreach (Component tComponent in tGo.GetComponents<Component>()) {
                    if (tComponent is T) {
                        tFound.Add((T)(Object)tComponent);
                    }
                }
            }
            return tFound.ToArray();
        }
    }
}
