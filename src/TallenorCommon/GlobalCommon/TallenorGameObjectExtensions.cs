/*
 * Each call forwards to TallenorGlobalDefs, which copies the prefab under the parent with an
 * identity local transform and the parent's layer.
 */
using UnityEngine;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// TallenorGlobalDefs.AddChild in the form go.AddChild(...).
    /// </summary>
    public static class TallenorGameObjectExtensions {

        public static GameObject AddChild(this GameObject pParent, GameObject pPrefab) {
            return TallenorGlobalDefs.AddChild(pParent, pPrefab);
        }

        /// <summary>
        /// A null prefab gives an empty child, and a null pName keeps the prefab's name.
        /// </summary>
        public static GameObject AddChild(this GameObject pParent, string pName, GameObject pPrefab) {
            return TallenorGlobalDefs.AddChild(pParent, pName, pPrefab);
        }
    }
}
