using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>Starts the game past its first-launch tutorial and goes to the Map with the store's prefabs in.</summary>
    internal static GameMainController ToMap()
    {
        EngineLoop.Reset();
        PlayerPrefs.SetInt("isFristOpenGame", 0);
        PlayerPrefs.Save();
        GameMainController tController = Game.Start(true);
        Scenes.PutMap();
        StoreScene.PutNormalStore();
        StoreScene.PutMiniStore();
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        return tController;
    }

    private static void OpenStore(GameButtonId pButtonId)
    {
        UICamera.Click(Scenes.Button(pButtonId));
        Game.RunUntil(() => StoreScene.ProductButton(GameStoreProductId.Unlock_All) != null);
        EngineLoop.Step(2);
    }

    [Fact]
    public void TheMapsStoreOpensAndAnUnpaidPurchaseLeavesEverythingLocked()
    {
        GameMainController tController = ToMap();
        GameStoreController tStore = GameStoreController.SharedController;

        OpenStore(GameButtonId.Map_Store);
        Assert.IsType<GameNormalStoreManager>(tStore.StoreManager);
        Assert.True(tController.MainScreenMask.GetComponent<Collider>().enabled);

        UICamera.Click(StoreScene.ProductButton(GameStoreProductId.Unlock_All).gameObject);
        Game.RunUntil(() => GameObject.FindObjectOfType<GameStoreProductPurchase>() == null);
        EngineLoop.Step(2);
        Assert.False(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Spa));
        Assert.False(GameData.SharedData.AdsIsRemoved);
        Assert.True(tStore.StoreIsProcessing);

        UICamera.Click(Scenes.Button(GameButtonId.Store_Close));
        Game.RunUntil(() => !tStore.StoreIsProcessing);
        Assert.False(tController.MainScreenMask.GetComponent<Collider>().enabled);
        Assert.Null(StoreScene.ProductButton(GameStoreProductId.Unlock_All));
    }
}
