using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts the program as a fresh process would: the engine's world emptied, the game's own singletons and static
/// events forgotten, the start scene built, and frames stepped until the Main menu plays.
/// </summary>
public static class Game
{
    public static GameMainController Start(bool pSameDevice = false)
    {
        EngineLoop.Reset(pSameDevice);
        foreach (Type tType in typeof(GameData).Assembly.GetTypes()) {
            foreach (FieldInfo tField in tType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
                if ((tField.FieldType == tType || typeof(Delegate).IsAssignableFrom(tField.FieldType)) && !tField.IsInitOnly && !tField.IsLiteral) {
                    tField.SetValue(null, null);
                }
            }
        }
        StartScene.Build();
        RunUntil(() => InScene(GameSceneId.Main));
        return GameMainController.SharedController;
    }

    /// <summary>Moves the next daily present's saved time back, as if the hours had passed.</summary>
    public static void PassDailyPresentHours(double pHours)
    {
        string tKey = "daily_present_next_date".GetHashCode().ToString();
        PlayerPrefs.SetString(tKey, DateTime.Parse(PlayerPrefs.GetString(tKey)).AddHours(-pHours).ToString("G"));
    }

    /// <summary>The scene is the current one and has finished entering (its music, if any, is set).</summary>
    public static bool InScene(GameSceneId pSceneId)
    {
        GameMainController tController = GameMainController.SharedController;
        GameSceneManagerBase tScene = tController == null ? null : tController.GetComponentInChildren<GameSceneManagerBase>();
        return tScene != null && tScene.SceneId == pSceneId && tController.SceneSwitchTransitionFinished && IsPlaying(tScene);
    }

    private static bool IsPlaying(GameSceneManagerBase pScene)
    {
        FieldInfo tStatus = typeof(TallenorCommon.SceneManagement.TallenorSceneManagerBase).GetField("mSceneStatus", BindingFlags.Instance | BindingFlags.NonPublic);
        return (TallenorCommon.SceneManagement.TallenorSceneManagerBase.SceneStatus)tStatus.GetValue(pScene) == TallenorCommon.SceneManagement.TallenorSceneManagerBase.SceneStatus.ScenePlay;
    }

    /// <summary>Steps frames until the condition holds; fails the test when it does not within the given seconds
    /// or when the game throws.</summary>
    public static void RunUntil(Func<bool> pCondition, float pMaxSeconds = 30f)
    {
        bool tHeld = EngineLoop.RunUntil(() => pCondition() || EngineLoop.Exceptions.Count > 0, pMaxSeconds);
        if (EngineLoop.Exceptions.Count > 0) {
            throw new Xunit.Sdk.XunitException("The game threw: " + EngineLoop.Exceptions[0]);
        }
        if (!tHeld) {
            throw new Xunit.Sdk.XunitException("Not reached within " + pMaxSeconds + " s of game time.");
        }
    }
}
