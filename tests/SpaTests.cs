/*
 * Drives the spa end to end through xUnit. Each test resets the engine loop, seeds PlayerPrefs,
 * puts in the map and spa prefabs, then clicks from the Main menu through the Map into the Spa.
 * From there SpaHands presses, drags and aims tray tools at face UVs taken from GameData's random
 * mark arrays. The tests check the face's paint canvases pixel by pixel, the spa's score, the lock
 * state and pending messages, all read from the shared GameData and GameScoreManager instances.
 * EnterSpa must come first, and WaitForTool before each use of a tool.
 */
using TallenorCommon.GlobalCommon;
using UnityEngine;
using Xunit;

public class SpaTests
{
    /// <summary>
    /// Passed as the order to SpaHands.Use and Rinse, so marks 0 to 5 are each visited once in
    /// turn; any mark array given with it needs at least six rows.
    /// </summary>
    private static readonly int[] All6 = { 0, 1, 2, 3, 4, 5 };

    /// <summary>From the Main menu through the map into the spa, on a device past its first launch and first lock
    /// (so that leaving raises no message of those). The spa is locked until bought (open in group B); with a
    /// purchase on the store's record, the lock's own purchase flow completes and the spa opens.</summary>
    private static void EnterSpa(bool pBought, UserGroup pGroup = UserGroup.Default)
    {
        EngineLoop.Reset();
        // The group and the two first-time flags are written and saved before Game.Start, so they
        // are in place when the game starts.
        PlayerPrefs.SetInt("UserGroup", (int)pGroup);
        PlayerPrefs.SetInt("isFristOpenGame", 0);
        PlayerPrefs.SetInt("isFristLockGroomScene", 0);
        PlayerPrefs.Save();
        Game.Start(true);
        // Both sets of prefabs must exist before Main_Start is clicked; SpaScene.Put also puts in
        // the lock mask of type ShowLockFirst.
        Scenes.PutMap();
        SpaScene.Put();
        if (pBought) {
            Unibiller.RecordPurchase("unlock_spa", "unlock_spa");
        }
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        // Thirty more frames after reaching the Map pass before the lock state is read.
        EngineLoop.Step(30);
        // Only group B may enter at this point; a bought spa in the default group still reads
        // false here, since its purchase completes later at the lock.
        Assert.Equal(pGroup == UserGroup.B, GameData.SharedData.IsSceneAllowEnter(GameSceneId.Spa));
        UICamera.Click(Scenes.Button(GameButtonId.Map_SPA));
        Game.RunUntil(() => Game.InScene(GameSceneId.Spa));
    }

    /// <summary>Steps until the tray holds the item's tool and takes touches.</summary>
    private static void WaitForTool(string pItemName)
    {
        // Polls until some drag button under the tray carries an item with that name; the thirty
        // frames that follow give the tray time before it is touched.
        Game.RunUntil(() => SpaHands.Tool(pItemName) != null);
        EngineLoop.Step(30);
    }

    [Fact]
    public void TheSpaBoughtAtItsLockCleansesTheFaceAndScoresTheStepOnTheWayToTheDressUp()
    {
        EnterSpa(true);
        // Waits for the lock's purchase flow to open the spa.
        Game.RunUntil(() => GameData.SharedData.IsSceneAllowEnter(GameSceneId.Spa));
        WaitForTool("spa_01_cleanser_01");
        // Each row is one mark, with u in column 0 and v in column 1.
        float[,] tMarks = GameData.SharedData.mRandMaskMarkPos;
        Texture2D tDetail = SpaHands.Canvas("_DetailTex1");
        // The detail canvas is clear at the first mark before any cleanser has been applied.
        Assert.Equal(0f, tDetail.GetPixelBilinear(tMarks[0, 0], tMarks[0, 1]).a);

        SpaHands.Use("spa_01_cleanser_01", tMarks, All6);
        // Compared to two decimal places, since bilinear sampling of the painted canvas may not
        // give exactly 1.
        Assert.Equal(1f, tDetail.GetPixelBilinear(tMarks[0, 0], tMarks[0, 1]).a, 2);
        EngineLoop.Step(30);
        SpaHands.Rinse(tMarks, All6);
        // The mask tool only appears once the rinse has finished the cleansing step, and by then
        // the cleanser's paint is gone.
        WaitForTool("spa_01_mask_01");
        Assert.Equal(0f, tDetail.GetPixelBilinear(tMarks[0, 0], tMarks[0, 1]).a);

        Assert.False(GameData.SharedData.HasNewMessage());
        // A click on the perfume button leaves the spa taking touches: Next still leads on.
        UICamera.Click(Scenes.Button(GameButtonId.perfume_1));
        EngineLoop.Step(1);
        // The Dress prefabs are put in only now, just before Next is clicked to move there.
        DressScene.Put();
        UICamera.Click(Scenes.Button(GameButtonId.Common_Next));
        Game.RunUntil(() => Game.InScene(GameSceneId.Dress));
        // Twenty points for the cleansing step alone; leaving then raises a message that was
        // absent before.
        Assert.Equal(20, GameScoreManager.SharedScore.SceneScore(GameSceneNames.SPA));
        Assert.True(GameData.SharedData.HasNewMessage());
    }

