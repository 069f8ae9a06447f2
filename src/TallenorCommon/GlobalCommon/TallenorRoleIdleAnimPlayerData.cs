using System.Collections.Generic;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// What a role idle player plays: the idle clip it loops, the special clips it inserts (may be
    /// null), how it picks them, and the chance (0..1) that a special follows each idle loop; a
    /// negative chance never inserts one.
    /// </summary>
    public class TallenorRoleIdleAnimPlayerData {

        public enum AnimSwitchMode {
            /// <summary>A random special each time, not the same one twice in a row.</summary>
            SpecialRandomDifferently,
            /// <summary>The specials in order, starting over after the last.</summary>
            SpecialOneByOne,
            /// <summary>The specials in order, each once; then only the idle clip.</summary>
            SpecialOneByOneOnce
        }

        private AnimSwitchMode mSwitchMode;
        private float mSpecialRatio;
        private TallenorRoleIdleAnimData mIdleAnimData;
        private List<TallenorRoleIdleAnimData> mSpecialAnimDatas;

        public TallenorRoleIdleAnimPlayerData(AnimSwitchMode pSwitchMode, float pSpecialRatio, TallenorRoleIdleAnimData pIdleAnimData, List<TallenorRoleIdleAnimData> pSpecialAnimDatas) {
            mSwitchMode = pSwitchMode;
            mSpecialRatio = pSpecialRatio;
            mIdleAnimData = pIdleAnimData;
            mSpecialAnimDatas = pSpecialAnimDatas;
        }

        public AnimSwitchMode SwitchMode {
            get {
                return mSwitchMode;
            }
        }

        public float SpecialRatio {
            get {
                return mSpecialRatio;
            }
        }

        public TallenorRoleIdleAnimData IdleAnimData {
            get {
                return mIdleAnimData;
            }
        }

        public List<TallenorRoleIdleAnimData> SpecialAnimDatas {
            get {
                return mSpecialAnimDatas;
            }
        }
    }
}
