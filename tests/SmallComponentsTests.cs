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

    [Fact]
    public void BallBounceSquashesTheStretchOnlyBelowTheGroundAndHoldsTheBallOnIt()
    {
        GameObject tBall = new GameObject("ball");
        MegaStretch tStretch = tBall.AddComponent<MegaStretch>();
        MegaModifyObject tModifier = tBall.AddComponent<MegaModifyObject>();
        BallBounce tBounce = tBall.AddComponent<BallBounce>();

        EngineLoop.Step();
        Assert.False(tModifier.enabled);
        Assert.Equal(0f, tStretch.amount);

        Assert.True(EngineLoop.RunUntil(() => tBounce.py < -0.05f, 10f));
        EngineLoop.Step();
        Assert.True(tModifier.enabled);
        Assert.Equal(tBounce.py / tBounce.radius, tStretch.amount, 3);
        Assert.Equal(0f, tBall.transform.position.y);
    }
}
