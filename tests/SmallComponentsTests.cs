using UnityEngine;
using Xunit;

public class SmallComponentsTests : World
{
    [Fact]
    public void PimpleSignRemovesItsObjectAfterItsTime()
    {
        GameObject tSign = new GameObject("sign_pimple");
        tSign.AddComponent<PimpleUiSignAutoDestory>().continueTime = 1f;

        EngineLoop.Step(20);
        Assert.True(tSign);

        EngineLoop.Step(15);
        Assert.False(tSign);
    }

    [Fact]
    public void MarksResultIsFinishedOnlyOnceEveryStepIsMarkedAndResetsWhenAsked()
    {
        MarksResult tMarks = new MarksResult(2);
        tMarks.SomeFinished(1);
        Assert.False(tMarks.AllFinished());

        tMarks.SomeFinished(0);
        Assert.True(tMarks.AllFinished(false));
        Assert.True(tMarks.AllFinished());
        Assert.False(tMarks.AllFinished());
    }
}
