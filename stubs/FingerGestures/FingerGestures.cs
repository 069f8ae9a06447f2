// Stand-in for the FingerGestures plug-in's main component (the plug-in is not here): the object the game finds to
// hold its gesture recognizers. No recognition from raw input is done.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public enum SwipeDirection
    {
        Right,
        Left,
        Up,
        Down
    }
}
