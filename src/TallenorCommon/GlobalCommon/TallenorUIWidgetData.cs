using System;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// Base of the sprite names a UI widget shows; each widget kind has its own subclass.
    /// </summary>
    [Serializable]
    public class TallenorUIWidgetData {
    }
}
