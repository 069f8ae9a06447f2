// Stand-in for UnityEngine.Resources and TextAsset (Unity is not rebuilt here). Load reads the build output's
// Resources folder, then the assets the host or a test put in (as the editor's asset database would), and for
// missing art (textures, audio clips, materials, meshes, animation clips, atlases) gives a blank placeholder named
// after the path; a missing prefab or data file gives null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Load reads each path from disk once and caches the result with any placeholder it makes, so
    /// a second Load of the same missing texture path returns the same blank object. Files on disk
    /// are checked before assets put in, and ResetAssets clears both.
    /// </summary>
    public class TextAsset : Object
    {
        private readonly byte[] mBytes;

        public TextAsset(string pText)
        {
            mBytes = System.Text.Encoding.UTF8.GetBytes(pText);
        }

        internal TextAsset(byte[] pBytes)
        {
            mBytes = pBytes;
        }

        public string text {
            get { return System.Text.Encoding.UTF8.GetString(mBytes); }
        }

        public byte[] bytes {
            get { return mBytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, List<Object>> sPutIn = new Dictionary<string, List<Object>>();
        private static readonly Dictionary<string, List<Object>> sLoaded = new Dictionary<string, List<Object>>();

        /// <summary>Stand-in only: puts an asset in under a resource path.</summary>
        public static void Put(string pPath, Object pAsset)
        {
            List<Object> tAssets;
            if (!sPutIn.TryGetValue(pPath, out tAssets)) {
                tAssets = new List<Object>();
                sPutIn[pPath] = tAssets;
            }
            tAssets.Add(pAsset);
        }

        /// <summary>Stand-in only: builds a prefab under a resource path. Objects made inside the action are parts of
        /// the prefab: they are not in the scene and are never woken; Instantiate makes live copies.</summary>
        public static GameObject PutPrefab(string pPath, Action<GameObject> pBuild)
        {
            GameObject tRoot = null;
            EngineLoop.BuildAsset(() => {
                tRoot = new GameObject(Path.GetFileName(pPath));
                if (pBuild != null) {
                    pBuild(tRoot);
                }
            });
            Put(pPath, tRoot);
            return tRoot;
        }

        internal static void ResetAssets()
        {
            sPutIn.Clear();
            sLoaded.Clear();
        }

        public static Object Load(string pPath)
        {
            return Load(pPath, typeof(Object));
        }

        public static T Load<T>(string pPath) where T : Object
        {
            return (T)Load(pPath, typeof(T));
        }

        public static Object Load(string pPath, Type pType)
        {
            if (string.IsNullOrEmpty(pPath)) {
                return null;
            }
            List<Object> tCandidates = new List<Object>();
            List<Object> tLoaded;
            if (!sLoaded.TryGetValue(pPath, out tLoaded)) {
                tLoaded = ReadFiles(pPath);
                sLoaded[pPath] = tLoaded;
            }
            tCandidates.AddRange(tLoaded);
            List<Object> tPutIn;
            if (sPutIn.TryGetValue(pPath, out tPutIn)) {
                tCandidates.AddRange(tPutIn);
            }
            foreach (Object tAsset in tCandidates) {
                Object tMatch = Match(tAsset, pType);
                if (tMatch != null) {
                    return tMatch;
                }
            }
            Object tPlaceholder = Placeholder(Path.GetFileName(pPath), pType);
            if (tPlaceholder != null) {
                tLoaded.Add(tPlaceholder is Component ? ((Component)tPlaceholder).gameObject : tPlaceholder);
            }
            return tPlaceholder;
        }

        private static Object Match(Object pAsset, Type pType)
        {
            if (pType.IsInstanceOfType(pAsset)) {
                return pAsset;
            }
            if (pAsset is GameObject && typeof(Component).IsAssignableFrom(pType)) {
                return ((GameObject)pAsset).GetComponent(pType);
            }
            return null;
        }

        /// <summary>Files under the build output's Resources folder with this path and any extension.</summary>
        private static List<Object> ReadFiles(string pPath)
        {
            List<Object> tAssets = new List<Object>();
            string tFolder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(pPath) ?? string.Empty);
            if (!Directory.Exists(tFolder)) {
                return tAssets;
            }
            string tName = Path.GetFileName(pPath);
            foreach (string tFile in Directory.GetFiles(tFolder)) {
                // A path given with its extension also matches here, unlike Unity, where the
                // extension must be left out.
                if (Path.GetFileNameWithoutExtension(tFile) != tName && Path.GetFileName(tFile) != tName) {
                    continue;
                }
                string tExtension = Path.GetExtension(tFile).ToLowerInvariant();
                Object tAsset;
                if (tExtension == ".png" || tExtension == ".jpg" || tExtension == ".jpeg") {
                    Texture2D tTexture = new Texture2D(2, 2);
                    tTexture.LoadImage(File.ReadAllBytes(tFile));
                    tAsset = tTexture;
                } else {
                    // Every file other than PNG or JPEG becomes a TextAsset here, unlike Unity,
                    // which imports audio, models and other files as their own asset types.
                    tAsset = new TextAsset(File.ReadAllBytes(tFile));
                }
                tAsset.name = tName;
                tAssets.Add(tAsset);
            }
            return tAssets;
        }

        private static Object Placeholder(string pName, Type pType)
        {
            Object tAsset = null;
            if (pType == typeof(Texture) || pType == typeof(Texture2D)) {
                tAsset = Texture2D.Blank(pName, 64);
            } else if (pType == typeof(AudioClip)) {
                tAsset = new AudioClip(pName, 1f);
            } else if (pType == typeof(Material)) {
                tAsset = new Material(Shader.Find("Standard"));
            } else if (pType == typeof(Mesh)) {
                tAsset = Mesh.BlankQuad(pName);
            } else if (pType == typeof(AnimationClip)) {
                tAsset = new AnimationClip();
                ((AnimationClip)tAsset).length = 1f;
            } else if (typeof(Component).IsAssignableFrom(pType) && pType.IsDefined(typeof(ArtAssetAttribute), true)) {
                Component tComponent = null;
                EngineLoop.BuildAsset(() => {
                    tComponent = new GameObject(pName).AddComponent(pType);
                });
                return tComponent;
            }
            if (tAsset != null) {
                tAsset.name = pName;
            }
            return tAsset;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which frees the asset's memory; the cached
        /// asset also stays here.
        /// </summary>
        public static void UnloadAsset(Object pAsset)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
