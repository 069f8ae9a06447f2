using UnityEngine;
using Xunit;

public class UnlockTests
{
    private static UnlockableButton Unlockable()
    {
        GameObject tPrefab = Scenes.Prefab("Unlockable", pButton => {
            UnlockableButton tButton = pButton.AddComponent<UnlockableButton>();
            tButton.lockTarget = StartScene.Child(pButton, "Sprite - Lock").AddComponent<UISprite>();
            tButton.getFreeTarget = StartScene.Child(pButton, "Sprite - Get Free").AddComponent<UISprite>();
            tButton.itemId = "spa_01_mask_01";
        });
        UnlockableButton tLive = Object.Instantiate(tPrefab).GetComponent<UnlockableButton>();
        EngineLoop.Step(1);
        return tLive;
    }

    [Fact]
    public void InGroupBAnUnlockableItemIsLockedUntilAnyPurchaseAndOfflineOffersNoVideo()
    {
        Game.Start();
        UnlockableButton tDefault = Unlockable();
        Assert.False(tDefault.Locked);
        Assert.False(tDefault.lockTarget.gameObject.activeSelf || tDefault.getFreeTarget.gameObject.activeSelf);

        GameData.SharedData.SetGroup(UserGroup.B);
        TallenorAdRewardController.SharedController.StandInMakeAdReady();
        UnlockableButton tLocked = Unlockable();
        Assert.True(tLocked.Locked);
        Assert.False(tLocked.IsGetFreeShowed);
        Assert.True(tLocked.lockTarget.gameObject.activeSelf);
        Assert.False(tLocked.getFreeTarget.gameObject.activeSelf);
        Assert.NotNull(tLocked.GetController());

        Unibiller.RecordPurchase("store.remove_ads", StoreScene.BundleId(GameStoreProductId.RemoveAds));
        GameMainController.SharedController.StartCoroutine(GamePluginManager.ShareManager.StoreKitPurchaseProduct(StoreScene.BundleId(GameStoreProductId.RemoveAds)));
        Game.RunUntil(() => GamePluginManager.ShareManager.WorkProcessResult == 1);
        UnlockableButton tBought = Unlockable();
        Assert.False(tBought.Locked);
        Assert.False(tBought.lockTarget.gameObject.activeSelf);
    }
}
