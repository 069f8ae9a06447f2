// Stand-in for NGUI's controls (UIProgressBar, UISlider, UIButton, UIPlaySound, UIPlayTween) and its EventDelegate
// lists: a bar notifies its onChange list when its value changes (with UIProgressBar.current set to it) and follows
// a touch pressed or dragged on it, a button's isEnabled switches its collider, and a sound plays on click.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback mCallback;

    public EventDelegate(Callback pCallback)
    {
        mCallback = pCallback;
    }

    public void Execute()
    {
        if (mCallback != null) {
            mCallback();
        }
    }

    /// <summary>Adds the callback to the list unless it is there already.</summary>
    public static EventDelegate Add(List<EventDelegate> pList, Callback pCallback)
    {
        foreach (EventDelegate tDelegate in pList) {
            if (tDelegate.mCallback == pCallback) {
                return tDelegate;
            }
        }
        EventDelegate tNew = new EventDelegate(pCallback);
        pList.Add(tNew);
        return tNew;
    }

    public static void Execute(List<EventDelegate> pList)
    {
        foreach (EventDelegate tDelegate in pList.ToArray()) {
            tDelegate.Execute();
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    /// <summary>The bar whose onChange list is running.</summary>
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnDragFinished onDragFinished;
    [SerializeField] protected float mValue = 1f;

    public float value {
        get { return mValue; }
        set {
            float tValue = Mathf.Clamp01(value);
            if (tValue != mValue) {
                mValue = tValue;
                NotifyChange();
            }
        }
    }

    /// <summary>A bar announces its starting value once when it starts.</summary>
    private void Start()
    {
        NotifyChange();
    }

    private void NotifyChange()
    {
        UIProgressBar tPrevious = current;
        current = this;
        try {
            EventDelegate.Execute(onChange);
        } finally {
            current = tPrevious;
        }
    }

    private void OnPress(bool pPressed)
    {
        if (pPressed) {
            ValueFromTouch();
        } else if (onDragFinished != null) {
            onDragFinished();
        }
    }

    private void OnDrag(Vector2 pDelta)
    {
        ValueFromTouch();
    }

    /// <summary>Sets the value from where the touch lies along the bar's widget, left (0) to right (1) in its own
    /// space.</summary>
    private void ValueFromTouch()
    {
        UIWidget tWidget = GetComponent<UIWidget>();
        Camera tCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        if (tWidget == null || tCamera == null || tWidget.width == 0) {
            return;
        }
        Vector3 tScreen = UICamera.currentTouch.pos;
        tScreen.z = tCamera.WorldToScreenPoint(transform.position).z;
        Vector3 tLocal = transform.InverseTransformPoint(tCamera.ScreenToWorldPoint(tScreen));
        value = tLocal.x / tWidget.width + 0.5f;
    }
}

public class UISlider : UIProgressBar
{
}

public class UIButton : MonoBehaviour
{
    /// <summary>Whether the button takes touches: its collider is on.</summary>
    public bool isEnabled {
        get {
            Collider tCollider = GetComponent<Collider>();
            return tCollider != null && tCollider.enabled;
        }
        set {
            Collider tCollider = GetComponent<Collider>();
            if (tCollider != null) {
                tCollider.enabled = value;
            }
        }
    }
}

/// <summary>Plays its clip when its object is clicked, while enabled.</summary>
public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;

    private void OnClick()
    {
        if (enabled) {
            NGUITools.PlaySound(audioClip, volume);
        }
    }
}

public class UIPlayTween : MonoBehaviour
{
}
