namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A voice or sound that goes with a role clip: an AudioClip in Resources, looped or once. An
    /// empty name means no sound.
    /// </summary>
    public class TallenorRoleIdleAnimAudioData {
        private string mAudioResourceName;
        private bool mAudioIsLoop;

        public TallenorRoleIdleAnimAudioData(string pAudioResourceName, bool pAudioIsLoop) {
            mAudioResourceName = pAudioResourceName;
            mAudioIsLoop = pAudioIsLoop;
        }

        public string AudioResourceName {
            get {
                return mAudioResourceName;
            }
        }

        public bool AudioIsLoop {
            get {
                return mAudioIsLoop;
            }
        }
    }
}
