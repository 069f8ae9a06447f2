using UnityEngine;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// One role clip: its name on the role's Animation, the sound that goes with it (may be null),
    /// and optionally the clip itself for roles whose Animation lacks it.
    /// </summary>
    public class TallenorRoleIdleAnimData {
        private string mAnimName;
        private TallenorRoleIdleAnimAudioData mAnimAudioData;
        private AnimationClip mAnimClip;

        public TallenorRoleIdleAnimData(string pAnimName, TallenorRoleIdleAnimAudioData pAnimAudioData, AnimationClip pAnimClip) {
            mAnimName = pAnimName;
            mAnimAudioData = pAnimAudioData;
            mAnimClip = pAnimClip;
        }

        public string AnimName {
            get {
                return mAnimName;
            }
        }

        public TallenorRoleIdleAnimAudioData AnimAudioData {
            get {
                return mAnimAudioData;
            }
        }

        public AnimationClip AnimClip {
            get {
                return mAnimClip;
            }
        }
    }
}
