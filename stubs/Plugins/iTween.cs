// Stand-in for the iTween plug-in (the plug-in is not here). Each tween is an iTween component on the object that
// brings its position, scale or rotation to the value over the given time with the frame clock (or the unscaled
// clock with "ignoretimescale"), eased, and then removes itself. A new tween of the same kind on an object replaces
// the running one. Keys read: position, scale, time (default 1 s), easetype (default easeOutExpo), islocal,
// ignoretimescale; "movetopath" only matters with a path, which the game never passes.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutCubic,
        easeOutExpo,
        easeInBack,
        easeOutBack,
        easeOutBounce,
        easeOutElastic,
        easeInOutElastic
    }

    public enum TweenKind
    {
        Move,
        Scale,
        Rotate
    }

    public TweenKind kind;
    public Vector3 from;
    public Vector3 to;
    public float time = 1f;
    public float elapsed;
    public EaseType easeType = EaseType.easeOutExpo;
    public bool isLocal;
    public bool ignoreTimeScale;

    public static Hashtable Hash(params object[] pArgs)
    {
        Hashtable tHash = new Hashtable();
        for (int i = 0; i + 1 < pArgs.Length; i += 2) {
            tHash[pArgs[i]] = pArgs[i + 1];
        }
        return tHash;
    }

    public static void MoveTo(GameObject pTarget, Hashtable pArgs)
    {
        bool tLocal = pArgs.ContainsKey("islocal") && (bool)pArgs["islocal"];
        Transform tTrans = pTarget.transform;
        Launch(pTarget, TweenKind.Move, tLocal ? tTrans.localPosition : tTrans.position, (Vector3)pArgs["position"], pArgs).isLocal = tLocal;
    }

    public static void ScaleTo(GameObject pTarget, Hashtable pArgs)
    {
        Launch(pTarget, TweenKind.Scale, pTarget.transform.localScale, (Vector3)pArgs["scale"], pArgs);
    }

    /// <summary>Sets the scale to the given one at once and tweens back to the scale the object had.</summary>
    public static void ScaleFrom(GameObject pTarget, Hashtable pArgs)
    {
        Vector3 tEnd = pTarget.transform.localScale;
        pTarget.transform.localScale = (Vector3)pArgs["scale"];
        Launch(pTarget, TweenKind.Scale, pTarget.transform.localScale, tEnd, pArgs);
    }

    /// <summary>Turns the object to the given world euler angles.</summary>
    public static void RotateTo(GameObject pTarget, Vector3 pRotation, float pTime)
    {
        Launch(pTarget, TweenKind.Rotate, pTarget.transform.eulerAngles, pRotation, null).time = pTime;
    }

    /// <summary>Puts the object at the given fraction of the path's length, going from point to point.</summary>
    public static void PutOnPath(Transform pTarget, Transform[] pPath, float pPercent)
    {
        float tLength = 0f;
        for (int i = 1; i < pPath.Length; i++) {
            tLength += Vector3.Distance(pPath[i - 1].position, pPath[i].position);
        }
        float tLeft = Mathf.Clamp01(pPercent) * tLength;
        for (int i = 1; i < pPath.Length; i++) {
            float tPart = Vector3.Distance(pPath[i - 1].position, pPath[i].position);
            if (tPart > 0f && tLeft <= tPart) {
                pTarget.position = Vector3.Lerp(pPath[i - 1].position, pPath[i].position, tLeft / tPart);
                return;
            }
            tLeft -= tPart;
        }
        pTarget.position = pPath[pPath.Length - 1].position;
    }

    private static iTween Launch(GameObject pTarget, TweenKind pKind, Vector3 pFrom, Vector3 pTo, Hashtable pArgs)
    {
        foreach (iTween tRunning in pTarget.GetComponents<iTween>()) {
            if (tRunning.kind == pKind && tRunning.enabled) {
                tRunning.enabled = false;
                Destroy(tRunning);
            }
        }
        iTween tTween = pTarget.AddComponent<iTween>();
        tTween.kind = pKind;
        tTween.from = pFrom;
        tTween.to = pTo;
        if (pArgs != null) {
            if (pArgs.ContainsKey("time")) {
                tTween.time = Convert.ToSingle(pArgs["time"]);
            }
            if (pArgs.ContainsKey("easetype")) {
                tTween.easeType = (EaseType)pArgs["easetype"];
            }
            if (pArgs.ContainsKey("ignoretimescale")) {
                tTween.ignoreTimeScale = (bool)pArgs["ignoretimescale"];
            }
        }
        return tTween;
    }

    void Update()
    {
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        bool tDone = elapsed >= time;
        float tEased = tDone ? 1f : Ease(easeType, elapsed / time);
        switch (kind) {
        case TweenKind.Move:
            Vector3 tPosition = Vector3.LerpUnclamped(from, to, tEased);
            if (isLocal) {
                transform.localPosition = tPosition;
            } else {
                transform.position = tPosition;
            }
            break;
        case TweenKind.Scale:
            transform.localScale = Vector3.LerpUnclamped(from, to, tEased);
            break;
        case TweenKind.Rotate:
            transform.rotation = Quaternion.SlerpUnclamped(Quaternion.Euler(from), Quaternion.Euler(to), tEased);
            break;
        }
        if (tDone) {
            enabled = false;
            Destroy(this);
        }
    }

    private static float Ease(EaseType pType, float pT)
    {
        const float tBack = 1.70158f;
        switch (pType) {
        case EaseType.easeOutCubic:
            return 1f - (1f - pT) * (1f - pT) * (1f - pT);
        case EaseType.easeOutExpo:
            return 1f - Mathf.Pow(2f, -10f * pT);
        case EaseType.easeInBack:
            return pT * pT * ((tBack + 1f) * pT - tBack);
        case EaseType.easeOutBack:
            float tU = pT - 1f;
            return tU * tU * ((tBack + 1f) * tU + tBack) + 1f;
        case EaseType.easeOutBounce:
            return Bounce(pT);
        case EaseType.easeOutElastic:
            return Mathf.Pow(2f, -10f * pT) * Mathf.Sin((pT * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
        case EaseType.easeInOutElastic:
            float tWave = Mathf.Sin((20f * pT - 11.125f) * (2f * Mathf.PI / 4.5f));
            return pT < 0.5f ? -Mathf.Pow(2f, 20f * pT - 10f) * tWave / 2f : Mathf.Pow(2f, -20f * pT + 10f) * tWave / 2f + 1f;
        default:
            return pT;
        }
    }

    private static float Bounce(float pT)
    {
        const float tN = 7.5625f;
        if (pT < 1f / 2.75f) {
            return tN * pT * pT;
        }
        if (pT < 2f / 2.75f) {
            pT -= 1.5f / 2.75f;
            return tN * pT * pT + 0.75f;
        }
        if (pT < 2.5f / 2.75f) {
            pT -= 2.25f / 2.75f;
            return tN * pT * pT + 0.9375f;
        }
        pT -= 2.625f / 2.75f;
        return tN * pT * pT + 0.984375f;
    }
}
