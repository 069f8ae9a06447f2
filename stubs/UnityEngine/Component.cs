// Stand-in for UnityEngine.Component and Behaviour (Unity is not rebuilt here): the owner object, lookups that
// forward to it, and the enabled flag that raises OnEnable/OnDisable.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject {
            get { return mGameObject; }
        }

        public Transform transform {
            get { return mGameObject == null ? null : mGameObject.transform; }
        }

        public override string name {
            get { return mGameObject == null ? base.name : mGameObject.name; }
            set {
                base.name = value;
                if (mGameObject != null) {
                    mGameObject.name = value;
                }
            }
        }

        public string tag {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        public bool CompareTag(string pTag)
        {
            return mGameObject.CompareTag(pTag);
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public Component GetComponent(Type pType)
        {
            return mGameObject.GetComponent(pType);
        }

        public Component GetComponent(string pTypeName)
        {
            return mGameObject.GetComponent(pTypeName);
        }

        public T[] GetComponents<T>()
        {
            return mGameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return mGameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool pIncludeInactive)
        {
            return mGameObject.GetComponentInChildren<T>(pIncludeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return mGameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool pIncludeInactive)
        {
            return mGameObject.GetComponentsInChildren<T>(pIncludeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return mGameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>(bool pIncludeInactive = false)
        {
            return mGameObject.GetComponentsInParent<T>(pIncludeInactive);
        }

        public void SendMessage(string pMethodName, object pValue = null, SendMessageOptions pOptions = SendMessageOptions.RequireReceiver)
        {
            mGameObject.SendMessage(pMethodName, pValue, pOptions);
        }

        public void BroadcastMessage(string pMethodName, object pValue = null, SendMessageOptions pOptions = SendMessageOptions.RequireReceiver)
        {
            mGameObject.BroadcastMessage(pMethodName, pValue, pOptions);
        }

        /// <summary>What a built-in component does when it becomes enabled on an active object.</summary>
        internal virtual void EngineEnable()
        {
        }

        internal virtual void EngineDisable()
        {
        }

        internal override void DestroyNow()
        {
            if (mDestroyed) {
                return;
            }
            // Destroying a Transform destroys its whole game object in this stub, unlike Unity,
            // which refuses and logs an error asking for Destroy on the game object.
            if (this is Transform) {
                mGameObject.DestroyNow();
                return;
            }
            EngineLoop.TearDown(this, mGameObject.IsLive && mGameObject.activeInHierarchy);
        }

        internal override Object CloneObject(Transform pParent)
        {
            GameObject tClone = (GameObject)mGameObject.CloneObject(pParent);
            int tIndex = mGameObject.mComponents.IndexOf(this);
            return tClone.mComponents[tIndex];
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool mEnabled = true;

        public bool enabled {
            get { return mEnabled; }
            set {
                if (mEnabled == value) {
                    return;
                }
                mEnabled = value;
                if (mGameObject != null && mGameObject.IsLive && mGameObject.activeInHierarchy) {
                    if (value) {
                        EngineLoop.AwakeAndEnable(this);
                    } else {
                        EngineLoop.Disable(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled {
            get { return mEnabled && mGameObject != null && mGameObject.activeInHierarchy; }
        }
    }
}
