/*
 * Checks when dress icons and unlockable items are locked, offered free or released, in the
 * default group and in group B. Reopen switches to another category and back so the icons are
 * rebuilt and show the current ad and unlock state; the tests call it after each change. In the
 * default group, a ready ad turns locked icons into a get-free offer, and watching it unlocks one
 * icon until the scene is entered again. In group B no get-free offer shows, and a tap tries to
 * buy Unlock_All directly. Unlocks through GPHelper or any purchase release the icons.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UnlockTests
{
    private static bool Shows(UISprite pSprite)
    {
        return pSprite.gameObject.activeSelf;
    }

    private static GameUIDressIconSpriteButton Reopen(string pCategory, string pItem)
    {
        // Asking for dress switches away to hair and anything else to dress, so the first click
        // always leaves the wanted category.
        UICamera.Click(DressScene.Category(pCategory == "dress" ? "hair" : "dress"));
        // Waiting until the item's icon is gone shows that the old grid was replaced, not just
        // still on screen.
        Game.RunUntil(() => DressScene.IconsShown() && DressScene.Icon(pItem) == null);
        UICamera.Click(DressScene.Category(pCategory));
        Game.RunUntil(() => DressScene.IconsShown() && DressScene.Icon(pItem) != null);
        return DressScene.Icon(pItem);
    }

    [Fact]
    public void ALockedIconIsOfferedFreeOnlyWithAVideoReadyAndTheVideoUnlocksItForTheRunWithItsEffect()
    {
        DressScene.Enter();
        GameUIDressIconSpriteButton tIcon = Reopen("hair", "hair_014");
        // Without a ready ad the icon shows its lock and no offer.
        Assert.True(tIcon.Locked && Shows(tIcon.lockTarget) && !Shows(tIcon.getFreeTarget));

        TallenorAdRewardController.SharedController.StandInMakeAdReady();
        // The icons are rebuilt after the ad becomes ready, because only rebuilt icons show the
        // offer.
        tIcon = Reopen("hair", "hair_014");
        GameUIDressIconSpriteButton tOther = DressScene.Icon("hair_001");
        Assert.True(tIcon.Locked && tIcon.IsGetFreeShowed && Shows(tIcon.getFreeTarget) && !Shows(tIcon.lockTarget));
        Assert.True(tOther.Locked && Shows(tOther.getFreeTarget));

        UICamera.Click(tIcon.gameObject);
        // Tapping the offer plays the video and unlocks the icon with a particle effect.
        Game.RunUntil(() => !tIcon.Locked);
        ParticleSystem tEffect = tIcon.GetComponentInChildren<ParticleSystem>();
        Assert.True(tEffect.isPlaying);
        Assert.False(Shows(tIcon.lockTarget) || Shows(tIcon.getFreeTarget));
        // The video is spent: the other locked icons show their lock again.
        Assert.True(tOther.Locked && Shows(tOther.lockTarget) && !Shows(tOther.getFreeTarget));
        // 61 steps outlast the effect, and its particle object is then gone.
        EngineLoop.Step(61);
        Assert.Null(tIcon.GetComponentInChildren<ParticleSystem>());

        // The unlock survives a rebuild, but entering the scene again locks hair_014 once more.
        Assert.False(Reopen("hair", "hair_014").Locked);
        DressScene.Enter();
        Assert.True(Reopen("hair", "hair_014").Locked);
    }

    private static UnlockableButton Unlockable()
    {
        // The prefab carries lock and get-free sprites for one item; each call instantiates a
        // fresh button.
        GameObject tPrefab = Scenes.Prefab("Unlockable", pButton => {
            UnlockableButton tButton = pButton.AddComponent<UnlockableButton>();
            tButton.lockTarget = StartScene.Child(pButton, "Sprite - Lock").AddComponent<UISprite>();
            tButton.getFreeTarget = StartScene.Child(pButton, "Sprite - Get Free").AddComponent<UISprite>();
            tButton.itemId = "spa_01_mask_01";
        });
        UnlockableButton tLive = Object.Instantiate(tPrefab).GetComponent<UnlockableButton>();
        // One step lets the new button set itself up, so Locked reflects the group and purchases
        // at that moment.
        EngineLoop.Step(1);
        return tLive;
    }

    [Fact]
    public void InGroupBAnUnlockableItemIsLockedUntilAnyPurchaseAndOfflineOffersNoVideo()
    {
        Game.Start();
        UnlockableButton tDefault = Unlockable();
        // In the default group the item is unlocked and shows neither sprite.
        Assert.False(tDefault.Locked);
        Assert.False(Shows(tDefault.lockTarget) || Shows(tDefault.getFreeTarget));

        GameData.SharedData.SetGroup(UserGroup.B);
        // The ad is made ready before the button is built, yet group B still offers no get-free.
        TallenorAdRewardController.SharedController.StandInMakeAdReady();
        UnlockableButton tLocked = Unlockable();
        Assert.True(tLocked.Locked);
        Assert.False(tLocked.IsGetFreeShowed);
        Assert.True(Shows(tLocked.lockTarget) && !Shows(tLocked.getFreeTarget));
        Assert.NotNull(tLocked.GetController());

        Unibiller.RecordPurchase("store.remove_ads", StoreScene.BundleId(GameStoreProductId.RemoveAds));
        // The purchase is run through the plugin's coroutine, and the wait lasts until
        // WorkProcessResult reaches 1 before the next button is built.
        GameMainController.SharedController.StartCoroutine(GamePluginManager.ShareManager.StoreKitPurchaseProduct(StoreScene.BundleId(GameStoreProductId.RemoveAds)));
        Game.RunUntil(() => GamePluginManager.ShareManager.WorkProcessResult == 1);
        // A button built after the purchase is unlocked even though the product bought was
        // RemoveAds.
        UnlockableButton tBought = Unlockable();
        Assert.False(tBought.Locked);
        Assert.False(Shows(tBought.lockTarget));
    }

    [Fact]
    public void InGroupBIconsLockInAZigzagATapBuysEverythingDirectlyAndTwoVideoUnlocksOrAnyPurchaseReleaseThem()
    {
        // The callback puts in the scene and switches to group B before the Map button enters it.
        DressScene.EnterFromMap(GameButtonId.Map_Dressup, GameSceneId.Dress, () => {
            DressScene.Put();
            GameData.SharedData.SetGroup(UserGroup.B);
        });
        TallenorAdRewardController.SharedController.StandInMakeAdReady();
        Reopen("hair", "hair_014");
        string[] tItems = DressScene.Icons();
        // In this four-icon grid, group B locks the middle two: unlocked, locked, locked,
        // unlocked.
        Assert.Equal(new[] { false, true, true, false }, System.Array.ConvertAll(tItems, pItem => DressScene.Icon(pItem).Locked));
        Assert.All(tItems, pItem => Assert.False(DressScene.Icon(pItem).IsGetFreeShowed));

        List<string> tFailed = new List<string>();
        System.Action<PurchasableItem> tOnFailed = pItem => tFailed.Add(pItem.Id);
        Unibiller.OnPurchaseFailed += tOnFailed;
        // The locked icon's tap tries Unlock_All directly and, with nothing on record, fails
        // without creating a store manager.
        UICamera.Click(DressScene.Icon(tItems[1]).gameObject);
        EngineLoop.Step(10);
        Unibiller.OnPurchaseFailed -= tOnFailed;
        Assert.Equal(new[] { StoreScene.BundleId(GameStoreProductId.Unlock_All) }, tFailed);
        Assert.Null(GameStoreController.SharedController.StoreManager);

        // One unlocked item keeps the pattern; two release the grid.
        UIGrid tGrid = DressScene.Icon(tItems[0]).GetComponentInParent<UIGrid>();
        // With tItems[1] unlocked, tItems[2] is the only one still locked.
        GPHelper.UpdateItemsAvailability(tGrid, new List<string> { tItems[1] }, null, true);
        Assert.Equal(new[] { false, false, true, false }, System.Array.ConvertAll(tItems, pItem => DressScene.Icon(pItem).Locked));
        // A second unlocked item releases every icon in the grid.
        GPHelper.UpdateItemsAvailability(tGrid, new List<string> { tItems[1], tItems[2] }, null, true);
        Assert.All(tItems, pItem => Assert.False(DressScene.Icon(pItem).Locked));

        Unibiller.RecordPurchase("store.unlock_all_b", StoreScene.BundleId(GameStoreProductId.Unlock_All));
        GameUIDressIconSpriteButton tDress = Reopen("dress", "dress_011");
        Assert.True(tDress.Locked);
        // With Unlock_All on record, tapping a locked dress completes the purchase.
        UICamera.Click(tDress.gameObject);
        Game.RunUntil(() => GameData.SharedData.HasAnyStorePurchase());
        Reopen("hair", "hair_014");
        // After the rebuild, every hair icon is unlocked too.
        Assert.All(DressScene.Icons(), pItem => Assert.False(DressScene.Icon(pItem).Locked));
    }
}
