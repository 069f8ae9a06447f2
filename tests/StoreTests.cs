/*
 * Drives the store through the game's own loop and checks what each purchase, restore or close
 * leaves behind. ToMap restarts the game on the Map with the store prefabs in and returns a list
 * that collects every store event from then on. OpenStore, StoreShown and Click press buttons and
 * step the engine until the store is built or a purchase has ended. Each test compares the
 * collected events, the price labels and the unlocks in GameData. A purchase put on record with
 * Unibiller.RecordPurchase completes, and an unrecorded one ends in BuyFailed. ToMap must run
 * first in each test because it resets the loop and the game.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>Starts the game past its first-launch tutorial and goes to the Map with the store's prefabs in.</summary>
    internal static List<GameStoreController.EventState> ToMap()
    {
        // The loop is reset before the preference is written and the game started, so the restart
        // below begins from a cleared loop.
        EngineLoop.Reset();
        PlayerPrefs.SetInt("isFristOpenGame", 0);
        // Save runs before Game.Start so that the 0 is in place when the game starts and reads it.
        PlayerPrefs.Save();
        Game.Start(true);
        // The Map and the normal store prefabs must be in before Start is clicked, because the
        // click leads into the Map.
        Scenes.PutMap();
        StoreScene.PutNormalStore();
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        // Waiting for the face change to return to Idle, not just for the Map scene, keeps a
        // test's first click from landing during the transition.
        Game.RunUntil(() => Game.InScene(GameSceneId.Map) && GameFaceController.SharedController.ChangeFaceStatus == GameFaceController.PlayStatus.Idle);
        List<GameStoreController.EventState> tEvents = new List<GameStoreController.EventState>();
        // Subscribing only after the Map is reached keeps startup events out of the list, so tests
        // can compare it with exact sequences.
        GameStoreController.SharedController.onStoreEvent += tEvents.Add;
        return tEvents;
    }

    internal static void OpenStore(GameButtonId pButtonId)
    {
        // The button must open a store that lists Unlock_All, because StoreShown waits for that
        // product's button.
        UICamera.Click(Scenes.Button(pButtonId));
        StoreShown();
    }

    internal static void StoreShown()
    {
        // The Unlock_All button appearing is the sign that the store's product buttons are built;
        // the two steps after it let the frames that follow run before any check.
        Game.RunUntil(() => StoreScene.ProductButton(GameStoreProductId.Unlock_All) != null);
        EngineLoop.Step(2);
    }

    /// <summary>Clicks a store button and steps until what it started has ended.</summary>
    internal static void Click(GameObject pButton)
    {
        UICamera.Click(pButton);
        // The single step lets the click create its purchase object. If the click starts no
        // purchase, such as on an owned product, the wait below ends at once.
        EngineLoop.Step(1);
        Game.RunUntil(() => Object.FindObjectOfType<GameStoreProductPurchase>() == null);
        EngineLoop.Step(2);
    }

    private static string Price(GameStoreProductId pProductId)
    {
        // Tests expect an empty string for a product that isn't owned and Unlocked for one that
        // is.
        return StoreScene.ProductButton(pProductId).priceLabel.text;
    }

    [Fact]
    public void TheMapsStoreOpensAndNeitherAnUnpaidPurchaseNorARestoreUnlocksAnything()
    {
        List<GameStoreController.EventState> tEvents = ToMap();
        GameStoreController tStore = GameStoreController.SharedController;

        OpenStore(GameButtonId.Map_Store);
        Assert.IsType<GameNormalStoreManager>(tStore.StoreManager);
        // The main screen mask's collider is on while the store is open and is checked to be off
        // again once the store closes.
        Assert.True(GameMainController.SharedController.MainScreenMask.GetComponent<Collider>().enabled);
        Assert.Equal(string.Empty, Price(GameStoreProductId.Unlock_All));

        Click(StoreScene.ProductButton(GameStoreProductId.Unlock_All).gameObject);
        Click(Scenes.Button(GameButtonId.Store_Restore));
        // The events come in click order: the unpaid buy fails, and the restore reports Restored
        // even though nothing was on record.
        Assert.Equal(new[] { GameStoreController.EventState.BuyFailed, GameStoreController.EventState.Restored }, tEvents);
        // Neither the failed buy nor the restore released Spa or removed ads.
        Assert.False(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Spa));
        Assert.False(GameData.SharedData.AdsIsRemoved);
        Assert.Equal(string.Empty, Price(GameStoreProductId.Unlock_All));

        // The back key closes the store, not the Map.
        Input.PressKey(KeyCode.Escape);
        // Closing takes several frames, so the checks wait until StoreIsProcessing clears.
        Game.RunUntil(() => !tStore.StoreIsProcessing);
        Assert.True(Game.InScene(GameSceneId.Map));
        Assert.Null(StoreScene.ProductButton(GameStoreProductId.Unlock_All));
        Assert.False(GameMainController.SharedController.MainScreenMask.GetComponent<Collider>().enabled);
        // Closed is the third event, after the two from the clicks.
        Assert.Equal(GameStoreController.EventState.Closed, tEvents[2]);
    }

    [Fact]
    public void APurchaseOnRecordCompletesGivesAllItsContentsAndStaysWhenTheAppOpensAgain()
    {
        List<GameStoreController.EventState> tEvents = ToMap();
        // With the purchase on record, the Unlock_All click below completes instead of failing.
        Unibiller.RecordPurchase("store.unlock_all", StoreScene.BundleId(GameStoreProductId.Unlock_All));
        OpenStore(GameButtonId.Map_Store);

        Click(StoreScene.ProductButton(GameStoreProductId.Unlock_All).gameObject);
        Assert.Equal(new[] { GameStoreController.EventState.BuySuccessful }, tEvents);
        // Unlock_All covers every product, so every product button in the store shows Unlocked.
        foreach (GameUIStoreProductSpriteButton tButton in Object.FindObjectsOfType<GameUIStoreProductSpriteButton>()) {
            Assert.Equal("Unlocked", tButton.priceLabel.text);
        }
        GameData tData = GameData.SharedData;
        // The single purchase releases the Spa and Photo scenes, allows GroomDress, removes ads
        // and releases the invitation limit.
        Assert.True(tData.IsSceneReleasedAllowEnter(GameSceneId.Spa) && tData.IsSceneReleasedAllowEnter(GameSceneId.Photo) && tData.IsSceneAllowEnter(GameSceneId.GroomDress));
        Assert.True(tData.AdsIsRemoved && tData.InvitationTimesLimitationIsReleased);

        // What is owned starts no second purchase.
        UICamera.Click(StoreScene.ProductButton(GameStoreProductId.Dresses).gameObject);
        // An owned product's click creates no purchase object, and the list still holds only the
        // one BuySuccessful.
        Assert.Null(Object.FindObjectOfType<GameStoreProductPurchase>());
        Assert.Single(tEvents);

        // Starting the game again and finding the unlocks still set shows the purchase outlives a
        // restart.
        Game.Start(true);
        Assert.True(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Photo) && GameData.SharedData.AdsIsRemoved);
        Assert.True(GameData.SharedData.HasAnyStorePurchase());
    }

    [Fact]
    public void ARestoreGivesWhatTheStoreHasOnRecordAndNothingElse()
    {
        List<GameStoreController.EventState> tEvents = ToMap();
        // Only Spa is on record, so Photo serves as the control that the restore gives nothing
        // else.
        Unibiller.RecordPurchase("store.unlock_spa", StoreScene.BundleId(GameStoreProductId.SceneLimitation_Spa));
        OpenStore(GameButtonId.Map_Store);

        Click(Scenes.Button(GameButtonId.Store_Restore));
        Assert.Equal(new[] { GameStoreController.EventState.Restored }, tEvents);
        Assert.True(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Spa));
        Assert.False(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Photo));
        // Only the restored product's label changes; Photo's stays empty.
        Assert.Equal("Unlocked", Price(GameStoreProductId.SceneLimitation_Spa));
        Assert.Equal(string.Empty, Price(GameStoreProductId.SceneLimitation_Photo));
    }

    [Fact]
    public void GroupBSellsUnderItsOwnIdsTakesOverEarlierPurchasesAndBuysDirectlyOutsideTheMap()
    {
        ToMap();
        GamePluginManager tPlugin = GamePluginManager.ShareManager;
        // Home has no bundle id for the Default group: the group lookup gives null and the plain
        // lookup an empty string.
        Assert.Null(tPlugin.StoreProductBundleIdentifierForUserGroup(GameStoreProductId.SceneLimitation_Home, UserGroup.Default, true));
        Assert.Equal(string.Empty, tPlugin.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Home));
        // Group B's Dresses id differs from the one the store scene records purchases under.
        Assert.NotEqual(tPlugin.StoreProductBundleIdentifierForUserGroup(GameStoreProductId.Dresses, UserGroup.B, true), StoreScene.BundleId(GameStoreProductId.Dresses));

        // A purchase made under the Default group's id is taken over by group B's product.
        Unibiller.RecordPurchase("store.unlock_dance", StoreScene.BundleId(GameStoreProductId.SceneLimitation_Dance));
        // The group is switched after the Dance purchase is on record. The checks show it counts
        // under group B, releasing GroomDress and Spa but not removing ads.
        GameData.SharedData.SetGroup(UserGroup.B);
        Assert.True(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.GroomDress));
        Assert.True(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Spa));
        Assert.False(GameData.SharedData.AdsIsRemoved);

        // On the Map, group B's store opens.
        StoreScene.PutNormalStore("common_gp_store");
        OpenStore(GameButtonId.Map_Store);
        // The manager's name starting with the prefab name shows that group B's store was the one
        // loaded.
        Assert.StartsWith("common_gp_store", GameStoreController.SharedController.StoreManager.name);
        Assert.Equal("Unlocked", Price(GameStoreProductId.SceneLimitation_Dance));
        UICamera.Click(Scenes.Button(GameButtonId.Store_Close));
        // The store must finish closing before the Map button is used.
        Game.RunUntil(() => !GameStoreController.SharedController.StoreIsProcessing);

        // Elsewhere the store button buys everything at once, without a store; unpaid, it fails.
        List<string> tFailed = new List<string>();
        System.Action<PurchasableItem> tOnFailed = pItem => tFailed.Add(pItem.Id);
        // The handler collects the id of each failed item and is removed right after the steps, so
        // it only sees failures from this click.
        Unibiller.OnPurchaseFailed += tOnFailed;
        ChooseScenes.PutGroomDress();
        UICamera.Click(Scenes.Button(GameButtonId.Map_Dance));
        Game.RunUntil(() => Game.InScene(GameSceneId.GroomDress));
        UICamera.Click(Scenes.Button(GameButtonId.Common_Store));
        // No store opens, so there is nothing to wait on; ten steps give the direct purchase time
        // to start and fail.
        EngineLoop.Step(10);
        Unibiller.OnPurchaseFailed -= tOnFailed;
        // Exactly one purchase was tried, under group B's Unlock_All id from the lookup with false
        // as its last argument.
        Assert.Equal(new[] { tPlugin.StoreProductBundleIdentifierForUserGroup(GameStoreProductId.Unlock_All, UserGroup.B, false) }, tFailed);
        // No store manager exists, which confirms the purchase went through without a store.
        Assert.Null(GameStoreController.SharedController.StoreManager);
        Assert.False(GameData.SharedData.AdsIsRemoved);
    }
}
