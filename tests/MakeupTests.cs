/*
 * Tests the make-up scene through the running game. EnterMakeup saves prefs for a device past its
 * first launch and first groom lock, restarts on that device, puts the Map and make-up prefabs,
 * and clicks through to the make-up. OpenCategory waits for a category and its icons.
 * UnlockAndPick makes a rewarded video ready so a locked icon's click unlocks it, then picks it.
 * MakeupHands paints at face UVs. The tests check painting, cleaners, the make-up score on
 * leaving, what a revisit keeps, and a store purchase that unlocks locked icons.
 */
using TallenorCommon.DressOrganization;
using UnityEngine;
using Xunit;

public class MakeupTests
{
    /// <summary>From the Main menu through the map into the make-up, on a device past its first launch and first
    /// lock; steps until its first icons show.</summary>
    private static void EnterMakeup()
    {
        // Starts from an empty device. The prefs are saved before Game.Start(true), whose reset
        // keeps the same device, so the new game reads them.
        EngineLoop.Reset();
        PlayerPrefs.SetInt("isFristOpenGame", 0);
        PlayerPrefs.SetInt("isFristLockGroomScene", 0);
        PlayerPrefs.Save();
        Game.Start(true);
        // The Map and make-up prefabs are put after Start, but before the scenes that load them
        // are entered.
        Scenes.PutMap();
        MakeupScene.Put();
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        EngineLoop.Step(30);
        UICamera.Click(Scenes.Button(GameButtonId.Map_Makeup));
        Game.RunUntil(() => Game.InScene(GameSceneId.Makeup));
    }

    /// <summary>Clicks the category and steps until its icons have slid in.</summary>
    private static void OpenCategory(string pCategory, string pFirstIcon)
    {
        Game.RunUntil(() => MakeupHands.Category(pCategory) != null);
        // Steps 30 frames after the category shows before clicking it, and 60 frames after the
        // first icon appears for the icons to slide in.
        EngineLoop.Step(30);
        UICamera.Click(MakeupHands.Category(pCategory));
        Game.RunUntil(() => MakeupHands.Icon(pFirstIcon) != null);
        EngineLoop.Step(60);
    }

    /// <summary>Makes a rewarded video ready, opens the category, and unlocks the item by watching it (its
    /// pack is locked until bought); then picks the item.</summary>
    private static void UnlockAndPick(string pCategory, string pItem)
    {
        // With a video ready, clicking a locked icon unlocks it by watching instead of opening the
        // store, as the third test does without one.
        TallenorAdRewardController.SharedController.StandInMakeAdReady();
        OpenCategory(pCategory, pItem);
        Assert.True(MakeupHands.Icon(pItem).GetComponent<GameUIDressIconSpriteButton>().Locked);
        UICamera.Click(MakeupHands.Icon(pItem));
        // The first click only unlocks; the second, once unlocked, picks the item, and 20 frames
        // let the tool's brush load.
        Game.RunUntil(() => !MakeupHands.Icon(pItem).GetComponent<GameUIDressIconSpriteButton>().Locked);
        UICamera.Click(MakeupHands.Icon(pItem));
        EngineLoop.Step(20);
    }

    [Fact]
    public void AnUnlockedLipstickPaintsTheFaceItsCleanerWipesItAndTheCategoryScoresOnTheWayToThePhotos()
    {
        EnterMakeup();
        UnlockAndPick("lipstick", "lipstick_001");
        Assert.Equal(Color.white, MakeupHands.FaceColor(0.5f, 0.9f));
        // No message is waiting before leaving the make-up; reaching the Photo scene afterwards
        // leaves a new one.
        Assert.False(GameData.SharedData.HasNewMessage());
        MakeupHands.Paint(new Vector2(0.5f, 0.9f));
        Assert.Equal(MakeupScene.Lipstick, MakeupHands.FaceColor(0.5f, 0.9f));
        UICamera.Click(MakeupHands.Icon("__lipstick_cleaner"));
        // The lipstick's cleaner puts the painted point back to white at once.
        Assert.Equal(Color.white, MakeupHands.FaceColor(0.5f, 0.9f));

        PhotoScene.Put();
        UICamera.Click(Scenes.Button(GameButtonId.Common_Next));
        Game.RunUntil(() => Game.InScene(GameSceneId.Photo));
        // The one painted category scores 20, even though its paint was wiped.
        Assert.Equal(20, GameScoreManager.SharedScore.SceneScore(GameSceneNames.MakeUp));
        Assert.True(GameData.SharedData.HasNewMessage());
    }

