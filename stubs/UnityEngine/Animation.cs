// Stand-in for Unity's legacy Animation (Unity is not rebuilt here): clips have lengths, states advance with the
// clock, a clip that does not loop stops at its end, so scripts that poll isPlaying or wait a clip's length go on.
// A clip's events call their function on the animated object as the clock passes them, and its curves (set with
// SetCurve) move the local position and scale of transforms under it. Bones are not moved.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
        public float frameRate = 30f;
        public WrapMode wrapMode = WrapMode.Default;
        public bool legacy = true;
        internal readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();
        internal readonly List<KeyValuePair<string, AnimationCurve>> mCurves = new List<KeyValuePair<string, AnimationCurve>>();

        public void AddEvent(AnimationEvent pEvent)
        {
            mEvents.Add(pEvent);
        }

        /// <summary>Animates a property of the Transform at the path under the animated object: "localPosition.x" or
        /// "localScale.x" (and .y, .z).</summary>
        public void SetCurve(string pRelativePath, Type pType, string pPropertyName, AnimationCurve pCurve)
        {
            mCurves.Add(new KeyValuePair<string, AnimationCurve>(pRelativePath + "|" + pPropertyName, pCurve));
        }

        internal void Sample(GameObject pTarget, float pTime)
        {
            foreach (KeyValuePair<string, AnimationCurve> tCurve in mCurves) {
                string[] tParts = tCurve.Key.Split('|', '.');
                Transform tTrans = tParts[0].Length == 0 ? pTarget.transform : pTarget.transform.Find(tParts[0]);
                if (tTrans == null) {
                    continue;
                }
                Vector3 tValue = tParts[1] == "localScale" ? tTrans.localScale : tTrans.localPosition;
                tValue["xyz".IndexOf(tParts[2])] = tCurve.Value.Evaluate(pTime);
                if (tParts[1] == "localScale") {
                    tTrans.localScale = tValue;
                } else {
                    tTrans.localPosition = tValue;
                }
            }
        }
    }

    /// <summary>A curve through keys joined by straight lines, held flat before the first and after the last.</summary>
    public class AnimationCurve
    {
        private readonly float[] mTimes;
        private readonly float[] mValues;

        private AnimationCurve(float[] pTimes, float[] pValues)
        {
            mTimes = pTimes;
            mValues = pValues;
        }

        public static AnimationCurve Linear(float pTimeStart, float pValueStart, float pTimeEnd, float pValueEnd)
        {
            return new AnimationCurve(new float[] { pTimeStart, pTimeEnd }, new float[] { pValueStart, pValueEnd });
        }

        public float Evaluate(float pTime)
        {
            int i = 1;
            while (i < mTimes.Length - 1 && pTime > mTimes[i]) {
                i++;
            }
            float tSpan = mTimes[i] - mTimes[i - 1];
            float tLerp = tSpan > 0f ? Mathf.Clamp01((pTime - mTimes[i - 1]) / tSpan) : 1f;
            return mValues[i - 1] + (mValues[i] - mValues[i - 1]) * tLerp;
        }
    }

    public sealed class AnimationEvent
    {
        public string functionName;
        public float time;
        public string stringParameter;
    }

    public sealed class AnimationState
    {
        internal Animation mOwner;
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public float weight;
        public bool enabled;
        public int layer;
        private WrapMode mWrapMode;

        public WrapMode wrapMode {
            get { return mWrapMode != WrapMode.Default ? mWrapMode : clip.wrapMode != WrapMode.Default ? clip.wrapMode : mOwner.wrapMode; }
            set { mWrapMode = value; }
        }

        public float length {
            get { return clip.length; }
        }

        public float normalizedTime {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal void Advance(float pDeltaTime)
        {
            float tFrom = time;
            time += pDeltaTime * speed;
            bool tLoops = length > 0f && wrapMode == WrapMode.Loop;
            foreach (AnimationEvent tEvent in clip.mEvents.ToArray()) {
                float tAt = tEvent.time + (tLoops ? Mathf.Floor(tFrom / length) * length : 0f);
                if (tLoops && tAt <= tFrom) {
                    tAt += length;
                }
                if (tAt > tFrom && tAt <= time) {
                    mOwner.gameObject.SendMessage(tEvent.functionName, tEvent.stringParameter, SendMessageOptions.RequireReceiver);
                }
            }
            // Curves wrap here only for Loop; with PingPong the time runs on past the clip's end
            // and the curves hold their last value, unlike Unity, where PingPong plays the clip
            // back and forth.
            clip.Sample(mOwner.gameObject, tLoops ? Mathf.Repeat(time, length) : time);
            WrapMode tMode = wrapMode;
            if (tMode == WrapMode.Loop || tMode == WrapMode.PingPong || tMode == WrapMode.ClampForever) {
                return;
            }
            if ((speed >= 0f && time >= length) || (speed < 0f && time <= 0f)) {
                enabled = false;
                time = 0f;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable, IEngineTick
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode = WrapMode.Default;
        [SerializeField] private List<AnimationClip> mClips = new List<AnimationClip>();
        [SerializeField] private List<string> mClipNames = new List<string>();
        private readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

        private Dictionary<string, AnimationState> States {
            get {
                if (mStates.Count == 0) {
                    if (clip != null && !mClipNames.Contains(clip.name)) {
                        mClips.Add(clip);
                        mClipNames.Add(clip.name);
                    }
                    for (int i = 0; i < mClips.Count; i++) {
                        AddState(mClips[i], mClipNames[i]);
                    }
                }
                return mStates;
            }
        }

        private void AddState(AnimationClip pClip, string pName)
        {
            AnimationState tState = new AnimationState();
            tState.mOwner = this;
            tState.name = pName;
            tState.clip = pClip;
            mStates[pName] = tState;
        }

        public void AddClip(AnimationClip pClip, string pName)
        {
            if (!mClipNames.Contains(pName)) {
                mClips.Add(pClip);
                mClipNames.Add(pName);
            } else {
                mClips[mClipNames.IndexOf(pName)] = pClip;
            }
            if (mStates.Count > 0) {
                AddState(pClip, pName);
            }
        }

        public void RemoveClip(string pName)
        {
            int tIndex = mClipNames.IndexOf(pName);
            if (tIndex >= 0) {
                mClips.RemoveAt(tIndex);
                mClipNames.RemoveAt(tIndex);
            }
            mStates.Remove(pName);
        }

        public int GetClipCount()
        {
            return States.Count;
        }

        public AnimationClip GetClip(string pName)
        {
            AnimationState tState;
            return States.TryGetValue(pName, out tState) ? tState.clip : null;
        }

        public AnimationState this[string pName] {
            get {
                AnimationState tState;
                return States.TryGetValue(pName, out tState) ? tState : null;
            }
        }

        public bool isPlaying {
            get {
                foreach (AnimationState tState in States.Values) {
                    if (tState.enabled) {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string pName)
        {
            AnimationState tState = this[pName];
            return tState != null && tState.enabled;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(PlayMode pMode)
        {
            return Play();
        }

        public bool Play(string pName)
        {
            return Play(pName, PlayMode.StopSameLayer);
        }

        /// <summary>Starts the named clip from its state's time (its beginning once it stopped or ended, its end when it
        /// plays backwards from there) and stops the others; false when there is no such clip.</summary>
        public bool Play(string pName, PlayMode pMode)
        {
            AnimationState tState = this[pName];
            if (tState == null) {
                return false;
            }
            // pMode is not read: every other state stops whatever its layer, while in Unity
            // StopSameLayer leaves states on other layers playing.
            foreach (AnimationState tOther in States.Values) {
                if (tOther != tState) {
                    tOther.enabled = false;
                    tOther.time = 0f;
                }
            }
            if (!tState.enabled && tState.speed < 0f && tState.time <= 0f) {
                tState.time = tState.length;
            }
            tState.enabled = true;
            tState.weight = 1f;
            return true;
        }

        public void CrossFade(string pName)
        {
            Play(pName);
        }

        /// <summary>
        /// The fade length is ignored: the clip takes over at once, where Unity blends it in over
        /// pFadeLength seconds.
        /// </summary>
        public void CrossFade(string pName, float pFadeLength)
        {
            Play(pName);
        }

        public void CrossFade(string pName, float pFadeLength, PlayMode pMode)
        {
            Play(pName, pMode);
        }

        public AnimationState PlayQueued(string pName)
        {
            // Plays the clip at once, stopping the others, and returns its own state; Unity
            // instead waits for the playing clips to finish and returns a new queued copy of the
            // state.
            Play(pName);
            return this[pName];
        }

        public void Stop()
        {
            foreach (AnimationState tState in States.Values) {
                tState.enabled = false;
                tState.time = 0f;
            }
        }

        public void Stop(string pName)
        {
            AnimationState tState = this[pName];
            if (tState != null) {
                tState.enabled = false;
                tState.time = 0f;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState tState in States.Values) {
                tState.time = 0f;
            }
        }

        public void Rewind(string pName)
        {
            AnimationState tState = this[pName];
            if (tState != null) {
                tState.time = 0f;
            }
        }

        /// <summary>
        /// Does nothing in this stub; Unity applies the current state of every enabled clip to the
        /// object here.
        /// </summary>
        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(States.Values).GetEnumerator();
        }

        internal override void EngineEnable()
        {
            if (playAutomatically && clip != null) {
                Play();
            }
        }

        void IEngineTick.EngineTick(float pDeltaTime)
        {
            foreach (AnimationState tState in new List<AnimationState>(States.Values)) {
                if (tState.enabled) {
                    tState.Advance(pDeltaTime);
                }
            }
        }
    }
}
