using System;

namespace TallenorCommon.SceneManagement {

    /// <summary>
    /// The scene gestures; a scene combines the ones it takes. The names are also saved keys.
    /// </summary>
    [Flags]
    public enum TallenorGestureType {
        None = 0,
        Tap = 1,
        Drag = 2,
        Pinch = 4,
        Swipe = 8,
        TwoFingerDrag = 16,
        Down = 32,
        Up = 64
    }
}
