using UnityEngine;
using Xunit;

public class GroomDressTests
{
    /// <summary>Where the groom with that tag is seen on the screen.</summary>
    private static Vector2 Groom(int pIndex)
    {
        return ChooseScenes.OnScreen(GameObject.FindWithTag("groom" + pIndex).transform.position + Vector3.up * 0.35f);
    }

    [Fact]
    public void AfterTheFirstIdleOnTheMapTheGroomsOpenAndTheTappedOneIsTakenToTheWedding()
    {
        ChooseScenes.ToMap();
        Assert.False(GameData.SharedData.IsSceneAllowEnter(GameSceneId.GroomDress));
        Game.RunUntil(() => GameData.SharedData.IsSceneAllowEnter(GameSceneId.GroomDress), 15f);
        ChooseScenes.Enter(GameButtonId.Map_Dance, GameSceneId.GroomDress);

        Color tSkin = GameData.SharedData.ChangeColorToColor(GameData.SharedData.GroomRandomColors[1]);
        Assert.Equal(tSkin, GameObject.FindWithTag("groom1").transform.Find("body").GetComponent<SkinnedMeshRenderer>().material.color);
        Object.FindObjectOfType<TapRecognizer>().Raise(new TapGesture { Position = Groom(2), StartPosition = Groom(2) });
        Game.RunUntil(() => ChooseScenes.NextScene() == GameSceneId.Wedding);
        Assert.Equal(GroomDreesType.Groom2, GameData.SharedData.CurrentGroomDress);
    }
}
