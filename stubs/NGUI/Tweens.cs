// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenRotation): while enabled a tween runs
// from its `from` value to its `to` value (or back) over its duration in real time (as NGUI's tweens, it ignores
// the time scale, so a paused game's popups still move), then stops at the end value, disables itself and runs
// its onFinished list.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    /// <summary>How far the tween is, 0 at `from` and 1 at `to`.</summary>
    [SerializeField] private float mFactor;
    [SerializeField] private bool mReverse;

    public void PlayForward()
    {
        mReverse = false;
        enabled = true;
    }

    public void PlayReverse()
    {
        mReverse = true;
        enabled = true;
    }

    /// <summary>Puts the tween back at the start of its direction: `from` forward, `to` in reverse.</summary>
    public void ResetToBeginning()
    {
        mFactor = mReverse ? 1f : 0f;
        OnUpdate(mFactor);
    }

    private void Update()
    {
        float tStep = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
        mFactor = Mathf.Clamp01(mFactor + (mReverse ? -tStep : tStep));
        OnUpdate(mFactor);
        if (mFactor == (mReverse ? 0f : 1f)) {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void OnUpdate(float pFactor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float pFactor)
    {
        transform.localPosition = Vector3.Lerp(from, to, pFactor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float pFactor)
    {
        transform.localScale = Vector3.Lerp(from, to, pFactor);
    }
}

public class TweenRotation : UITweener
{
    /// <summary>Euler angles; the angles themselves are interpolated, so a turn can exceed 180 degrees.</summary>
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float pFactor)
    {
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, pFactor));
    }
}
