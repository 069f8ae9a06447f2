namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// One clip of a role's clip flow; the dance scene only holds lists of them.
    /// </summary>
    public class TallenorSceneRoleAnimFlowClipInfo {
    }
}
