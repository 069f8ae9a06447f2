/*
 * Drives the game from launch through its first scenes and checks the record it keeps between
 * launches. Game.Start(true) relaunches on the same device, so what the last launch saved is read
 * again. Game.RunUntil steps frames until its condition holds, so asserts between two RunUntil
 * calls see a scene switch halfway through.
 */
using TallenorCommon.SceneManagement;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheProgramStartsOnTheMainMenuWithItsMusic()
    {
        GameMainController tController = Game.Start();

        Assert.Equal(GameSceneId.Main, tController.CurSceneId);
        Assert.True(tController.BgMusicIsPlaying(GameData.SharedData.BgMusicResourceName(GameBgMusicType.CoverAndMap)));
        Assert.True(Scenes.Button(GameButtonId.Main_Start).activeInHierarchy);
        // Assert.False on a GameObject uses Unity's implicit bool conversion, so it passes when
        // FindWithTag finds nothing: the main menu has no character in it.
        Assert.False(GameObject.FindWithTag("Scene_Character_Root"));
        Assert.False(tController.MainScreenMask.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void StartGoesToTheMapThroughTheTransitionAndBackReturnsToTheMainMenu()
    {
        GameMainController tController = Game.Start();
        Scenes.PutMap();

        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        // The "light" object exists only while the switch transition plays, so waiting for it
        // first lets the next assert catch the switch midway.
        Game.RunUntil(() => GameObject.Find("light") != null);
        Assert.False(tController.SceneSwitchTransitionFinished);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Assert.Null(GameObject.Find("light"));
        // After the switch, exactly one scene manager, inactive ones included, is left under the
        // controller.
        Assert.Single(tController.GetComponentsInChildren<GameSceneManagerBase>(true));
        Assert.True(GameObject.FindWithTag("Scene_Character_Root"));

        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Main));
        // The first Escape only leaves the map, and the map's Spa button goes with it; a second
        // Escape on the main menu quits after one frame.
        Assert.Null(Scenes.Button(GameButtonId.Map_SPA));
        Assert.False(Application.isQuitting);

        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step(1);
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void PausingSavesWhatTheGameRecordedSoItIsThereWhenTheAppOpensAgain()
    {
        // Runs once without and once with an application pause before relaunching; the map's drag
        // is expected to survive the relaunch only when the pause saved it.
        foreach (bool tPause in new bool[] { false, true }) {
            EngineLoop.Reset();
            PlayerPrefs.SetInt("isFristOpenGame", 0);
            PlayerPrefs.Save();
            Game.Start(true);
            Scenes.PutMap();
            UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
            Game.RunUntil(() => Game.InScene(GameSceneId.Map));

            DragRecognizer tDrag = GameObject.FindObjectOfType<DragRecognizer>();
            // A Started, an Updated and an Ended drag at one point make one whole gesture, which
            // the map is expected to record as its drag icon used.
            foreach (ContinuousGesturePhase tPhase in new ContinuousGesturePhase[] { ContinuousGesturePhase.Started, ContinuousGesturePhase.Updated, ContinuousGesturePhase.Ended }) {
                tDrag.Raise(new DragGesture { Phase = tPhase, Position = new Vector2(500f, 400f), DeltaMove = new Vector2(10f, 0f) });
            }
            if (tPause) {
                EngineLoop.SendApplicationPause(true);
            }

            Game.Start(true);
            Assert.Equal(tPause, GameData.SharedData.GestureIconIsUsed(GameSceneId.Map, TallenorGestureType.Drag));
        }
    }

    [Fact]
    public void TheRecordKeepsPlayTimeFirstTimesAndHashedReleasesButNotAChangedReleaseAndAnOldVersionIsRewritten()
    {
        // A new install: the record version is written, and the first times are all ahead.
        Game.Start();
        GameData tData = GameData.SharedData;
        Assert.True(tData.RecordIsNewInstalled);
        Assert.Equal(1, PlayerPrefs.GetInt("record_version"));
        Assert.True(tData.isFristOpenGame && tData.isFristOpenInvitation && tData.isFristLockGroomScene);

        // A minute of play, a first time past and a scene released, saved as the app pauses; the next launch is session 2.
        EngineLoop.Step(61 * 30);
        Assert.Equal(1f, tData.GameDuration);
        Assert.Equal(1, tData.SessionNumber);
        // This is written straight into PlayerPrefs, not through tData, so the false after the
        // relaunch shows the flag is read back from the prefs.
        PlayerPrefs.SetInt("isFristOpenInvitation", 0);
        tData.ReleaseSceneAllowEnter(new GameSceneId[] { GameSceneId.Spa, GameSceneId.Photo }, true);
        EngineLoop.SendApplicationPause(true);

        Game.Start(true);
        tData = GameData.SharedData;
        Assert.False(tData.RecordIsNewInstalled || tData.RecordVersionIsChanged);
        Assert.Equal(1f, tData.GameDuration);
        Assert.Equal(2, tData.SessionNumber);
        Assert.False(tData.isFristOpenInvitation);
        Assert.True(tData.isFristOpenGame && tData.isFristLockGroomScene);
        Assert.True(tData.IsSceneAllowEnter(GameSceneId.Spa) && tData.IsSceneAllowEnter(GameSceneId.Photo));

        // A release changed outside the game no longer matches its check and is dropped; an older record is rewritten.
        PlayerPrefs.SetInt(("scene_allow_enter_id_" + GameSceneId.Photo).GetHashCode().ToString(), 2);
        PlayerPrefs.SetInt("record_version", 0);
        PlayerPrefs.Save();
        Game.Start(true);
        tData = GameData.SharedData;
        Assert.True(tData.IsSceneAllowEnter(GameSceneId.Spa));
        Assert.False(tData.IsSceneAllowEnter(GameSceneId.Photo));
        Assert.True(tData.RecordVersionIsChanged && tData.IsFristCheckNewVersion);
        Assert.False(tData.RecordIsNewInstalled);
        Assert.Equal(1, PlayerPrefs.GetInt("record_version"));
    }

    [Fact]
    public void TheFirstSessionGetsNoInterstitialInItsFirstThreeMinutesAndTheNextSessionDoes()
    {
        // The first pass is a fresh install; the second relaunches on the same device and so
        // counts as the next session.
        foreach (bool tSameDevice in new bool[] { false, true }) {
            Game.Start(tSameDevice);
            TallenorAdRewardController tAds = TallenorAdRewardController.SharedController;
            tAds.StandInMakeAdReady();
            Scenes.PutMap();
            DanceScene.Put();
            UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
            Game.RunUntil(() => Game.InScene(GameSceneId.Map));
            WeddingScene.SwitchTo(GameSceneId.Dance);
            Game.RunUntil(() => Game.InScene(GameSceneId.Dance));
            // Both passes reach the dance scene within three minutes of game time, so the session
            // alone decides whether the interstitial was shown.
            Assert.InRange(Time.time, 0f, 3 * 60f);
            // The interstitial made ready is still there only when the way into the scene showed none.
            Assert.Equal(!tSameDevice, tAds.InterstitialShow("sceneTransitions"));
        }
    }
}
