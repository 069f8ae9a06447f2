using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerChooseTests
{
    /// <summary>The four roles of the scene, once each is dressed.</summary>
    private static List<Transform> Roles(GameMainController pController)
    {
        // The bride steps aside once the last role is dressed.
        Game.RunUntil(() => pController.SceneCharacterRootTrans.position.x == 2f);
        List<Transform> tRoles = new List<Transform>();
        foreach (GamePlayerController tRole in Object.FindObjectsOfType<GamePlayerController>()) {
            tRoles.Add(tRole.transform.parent);
        }
        return tRoles;
    }

    [Fact]
    public void OnTheFirstLaunchTheTutorialLeadsToTheBridesAndTheTappedOneIsKept()
    {
        GameMainController tController = ChooseScenes.ToMap(true);
        Game.RunUntil(() => Scenes.Button(GameButtonId.Map_Tutorial_SelectRole) != null);
        UICamera.Click(Scenes.Button(GameButtonId.Map_Tutorial_SelectRole));
        Game.RunUntil(() => Game.InScene(GameSceneId.PlayerChoose));

        List<Transform> tRoles = Roles(tController);
        Assert.Equal(4, tRoles.Count);
        Transform tZoe = tRoles.Find(pRole => pRole.name == "Zoe");
        Transform tCharacter = tZoe.GetComponentInChildren<GamePlayerController>().transform;
        Assert.NotNull(tCharacter.Find("asset_hair_001_item_001"));
        Assert.Equal(GameData.SharedData.PlayerModels[GamePlayerTypes.Face3].lianxiao, tCharacter.Find("character_face").GetComponent<MegaMorph>().GetPercent(1));

        Object.FindObjectOfType<TapRecognizer>().Raise(new TapGesture { Position = ChooseScenes.OnScreen(tZoe.position + Vector3.up * 0.5f) });
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));

        Assert.Equal(GamePlayerTypes.Face3, GameData.SharedData.CurrentPlayerType);
        Assert.True(GameData.SharedData.IsSelectedBride);
        Assert.False(GameData.SharedData.isFristOpenGame);
        Assert.Equal(0, PlayerPrefs.GetInt("isFristOpenGame", 1));
    }
}
