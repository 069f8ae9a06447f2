// Stand-in for UnityEngine.GameObject (Unity is not rebuilt here): components, activation, tags, layers,
// name and tag lookups, and the deep copy that Instantiate makes of a hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        private Transform mTransform;
        [SerializeField] private bool mActiveSelf = true;
        [SerializeField] private string mTag = "Untagged";
        [SerializeField] private int mLayer;
        internal bool mDontDestroyOnLoad;
        internal bool mIsAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string pName) : this(pName, true)
        {
        }

        public GameObject(string pName, params Type[] pComponents) : this(pName, true)
        {
            foreach (Type tType in pComponents) {
                AddComponent(tType);
            }
        }

        private GameObject(string pName, bool pWithTransform)
        {
            name = pName;
            mIsAsset = EngineLoop.BuildingAsset;
            if (pWithTransform) {
                AttachComponent(new Transform());
            }
            EngineLoop.Register(this);
        }

        internal bool IsLive {
            get { return !mIsAsset && !mDestroyed; }
        }

        public Transform transform {
            get { return mTransform; }
        }

        public GameObject gameObject {
            get { return this; }
        }

        public string tag {
            get { return mTag; }
            // Any string is stored here, whereas Unity throws a UnityException when the tag is not
            // defined in the project's tag list.
            set { mTag = value; }
        }

        public bool CompareTag(string pTag)
        {
            return mTag == pTag;
        }

        public int layer {
            get { return mLayer; }
            // Any int is stored here, whereas Unity accepts only layers 0 to 31 and reports an
            // error for any other value.
            set { mLayer = value; }
        }

        public bool activeSelf {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy {
            get {
                if (!mActiveSelf || mDestroyed) {
                    return false;
                }
                Transform tParent = mTransform.parent;
                return tParent == null || tParent.gameObject.activeInHierarchy;
            }
        }

        public bool active {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool pValue)
        {
            if (mActiveSelf == pValue) {
                return;
            }
            bool tWasActive = activeInHierarchy;
            mActiveSelf = pValue;
            bool tIsActive = activeInHierarchy;
            if (tWasActive == tIsActive || !IsLive) {
                return;
            }
            if (tIsActive) {
                EngineLoop.ActivateHierarchy(this);
            } else {
                EngineLoop.DeactivateHierarchy(this);
            }
        }

        internal void AttachComponent(Component pComponent)
        {
            pComponent.mGameObject = this;
            if (IsLive) {
                EngineLoop.RegisterComponent(pComponent);
            }
            pComponent.name = name;
            if (pComponent is Transform) {
                Transform tOld = mTransform;
                mTransform = (Transform)pComponent;
                if (tOld != null) {
                    mTransform.TakeOver(tOld);
                    mComponents[mComponents.IndexOf(tOld)] = mTransform;
                    tOld.mDestroyed = true;
                    return;
                }
                mComponents.Insert(0, mTransform);
                return;
            }
            mComponents.Add(pComponent);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type pType)
        {
            foreach (RequireComponent tRequire in pType.GetCustomAttributes(typeof(RequireComponent), true)) {
                foreach (Type tRequired in new Type[] { tRequire.m_Type0, tRequire.m_Type1, tRequire.m_Type2 }) {
                    if (tRequired != null && GetComponent(tRequired) == null) {
                        AddComponent(tRequired);
                    }
                }
            }
            if (pType == typeof(Transform) || (typeof(Transform).IsAssignableFrom(pType) && mTransform.GetType() == pType)) {
                return mTransform;
            }
            Component tComponent = (Component)Activator.CreateInstance(pType, true);
            AttachComponent(tComponent);
            if (tComponent is Transform) {
                return tComponent;
            }
            if (IsLive && activeInHierarchy) {
                EngineLoop.AwakeAndEnable(tComponent);
            }
            return tComponent;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type pType)
        {
            foreach (Component tComponent in mComponents) {
                if (pType.IsInstanceOfType(tComponent)) {
                    return tComponent;
                }
            }
            return null;
        }

        public Component GetComponent(string pTypeName)
        {
            foreach (Component tComponent in mComponents) {
                if (tComponent.GetType().Name == pTypeName) {
                    return tComponent;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> tFound = new List<T>();
            foreach (Component tComponent in mComponents) {
                if (tComponent is T) {
                    tFound.Add((T)(object)tComponent);
                }
            }
            return tFound.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool pIncludeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), pIncludeInactive);
        }

        public Component GetComponentInChildren(Type pType, bool pIncludeInactive = false)
        {
            if (pIncludeInactive || activeInHierarchy) {
                Component tComponent = GetComponent(pType);
                if (tComponent != null) {
                    return tComponent;
                }
            }
            foreach (Transform tChild in mTransform.Children) {
                Component tComponent = tChild.gameObject.GetComponentInChildren(pType, pIncludeInactive);
                if (tComponent != null) {
                    return tComponent;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool pIncludeInactive)
        {
            List<T> tFound = new List<T>();
            CollectComponentsInChildren(tFound, pIncludeInactive);
            return tFound.ToArray();
        }

        private void CollectComponentsInChildren<T>(List<T> pFound, bool pIncludeInactive)
        {
            if (!pIncludeInactive && !activeInHierarchy) {
                return;
            }
            pFound.AddRange(GetComponents<T>());
            foreach (Transform tChild in mTransform.Children) {
                tChild.gameObject.CollectComponentsInChildren(pFound, pIncludeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform tTrans = mTransform; tTrans != null; tTrans = tTrans.parent) {
                if (!tTrans.gameObject.activeInHierarchy) {
                    continue;
                }
                T tComponent = tTrans.gameObject.GetComponent<T>();
                if (tComponent != null) {
                    return tComponent;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool pIncludeInactive = false)
        {
            List<T> tFound = new List<T>();
            for (Transform tTrans = mTransform; tTrans != null; tTrans = tTrans.parent) {
                if (pIncludeInactive || tTrans.gameObject.activeInHierarchy) {
                    tFound.AddRange(tTrans.gameObject.GetComponents<T>());
                }
            }
            return tFound.ToArray();
        }

        public void SendMessage(string pMethodName)
        {
            SendMessage(pMethodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string pMethodName, object pValue)
        {
            SendMessage(pMethodName, pValue, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string pMethodName, SendMessageOptions pOptions)
        {
            SendMessage(pMethodName, null, pOptions);
        }

        /// <summary>Calls the method on every MonoBehaviour of this object, as Unity does for an active object.</summary>
        public void SendMessage(string pMethodName, object pValue, SendMessageOptions pOptions)
        {
            if (!activeInHierarchy) {
                return;
            }
            bool tReceived = false;
            foreach (Component tComponent in mComponents.ToArray()) {
                if (tComponent is MonoBehaviour && !tComponent.mDestroyed) {
                    tReceived |= EngineLoop.InvokeMessage(tComponent, pMethodName, pValue, pValue != null);
                }
            }
            if (!tReceived && pOptions == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + pMethodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string pMethodName, object pValue = null, SendMessageOptions pOptions = SendMessageOptions.RequireReceiver)
        {
            // Every object in the hierarchy is sent the message with DontRequireReceiver, so
            // pOptions never leads to an error here, unlike Unity, which logs an error under
            // RequireReceiver when no object in the hierarchy has the method.
            SendMessage(pMethodName, pValue, SendMessageOptions.DontRequireReceiver);
            foreach (Transform tChild in mTransform.Children) {
                tChild.gameObject.BroadcastMessage(pMethodName, pValue, pOptions);
            }
        }

        public static GameObject Find(string pName)
        {
            if (pName.Contains("/")) {
                string[] tParts = pName.Split(new char[] { '/' }, 2);
                bool tFromRoot = tParts[0].Length == 0;
                if (tFromRoot) {
                    tParts = tParts[1].Split(new char[] { '/' }, 2);
                }
                foreach (GameObject tGo in EngineLoop.SceneObjects()) {
                    if (tGo.name != tParts[0] || (tFromRoot && tGo.transform.parent != null)) {
                        continue;
                    }
                    Transform tFound = tParts.Length > 1 ? tGo.transform.Find(tParts[1]) : tGo.transform;
                    if (tFound != null && tFound.gameObject.activeInHierarchy) {
                        return tFound.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject tGo in EngineLoop.SceneObjects()) {
                if (tGo.name == pName && tGo.activeInHierarchy) {
                    return tGo;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string pTag)
        {
            return FindGameObjectWithTag(pTag);
        }

        public static GameObject FindGameObjectWithTag(string pTag)
        {
            foreach (GameObject tGo in EngineLoop.SceneObjects()) {
                if (tGo.mTag == pTag && tGo.activeInHierarchy) {
                    return tGo;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string pTag)
        {
            List<GameObject> tFound = new List<GameObject>();
            foreach (GameObject tGo in EngineLoop.SceneObjects()) {
                if (tGo.mTag == pTag && tGo.activeInHierarchy) {
                    tFound.Add(tGo);
                }
            }
            return tFound.ToArray();
        }

        internal override void DestroyNow()
        {
            if (mDestroyed) {
                return;
            }
            bool tWasActive = IsLive && activeInHierarchy;
            foreach (Transform tChild in mTransform.Children.ToArray()) {
                tChild.gameObject.DestroyNow();
            }
            foreach (Component tComponent in mComponents.ToArray()) {
                EngineLoop.TearDown(tComponent, tWasActive);
            }
            if (mTransform.parent != null) {
                mTransform.parent.RemoveChild(mTransform);
            }
            mDestroyed = true;
            EngineLoop.Unregister(this);
        }

        /// <summary>Instantiate: copies the hierarchy, then the components' serialized fields with references
        /// inside the hierarchy pointed at the copies, then wakes the copy as Unity does.</summary>
        internal override Object CloneObject(Transform pParent)
        {
            Dictionary<Object, Object> tMap = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject tClone = CloneHierarchy(tMap, pParent);
            tClone.name = name + "(Clone)";
            foreach (KeyValuePair<Object, Object> tPair in tMap) {
                if (tPair.Key is Component && !(tPair.Key is Transform)) {
                    SerializedCopy.CopyFields(tPair.Key, tPair.Value, tMap);
                }
            }
            if (tClone.IsLive && tClone.activeInHierarchy) {
                EngineLoop.ActivateHierarchy(tClone);
            }
            return tClone;
        }

        private GameObject CloneHierarchy(Dictionary<Object, Object> pMap, Transform pParent)
        {
            GameObject tCopy = new GameObject(name, false);
            pMap[this] = tCopy;
            tCopy.mActiveSelf = mActiveSelf;
            tCopy.mTag = mTag;
            tCopy.mLayer = mLayer;
            Transform tTrans = (Transform)Activator.CreateInstance(mTransform.GetType(), true);
            tCopy.AttachComponent(tTrans);
            tTrans.CopyLocal(mTransform);
            pMap[mTransform] = tTrans;
            if (pParent != null) {
                tTrans.SetParentRaw(pParent);
            }
            foreach (Component tComponent in mComponents) {
                if (tComponent is Transform) {
                    continue;
                }
                Component tComponentCopy = (Component)Activator.CreateInstance(tComponent.GetType(), true);
                tCopy.AttachComponent(tComponentCopy);
                pMap[tComponent] = tComponentCopy;
            }
            foreach (Transform tChild in mTransform.Children) {
                tChild.gameObject.CloneHierarchy(pMap, tTrans);
            }
            return tCopy;
        }
    }

    internal sealed class ReferenceComparer : IEqualityComparer<Object>
    {
        public static readonly ReferenceComparer Instance = new ReferenceComparer();

        public bool Equals(Object pX, Object pY)
        {
            return ReferenceEquals(pX, pY);
        }

        public int GetHashCode(Object pObject)
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(pObject);
        }
    }

    /// <summary>Unity's serialization as Instantiate uses it: public and [SerializeField] fields are copied,
    /// lists, arrays and [Serializable] classes deeply; delegates, dictionaries and other classes are not.</summary>
    internal static class SerializedCopy
    {
        private static readonly Dictionary<Type, List<FieldInfo>> sFields = new Dictionary<Type, List<FieldInfo>>();

        private static List<FieldInfo> SerializedFields(Type pType)
        {
            List<FieldInfo> tFields;
            if (sFields.TryGetValue(pType, out tFields)) {
                return tFields;
            }
            tFields = new List<FieldInfo>();
            for (Type tType = pType; tType != null && tType != typeof(Object); tType = tType.BaseType) {
                foreach (FieldInfo tField in tType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (tField.IsInitOnly || tField.IsDefined(typeof(NonSerializedAttribute), false)) {
                        continue;
                    }
                    if (!tField.IsPublic && !tField.IsDefined(typeof(SerializeField), false)) {
                        continue;
                    }
                    if (IsSerializableType(tField.FieldType)) {
                        tFields.Add(tField);
                    }
                }
            }
            sFields[pType] = tFields;
            return tFields;
        }

        private static bool IsSerializableType(Type pType)
        {
            if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || typeof(Object).IsAssignableFrom(pType)) {
                return true;
            }
            if (pType.IsArray) {
                return pType.GetArrayRank() == 1 && IsSerializableType(pType.GetElementType());
            }
            if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>)) {
                return IsSerializableType(pType.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(pType)) {
                return false;
            }
            if (pType.IsValueType) {
                return pType.Namespace == "UnityEngine" || pType.IsDefined(typeof(SerializableAttribute), false);
            }
            return pType.IsDefined(typeof(SerializableAttribute), false) && !pType.IsGenericType;
        }

        public static void CopyFields(object pSource, object pTarget, Dictionary<Object, Object> pMap, int pDepth = 0)
        {
            foreach (FieldInfo tField in SerializedFields(pSource.GetType())) {
                tField.SetValue(pTarget, CopyValue(tField.GetValue(pSource), pMap, pDepth));
            }
        }

        private static object CopyValue(object pValue, Dictionary<Object, Object> pMap, int pDepth)
        {
            // A null field of list, array or [Serializable] class type stays null in the copy
            // here, whereas Unity's serializer gives the copy an empty list or array or a new
            // instance in its place.
            if (pValue == null) {
                return null;
            }
            Type tType = pValue.GetType();
            if (pValue is Object) {
                Object tMapped;
                return pMap.TryGetValue((Object)pValue, out tMapped) ? tMapped : pValue;
            }
            if (tType.IsPrimitive || tType.IsEnum || pValue is string || tType.IsValueType) {
                return pValue;
            }
            if (tType.IsArray) {
                Array tSource = (Array)pValue;
                Array tCopy = Array.CreateInstance(tType.GetElementType(), tSource.Length);
                for (int i = 0; i < tSource.Length; i++) {
                    tCopy.SetValue(CopyValue(tSource.GetValue(i), pMap, pDepth), i);
                }
                return tCopy;
            }
            if (pValue is System.Collections.IList) {
                System.Collections.IList tCopy = (System.Collections.IList)Activator.CreateInstance(tType);
                foreach (object tItem in (System.Collections.IList)pValue) {
                    tCopy.Add(CopyValue(tItem, pMap, pDepth));
                }
                return tCopy;
            }
            if (pDepth >= 7) {
                return null;
            }
            object tObject = Activator.CreateInstance(tType, true);
            CopyFields(pValue, tObject, pMap, pDepth + 1);
            return tObject;
        }
    }
}
