namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// An object following another; the dance scene only holds one.
    /// </summary>
    public class TallenorSceneObjectFollow {
    }
}
