using UnityEngine;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A role that plays clip flows: the role's object and its Animation.
    /// </summary>
    public class TallenorAnimationFlowRole {
        private GameObject mRoleObject;
        private Animation mRoleAnimation;

        /// <summary>
        /// pRootBoneName names the role's root bone; the Animation sits on the role object.
        /// </summary>
        public TallenorAnimationFlowRole(GameObject pRoleObject, string pRootBoneName) {
            mRoleObject = pRoleObject;
            mRoleAnimation = pRoleObject.GetComponent<Animation>();
        }

        public GameObject RoleObject {
            get {
                return mRoleObject;
            }
        }

        public Animation RoleAnimation {
            get {
                return mRoleAnimation;
            }
        }
    }
}