    [Fact]
    public void EachStepFinishesByItsOwnRuleAndAllEightScoreTheMostWithTheFaceCleanAgain()
    {
        EnterSpa(true);
        GameData tData = GameData.SharedData;
        float[,] tMarks = tData.mRandMaskMarkPos;
        float[,] tPimples = tData.mRandPimplePos;
        // A single mark at the face's centre, used with order 0.
        float[,] tCentre = { { 0.5f, 0.5f } };
        WaitForTool("spa_01_cleanser_01");
        Texture2D tFace = SpaHands.Canvas("_MainTex");
        Assert.All(tFace.GetPixels(), pDirt => Assert.Equal(Color.white, pDirt));
        SpaHands.Use("spa_01_cleanser_01", tMarks, All6);
        EngineLoop.Step(30);
        SpaHands.Rinse(tMarks, All6);

        // Mask: rinsing counts only once both cucumbers have lain on the eyes.
        WaitForTool("spa_01_mask_01");
        SpaHands.Use("spa_01_mask_01", tMarks, All6);
        EngineLoop.Step(30);
        SpaHands.Rinse(tMarks, All6);
        // After sixty frames the rinse has not ended the step: the cucumber tool is offered
        // instead.
        EngineLoop.Step(60);
        Assert.NotNull(SpaHands.Tool("spa_01_mask_04"));
        SpaHands.Use("spa_01_mask_04", tCentre, 0);
        EngineLoop.Step(30);
        // Used a second time, once for each cucumber.
        SpaHands.Use("spa_01_mask_04", tCentre, 0);
        EngineLoop.Step(30);
        SpaHands.Rinse(tMarks, All6);

        // Pimples: squeezed and then dabbed with cotton, all six, each hit close.
        WaitForTool("spa_01_pimple_01");
        SpaHands.Use("spa_01_pimple_01", tPimples, All6);
        EngineLoop.Step(30);
        // Shifted by 0.02 in u from the sixth pimple, this is a near miss that must not finish the
        // step, so the cotton tool is still present afterwards.
        float[,] tNearMiss = { { tPimples[5, 0] + 0.02f, tPimples[5, 1] } };
        SpaHands.Use("spa_01_pimple_02", tPimples, 0, 1, 2, 3, 4);
        EngineLoop.Step(30);
        SpaHands.Use("spa_01_pimple_02", tNearMiss, 0);
        EngineLoop.Step(60);
        Assert.NotNull(SpaHands.Tool("spa_01_pimple_02"));
        SpaHands.Use("spa_01_pimple_02", tPimples, 5);

        // Nose strip: put on the nose, then peeled off.
        WaitForTool("spa_01_corneum_01");
        SpaHands.Use("spa_01_corneum_01", tCentre, 0);
        EngineLoop.Step(30);
        GameObject tStrip = GameObject.Find("Spa Strip 1");
        UICamera.Drag(tStrip, new Vector2(-60f, 0f));
        UICamera.Press(tStrip, false);

        // Steam: its ring fills over five seconds while the steam is on the face, and pauses off it.
        WaitForTool("spa_01_steam_01");
        GameObject tSteam = SpaHands.Tool("spa_01_steam_01");
        UICamera.Press(tSteam, true);
        UICamera.Drag(tSteam, new Vector2(-5f, 5f));
        SpaHands.Aim(tSteam, SpaHands.Face(0.5f, 0.5f));
        EngineLoop.Step(60);
        // A screen point off the face, where the ring must pause.
        SpaHands.Aim(tSteam, new Vector2(150f, 600f));
        EngineLoop.Step(150);
        UISprite tRing = tSteam.GetComponentInChildren<RingProgressBar>().ForeGround.GetComponent<UISprite>();
        // About 0.4 of five seconds after sixty frames on the face implies roughly thirty frames a
        // second; the next ninety-five frames (about 3.2 s) bring the total past five seconds.
        Assert.InRange(tRing.fillAmount, 0.35f, 0.45f);
        SpaHands.Aim(tSteam, SpaHands.Face(0.5f, 0.5f));
        EngineLoop.Step(95);
        Assert.Equal(1f, tRing.fillAmount);
        UICamera.Press(tSteam, false);

        WaitForTool("spa_01_pouch_01");
        SpaHands.Use("spa_01_pouch_01", tData.mRandPouchMarkPos, 0, 1);
        WaitForTool("spa_01_concealer_01");
        SpaHands.Use("spa_01_concealer_01", tData.mRandconcealerMarkPos, 0, 1);

        // Perfume: five puffs, each once the last one has blown away.
        WaitForTool("spa_01_perfume_01");
        GameObject tPerfume = SpaHands.Tool("spa_01_perfume_01");
        UICamera.Press(tPerfume, true);
        // Each puff is a small drag, with twenty frames between puffs.
        for (int i = 0; i < 5; i++) {
            UICamera.Drag(tPerfume, new Vector2(-5f, 5f));
            EngineLoop.Step(20);
        }
        UICamera.Press(tPerfume, false);
        EngineLoop.Step(60);

        // All of the dirt is gone and the canvas shows the doll's skin colour.
        Assert.All(tFace.GetPixels(), pSkin => Assert.Equal(SpaScene.Skin, pSkin));
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        // All eight steps finished give 180, against the 20 for cleansing alone.
        Assert.Equal(180, GameScoreManager.SharedScore.SceneScore(GameSceneNames.SPA));
    }

