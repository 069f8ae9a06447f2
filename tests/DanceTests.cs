using System;
using UnityEngine;
using Xunit;

public class DanceTests
{
    /// <summary>The program on the Map, with the Dance scene put in, switched into the Dance; returns when the
    /// difficulty popup shows.</summary>
    private static GameMainController EnterDance(bool pSameDevice = false)
    {
        GameMainController tController = Game.Start(pSameDevice);
        Scenes.PutMap();
        DanceScene.Put();
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        WeddingScene.SwitchTo(GameSceneId.Dance);
        Game.RunUntil(() => Game.InScene(GameSceneId.Dance));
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

    private static string Score()
    {
        return GameObject.Find("Label - Tallenor - Score").GetComponent<UILabel>().text;
    }

    [Fact]
    public void TheDanceRunsFromTheEntranceThroughThePromptsToTheScoreAndBackToTheMap()
    {
        GameMainController tController = EnterDance();
        GameData tData = GameData.SharedData;
        Assert.Equal("Dance", Application.loadedLevelName);
        Transform tStage = GameObject.Find("3D_Scene_Root").transform;
        Assert.NotNull(tStage.Find("groom"));
        string tDress = Array.Find(new string[] { "bridemaidsdress1", "bridemaidsdress2", "bridemaidsdress3" }, pDress => tStage.Find("stooge 1/" + pDress) != null);
        System.Collections.Generic.HashSet<string> tHairs = new System.Collections.Generic.HashSet<string>();
        foreach (string tStooge in new string[] { "stooge 1", "stooge 2", "stooge 3" }) {
            Transform tDancer = tStage.Find(tStooge);
            Assert.NotNull(tDancer.Find(tDress));
            tHairs.Add(Array.Find(new string[] { "bridemaidshair1", "bridemaidshair2", "bridemaidshair3" }, pHair => tDancer.Find(pHair) != null));
        }
        Assert.Equal(3, tHairs.Count);
        Game.RunUntil(() => GameObject.FindWithTag("CameraEntrance").GetComponent<Animation>().isPlaying);
        Assert.Equal(tData.BgMusicResourceName(GameBgMusicType.Dance_Entrance).BgMusicName, tController.BgMusicName.BgMusicName);

        // The first dance: the tutorial kind of the difficulty popup, then the tutorial.
        Transform tUi = GameObject.Find("UI Root (2D) - Dance").transform;
        Game.RunUntil(() => tUi.Find("UI Panel - Popup DanceHardSelect_Tutorial").gameObject.activeSelf, 20f);
        Assert.False(tUi.Find("UI Panel - Popup DanceHardSelect").gameObject.activeSelf);
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Beginner));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Dance_Tutorial_Close) != null);
        UICamera.Click(Scenes.Button(GameButtonId.Dance_Tutorial_Close));

        // The beginner chart: its first prompt, pressed on time, is a perfect; the next one missed scores nothing.
        GameObject tPrompt = NextPrompt();
        Assert.Equal(new Vector3(-220f, 120f, 0f), tPrompt.transform.localPosition);
        Assert.Equal(tData.BgMusicResourceName(GameBgMusicType.Dance_Music).BgMusicName, tController.BgMusicName.BgMusicName);
        Assert.False(tData.isFristOpenInvitation);
        Assert.Equal(0, PlayerPrefs.GetInt("isFristOpenInvitation"));
        Assert.InRange(tData.UnlockRemainingTimespan.TotalHours, 7.9, 8.0);
        Wait(1f);
        UICamera.Click(tPrompt);
        Assert.Equal("3", Score());
        Wait(3f);
        Assert.Equal("3", Score());

        // After the first show-time the mini store stops the dance until a purchase.
        Animation tShowTime = GameObject.FindWithTag("DanceShowTime").GetComponent<Animation>();
        EngineLoop.FrameTime = 0.25f;
        Game.RunUntil(() => tShowTime.isPlaying, 40f);
        Game.RunUntil(() => GameStoreController.SharedController.StoreManager != null && GameStoreController.SharedController.StoreManager.StoreIsProcessing, 20f);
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

        // The end: the awards, the score panel with the new high score, then the Map.
        EngineLoop.FrameTime = 0.25f;
        Transform tScorePos = GameObject.FindWithTag("DanceScorePos").transform;
        Game.RunUntil(() => tScorePos.childCount > 0, 90f);
        Transform tPanel = tScorePos.GetChild(0);
        Game.RunUntil(() => tPanel.Find("UI - Obj - Stars").GetComponent<Animation>().isPlaying, 10f);
        // The basic dress scores 115 (score config): (115 + 3) / (3 x 180 + 14 x 3) = 0.2, two stars, a loss.
        Assert.True(tPanel.Find("UI - Obj - Stars").GetComponent<Animation>().IsPlaying("Dance_UI_Star2"));
        Assert.Equal("3", tPanel.Find("UI - Label - ScoreDance").GetComponent<UILabel>().text);
        Assert.Equal("115", tPanel.Find("UI - Label - ScoreDressUp").GetComponent<UILabel>().text);
        Assert.Equal("118", tPanel.Find("UI - Label - ScoreTotal").GetComponent<UILabel>().text);
        Game.RunUntil(() => tPanel.Find("UI - Sprite - NewHigh").gameObject.activeSelf, 10f);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map), 20f);
        Assert.Equal(118, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal("Empty", Application.loadedLevelName);
        Assert.Equal(PopupMessageTypes.msg_LoseFromDance, tData.GetNextMessageType());
    }
}
