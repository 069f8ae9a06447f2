// Stand-in for UnityEngine.MonoBehaviour and its coroutines (Unity is not rebuilt here). The frame loop in
// EngineLoop calls the message methods and resumes the coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;
        internal bool mEnableCalled;

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator pRoutine)
        {
            return StartCoroutineNamed(pRoutine, null);
        }

        public Coroutine StartCoroutine(string pMethodName)
        {
            return StartCoroutine(pMethodName, null);
        }

        public Coroutine StartCoroutine(string pMethodName, object pValue)
        {
            IEnumerator tRoutine = EngineLoop.InvokeForRoutine(this, pMethodName, pValue);
            if (tRoutine == null) {
                Debug.LogError("Coroutine '" + pMethodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutineNamed(tRoutine, pMethodName);
        }

        private Coroutine StartCoroutineNamed(IEnumerator pRoutine, string pMethodName)
        {
            if (pRoutine == null) {
                throw new NullReferenceException("routine is null");
            }
            if (!mGameObject.IsLive || !mGameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine tCoroutine = new Coroutine(this, pRoutine, pMethodName);
            EngineLoop.StartRoutine(tCoroutine);
            return tCoroutine;
        }

        public void StopCoroutine(string pMethodName)
        {
            EngineLoop.StopRoutines(this, pMethodName, null);
        }

        public void StopCoroutine(IEnumerator pRoutine)
        {
            EngineLoop.StopRoutines(this, null, pRoutine);
        }

        public void StopCoroutine(Coroutine pRoutine)
        {
            if (pRoutine != null) {
                pRoutine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopRoutines(this, null, null);
        }

        public void Invoke(string pMethodName, float pTime)
        {
            // Here Invoke runs as a coroutine, so StopCoroutine and StopAllCoroutines also cancel
            // a pending Invoke; in Unity they leave it running, and only CancelInvoke stops it.
            StartCoroutine(InvokeLater(pMethodName, pTime));
        }

        private IEnumerator InvokeLater(string pMethodName, float pTime)
        {
            yield return new WaitForSeconds(pTime);
            EngineLoop.InvokeMessage(this, pMethodName, null, false);
        }

        public static void print(object pMessage)
        {
            Debug.Log(pMessage);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float pSeconds)
        {
            mSeconds = pSeconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> mPredicate;

        public WaitUntil(Func<bool> pPredicate)
        {
            mPredicate = pPredicate;
        }
    }

    public sealed class WaitWhile : YieldInstruction
    {
        internal readonly Func<bool> mPredicate;

        public WaitWhile(Func<bool> pPredicate)
        {
            mPredicate = pPredicate;
        }
    }

    /// <summary>An asynchronous operation; here every operation is already done when it is returned.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone {
            get { return true; }
        }

        /// <summary>
        /// Fixed at 1 in this stub; Unity's progress climbs while the operation runs, and a scene
        /// load held by allowSceneActivation stops at 0.9.
        /// </summary>
        public float progress {
            get { return 1f; }
        }
    }

    /// <summary>A running routine: its iterator, its owner, and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Routine,
            Predicate
        }

        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal readonly string mMethodName;
        internal bool mDone;
        internal WaitKind mWaitKind;
        internal int mWaitFrame;
        internal bool mWaitedAtEndOfFrame;
        internal float mWakeTime;
        internal Coroutine mWaitRoutine;
        internal Func<bool> mWaitPredicate;

        internal Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine, string pMethodName)
        {
            mOwner = pOwner;
            mRoutine = pRoutine;
            mMethodName = pMethodName;
        }

        internal void Stop()
        {
            mDone = true;
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        internal void Advance(bool pAtEndOfFrame)
        {
            bool tMoved;
            try {
                tMoved = mRoutine.MoveNext();
            } catch (Exception e) {
                mDone = true;
                EngineLoop.ReportException(e);
                return;
            }
            if (!tMoved || mDone) {
                mDone = true;
                return;
            }
            object tCurrent = mRoutine.Current;
            mWaitFrame = Time.frameCount;
            mWaitedAtEndOfFrame = pAtEndOfFrame;
            if (tCurrent is WaitForSeconds) {
                mWaitKind = WaitKind.Seconds;
                mWakeTime = Time.time + ((WaitForSeconds)tCurrent).mSeconds;
            } else if (tCurrent is WaitForEndOfFrame) {
                mWaitKind = WaitKind.EndOfFrame;
            } else if (tCurrent is Coroutine) {
                mWaitKind = WaitKind.Routine;
                mWaitRoutine = (Coroutine)tCurrent;
            } else if (tCurrent is IEnumerator) {
                mWaitKind = WaitKind.Routine;
                mWaitRoutine = mOwner.StartCoroutine((IEnumerator)tCurrent);
                if (mWaitRoutine == null) {
                    mWaitKind = WaitKind.NextFrame;
                }
            } else if (tCurrent is WaitUntil) {
                mWaitKind = WaitKind.Predicate;
                mWaitPredicate = ((WaitUntil)tCurrent).mPredicate;
            } else if (tCurrent is WaitWhile) {
                mWaitKind = WaitKind.Predicate;
                Func<bool> tPredicate = ((WaitWhile)tCurrent).mPredicate;
                mWaitPredicate = () => !tPredicate();
            } else {
                // WaitForFixedUpdate, an AsyncOperation, null and any other value all resume next
                // frame here; Unity resumes WaitForFixedUpdate after the next physics step.
                mWaitKind = WaitKind.NextFrame;
            }
        }

        /// <summary>Whether the routine may go on in this phase of the current frame.</summary>
        internal bool IsReady(bool pAtEndOfFrame)
        {
            switch (mWaitKind) {
            case WaitKind.EndOfFrame:
                return pAtEndOfFrame && (Time.frameCount > mWaitFrame || !mWaitedAtEndOfFrame);
            case WaitKind.Seconds:
                return !pAtEndOfFrame && Time.frameCount > mWaitFrame && Time.time >= mWakeTime;
            case WaitKind.Routine:
                return mWaitRoutine.mDone && (Time.frameCount > mWaitFrame || pAtEndOfFrame != mWaitedAtEndOfFrame);
            case WaitKind.Predicate:
                return !pAtEndOfFrame && Time.frameCount > mWaitFrame && mWaitPredicate();
            default:
                return !pAtEndOfFrame && Time.frameCount > mWaitFrame;
            }
        }
    }
}
