// Stand-in for the FingerGestures plug-in's gesture and finger event objects (the plug-in is not here): plain data
// that the recognizers and detectors pass to their subscribers. Positions are in screen pixels.
using UnityEngine;

public enum ContinuousGesturePhase
{
    Started,
    Updated,
    Ended,
    // The game names a continuous gesture's end both ways.
    Finished = Ended
}

public abstract class Gesture
{
    public Vector2 Position { get; set; }
    public Vector2 StartPosition { get; set; }
}

public abstract class DiscreteGesture : Gesture
{
}

public abstract class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; set; }
}

public class TapGesture : DiscreteGesture
{
}

public class LongPressGesture : DiscreteGesture
{
}

public class SwipeGesture : DiscreteGesture
{
    public FingerGestures.SwipeDirection Direction { get; set; }
}

public class DragGesture : ContinuousGesture
{
    public Vector2 DeltaMove { get; set; }
}

public class PinchGesture : ContinuousGesture
{
    public float Delta { get; set; }
}

public abstract class FingerEvent
{
    public Vector2 Position { get; set; }
}

public class FingerDownEvent : FingerEvent
{
}

public class FingerUpEvent : FingerEvent
{
}
