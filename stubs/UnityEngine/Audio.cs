// Stand-in for Unity's audio and particles (Unity is not rebuilt here): nothing is heard or drawn, but a source
// plays for its clip's length, and a particle system plays for its duration, so the flags scripts read stay true.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private readonly float mLength;

        internal AudioClip(string pName, float pLength)
        {
            name = pName;
            mLength = pLength;
        }

        public float length {
            get { return mLength; }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour, IEngineTick
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        private bool mPlaying;
        private float mTime;

        public bool isPlaying {
            get { return mPlaying; }
        }

        public float time {
            get { return mTime; }
            set { mTime = value; }
        }

        public void Play()
        {
            mPlaying = clip != null;
            mTime = 0f;
        }

        /// <summary>
        /// The delay argument is ignored in this stub, so playback starts at once; Unity starts the
        /// clip after that many samples.
        /// </summary>
        public void Play(ulong pDelay)
        {
            Play();
        }

        /// <summary>
        /// The delay is ignored in this stub, so the source plays at once; Unity starts playback
        /// only after pDelay seconds.
        /// </summary>
        public void PlayDelayed(float pDelay)
        {
            Play();
        }

        public void Stop()
        {
            mPlaying = false;
            mTime = 0f;
        }

        public void Pause()
        {
            mPlaying = false;
        }

        public void UnPause()
        {
            mPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip pClip)
        {
        }

        public void PlayOneShot(AudioClip pClip, float pVolumeScale)
        {
        }

        /// <summary>
        /// This stub does nothing; Unity creates a temporary object with an AudioSource at the
        /// position, which plays the clip and then destroys itself.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip pClip, Vector3 pPosition)
        {
        }

        internal override void EngineEnable()
        {
            if (playOnAwake && clip != null) {
                Play();
            }
        }

        internal override void EngineDisable()
        {
            mPlaying = false;
        }

        void IEngineTick.EngineTick(float pDeltaTime)
        {
            if (!mPlaying) {
                return;
            }
            if (clip == null) {
                Stop();
                return;
            }
            mTime += pDeltaTime * Math.Abs(pitch);
            if (mTime >= clip.length) {
                if (loop) {
                    mTime = clip.length > 0f ? mTime % clip.length : 0f;
                } else {
                    Stop();
                }
            }
        }
    }

    public class ParticleSystem : Component, IEngineTick
    {
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public Color startColor = Color.white;
        public float startSize = 1f;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float emissionRate = 10f;
        public float playbackSpeed = 1f;
        private bool mPlaying;
        private bool mPaused;
        private float mTime;

        public bool isPlaying {
            get { return mPlaying; }
        }

        public bool isStopped {
            get { return !mPlaying && !mPaused; }
        }

        public bool isPaused {
            get { return mPaused; }
        }

        public float time {
            get { return mTime; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool pWithChildren)
        {
            mPlaying = true;
            mPaused = false;
            if (pWithChildren) {
                foreach (ParticleSystem tChild in GetComponentsInChildren<ParticleSystem>()) {
                    if (tChild != this) {
                        tChild.Play(false);
                    }
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool pWithChildren)
        {
            mPlaying = false;
            mPaused = false;
            mTime = 0f;
            if (pWithChildren) {
                foreach (ParticleSystem tChild in GetComponentsInChildren<ParticleSystem>(true)) {
                    if (tChild != this) {
                        tChild.Stop(false);
                    }
                }
            }
        }

        public void Pause()
        {
            mPlaying = false;
            mPaused = true;
        }

        public void Clear()
        {
        }

        public void Emit(int pCount)
        {
        }

        /// <summary>
        /// This stub leaves the time unchanged; Unity fast-forwards the system by pTime seconds.
        /// </summary>
        public void Simulate(float pTime)
        {
        }

        internal override void EngineEnable()
        {
            if (playOnAwake) {
                Play(false);
            }
        }

        internal override void EngineDisable()
        {
            Stop(false);
        }

        void IEngineTick.EngineTick(float pDeltaTime)
        {
            if (!mPlaying) {
                return;
            }
            mTime += pDeltaTime * playbackSpeed;
            if (!loop && mTime >= duration + startLifetime) {
                mPlaying = false;
                mTime = 0f;
            }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
