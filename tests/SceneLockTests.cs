/*
 * Tests for the lock mask that covers the groom dress scene until the dance scene's product is
 * bought. Each test reaches the map through StoreTests.ToMap and places a mini store, the groom
 * dress scene and a mask of one type. It then clicks the dance building and waits for the groom
 * dress scene. A handler added in the constructor and removed in Dispose stores every failed
 * purchase from Unibiller in mAttempts, so a test can wait for a given number of direct attempts.
 * RecordPurchase marks the product as owned, and after that an attempt unlocks the scene instead
 * of failing.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SceneLockTests : System.IDisposable
{
    /// <summary>
    /// Ids of failed purchases in the order they arrived. xUnit builds a new instance for each
    /// test, so every test starts with an empty list.
    /// </summary>
    private readonly List<string> mAttempts = new List<string>();

    public SceneLockTests()
    {
        // The event is reached through the type, so it outlives this instance. Removing the
        // handler in Dispose stops an earlier test's handler from adding to a later test's count.
        Unibiller.OnPurchaseFailed += OnPurchaseFailed;
    }

    public void Dispose()
    {
        Unibiller.OnPurchaseFailed -= OnPurchaseFailed;
    }

    private void OnPurchaseFailed(PurchasableItem pItem)
    {
        mAttempts.Add(pItem.Id);
    }

    /// <summary>Steps until the mask's direct purchases have been tried that many times and the lock shows again.</summary>
    private void Attempted(int pCount)
    {
        // Waiting on the count alone could stop before the mask has shown its button again. Both
        // conditions must hold before the two extra frames run and the caller clicks.
        Game.RunUntil(() => mAttempts.Count == pCount && StoreScene.LockButton(GameButtonId.SceneLock_UnLock).activeInHierarchy);
        EngineLoop.Step(2);
    }

    /// <summary>
    /// pOnMap runs once the map is reached and before the scene prefabs are placed, so a test can
    /// change saved game data before the scene loads. pMiniStoreSingles goes to PutMiniStore; with
    /// false the mini store offers only the bundle. The returned list is the store event log
    /// started by StoreTests.ToMap.
    /// </summary>
    private static List<GameStoreController.EventState> ToLockedGroomScene(GameSceneLockMaskType pType, bool pMiniStoreSingles = true, System.Action<GameData> pOnMap = null)
    {
        List<GameStoreController.EventState> tEvents = StoreTests.ToMap();
        if (pOnMap != null) {
            pOnMap(GameData.SharedData);
        }
        StoreScene.PutMiniStore(pMiniStoreSingles);
        ChooseScenes.PutGroomDress();
        StoreScene.PutLockMask(pType);
        UICamera.Click(Scenes.Button(GameButtonId.Map_Dance));
        Game.RunUntil(() => Game.InScene(GameSceneId.GroomDress));
        return tEvents;
    }

    private static GameObject LockButtonShown(GameButtonId pButtonId)
    {
        // The wait is always on the unlock button, whatever pButtonId asks for, because that
        // button shows that the mask is up. The null check comes first because LockButton returns
        // null while no mask exists.
        Game.RunUntil(() => StoreScene.LockButton(GameButtonId.SceneLock_UnLock) != null && StoreScene.LockButton(GameButtonId.SceneLock_UnLock).activeInHierarchy);
        EngineLoop.Step(2);
        return StoreScene.LockButton(pButtonId);
    }

    private static void RecordPurchase(GameStoreProductId pProductId)
    {
        // The first argument is the bundle id with "store." put in front, and the second is the
        // bare bundle id.
        Unibiller.RecordPurchase("store." + StoreScene.BundleId(pProductId), StoreScene.BundleId(pProductId));
    }

    [Fact]
    public void ALockedSceneShowsItsMaskTriesADirectPurchaseAndOnlyARecordedPurchaseUnlocksIt()
    {
        ToLockedGroomScene(GameSceneLockMaskType.ShowLockFirst);
        // A ShowLockFirst mask tries a direct purchase as soon as it shows, and that attempt
        // fails, so the first failure is awaited here.
        Attempted(1);
        Assert.Equal(StoreScene.BundleId(GameStoreProductId.SceneLimitation_Dance), mAttempts[0]);
        // The countdown button stays hidden while the first-time flags are set. The last test
        // clears them and the button shows.
        Assert.False(StoreScene.LockButton(GameButtonId.SceneLock_LeftTime).activeSelf);
        Assert.False(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.GroomDress));

        // The scene's own buttons are not touched while it is locked.
        UICamera.Click(Scenes.Button(GameButtonId.Common_Store));
        EngineLoop.Step(10);
        // The click reaches no store, so the store starts no processing.
        Assert.False(GameStoreController.SharedController.StoreIsProcessing);

        // Clicking unlock retries the purchase, and that retry makes the second failure.
        UICamera.Click(StoreScene.LockButton(GameButtonId.SceneLock_UnLock));
        Attempted(2);
        RecordPurchase(GameStoreProductId.SceneLimitation_Dance);
        // With the purchase recorded, this click unlocks the scene, and the count check below
        // confirms that no third failure was logged.
        UICamera.Click(StoreScene.LockButton(GameButtonId.SceneLock_UnLock));
        Game.RunUntil(() => Object.FindObjectOfType<GameSceneLockMask>() == null);
        EngineLoop.Step(10);
        Assert.Equal(2, mAttempts.Count);
        // LockButton gives null once the mask has been removed.
        Assert.Null(StoreScene.LockButton(GameButtonId.SceneLock_UnLock));
        Assert.True(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.GroomDress));
        // Buying the dance product also releases the invitation limit.
        Assert.True(GameData.SharedData.InvitationTimesLimitationIsReleased);

        // With the mask gone, the full store opens over the scene and the game stays in groom
        // dress.
        StoreTests.OpenStore(GameButtonId.Common_Store);
        Assert.True(Game.InScene(GameSceneId.GroomDress));
    }

    [Fact]
    public void AMaskThatShowsTheMiniStoreOffersTheScenesProductAndTheFullStoreAndABuyThereUnlocks()
    {
        List<GameStoreController.EventState> tEvents = ToLockedGroomScene(GameSceneLockMaskType.ShowMiniStoreFirst);
        StoreTests.StoreShown();
        // ShowMiniStoreFirst opens the mini store instead of trying a purchase.
        Assert.IsType<GameMiniStoreManager>(GameStoreController.SharedController.StoreManager);
        Assert.NotNull(StoreScene.ProductButton(GameStoreProductId.SceneLimitation_Dance));
        // Only the scene's own product is listed. Another scene's product, the dresses and the
        // bundle label are all absent while singles exist.
        Assert.Null(StoreScene.ProductButton(GameStoreProductId.SceneLimitation_Spa));
        Assert.Null(StoreScene.ProductButton(GameStoreProductId.Dresses));
        Assert.Null(GameObject.Find("Label - Bundle"));
        // The lock button is hidden while the store covers it.
        Assert.False(StoreScene.LockButton(GameButtonId.SceneLock_UnLock).activeInHierarchy);

        // Closed, the lock shows again; the shop button goes on to the full store.
        UICamera.Click(Scenes.Button(GameButtonId.Store_Close));
        // Clicking unlock on this mask reopens the mini store rather than buying.
        UICamera.Click(LockButtonShown(GameButtonId.SceneLock_UnLock));
        StoreTests.StoreShown();
        UICamera.Click(Scenes.Button(GameButtonId.Store_Shop));
        // The shop button swaps the mini store manager for the normal store manager.
        Game.RunUntil(() => GameStoreController.SharedController.StoreManager is GameNormalStoreManager);
        StoreTests.StoreShown();
        UICamera.Click(Scenes.Button(GameButtonId.Store_Close));
        UICamera.Click(LockButtonShown(GameButtonId.SceneLock_UnLock));

        RecordPurchase(GameStoreProductId.SceneLimitation_Dance);
        StoreTests.StoreShown();
        StoreTests.Click(StoreScene.ProductButton(GameStoreProductId.SceneLimitation_Dance).gameObject);
        Game.RunUntil(() => Object.FindObjectOfType<GameSceneLockMask>() == null);
        // The events in order are: closed, shop entered, full store closed, bought, closed.
        // Opening the mini store adds no entry to this list.
        Assert.Equal(new[] { GameStoreController.EventState.Closed, GameStoreController.EventState.EnterStore, GameStoreController.EventState.Closed,
            GameStoreController.EventState.BuySuccessful, GameStoreController.EventState.Closed }, tEvents);
        Assert.True(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.GroomDress));
        // Only the dance scene is released; the spa stays locked.
        Assert.False(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Spa));
    }

    [Fact]
    public void BackClosesTheMiniStoreFirstThenLeavesForTheMapHandingOffTheFirstLock()
    {
        ToLockedGroomScene(GameSceneLockMaskType.ShowMiniStoreFirst, false);
        StoreTests.StoreShown();
        // With no single product for the scene, the mini store offers the bundle alone.
        Assert.NotNull(GameObject.Find("Label - Bundle"));
        Assert.Null(GameObject.Find("Sprite - Name"));
        Assert.Null(Scenes.Button(GameButtonId.Store_Shop));
        // The bundle-only layout loads its own background texture.
        Assert.Equal("bride_ministore_dabao_", GameObject.Find("Texture - Background").GetComponent<UITexture>().mainTexture.name);

        // The first Escape only closes the mini store. The lock comes back, the scene stays, and
        // the first-lock flag is still set.
        Input.PressKey(KeyCode.Escape);
        LockButtonShown(GameButtonId.SceneLock_UnLock);
        Assert.True(Game.InScene(GameSceneId.GroomDress));
        Assert.True(GameData.SharedData.isFristLockGroomScene);

        // The second Escape leaves for the map. The mask is gone, the first-lock flag is cleared
        // and the groom scene can be entered.
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Assert.Null(StoreScene.LockButton(GameButtonId.SceneLock_UnLock));
        Assert.False(GameData.SharedData.isFristLockGroomScene);
        Assert.True(GameData.SharedData.IsSceneAllowEnter(GameSceneId.GroomDress));
    }

    [Fact]
    public void OnceTheFirstTimesArePastTheLockCountsDownToTheNextPresentItsButtonRetriesAndAtZeroItLeavesForTheMap()
    {
        // The first dance has been danced: the invitation was opened and the next present set.
        ToLockedGroomScene(GameSceneLockMaskType.ShowLockFirst, true, pData => {
            pData.isFristLockGroomScene = false;
            pData.isFristOpenInvitation = false;
            // Setting the next daily present time starts the countdown that the lock shows.
            pData.SetNextDailyPresentStartTime();
        });
        Attempted(1);
        GameObject tLeftTime = StoreScene.LockButton(GameButtonId.SceneLock_LeftTime);
        Assert.True(tLeftTime.activeInHierarchy);
        // The label reads hh:mm:ss with an hour of 07 or 08, which fits the eight hours passed
        // below to reach zero.
        Assert.Matches(new Regex("^0[78]:[0-5][0-9]:[0-5][0-9]$"), tLeftTime.GetComponentInChildren<UILabel>().text);
        UICamera.Click(tLeftTime);
        // Clicking the countdown button also retries the purchase, which makes the second failure.
        Attempted(2);

        // At zero the countdown leaves for the map, where the groom scene is open again.
        Game.PassDailyPresentHours(8);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Assert.True(GameData.SharedData.IsSceneAllowEnter(GameSceneId.GroomDress));
    }
}
