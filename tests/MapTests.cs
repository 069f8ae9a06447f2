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
}
