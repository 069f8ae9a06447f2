/*
 * Tests two Main menu buttons on a freshly started game, using MapScene.Log to capture the log
 * text around each click and check the analytics events. The music test turns sound off and checks
 * the controller, the switch, the audio source and the Start button's click sound. It then goes to
 * the Map and back, so the menu is rebuilt and must start in the saved off setting, and turns
 * sound on to check the cover-and-map music. The parents test checks the unavailable-page message
 * and that Escape still quits.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void TheMusicSwitchTurnsTheGameSoundOffAndOn()
    {
        GameMainController tController = Game.Start();
        GameUISwitchSpriteIDButton tMusic = Scenes.Button(GameButtonId.Common_Music).GetComponent<GameUISwitchSpriteIDButton>();
        // The Start button's click sound is disabled and enabled along with the music switch.
        UIPlaySound tStartSound = Scenes.Button(GameButtonId.Main_Start).GetComponent<UIPlaySound>();

        string tLog = MapScene.Log(() => UICamera.Click(tMusic.gameObject));
        Assert.False(tController.MusicIsOn);
        Assert.False(tMusic.IsOn);
        Assert.False(tController.GetComponent<AudioSource>().isPlaying);
        Assert.False(tStartSound.enabled);
        Assert.Contains("Analytics event Cover_Page: Clicks=Sound_Off", tLog);

        // A Main menu set up anew, after the Map, starts in the setting.
        Scenes.PutMap();
        // The Map must have been put in by Scenes.PutMap before Start is clicked.
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Main));
        // A different switch object proves the menu was rebuilt, so the following off state comes
        // from the setting, not from the old switch.
        Assert.NotSame(tMusic, Scenes.Button(GameButtonId.Common_Music).GetComponent<GameUISwitchSpriteIDButton>());
        tMusic = Scenes.Button(GameButtonId.Common_Music).GetComponent<GameUISwitchSpriteIDButton>();
        tStartSound = Scenes.Button(GameButtonId.Main_Start).GetComponent<UIPlaySound>();
        Assert.False(tMusic.IsOn);
        Assert.False(tStartSound.enabled);
        Assert.False(tController.GetComponent<AudioSource>().isPlaying);

        tLog = MapScene.Log(() => UICamera.Click(tMusic.gameObject));
        Assert.True(tController.MusicIsOn);
        Assert.True(tMusic.IsOn);
        // Turning music on starts the CoverAndMap background music by its resource name.
        Assert.True(tController.BgMusicIsPlaying(GameData.SharedData.BgMusicResourceName(GameBgMusicType.CoverAndMap)));
        Assert.True(tStartSound.enabled);
        Assert.Contains("Analytics event Cover_Page: Clicks=Sound_On", tLog);
        // Covers exceptions the engine loop recorded during any step of the test, not only those
        // inside RunUntil.
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ForParentsOpensTheParentsPageAtOnceWhereThereIsNoGate()
    {
        Game.Start();
        string tLog = MapScene.Log(() => UICamera.Click(Scenes.Button(GameButtonId.Main_ForParents)));
        Assert.Contains("The page for parents is not available on this platform.", tLog);
        Assert.Contains("Analytics event Cover_Page: Clicks=For_Parents", tLog);

        // The menu plays on: the back key still quits.
        Input.PressKey(KeyCode.Escape);
        // One frame is stepped so the Escape press is handled before isQuitting is read.
        EngineLoop.Step(1);
        Assert.True(Application.isQuitting);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
