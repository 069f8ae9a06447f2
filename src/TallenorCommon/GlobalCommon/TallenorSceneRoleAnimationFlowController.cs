namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// Runs the clip flows of the roles of a scene; the dance scene only holds one.
    /// </summary>
    public class TallenorSceneRoleAnimationFlowController {
    }
}
