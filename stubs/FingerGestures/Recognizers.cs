// Stand-in for the FingerGestures plug-in's recognizer and detector components (the plug-in is not here). Each
// raises a C# event with its gesture object: OnGesture on the recognizers, OnFingerDown / OnFingerUp on the
// detectors. Nothing is recognized from raw input: Raise is the stand-in-only way for the host and the tests to
// deliver a gesture; it also moves Input.mousePosition to the gesture's position. Only an enabled component on an
// active object raises.
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour
{
    public bool UseSendMessage = true;
    public bool IsExclusive;
    public int RequiredFingerCount = 1;

    protected bool CanRaise(Vector2 pPosition)
    {
        if (this == null || !isActiveAndEnabled) {
            return false;
        }
        Input.mousePosition = pPosition;
        return true;
    }
}

public abstract class GestureRecognizer<T> : GestureRecognizer where T : Gesture
{
    public delegate void GestureEventHandler(T gesture);

    public event GestureEventHandler OnGesture;

    /// <summary>Stand-in only: delivers the gesture to the subscribers of OnGesture.</summary>
    public void Raise(T pGesture)
    {
        if (CanRaise(pGesture.Position) && OnGesture != null) {
            OnGesture(pGesture);
        }
    }
}

public class TapRecognizer : GestureRecognizer<TapGesture>
{
}

public class DragRecognizer : GestureRecognizer<DragGesture>
{
}

public class PinchRecognizer : GestureRecognizer<PinchGesture>
{
}

public class SwipeRecognizer : GestureRecognizer<SwipeGesture>
{
}

public class LongPressRecognizer : GestureRecognizer<LongPressGesture>
{
}

public abstract class FingerEventDetector<T> : MonoBehaviour where T : FingerEvent
{
    public delegate void FingerEventHandler(T eventData);

    /// <summary>Stand-in only: delivers the event to the detector's subscribers.</summary>
    public void Raise(T pEvent)
    {
        if (this == null || !isActiveAndEnabled) {
            return;
        }
        Input.mousePosition = pEvent.Position;
        Send(pEvent);
    }

    protected abstract void Send(T pEvent);
}

public class FingerDownDetector : FingerEventDetector<FingerDownEvent>
{
    public event FingerEventHandler OnFingerDown;

    protected override void Send(FingerDownEvent pEvent)
    {
        if (OnFingerDown != null) {
            OnFingerDown(pEvent);
        }
    }
}

public class FingerUpDetector : FingerEventDetector<FingerUpEvent>
{
    public event FingerEventHandler OnFingerUp;

    protected override void Send(FingerUpEvent pEvent)
    {
        if (OnFingerUp != null) {
            OnFingerUp(pEvent);
        }
    }
}
