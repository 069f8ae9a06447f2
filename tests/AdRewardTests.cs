/*
 * Checks the shared ad reward controller when there is no network: no ad is ready, a reward video
 * reports false at once, and interstitial and shelf requests fail. Once the test makes an ad
 * ready, a video reports true at its end and an interstitial ends, after which neither is
 * available again.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AdRewardTests : World
{
    [Fact]
    public void WithoutANetworkNoAdPlaysAndAReadyAdReportsItsEnd()
    {
        TallenorAdRewardController tAds = TallenorAdRewardController.SharedController;
        tAds.InitAdReward();
        MonoBehaviour tRunner = new GameObject("runner").AddComponent<UIWidget>();
        List<bool> tResults = new List<bool>();

        Assert.False(tAds.IsAdReady());
        tRunner.StartCoroutine(tAds.PlayRewardVideo(pResult => tResults.Add(pResult)));
        // The false result must already be recorded when StartCoroutine returns, before any frame
        // is run.
        Assert.Equal(new[] { false }, tResults);
        Assert.False(tAds.InterstitialShow("sceneTransitions"));
        Assert.False(tAds.AppShelfLocationIsReady("moreApps"));

        // Made ready by the test, a video plays to its end once, and an interstitial ends on its own.
        tAds.StandInMakeAdReady();
        Assert.True(tAds.IsAdReady());
        tRunner.StartCoroutine(tAds.PlayRewardVideo(pResult => tResults.Add(pResult)));
        // The ready video's result is not reported yet; RunUntil must see it and the
        // interstitial's end before its limit of 5 is reached.
        Assert.Single(tResults);
        Assert.True(tAds.InterstitialShow("sceneTransitions"));
        tAds.mInterstitialEnd = false;
        Assert.True(EngineLoop.RunUntil(() => tResults.Count == 2 && tAds.mInterstitialEnd, 5f));
        Assert.Equal(new[] { false, true }, tResults);
        Assert.False(tAds.IsAdReady());
        Assert.False(tAds.InterstitialShow("sceneTransitions"));
    }
}
