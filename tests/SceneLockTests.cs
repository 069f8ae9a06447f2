using UnityEngine;
using Xunit;

public class SceneLockTests
{
    private static GameSceneManagerBase ToLockedGroomScene(GameSceneLockMaskType pType)
    {
        StoreTests.ToMap();
        StoreScene.PutGroomDress();
        StoreScene.PutLockMask(pType);
        UICamera.Click(Scenes.Button(GameButtonId.Map_Dance));
        Game.RunUntil(() => Game.InScene(GameSceneId.GroomDress));
        return GameMainController.SharedController.GetComponentInChildren<GameSceneManagerBase>();
    }

    [Fact]
    public void ALockedSceneShowsItsMaskTriesADirectPurchaseAndOnlyARecordedPurchaseUnlocksIt()
    {
        ToLockedGroomScene(GameSceneLockMaskType.ShowLockFirst);
        Game.RunUntil(() => StoreScene.LockButton(GameButtonId.SceneLock_UnLock) != null);
        Assert.False(StoreScene.LockButton(GameButtonId.SceneLock_LeftTime).activeSelf);
        EngineLoop.Step(30);
        Assert.True(StoreScene.LockButton(GameButtonId.SceneLock_UnLock).activeInHierarchy);
        Assert.False(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.GroomDress));

        Unibiller.RecordPurchase("store." + StoreScene.BundleId(GameStoreProductId.SceneLimitation_Dance), StoreScene.BundleId(GameStoreProductId.SceneLimitation_Dance));
        UICamera.Click(StoreScene.LockButton(GameButtonId.SceneLock_UnLock));
        Game.RunUntil(() => Object.FindObjectOfType<GameSceneLockMask>() == null);
        Assert.True(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.GroomDress));
        Assert.True(Game.InScene(GameSceneId.GroomDress));
    }
}