    [Fact]
    public void EachVisitStartsCleanWithItsPaintedCategoriesUnusedButKeepsTheDressedOnesAndACleanerWipesOnlyItsLayer()
    {
        EnterMakeup();
        UnlockAndPick("lipstick", "lipstick_001");
        MakeupHands.Paint(new Vector2(0.2f, 0.9f));
        UnlockAndPick("cheek", "cheek_001");
        MakeupHands.Paint(new Vector2(0.8f, 0.9f));
        Assert.Equal(MakeupScene.Rouge, MakeupHands.FaceColor(0.8f, 0.9f));
        UICamera.Click(MakeupHands.Icon("__cheek_cleaner"));
        Assert.Equal(Color.white, MakeupHands.FaceColor(0.8f, 0.9f));
        // The cheek cleaner wipes only the cheek layer; the lipstick at u 0.2 is still there.
        Assert.Equal(MakeupScene.Lipstick, MakeupHands.FaceColor(0.2f, 0.9f));
        UnlockAndPick("eyelash", "eyelash_002");
        // Eyelash is dressed rather than painted, so the wait is on the dress controller.
        Game.RunUntil(() => TallenorDressController.SharedController.StyleItemIsDressed("eyelash_002"));
        DressScene.Put();
        UICamera.Click(Scenes.Button(GameButtonId.Common_Back));
        Game.RunUntil(() => Game.InScene(GameSceneId.Dress));
        // Lipstick, cheek and eyelash give 60, against 20 for lipstick alone in the first test.
        Assert.Equal(60, GameScoreManager.SharedScore.SceneScore(GameSceneNames.MakeUp));

        Game.RunUntil(DressScene.IconsShown);
        UICamera.Click(Scenes.Button(GameButtonId.Common_Next));
        Game.RunUntil(() => Game.InScene(GameSceneId.Makeup));
        // Coming back from Dress, the face is white again: paint is not kept between visits.
        Assert.Equal(Color.white, MakeupHands.FaceColor(0.2f, 0.9f));
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        // Leaving now, the painted categories count nothing, while the still-dressed eyelash keeps
        // 20.
        Assert.Equal(20, GameScoreManager.SharedScore.SceneScore(GameSceneNames.MakeUp));
        Assert.True(TallenorDressController.SharedController.StyleItemIsDressed("eyelash_002"));
    }

    [Fact]
    public void WithoutAVideoALockedIconOpensTheDressesStoreWhosePurchaseUnlocksTheIconsForTheTool()
    {
        EnterMakeup();
        // No video is made ready here, so the locked icon's click opens the mini store for the
        // Dresses product.
        DressScene.PutMiniStore();
        OpenCategory("lipstick", "lipstick_001");
        GameUIDressIconSpriteButton tIcon = MakeupHands.Icon("lipstick_001").GetComponent<GameUIDressIconSpriteButton>();
        UICamera.Click(tIcon.gameObject);
        Game.RunUntil(() => GameObject.Find("Dresses") != null && GameStoreController.SharedController.StoreManager.StoreIsProcessing);
        Assert.Equal(GameStoreProductId.Dresses, ((GameMiniStoreManager)GameStoreController.SharedController.StoreManager).SingleStoreProductId);

        // The purchase is recorded first and two frames are stepped, so the click on the store's
        // Dresses button completes it.
        Unibiller.RecordPurchase("unlock_dresses", "unlock_dresses");
        EngineLoop.Step(2);
        UICamera.Click(GameObject.Find("Dresses"));
        Game.RunUntil(() => !GameStoreController.SharedController.StoreIsProcessing);
        Assert.False(tIcon.Locked);
        // lipstick_002, which was never clicked, is unlocked too: the purchase opens the whole
        // pack.
        Assert.False(MakeupHands.Icon("lipstick_002").GetComponent<GameUIDressIconSpriteButton>().Locked);
        UICamera.Click(tIcon.gameObject);
        EngineLoop.Step(20);
        MakeupHands.Paint(new Vector2(0.5f, 0.9f));
        // The bought lipstick then paints like one unlocked by video.
        Assert.Equal(MakeupScene.Lipstick, MakeupHands.FaceColor(0.5f, 0.9f));
    }
}
