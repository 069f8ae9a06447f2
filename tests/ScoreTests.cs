using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using Xunit;

public class ScoreTests
{
    [Fact]
    public void TheBrideInHerDesignScoresTheConfiguredDressUpPointsAndTheTotalAddsTheScenesScoredWithoutItems()
    {
        ToMap();
        GameScoreManager tScore = GameScoreManager.SharedScore;
        Assert.True(TallenorDressController.SharedController.StyleItemIsDressed("dress_001"));

        Assert.Equal(55 + 35 + 25, tScore.SceneScore(GameSceneNames.DressUp));
        Assert.Equal(0, tScore.SceneScore(GameSceneNames.MakeUp));
        tScore.setModelWithoutItem(GameSceneNames.SPA, 120);
        tScore.setModelWithoutItem(GameSceneNames.MakeUp, 60);
        Assert.Equal(115 + 120 + 60, tScore.TotalScore());
        Assert.Equal(115, tScore.SceneScore(GameSceneNames.DressUp));
        Assert.Equal(60, tScore.SceneScore(GameSceneNames.MakeUp));
    }

    [Fact]
    public void ItemsOutsideTheDesignScoreTheFallbackOtherCategoriesTheirPointsAndASuitCountsOnceItsLimitIsWorn()
    {
        ToMap();
        GameScoreManager tScore = GameScoreManager.SharedScore;
        Wear("dress", "dress_101", "hair", "hair_101");
        Assert.Equal(50 + 30 + 25, tScore.SceneScore(GameSceneNames.DressUp));

        Wear("shoes", "shoes_101");
        Assert.Equal(50 + 30 + 20 + 15, tScore.SceneScore(GameSceneNames.DressUp));
        Assert.Equal(115, tScore.SceneScore(GameSceneNames.DressUp));

        Wear("jewelry", "jewelry_002", "eyebrow", "eyebrow_011");
        Assert.Equal(115 + 10, tScore.TotalScore());
    }

    private static void ToMap()
    {
        Game.Start();
        Scenes.PutMap();
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map) && GameFaceController.SharedController.ChanceFaceType == GameFaceController.PlayStatus.Idle);
    }

    /// <summary>Dresses the bride in the items, by category, as the game dresses a design.</summary>
    private static void Wear(params string[] pCategoriesAndItems)
    {
        Dictionary<string, string> tItems = new Dictionary<string, string>();
        for (int i = 0; i < pCategoriesAndItems.Length; i += 2) {
            tItems.Add(pCategoriesAndItems[i], pCategoriesAndItems[i + 1]);
        }
        TallenorDressController.SharedController.PrepareDesignStyleItems(tItems);
        TallenorDressController.SharedController.UpdateStyleItems(false, false, true);
    }
}
