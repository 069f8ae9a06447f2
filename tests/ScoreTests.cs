/*
 * Tests GameScoreManager: scenes scored without items, dress-up scores built from worn items,
 * suits, unscored categories and the chosen bride's design, and a config that fails to parse.
 * ToMap starts the game and waits at the map. Wear turns category and item pairs into a dictionary
 * and dresses the bride through the dress controller. The second test builds a separate manager by
 * reflection, gives it an empty category dictionary and calls its private loader directly.
 */
using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using Xunit;

public class ScoreTests
{
    [Fact]
    public void ScenesScoredWithoutItemsAddToTheTotalASuitBelowItsLimitAndUnscoredCategoriesAddNothingAndTheDesignIsTheChosenBrides()
    {
        ToMap();
        GameScoreManager tScore = GameScoreManager.SharedScore;
        // A scene with no score set counts 0.
        Assert.Equal(0, tScore.SceneScore(GameSceneNames.MakeUp));
        tScore.setModelWithoutItem(GameSceneNames.SPA, 120);
        tScore.setModelWithoutItem(GameSceneNames.MakeUp, 60);

        // Two of the suit's three pieces (not her design: 50, 30) with her own shoes (25); eyebrows are not scored.
        Wear("dress", "dress_101", "hair", "hair_101", "eyebrow", "eyebrow_011");
        Assert.Equal(50 + 30 + 25, tScore.SceneScore(GameSceneNames.DressUp));
        Assert.Equal(105, tScore.SceneScore(GameSceneNames.DressUp));
        // The total is the sum of the scene scores: 105 + 120 + 60 = 285.
        Assert.Equal(105 + 120 + 60, tScore.TotalScore());
        Assert.Equal(60, tScore.SceneScore(GameSceneNames.MakeUp));

        // Hair 014 is the first bride's design, not Julia's.
        Wear("hair", "hair_014");
        Assert.Equal(50 + 30 + 25, tScore.SceneScore(GameSceneNames.DressUp));
        GameData.SharedData.CurrentPlayerType = GamePlayerTypes.Face1;
        // With the first bride chosen, hair_014 counts as her design and scores 35 in place of 30;
        // dress and shoes stay at 50 and 25.
        Assert.Equal(50 + 35 + 25, tScore.SceneScore(GameSceneNames.DressUp));
    }

    [Fact]
    public void AScoreThatIsNotANumberStopsTheConfigFromLoading()
    {
        // The category's score is "lots", which cannot be read as a number.
        UnityEngine.Resources.Put("scoreconfig_bad", new UnityEngine.TextAsset("<score_config><categorys><category scene_name=\"dressup\" category_name=\"dress\" score=\"lots\"/></categorys><suits/></score_config>"));
        // Passing true allows a non-public constructor, which gives a manager apart from
        // SharedScore.
        GameScoreManager tScore = (GameScoreManager)System.Activator.CreateInstance(typeof(GameScoreManager), true);
        System.Reflection.MethodInfo tLoad = typeof(GameScoreManager).GetMethod("LoadScoreInfoDataFromXmlFile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        // Gives the loader an empty category dictionary to fill.
        typeof(GameScoreManager).GetField("mCategorys", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(tScore, new Dictionary<string, GameCategoryModel>());

        // A call through MethodInfo.Invoke wraps what the method throws in
        // TargetInvocationException, so the parse error is read from InnerException.
        System.Reflection.TargetInvocationException tError = Assert.Throws<System.Reflection.TargetInvocationException>(() => tLoad.Invoke(tScore, new object[] { "scoreconfig_bad" }));
        Assert.IsType<System.FormatException>(tError.InnerException);
    }

    private static void ToMap()
    {
        Game.Start();
        Scenes.PutMap();
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        // Waiting only for the map is not enough; the face controller must also be idle.
        Game.RunUntil(() => Game.InScene(GameSceneId.Map) && GameFaceController.SharedController.ChangeFaceStatus == GameFaceController.PlayStatus.Idle);
    }

    /// <summary>Dresses the bride in the items, by category, as the game dresses a design.</summary>
    private static void Wear(params string[] pCategoriesAndItems)
    {
        Dictionary<string, string> tItems = new Dictionary<string, string>();
        // Arguments alternate category, item. An odd count indexes past the end, and a repeated
        // category makes Dictionary.Add throw.
        for (int i = 0; i < pCategoriesAndItems.Length; i += 2) {
            tItems.Add(pCategoriesAndItems[i], pCategoriesAndItems[i + 1]);
        }
        TallenorDressController.SharedController.PrepareDesignStyleItems(tItems);
        TallenorDressController.SharedController.UpdateStyleItems(false, false, true);
    }
}
