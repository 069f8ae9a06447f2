using System;
using UnityEngine;
using Xunit;

public class MapTests
{
    [Fact]
    public void EachBuildingZoomsTheMapTowardItselfThenSwitchesToItsScene()
    {
        // Button, scene, zoom, and where the zoom brings the map: the building to the middle, the height kept
        // within the background's (Photo and Makeup 70 higher first).
        foreach (Tuple<GameButtonId, GameSceneId, float, Vector2> tCase in new Tuple<GameButtonId, GameSceneId, float, Vector2>[] {
            Tuple.Create(GameButtonId.Map_PlayerChoose, GameSceneId.PlayerChoose, 1f, Vector2.zero),
            Tuple.Create(GameButtonId.Map_SPA, GameSceneId.Spa, 2f, new Vector2(400f, -384f)),
            Tuple.Create(GameButtonId.Map_Makeup, GameSceneId.Makeup, 2.3f, new Vector2(0f, -384f)),
            Tuple.Create(GameButtonId.Map_Dressup, GameSceneId.Dress, 2f, new Vector2(-400f, -384f)),
            Tuple.Create(GameButtonId.Map_Dance, GameSceneId.GroomDress, 2f, new Vector2(-800f, -384f)),
            Tuple.Create(GameButtonId.Map_Role, GameSceneId.Role, 2f, new Vector2(800f, 384f)),
            Tuple.Create(GameButtonId.Map_Photo, GameSceneId.Photo, 2.4f, new Vector2(480f, 384f)) }) {
            MapScene.Start();
            MapScene.Enter();
            Transform tMap = GameObject.Find("Map").transform;

            UICamera.Click(Scenes.Button(tCase.Item1));
            if (tCase.Item3 != 1f) {
                Game.RunUntil(() => tMap.localScale == Vector3.one * tCase.Item3, 4f);
                Assert.True(Game.InScene(GameSceneId.Map));
                Assert.Equal(tCase.Item4.x, tMap.localPosition.x, 0);
                Assert.Equal(tCase.Item4.y, tMap.localPosition.y, 0);
            }
            Game.RunUntil(() => MapScene.Current != null && MapScene.Current.SceneId == tCase.Item2);
        }
    }

    [Fact]
    public void LockedScenesGreyTheirBuildingsUntilTheFirstIdleSpellHandsTheGroomSceneOver()
    {
        MapScene.Start();
        MapScene.Enter();
        GameObject tNews = GameObject.Find("UI Root (2D) - Map").transform.Find("Phone - News").gameObject;

        foreach (GameButtonId tButtonId in new GameButtonId[] { GameButtonId.Map_SPA, GameButtonId.Map_Photo, GameButtonId.Map_Dance }) {
            Assert.True(Greyed(tButtonId));
        }
        foreach (GameButtonId tButtonId in new GameButtonId[] { GameButtonId.Map_Role, GameButtonId.Map_Makeup, GameButtonId.Map_Dressup, GameButtonId.Map_Store }) {
            Assert.False(Greyed(tButtonId));
        }
        // The map has played for a second and a half by the time the switch has finished.
        EngineLoop.Step(8 * 30);
        Assert.True(Greyed(GameButtonId.Map_Dance));
        Assert.False(tNews.activeSelf);

        Game.RunUntil(() => !Greyed(GameButtonId.Map_Dance), 1f);
        Assert.Equal(0, PlayerPrefs.GetInt("isFristLockGroomScene", 1));
        Assert.True(Greyed(GameButtonId.Map_SPA));
        Game.RunUntil(() => tNews.activeSelf, 0.1f);
        Assert.True(tNews.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void OnTheFirstLaunchTheTutorialLeadsToTheBrideChoiceOrToThePhone()
    {
        GameMainController tController = MapScene.Start(true);
        MapScene.Enter();
        Game.RunUntil(() => Scenes.Button(GameButtonId.Map_Tutorial_SelectRole) != null);
        Assert.Null(Scenes.Button(GameButtonId.Map_Tutorial_PhoneNews));
        Assert.True(tController.MainScreenMask.GetComponent<Collider>().enabled);
        // No idle hand-off while the first launch lasts.
        EngineLoop.Step(11 * 30);
        Assert.True(Greyed(GameButtonId.Map_Dance));

        UICamera.Click(Scenes.Button(GameButtonId.Map_Tutorial_SelectRole));
        Game.RunUntil(() => MapScene.Current != null && MapScene.Current.SceneId == GameSceneId.PlayerChoose);
        Assert.False(tController.MainScreenMask.GetComponent<Collider>().enabled);

        // With a bride chosen, the tutorial shows the phone, which opens the invitation.
        MapScene.Start(true);
        GameData.SharedData.IsSelectedBride = true;
        MapScene.Enter();
        Game.RunUntil(() => Scenes.Button(GameButtonId.Map_Tutorial_PhoneNews) != null);
        Assert.Null(Scenes.Button(GameButtonId.Map_Tutorial_SelectRole));
        UICamera.Click(Scenes.Button(GameButtonId.Map_Tutorial_PhoneNews));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Invitation_Close) != null);
        Assert.Null(Scenes.Button(GameButtonId.Map_Tutorial_PhoneNews));

        // Back closes the tutorial on the way to the Main menu.
        tController = MapScene.Start(true);
        MapScene.Enter();
        Game.RunUntil(() => Scenes.Button(GameButtonId.Map_Tutorial_SelectRole) != null);
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Main));
        Assert.Null(Scenes.Button(GameButtonId.Map_Tutorial_SelectRole));
        Assert.False(tController.MainScreenMask.GetComponent<Collider>().enabled);
    }

    private static bool Greyed(GameButtonId pButtonId)
    {
        Transform tButton = Scenes.Button(pButtonId).transform;
        Color tGrey = new Color(0.61f, 0.61f, 0.61f);
        return tButton.GetComponent<UISprite>().color == tGrey && tButton.Find("Sprite").GetComponent<UISprite>().color == tGrey;
    }
}
