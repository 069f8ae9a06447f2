using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DanceTests
{
    /// <summary>The program on the Map (on a device that danced before, or a new one), with the Dance scene put in,
    /// switched into the Dance; returns when its entrance is over and the difficulty popup (its tutorial kind on the
    /// first dance) shows.</summary>
    private static GameMainController EnterDance(bool pDancedBefore = false, Action pPutMore = null)
    {
        if (pDancedBefore) {
            EngineLoop.Reset();
            PlayerPrefs.SetInt("isFristOpenInvitation", 0);
            PlayerPrefs.Save();
        }
        GameMainController tController = Game.Start(pDancedBefore);
        Scenes.PutMap();
        DanceScene.Put();
        if (pPutMore != null) {
            pPutMore();
        }
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        WeddingScene.SwitchTo(GameSceneId.Dance);
        Game.RunUntil(() => Game.InScene(GameSceneId.Dance));
        Transform tUi = GameObject.Find("UI Root (2D) - Dance").transform;
        Game.RunUntil(() => tUi.Find("UI Panel - Popup DanceHardSelect" + (pDancedBefore ? "" : "_Tutorial")).gameObject.activeSelf, 20f);
        Assert.False(tUi.Find("UI Panel - Popup DanceHardSelect" + (pDancedBefore ? "_Tutorial" : "")).gameObject.activeSelf);
        return tController;
    }

    /// <summary>The next prompt button not yet pressed or missed (a double prompt has two).</summary>
    private static GameObject NextPrompt()
    {
        Transform tPrompts = GameObject.FindWithTag("DanceButtonPos").transform;
        GameObject tPrompt = null;
        Game.RunUntil(() => (tPrompt = Array.Find(tPrompts.GetComponentsInChildren<BoxCollider>(), pCollider => pCollider.size.x > 0)?.gameObject) != null, 40f);
        return tPrompt;
    }

    private static void Wait(float pSeconds)
    {
        float tEnd = Time.time + pSeconds;
        Game.RunUntil(() => Time.time >= tEnd, pSeconds + 1f);
    }

    private static bool StoreIsShowing()
    {
        return GameStoreController.SharedController.StoreManager != null && GameStoreController.SharedController.StoreManager.StoreIsProcessing;
    }

    private static string Score()
    {
        return GameObject.Find("Label - Tallenor - Score").GetComponent<UILabel>().text;
    }

    [Fact]
    public void TheDanceRunsFromTheEntranceThroughThePromptsToAWinningScoreItsScreenshotAndTheMap()
    {
        // The bride comes from the spa with its full score; the capture of a winning dance is the photo studio's.
        GameMainController tController = EnterDance(false, () => {
            PhotoScene.Put();
            GameScoreManager.SharedScore.setModelWithoutItem(GameSceneNames.SPA, 180);
        });
        GameData tData = GameData.SharedData;
        System.IO.File.Delete(tController.ScreenshotPath);
        Assert.Equal("Dance", Application.loadedLevelName);
        Assert.False(GameObject.FindWithTag("CameraEntrance").GetComponent<Animation>().isPlaying);
        Assert.Equal(tData.BgMusicResourceName(GameBgMusicType.Dance_Select).BgMusicName, tController.CurrBgMusicContentInfo.BgMusicName);
        Transform tStage = GameObject.Find("3D_Scene_Root").transform;
        Assert.NotNull(tStage.Find("groom"));
        string tDress = Array.Find(new string[] { "bridemaidsdress1", "bridemaidsdress2", "bridemaidsdress3" }, pDress => tStage.Find("stooge 1/" + pDress) != null);
        HashSet<string> tHairs = new HashSet<string>();
        foreach (string tStooge in new string[] { "stooge 1", "stooge 2", "stooge 3" }) {
            Transform tDancer = tStage.Find(tStooge);
            Assert.NotNull(tDancer.Find(tDress));
            tHairs.Add(Array.Find(new string[] { "bridemaidshair1", "bridemaidshair2", "bridemaidshair3" }, pHair => tDancer.Find(pHair) != null));
        }
        Assert.Equal(3, tHairs.Count);

        // The first dance: the tutorial kind of the difficulty popup, then the tutorial.
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Beginner));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Dance_Tutorial_Close) != null);
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Tutorial_Close));

        // The beginner chart: its first prompt, pressed on time, is a perfect; the next one missed scores nothing.
        GameObject tPrompt = NextPrompt();
        Assert.Equal(new Vector3(-220f, 120f, 0f), tPrompt.transform.localPosition);
        Assert.Equal(tData.BgMusicResourceName(GameBgMusicType.Dance_Music).BgMusicName, tController.CurrBgMusicContentInfo.BgMusicName);
        Assert.False(tData.isFristOpenInvitation);
        Assert.Equal(0, PlayerPrefs.GetInt("isFristOpenInvitation"));
        Assert.InRange(tData.UnlockRemainingTimespan.TotalHours, 7.9, 8.0);
        Wait(1f);
        UICamera.Click(tPrompt);
        Assert.Equal("3", Score());
        tPrompt = NextPrompt();
        Game.RunUntil(() => tPrompt.transform.Find("Score - Miss").gameObject.activeSelf, 3f);
        Assert.Equal("3", Score());

        // After the first show-time the mini store stops the dance until a purchase.
        Animation tShowTime = GameObject.FindWithTag("DanceShowTime").GetComponent<Animation>();
        EngineLoop.FrameTime = 0.25f;
        Game.RunUntil(() => tShowTime.isPlaying, 40f);
        Game.RunUntil(() => StoreIsShowing(), 20f);
        Transform tPrompts = GameObject.FindWithTag("DanceButtonPos").transform;
        Wait(20f);
        Assert.Equal(0, tPrompts.childCount);
        string tBundle = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
        Unibiller.RecordPurchase(tBundle, tBundle);
        EngineLoop.FrameTime = 1f / 30f;
        UICamera.Click(GameObject.Find("Button - Full"));
        Game.RunUntil(() => GameObject.FindObjectOfType<GameSceneLockMask>() == null);
        Assert.True(tData.IsSceneReleasedAllowEnter(GameSceneId.GroomDress));
        NextPrompt();

        // The end: the awards, the score panel with the new high score, the screenshot, then the Map.
        EngineLoop.FrameTime = 0.25f;
        Game.RunUntil(() => GameObject.FindWithTag("BanJiangEffect") != null, 90f);
        Transform tScorePos = GameObject.FindWithTag("DanceScorePos").transform;
        Game.RunUntil(() => tScorePos.childCount > 0, 10f);
        Transform tPanel = tScorePos.GetChild(0);
        Game.RunUntil(() => tPanel.Find("UI - Obj - Stars").GetComponent<Animation>().isPlaying, 10f);
        // The basic dress scores 115 (score config): (115 + 180 + 3) / (3 x 180 + 14 x 3) = 0.51, two and a half stars.
        Assert.True(tPanel.Find("UI - Obj - Stars").GetComponent<Animation>().IsPlaying("Dance_UI_Star2_5"));
        Assert.Equal("3", tPanel.Find("UI - Label - ScoreDance").GetComponent<UILabel>().text);
        Assert.Equal("115", tPanel.Find("UI - Label - ScoreDressUp").GetComponent<UILabel>().text);
        Assert.Equal("298", tPanel.Find("UI - Label - ScoreTotal").GetComponent<UILabel>().text);
        Game.RunUntil(() => tPanel.Find("UI - Sprite - NewHigh").gameObject.activeSelf, 10f);
        Assert.True(tData.canShowRetausPopup);
        Game.RunUntil(() => System.IO.File.Exists(tController.ScreenshotPath), 20f);
        Assert.Equal(298, PlayerPrefs.GetInt("HighScore"));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Share_Closed) != null);
        Assert.True(Game.InScene(GameSceneId.Dance));
        UICamera.Click(Scenes.Button(GameButtonId.Share_Closed));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map), 20f);
        Assert.Equal("Empty", Application.loadedLevelName);
        Assert.Equal(PopupMessageTypes.msg_WinFromDance, tData.GetNextMessageType());
    }

    [Fact]
    public void TheMasterChartsPromptsScoreByTimingAndThreeMissesInARowMakeTheBrideStumble()
    {
        EnterDance(true);
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Master));

        // A press at once is a good, a little later a cool, on time a perfect (each button of a double prompt).

        GameObject tPrompt = NextPrompt();
        UICamera.Click(tPrompt);
        Assert.Equal("1", Score());
        Assert.True(tPrompt.transform.Find("Score - Good").gameObject.activeSelf);
        tPrompt = NextPrompt();
        Wait(0.6f);
        UICamera.Click(tPrompt);
        Assert.Equal("3", Score());
        Assert.NotNull(GameObject.Find("Sprite - Combo"));
        tPrompt = NextPrompt();
        Assert.Equal("UI - Sprite Button - Dance - DoubleClick1", tPrompt.name);
        Wait(1f);
        UICamera.Click(tPrompt);
        UICamera.Click(NextPrompt());
        Assert.Equal("9", Score());
        Assert.Equal("3", GameObject.Find("Sprite - Combo").transform.Find("Digit 1").GetComponent<UISprite>().spriteName);

        // The next single and double prompts pass unpressed: three misses.
        Animation tBride = GameObject.FindWithTag("Player").GetComponent<Animation>();
        tPrompt = NextPrompt();
        Game.RunUntil(() => tPrompt.transform.Find("Score - Miss").gameObject.activeSelf, 3f);
        Assert.Null(GameObject.Find("Sprite - Combo"));
        Assert.False(tBride.IsPlaying("daduan"));
        Game.RunUntil(() => tBride.IsPlaying("daduan"), 5f);
        Assert.Equal("9", Score());

        // A double prompt with only its first button pressed, whose effect is over before the prompt's show ends:
        // only the second button misses, and the pair reports two scores.
        tPrompt = NextPrompt();
        Assert.Equal("UI - Sprite Button - Dance - DoubleClick1", tPrompt.name);
        Transform tPair = tPrompt.transform.parent;
        int tScores = 0;
        Action<int, bool> tCount = (pScore, pCanClick) => tScores++;
        DanceSceneButton.sendScore += tCount;
        UICamera.Click(tPrompt);
        Game.RunUntil(() => tPair.Find("UI - Sprite Button - Dance - DoubleClick2/Score - Miss").gameObject.activeSelf, 3f);
        DanceSceneButton.sendScore -= tCount;
        Assert.Equal(2, tScores);
        Assert.False(tPrompt.transform.Find("Score - Miss").gameObject.activeSelf);
        Assert.Equal("10", Score());

        // Leaving through the pause popup spends the invitation and ends in a loss.
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Pause));
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Map));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Assert.Equal(0, GameData.SharedData.InvitationRemainingTimes);
        Assert.Equal(PopupMessageTypes.msg_LoseFromDance, GameData.SharedData.GetNextMessageType());
    }

    [Fact]
    public void AfterEachStumbleTheBrideRejoinsTheFirstBridesmaidsStepEvenBetweenTwoStepsAndTheDanceGoesOnToItsScorePanel()
    {
        // Every master prompt missed at two frames a second: a stumble ends on a frame where a step of the first bridesmaid ends too.
        EnterDance(true, () => GameData.SharedData.isFristShowTimeEndOpenMiniStore = false);
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Master));
        EngineLoop.FrameTime = 0.5f;
        Animation tBride = GameObject.FindWithTag("Player").GetComponent<Animation>();
        Animation tMaid = GameObject.Find("3D_Scene_Root").transform.Find("stooge 1").GetComponent<Animation>();
        Transform tScorePos = GameObject.FindWithTag("DanceScorePos").transform;
        bool tStumbling = false, tBetweenSteps = false;
        int tRejoins = 0;
        Game.RunUntil(() => {
            if (tBride.IsPlaying("daduan")) {
                tStumbling = true;
            } else if (!tBride.isPlaying) {
                tBetweenSteps |= tStumbling && !tMaid.isPlaying;
            } else if (tStumbling) {
                string tStep = Array.Find(new string[] { "dance_01", "dance_02" }, pStep => tMaid.IsPlaying(pStep));
                Assert.True(tBride.IsPlaying(tStep));
                Assert.Equal(tMaid[tStep].time, tBride[tStep].time);
                tStumbling = false;
                tRejoins++;
            }
            return tScorePos.childCount > 0;
        }, 150f);
        Assert.True(tBetweenSteps);
        Assert.InRange(tRejoins, 3, 100);
        Assert.Equal("0", tScorePos.GetChild(0).Find("UI - Label - ScoreDance").GetComponent<UILabel>().text);
    }

    [Fact]
    public void BackAndPauseHoldTheDanceInAPopupThatContinuesOrLeavesForTheMap()
    {
        GameMainController tController = EnterDance();
        Transform tScreen = tController.ScreenRootTrans;

        // Back on the first difficulty popup takes the beginner dance and its tutorial; back again starts it, the
        // popup's dance mask gone as after a button.
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => tScreen.Find("Popup Dance Tutorial") != null);
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => tScreen.Find("Popup Dance Tutorial") == null);
        Assert.Equal(new Vector3(-220f, 120f, 0f), NextPrompt().transform.localPosition);
        Assert.False(GameObject.Find("UI Root (2D) - Dance").transform.Find("UI - Texture - Mask").gameObject.activeSelf);

        UICamera.Click(Scenes.Button(GameButtonId.Dance_Pause));
        Assert.NotNull(tScreen.Find("Popup Dance Pause"));
        Assert.Equal(0f, Time.timeScale);
        float tTime = Time.time;
        EngineLoop.Step(30);
        Assert.Equal(tTime, Time.time);
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Continue));
        Assert.Equal(1f, Time.timeScale);
        Game.RunUntil(() => tScreen.Find("Popup Dance Pause") == null);

        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => tScreen.Find("Popup Dance Pause") != null);
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => tScreen.Find("Popup Dance Pause") == null);
        Assert.Equal(1f, Time.timeScale);

        // Coming back to the app mid-dance pauses it; the popup's map button leaves, spending the invitation.
        Assert.Equal(1, GameData.SharedData.InvitationRemainingTimes);
        EngineLoop.SendApplicationPause(false);
        Assert.Equal(0f, Time.timeScale);
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Map));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, GameData.SharedData.InvitationRemainingTimes);
        Assert.Equal(PopupMessageTypes.msg_FirstFromDance, GameData.SharedData.GetNextMessageType());
    }

    [Fact]
    public void ClosingTheMidDanceStoreKeepsTheDanceHeldAndBackLeavesForTheMap()
    {
        EnterDance();
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Beginner));
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Tutorial_Close));
        EngineLoop.FrameTime = 0.25f;
        Game.RunUntil(() => StoreIsShowing(), 60f);
        Transform tPrompts = GameObject.FindWithTag("DanceButtonPos").transform;

        // Back closes the store, the lock's unlock button opens it again, its close button closes it: the lock stays.
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => GameStoreController.SharedController.StoreManager == null);
        Game.RunUntil(() => GameObject.Find("Scene Lock Mask") != null);
        UICamera.Click(Scenes.Button(GameButtonId.SceneLock_UnLock));
        Game.RunUntil(() => StoreIsShowing());
        UICamera.Click(Scenes.Button(GameButtonId.Store_Close));
        Game.RunUntil(() => GameObject.Find("Scene Lock Mask") != null);
        Wait(20f);
        Assert.Equal(0, tPrompts.childCount);
        Assert.True(Game.InScene(GameSceneId.Dance));

        // Back on the lock leaves for the Map, spending the invitation.
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Assert.Equal(0, GameData.SharedData.InvitationRemainingTimes);
    }
}
