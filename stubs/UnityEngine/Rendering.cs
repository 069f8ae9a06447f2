// Stand-in for Unity's meshes, materials, shaders and renderers (Unity is not rebuilt here): nothing is drawn, but
// the data the scripts set and read back (mesh geometry, material properties, renderer materials) is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] mVertices = new Vector3[0];
        private int[] mTriangles = new int[0];
        /// <summary>
        /// These are plain fields here, so writing into the returned array changes the mesh at
        /// once; in Unity they are properties that give and take copies, so an edit counts only
        /// once it is assigned back.
        /// </summary>
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;

        public Vector3[] vertices {
            get { return (Vector3[])mVertices.Clone(); }
            set {
                mVertices = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int[] triangles {
            get { return (int[])mTriangles.Clone(); }
            set { mTriangles = (int[])value.Clone(); }
        }

        public int vertexCount {
            get { return mVertices.Length; }
        }

        public int subMeshCount {
            // Always one here, and GetTriangles ignores its argument and returns every triangle;
            // Unity keeps a separate index list per submesh and rejects an index out of range.
            get { return 1; }
        }

        public int[] GetTriangles(int pSubMesh)
        {
            return triangles;
        }

        public void RecalculateBounds()
        {
            if (mVertices.Length == 0) {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds tBounds = new Bounds(mVertices[0], Vector3.zero);
            foreach (Vector3 tVertex in mVertices) {
                tBounds.Encapsulate(tVertex);
            }
            bounds = tBounds;
        }

        public void RecalculateNormals()
        {
            normals = new Vector3[mVertices.Length];
            for (int i = 0; i + 2 < mTriangles.Length; i += 3) {
                Vector3 tNormal = Vector3.Cross(mVertices[mTriangles[i + 1]] - mVertices[mTriangles[i]], mVertices[mTriangles[i + 2]] - mVertices[mTriangles[i]]);
                for (int j = 0; j < 3; j++) {
                    normals[mTriangles[i + j]] += tNormal;
                }
            }
            for (int i = 0; i < normals.Length; i++) {
                normals[i] = normals[i].normalized;
            }
        }

        /// <summary>
        /// Leaves uv2 and colors in place, unlike Unity, where Clear removes all vertex data and
        /// triangle indices.
        /// </summary>
        public void Clear()
        {
            mVertices = new Vector3[0];
            mTriangles = new int[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
            RecalculateBounds();
        }

        /// <summary>Stand-in only: a blank unit quad facing -z with uv from 0 to 1, the placeholder of missing mesh art.</summary>
        internal static Mesh BlankQuad(string pName)
        {
            Mesh tMesh = new Mesh();
            tMesh.name = pName;
            tMesh.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f) };
            tMesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) };
            tMesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
            tMesh.RecalculateNormals();
            return tMesh;
        }

        internal override Object CloneObject(Transform pParent)
        {
            Mesh tCopy = new Mesh();
            tCopy.name = name + "(Clone)";
            tCopy.CopyFrom(this);
            return tCopy;
        }

        internal void CopyFrom(Mesh pOther)
        {
            mVertices = (Vector3[])pOther.mVertices.Clone();
            mTriangles = (int[])pOther.mTriangles.Clone();
            uv = (Vector2[])pOther.uv.Clone();
            uv2 = (Vector2[])pOther.uv2.Clone();
            normals = (Vector3[])pOther.normals.Clone();
            colors = (Color[])pOther.colors.Clone();
            bounds = pOther.bounds;
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

        private Shader(string pName)
        {
            name = pName;
        }

        /// <summary>Every shader name is known here; the same name gives the same shader.</summary>
        public static Shader Find(string pName)
        {
            // Unlike this stub, Unity returns null for a shader name it cannot find, so a null
            // check after Find never succeeds here.
            Shader tShader;
            if (!sShaders.TryGetValue(pName, out tShader)) {
                tShader = new Shader(pName);
                sShaders[pName] = tShader;
            }
            return tShader;
        }

        public static int PropertyToID(string pName)
        {
            return pName.GetHashCode();
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> mProperties = new Dictionary<string, object>();
        private readonly HashSet<string> mKeywords = new HashSet<string>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader pShader)
        {
            shader = pShader;
            name = pShader == null ? "Material" : pShader.name;
            mProperties["_Color"] = Color.white;
            mProperties["_MainTex"] = null;
        }

        public Material(Material pSource)
        {
            CopyPropertiesFromMaterial(pSource);
            shader = pSource.shader;
            renderQueue = pSource.renderQueue;
            name = pSource.name;
        }

        public Color color {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public bool HasProperty(string pName)
        {
            return mProperties.ContainsKey(pName);
        }

        public void SetColor(string pName, Color pValue) { mProperties[pName] = pValue; }
        public void SetTexture(string pName, Texture pValue) { mProperties[pName] = pValue; }
        public void SetFloat(string pName, float pValue) { mProperties[pName] = pValue; }
        public void SetInt(string pName, int pValue) { mProperties[pName] = (float)pValue; }
        public void SetVector(string pName, Vector4 pValue) { mProperties[pName] = pValue; }
        public void SetTextureOffset(string pName, Vector2 pValue) { mProperties[pName + "_ST.offset"] = pValue; }
        public void SetTextureScale(string pName, Vector2 pValue) { mProperties[pName + "_ST.scale"] = pValue; }

        public Color GetColor(string pName) { return Get(pName, default(Color)); }
        public Texture GetTexture(string pName) { return Get<Texture>(pName, null); }
        public float GetFloat(string pName) { return Get(pName, 0f); }
        public int GetInt(string pName) { return (int)Get(pName, 0f); }
        public Vector4 GetVector(string pName) { return Get(pName, default(Vector4)); }
        public Vector2 GetTextureOffset(string pName) { return Get(pName + "_ST.offset", Vector2.zero); }
        public Vector2 GetTextureScale(string pName) { return Get(pName + "_ST.scale", Vector2.one); }

        private T Get<T>(string pName, T pDefault)
        {
            object tValue;
            return mProperties.TryGetValue(pName, out tValue) && tValue is T ? (T)tValue : pDefault;
        }

        public void CopyPropertiesFromMaterial(Material pSource)
        {
            foreach (KeyValuePair<string, object> tPair in pSource.mProperties) {
                mProperties[tPair.Key] = tPair.Value;
            }
            mKeywords.UnionWith(pSource.mKeywords);
        }

        public void EnableKeyword(string pKeyword) { mKeywords.Add(pKeyword); }
        public void DisableKeyword(string pKeyword) { mKeywords.Remove(pKeyword); }
        public bool IsKeywordEnabled(string pKeyword) { return mKeywords.Contains(pKeyword); }

        internal override Object CloneObject(Transform pParent)
        {
            Material tCopy = new Material(this);
            tCopy.name = name + "(Clone)";
            return tCopy;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool mEnabled = true;
        [SerializeField] private Material[] mMaterials = new Material[] { new Material(Shader.Find("Standard")) };
        private bool[] mInstanced = new bool[] { false };
        public int sortingOrder;
        public bool receiveShadows = true;

        public bool enabled {
            get { return mEnabled; }
            set { mEnabled = value; }
        }

        public bool isVisible {
            // Only enabled and active here; Unity's isVisible is true only while some camera
            // actually sees the renderer.
            get { return mEnabled && gameObject.activeInHierarchy; }
        }

        /// <summary>The first material as this renderer's own copy, made on first use as Unity does.</summary>
        public Material material {
            get {
                if (mMaterials.Length == 0) {
                    return null;
                }
                Instance(0);
                return mMaterials[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials {
            get {
                for (int i = 0; i < mMaterials.Length; i++) {
                    Instance(i);
                }
                return (Material[])mMaterials.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Material sharedMaterial {
            get { return mMaterials.Length == 0 ? null : mMaterials[0]; }
            set {
                if (mMaterials.Length == 0) {
                    sharedMaterials = new Material[] { value };
                    return;
                }
                mMaterials[0] = value;
                mInstanced[0] = false;
            }
        }

        public Material[] sharedMaterials {
            get { return (Material[])mMaterials.Clone(); }
            set {
                mMaterials = (Material[])value.Clone();
                mInstanced = new bool[value.Length];
            }
        }

        private void Instance(int pIndex)
        {
            if (mInstanced.Length != mMaterials.Length) {
                Array.Resize(ref mInstanced, mMaterials.Length);
            }
            if (!mInstanced[pIndex] && mMaterials[pIndex] != null) {
                Material tCopy = new Material(mMaterials[pIndex]);
                tCopy.name = mMaterials[pIndex].name + " (Instance)";
                mMaterials[pIndex] = tCopy;
                mInstanced[pIndex] = true;
            }
        }

        internal virtual Mesh RenderedMesh {
            get { return null; }
        }

        public Bounds bounds {
            get {
                Mesh tMesh = RenderedMesh;
                Bounds tLocal = tMesh == null ? new Bounds(Vector3.zero, Vector3.zero) : tMesh.bounds;
                return Bounds.ToWorld(transform, tLocal);
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh {
            // Returns and replaces the shared mesh itself here, where Unity's getter first gives
            // this filter its own copy of the shared mesh; edits made through it here therefore
            // reach every filter sharing that mesh.
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Mesh RenderedMesh {
            get {
                MeshFilter tFilter = GetComponent<MeshFilter>();
                return tFilter == null ? null : tFilter.sharedMesh;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public bool updateWhenOffscreen;

        internal override Mesh RenderedMesh {
            get { return sharedMesh; }
        }

        /// <summary>The current pose as a mesh: no skinning is simulated here, so the shared mesh as it is.</summary>
        public void BakeMesh(Mesh pMesh)
        {
            if (sharedMesh != null) {
                pMesh.CopyFrom(sharedMesh);
            }
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }
}
