using UnityEngine;
using System.Collections.Generic;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// Sits on a role beside its Animation. It plays the idle clip of its player data over and over
    /// and, after an idle loop, may insert one special clip (with its sound) as the data's switch
    /// mode and chance say; after a special it goes back to idle. Disabling the component pauses the
    /// choosing, so a scene can play its own clip meanwhile.
    /// </summary>
    public class TallenorRoleIdleAnimationPlayer : MonoBehaviour {
        private TallenorRoleIdleAnimPlayerData mPlayerData;
        private TallenorRoleIdleAnimData mCurrAnimData;
        private float mCurrAnimRemainingTime;
        private bool mIsStopped;
        private int mNextSpecialIndex;
        private int mLastSpecialIndex = -1;

        /// <summary>
        /// Takes new player data. pSwitchNow starts its idle clip at once (otherwise the current clip
        /// ends first); pResetSpecialOrder starts the specials from the first again.
        /// </summary>
        public void UpdateAnimationDatas(TallenorRoleIdleAnimPlayerData pPlayerData, bool pSwitchNow = false, bool pResetSpecialOrder = false) {
            mPlayerData = pPlayerData;

            if (pResetSpecialOrder) {
                mNextSpecialIndex = 0;
                mLastSpecialIndex = -1;
            }

            if (pSwitchNow) {
                SwitchAnimation(true);
            }
        }

        /// <summary>
        /// Ends the current clip and plays the next one now: the idle clip when pToIdle, otherwise
        /// the clip the switch mode picks. It also resumes a stopped player.
        /// </summary>
        public void SwitchAnimation(bool pToIdle = false) {
            mIsStopped = false;

            if (mPlayerData == null) {
                return;
            }

            PlayAnimData(NextAnimData(pToIdle));
        }

        /// <summary>
        /// Stops the clip that plays; nothing more plays until SwitchAnimation or new data with
        /// pSwitchNow.
        /// </summary>
        public void StopAnimation() {
            mIsStopped = true;
            mCurrAnimData = null;

            Animation tAnimation = GetComponentInChildren<Animation>();
            if (tAnimation != null) {
                tAnimation.Stop();
            }
        }

        private void Update() {
            if (mIsStopped || mPlayerData == null) {
                return;
            }

            if (mCurrAnimData != null) {
                mCurrAnimRemainingTime -= Time.deltaTime;
                if (mCurrAnimRemainingTime > 0f) {
                    return;
                }
            }

            PlayAnimData(NextAnimData(false));
        }

        private TallenorRoleIdleAnimData NextAnimData(bool pToIdle) {
            TallenorRoleIdleAnimData tIdleAnimData = mPlayerData.IdleAnimData;
            List<TallenorRoleIdleAnimData> tSpecials = mPlayerData.SpecialAnimDatas;

            // A special always returns to idle, and only an idle loop may be followed by a special.
            bool tAfterSpecial = (mCurrAnimData != null && mCurrAnimData != tIdleAnimData);
            if (pToIdle || tAfterSpecial || tSpecials == null || tSpecials.Count == 0) {
                return tIdleAnimData;
            }

            if (Random.value >= mPlayerData.SpecialRatio) {
                return tIdleAnimData;
            }

            int tIndex;
            switch (mPlayerData.SwitchMode) {
                case TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOne:
                    tIndex = mNextSpecialIndex % tSpecials.Count;
                    mNextSpecialIndex = tIndex + 1;
                    break;

                case TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce:
                    if (mNextSpecialIndex >= tSpecials.Count) {
                        return tIdleAnimData;
                    }
                    tIndex = mNextSpecialIndex++;
                    break;

                default:
                    tIndex = Random.Range(0, tSpecials.Count);
                    // With more than one special the same one never plays twice in a row.
                    if (tSpecials.Count > 1 && tIndex == mLastSpecialIndex) {
                        tIndex = (tIndex + 1 + Random.Range(0, tSpecials.Count - 1)) % tSpecials.Count;
                    }
                    break;
            }

            mLastSpecialIndex = tIndex;
            return tSpecials[tIndex];
        }

        private void PlayAnimData(TallenorRoleIdleAnimData pAnimData) {
            mCurrAnimData = pAnimData;
            mCurrAnimRemainingTime = 0f;

            Animation tAnimation = GetComponentInChildren<Animation>();
            if (pAnimData == null || tAnimation == null) {
                return;
            }

            if (pAnimData.AnimClip != null && tAnimation.GetClip(pAnimData.AnimName) == null) {
                tAnimation.AddClip(pAnimData.AnimClip, pAnimData.AnimName);
            }

            AnimationState tState = tAnimation[pAnimData.AnimName];
            if (tState == null) {
                return;
            }

            tAnimation.Rewind(pAnimData.AnimName);
            tAnimation.Play(pAnimData.AnimName);
            mCurrAnimRemainingTime = (tState.speed != 0f) ? tState.length / Mathf.Abs(tState.speed) : tState.length;

            PlayAudio(pAnimData.AnimAudioData);
        }

        private void PlayAudio(TallenorRoleIdleAnimAudioData pAudioData) {
            if (pAudioData == null || string.IsNullOrEmpty(pAudioData.AudioResourceName) || !TallenorGlobalDefs.Settings_MusicIsOn) {
                return;
            }

            AudioClip tClip = Resources.Load(pAudioData.AudioResourceName, typeof(AudioClip)) as AudioClip;
            if (tClip == null) {
                return;
            }

            AudioSource tAudioSource = GetComponent<AudioSource>();
            if (tAudioSource == null) {
                tAudioSource = gameObject.AddComponent<AudioSource>();
                tAudioSource.playOnAwake = false;
            }

            tAudioSource.clip = tClip;
            tAudioSource.loop = pAudioData.AudioIsLoop;
            tAudioSource.Play();
        }
    }
}
