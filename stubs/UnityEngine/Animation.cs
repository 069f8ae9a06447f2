// Stand-in for Unity's legacy Animation (Unity is not rebuilt here): clips have lengths, states advance with the
// clock, a clip that does not loop stops at its end, so scripts that poll isPlaying or wait a clip's length go on.
// Bones are not moved.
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

        public void AddEvent(AnimationEvent pEvent)
        {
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
            time += pDeltaTime * speed;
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

        /// <summary>Starts the named clip from its beginning and stops the others; false when there is no such clip.</summary>
        public bool Play(string pName, PlayMode pMode)
        {
            AnimationState tState = this[pName];
            if (tState == null) {
                return false;
            }
            foreach (AnimationState tOther in States.Values) {
                if (tOther != tState) {
                    tOther.enabled = false;
                    tOther.time = 0f;
                }
            }
            if (!tState.enabled) {
                tState.time = tState.speed < 0f ? tState.length : 0f;
            }
            tState.enabled = true;
            tState.weight = 1f;
            return true;
        }

        public void CrossFade(string pName)
        {
            Play(pName);
        }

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
