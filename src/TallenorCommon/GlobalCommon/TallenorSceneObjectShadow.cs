using UnityEngine;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// Marks the shadow object under a role; scenes find it to show, hide or move it.
    /// </summary>
    public class TallenorSceneObjectShadow : MonoBehaviour {
    }
}
