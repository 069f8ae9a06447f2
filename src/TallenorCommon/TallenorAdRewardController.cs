using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Rewarded videos, interstitials, the app shelf and the analytics events of the game. No ad network
/// is reachable here, so no ad is ready and none plays; StandInMakeAdReady (for tests) makes one of
/// each ready. Analytics events are logged, and timed events report their duration when they end.
/// </summary>
public class TallenorAdRewardController : MonoBehaviour {
    private static TallenorAdRewardController mSharedController;

    /// <summary>
    /// Set false by the game after InterstitialShow returned true; turns true when the ad closes.
    /// </summary>
    public bool mInterstitialEnd = true;

    private bool mRewardVideoIsReady;
    private bool mInterstitialIsReady;
    private Dictionary<string, float> mActivitiesStartTimes = new Dictionary<string, float>();

    /// <summary>
    /// How long a video or an interstitial shows before it closes, in seconds.
    /// </summary>
    private const float AdShowTime = 1f;

    public static TallenorAdRewardController SharedController {
        get {
            if (mSharedController == null) {
                GameObject tObject = new GameObject("TallenorAdRewardController");
                DontDestroyOnLoad(tObject);
                mSharedController = tObject.AddComponent<TallenorAdRewardController>();
            }
            return mSharedController;
        }
    }

    public void InitAdReward() {
        Debug.Log("TallenorAdRewardController: no ad network, rewarded videos and interstitials are unavailable.");
    }

    /// <summary>
    /// Stand-in only: makes one rewarded video and one interstitial ready, as a network would.
    /// </summary>
    public void StandInMakeAdReady() {
        mRewardVideoIsReady = true;
        mInterstitialIsReady = true;
    }

    /// <summary>
    /// A rewarded video is ready to play.
    /// </summary>
    public bool IsAdReady() {
        return mRewardVideoIsReady;
    }

    /// <summary>
    /// Plays the ready rewarded video to its end, then reports true; with none ready it reports
    /// false at once.
    /// </summary>
    public IEnumerator PlayRewardVideo(Action<bool> pOnResult) {
        bool tPlayed = mRewardVideoIsReady;
        if (tPlayed) {
            mRewardVideoIsReady = false;
            yield return new WaitForSeconds(AdShowTime);
        }

        if (pOnResult != null) {
            pOnResult(tPlayed);
        }
    }

    /// <summary>
    /// Shows the ready interstitial at pLocation and returns true; mInterstitialEnd turns true when
    /// it closes. With none ready it returns false.
    /// </summary>
    public bool InterstitialShow(string pLocation) {
        if (!mInterstitialIsReady) {
            return false;
        }

        mInterstitialIsReady = false;
        StartCoroutine(CloseInterstitial());
        return true;
    }

    private IEnumerator CloseInterstitial() {
        yield return new WaitForSeconds(AdShowTime);
        mInterstitialEnd = true;
    }

    public bool AppShelfLocationIsReady(string pLocation) {
        return false;
    }

    /// <summary>
    /// The app shelf is never ready here (see AppShelfLocationIsReady), so there is nothing to show.
    /// </summary>
    public void AppShelfShow(string pLocation) {
        Debug.Log("TallenorAdRewardController: no app shelf at " + pLocation);
    }

    public void ActivitiesNumberCount(string pEventName, Dictionary<string, string> pParams) {
        string tParams = string.Empty;
        if (pParams != null) {
            foreach (KeyValuePair<string, string> tParam in pParams) {
                tParams += " " + tParam.Key + "=" + tParam.Value;
            }
        }
        Debug.Log("Analytics event " + pEventName + ":" + tParams);
    }

    public void ActivitiesTimeCountNotWithPara(string pEventName) {
        mActivitiesStartTimes[pEventName] = Time.time;
        Debug.Log("Analytics timed event " + pEventName + " started");
    }

    public void EndActivitiesTimeCountNotWithPara(string pEventName) {
        float tStartTime;
        if (!mActivitiesStartTimes.TryGetValue(pEventName, out tStartTime)) {
            return;
        }

        mActivitiesStartTimes.Remove(pEventName);
        Debug.Log("Analytics timed event " + pEventName + " ended after " + (Time.time - tStartTime).ToString("0.0") + " s");
    }
}