    [Fact]
    public void UnboughtTheSpaStaysLockedBehindItsMaskWhichLeadsToTheMapWithNothingScored()
    {
        EnterSpa(false);
        // Waits until the lock mask shows its Unlock button.
        Game.RunUntil(() => Scenes.Button(GameButtonId.SceneLock_UnLock) != null && Scenes.Button(GameButtonId.SceneLock_UnLock).activeInHierarchy);
        UICamera.Click(Scenes.Button(GameButtonId.Common_Next));
        // Clicking Unlock with no purchase on record leaves the spa locked but still the current
        // scene.
        UICamera.Click(Scenes.Button(GameButtonId.SceneLock_UnLock));
        EngineLoop.Step(60);
        Assert.True(Game.InScene(GameSceneId.Spa));
        Assert.False(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Spa));

        // The mask's Map button returns to the Map with nothing scored and no message raised.
        UICamera.Click(Scenes.Button(GameButtonId.Common_Map));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Assert.Equal(0, GameScoreManager.SharedScore.SceneScore(GameSceneNames.SPA));
        Assert.False(GameData.SharedData.HasNewMessage());
    }

    [Fact]
    public void InGroupBTheSpaIsOpenButItsToolsWorkOnlyOnceEverythingIsBought()
    {
        EnterSpa(false, UserGroup.B);
        WaitForTool("spa_01_cleanser_01");
        // In group B no lock mask is present, yet a single stroke paints nothing and the tool
        // reports Locked.
        Assert.Null(Object.FindObjectOfType<GameSceneLockMask>());
        float[,] tMarks = GameData.SharedData.mRandMaskMarkPos;
        Texture2D tDetail = SpaHands.Canvas("_DetailTex1");
        SpaHands.Use("spa_01_cleanser_01", tMarks, 0);
        Assert.Equal(0f, tDetail.GetPixelBilinear(tMarks[0, 0], tMarks[0, 1]).a);
        Assert.True(SpaHands.Tool("spa_01_cleanser_01").GetComponent<UnlockableButton>().Locked);

        // Pressing a locked tool buys everything; with that purchase on the store's record it completes.
        Unibiller.RecordPurchase("unlock_all_b", "unlock_all_b");
        // A press and release on a locked tool starts the purchase, which completes with the
        // record just added.
        UICamera.Press(SpaHands.Tool("spa_01_cleanser_01"), true);
        UICamera.Press(SpaHands.Tool("spa_01_cleanser_01"), false);
        EngineLoop.Step(5);
        Assert.True(GameData.SharedData.HasAnyStorePurchase());
        // Switches the tray to the mask category; after the purchase its tool is unlocked and one
        // stroke paints fully.
        UICamera.Click(MakeupHands.Category("mask"));
        WaitForTool("spa_01_mask_01");
        Assert.False(SpaHands.Tool("spa_01_mask_01").GetComponent<UnlockableButton>().Locked);
        SpaHands.Use("spa_01_mask_01", tMarks, 0);
        Assert.Equal(1f, tDetail.GetPixelBilinear(tMarks[0, 0], tMarks[0, 1]).a, 2);
    }
}
