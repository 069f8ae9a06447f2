using UnityEngine;
using System;
using System.Collections;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// Shows and hides a panel or popup with a transition: the appear or disappear clip on its
    /// Animation, or, when set, a coroutine that calls its end action when done. It starts hidden;
    /// IsShowed and IsHided turn true only when a transition has ended, and then onUIAppeared or
    /// onUIDisappeared is raised. A transition started while the other one runs replaces it.
    /// </summary>
    public class TallenorUITransitionPlayer : MonoBehaviour {
        private enum TransitionStatus {
            Hided,
            Appearing,
            Showed,
            Disappearing
        }

        public string appearAnimationClip;
        public string disappearAnimationClip;

        /// <summary>
        /// Replace the clips: called with the normalized start time (0 here) and the end action.
        /// </summary>
        public Func<float, Action, IEnumerator> appearCoroutneFunc;
        public Func<float, Action, IEnumerator> disappearCoroutneFunc;

        public event Action<TallenorUITransitionPlayer> onUIAppeared;
        public event Action<TallenorUITransitionPlayer> onUIDisappeared;

        private TransitionStatus mStatus = TransitionStatus.Hided;
        private Coroutine mTransition;
        private int mTransitionSerial;

        public bool IsShowed {
            get {
                return mStatus == TransitionStatus.Showed;
            }
        }

        public bool IsHided {
            get {
                return mStatus == TransitionStatus.Hided;
            }
        }

        /// <summary>
        /// Activates the object and plays the appear transition, unless it is showing or appearing.
        /// </summary>
        public void Appear() {
            if (mStatus == TransitionStatus.Showed || mStatus == TransitionStatus.Appearing) {
                return;
            }

            gameObject.SetActive(true);
            StartTransition(TransitionStatus.Appearing, appearAnimationClip, appearCoroutneFunc);
        }

        /// <summary>
        /// Plays the disappear transition, unless it is hidden or disappearing.
        /// </summary>
        public void Disappear() {
            if (mStatus == TransitionStatus.Hided || mStatus == TransitionStatus.Disappearing) {
                return;
            }

            StartTransition(TransitionStatus.Disappearing, disappearAnimationClip, disappearCoroutneFunc);
        }

        private void StartTransition(TransitionStatus pStatus, string pClipName, Func<float, Action, IEnumerator> pCoroutineFunc) {
            if (mTransition != null) {
                StopCoroutine(mTransition);
                mTransition = null;
            }

            mStatus = pStatus;
            mTransitionSerial++;
            mTransition = StartCoroutine(PlayTransition(mTransitionSerial, pClipName, pCoroutineFunc));
        }

        private IEnumerator PlayTransition(int pSerial, string pClipName, Func<float, Action, IEnumerator> pCoroutineFunc) {
            if (pCoroutineFunc != null) {
                bool tEnded = false;
                StartCoroutine(pCoroutineFunc(0f, () => { tEnded = true; }));
                while (!tEnded) {
                    yield return null;
                }
            } else {
                Animation tAnimation = GetComponent<Animation>();
                AnimationClip tClip = (tAnimation != null && !string.IsNullOrEmpty(pClipName)) ? tAnimation.GetClip(pClipName) : null;
                if (tClip != null) {
                    tAnimation.Play(pClipName);
                    yield return new WaitForSeconds(tClip.length);
                }
            }

            // A transition started meanwhile has taken over.
            if (pSerial != mTransitionSerial) {
                yield break;
            }

            mTransition = null;
            if (mStatus == TransitionStatus.Appearing) {
                mStatus = TransitionStatus.Showed;
                if (onUIAppeared != null) {
                    onUIAppeared(this);
                }
            } else {
                mStatus = TransitionStatus.Hided;
                if (onUIDisappeared != null) {
                    onUIDisappeared(this);
                }
            }
        }
    }
}
