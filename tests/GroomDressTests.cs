/*
 * Tests the groom-choosing scene reached from the Map. Each test waits on the Map until GameData
 * allows GroomDress, then enters it through the Map_Dance button. The first test checks three
 * things: the scene is locked beforehand, groom1's body colour comes from GroomRandomColors[1],
 * and a tap on groom 2 sends the game toward the Wedding with that groom chosen. The second test
 * drags a groom and waits for it to turn back. It then leaves by the Map button, Escape and
 * Confirm, checking the bride's visibility and that the earlier choice stays.
 */
using UnityEngine;
using Xunit;

public class GroomDressTests
{
    /// <summary>Where the groom with that tag is seen on the screen.</summary>
    private static Vector2 Groom(int pIndex)
    {
        // The tag is "groom" plus the index, so 2 finds "groom2". The point is raised 0.35 world
        // units along up before ChooseScenes.OnScreen turns it into screen coordinates.
        return ChooseScenes.OnScreen(GameObject.FindWithTag("groom" + pIndex).transform.position + Vector3.up * 0.35f);
    }

    /// <summary>Waits on the Map for the first idle hand-off that opens the grooms, and goes to them.</summary>
    private static void ToGrooms()
    {
        // Allows at most 15 s of game time; RunUntil fails the test on timeout or on any exception
        // the game threw.
        Game.RunUntil(() => GameData.SharedData.IsSceneAllowEnter(GameSceneId.GroomDress), 15f);
        ChooseScenes.Enter(GameButtonId.Map_Dance, GameSceneId.GroomDress);
    }

    [Fact]
    public void AfterTheFirstIdleOnTheMapTheGroomsOpenAndTheTappedOneIsTakenToTheWedding()
    {
        ChooseScenes.ToMap();
        Assert.False(GameData.SharedData.IsSceneAllowEnter(GameSceneId.GroomDress));
        ToGrooms();

        Color tSkin = GameData.SharedData.ChangeColorToColor(GameData.SharedData.GroomRandomColors[1]);
        Assert.Equal(tSkin, GameObject.FindWithTag("groom1").transform.Find("body").GetComponent<SkinnedMeshRenderer>().material.color);
        // The gesture is raised straight on the scene's TapRecognizer, with start and end both at
        // groom 2's screen point.
        Object.FindObjectOfType<TapRecognizer>().Raise(new TapGesture { Position = Groom(2), StartPosition = Groom(2) });
        Game.RunUntil(() => ChooseScenes.NextScene() == GameSceneId.Wedding);
        // Tapping the object tagged groom2 selects GroomDreesType.Groom2.
        Assert.Equal(GroomDreesType.Groom2, GameData.SharedData.CurrentGroomDress);
    }

    [Fact]
    public void ADraggedGroomTurnsBackAndTheMapButtonBackOrConfirmLeaveWithTheGroomChosenBefore()
    {
        ChooseScenes.ToMap();
        ToGrooms();
        GameObject tBride = GameMainController.SharedController.SceneCharacterTrans.gameObject;
        Assert.False(tBride.activeSelf);

        Transform tGroom = GameObject.FindWithTag("groom1").transform;
        Vector2 tStart = Groom(1);
        // A 30 px drag to the right turns the groom to a local y of -30 degrees; DeltaAngle maps a
        // stored 330 into -180..180 so the comparison holds.
        ChooseScenes.Drag(ContinuousGesturePhase.Started, tStart, new Vector2(30f, 0f));
        ChooseScenes.Drag(ContinuousGesturePhase.Updated, tStart, new Vector2(30f, 0f));
        Assert.Equal(-30f, Mathf.DeltaAngle(0f, tGroom.localEulerAngles.y), 3);
        ChooseScenes.Drag(ContinuousGesturePhase.Ended, tStart, Vector2.zero);
        // The collider stays off after release until the groom has turned back, so the wait allows
        // 2 s and then expects y near 0.
        Assert.False(tGroom.GetComponent<CapsuleCollider>().enabled);
        Game.RunUntil(() => tGroom.GetComponent<CapsuleCollider>().enabled, 2f);
        Assert.Equal(0f, Mathf.DeltaAngle(0f, tGroom.localEulerAngles.y), 1);

        UICamera.Click(Scenes.Button(GameButtonId.Common_Map));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        // The bride, hidden while the grooms show, is active again on the Map.
        Assert.True(tBride.activeSelf);
        ChooseScenes.Enter(GameButtonId.Map_Dance, GameSceneId.GroomDress);
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        ChooseScenes.Enter(GameButtonId.Map_Dance, GameSceneId.GroomDress);
        UICamera.Click(Scenes.Button(GameButtonId.Role_Confirm));
        Assert.Equal(GameSceneId.Wedding, ChooseScenes.NextScene());
        // Neither the drag nor leaving and re-entering changed the choice, so Confirm keeps
        // Groom0.
        Assert.Equal(GroomDreesType.Groom0, GameData.SharedData.CurrentGroomDress);
    }
}
