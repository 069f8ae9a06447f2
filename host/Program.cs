// Does Unity's part for the game: the publisher SDK's splash at start, the start scene, then the player's frame
// loop until the Main menu plays. It prints what happened and exits 0 when the game reached its Main menu.
using System;
using TabTale.Plugins.PSDK;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        UnityEditorPsdkServiceMgr tPsdk = new UnityEditorPsdkServiceMgr();
        PsdkSplashService tSplash = new PsdkSplashService(tPsdk);
        StartScene.Build();
        bool tSplashSetUp = tSplash.SetupSplash();
        tSplash.psdkStartedEvent();

        GameMainController tController = GameMainController.SharedController;
        GameData tData = GameData.SharedData;
        bool tPlaying = EngineLoop.RunUntil(() => tData.mSceneName != null && tController.BgMusicIsPlaying(tData.BgMusicResourceName(GameBgMusicType.CoverAndMap)), 30f);
        EngineLoop.RunUntil(() => ((UnityEditorPsdkAppLifeCycleManager)tPsdk.GetAppLifecycleManager()).SplashDone, 30f);

        Console.WriteLine("Splash: " + (tSplashSetUp ? "shown from the SDK config" : "no config"));
        Console.WriteLine("Scene entered: " + tController.CurSceneId + " (" + tController.CurSceneName + ")");
        Console.WriteLine("Main menu playing: " + tPlaying + ", music on: " + tController.MusicIsOn + ", background music: " + tController.CurrBgMusicContentInfo.BgMusicName);
        Console.WriteLine("Frames: " + Time.frameCount + ", errors: " + EngineLoop.Exceptions.Count);
        return tPlaying && EngineLoop.Exceptions.Count == 0 ? 0 : 1;
    }
}
