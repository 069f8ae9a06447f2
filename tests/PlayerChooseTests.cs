/*
 * Tests the bride choice scene reached from the map, checking which player type, saved flags and
 * dressed items are left after leaving it. Role waits until the character root reaches exactly x =
 * 2 before looking a role up by name. OnScreen projects a point half a unit above a role to the
 * screen, so taps and drags land on the body. Every test starts with ChooseScenes.ToMap; the tests
 * that pass true then expect the tutorial button on the map.
 */
using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using UnityEngine;
using Xunit;

public class PlayerChooseTests
{
    /// <summary>The role of that bride, once the last role is dressed (the bride then steps aside).</summary>
    private static Transform Role(string pName)
    {
        // The exact comparison with 2f only ends the wait once the root has come to rest there.
        Game.RunUntil(() => GameMainController.SharedController.SceneCharacterRootTrans.position.x == 2f);
        return GameObject.Find(pName).transform;
    }

    /// <summary>Where the role's body is seen on the screen.</summary>
    private static Vector2 OnScreen(Transform pRole)
    {
        // Lifts the point half a unit above the role's position so it lands on the body and not at
        // the feet.
        return ChooseScenes.OnScreen(pRole.position + Vector3.up * 0.5f);
    }

    [Fact]
    public void OnTheFirstLaunchTheTutorialLeadsToTheBridesAndTheTappedOneIsKept()
    {
        ChooseScenes.ToMap(true);
        Game.RunUntil(() => Scenes.Button(GameButtonId.Map_Tutorial_SelectRole) != null);
        UICamera.Click(Scenes.Button(GameButtonId.Map_Tutorial_SelectRole));
        Game.RunUntil(() => Game.InScene(GameSceneId.PlayerChoose));

        Transform tZoe = Role("Zoe");
        // The scene is expected to hold four role characters.
        Assert.Equal(4, Object.FindObjectsOfType<GamePlayerController>().Length);
        Transform tCharacter = tZoe.GetComponentInChildren<GamePlayerController>().transform;
        Assert.NotNull(tCharacter.Find("asset_hair_001_item_001"));
        // Morph channel 1 of Zoe's face must match the stored value for Face3, so the role is
        // shown with that face's settings.
        Assert.Equal(GameData.SharedData.PlayerModels[GamePlayerTypes.Face3].lianxiao, tCharacter.Find("character_face").GetComponent<MegaMorph>().GetPercent(1));

        // Tapping Zoe selects Face3, marks a bride as chosen and clears the first-launch flag. The
        // flag is checked in PlayerPrefs with a default of 1, so a missing key fails the test.
        Object.FindObjectOfType<TapRecognizer>().Raise(new TapGesture { Position = OnScreen(tZoe) });
        ChooseScenes.OnMap();
        Assert.Equal(GamePlayerTypes.Face3, GameData.SharedData.CurrentPlayerType);
        Assert.True(GameData.SharedData.IsSelectedBride);
        Assert.False(GameData.SharedData.isFristOpenGame);
        Assert.Equal(0, PlayerPrefs.GetInt("isFristOpenGame", 1));
        Assert.NotNull(GameObject.FindWithTag("Player").transform.Find("asset_hair_001_item_001"));
    }

    [Fact]
    public void ConfirmingTheSameBrideKeepsHerMakeUpWhileAnotherBrideClearsIt()
    {
        ChooseScenes.ToMap();
        GameData tData = GameData.SharedData;
        // Seeds a makeup painting, a makeup option, a dressed jewelry item and a face detail
        // texture, so the test can see which of them survive a choice.
        tData.lastMakeupPainting = new Dictionary<string, string> { { "painting", "painting_001" } };
        tData.makeupMakeOptionResult = new Dictionary<string, bool> { { "lipstick", true } };
        TallenorDressController.SharedController.PrepareDesignStyleItems(new Dictionary<string, string> { { "jewelry", "jewelry_001" } });
        TallenorDressController.SharedController.UpdateStyleItems(false, false, false);
        Material tFace = GameObject.FindWithTag("Player").transform.Find("character_face").GetComponent<SkinnedMeshRenderer>().material;
        tFace.SetTexture("_DetailTex3", new Texture2D(4, 4));

        ChooseScenes.Enter(GameButtonId.Map_PlayerChoose, GameSceneId.PlayerChoose);
        // Julia maps to Face2, the player type the test expects after confirming her. Confirming
        // keeps all four seeded values and clears the groom-lock flag.
        Role("Julia");
        UICamera.Click(Scenes.Button(GameButtonId.Role_Confirm));
        ChooseScenes.OnMap();
        Assert.Equal(GamePlayerTypes.Face2, tData.CurrentPlayerType);
        Assert.NotNull(tData.lastMakeupPainting);
        Assert.True(TallenorDressController.SharedController.StyleItemIsDressed("jewelry_001"));
        Assert.NotNull(tFace.GetTexture("_DetailTex3"));
        Assert.False(tData.isFristLockGroomScene);

        ChooseScenes.Enter(GameButtonId.Map_PlayerChoose, GameSceneId.PlayerChoose);
        // Tapping Grace switches to Face1 and clears all four seeded values.
        Object.FindObjectOfType<TapRecognizer>().Raise(new TapGesture { Position = OnScreen(Role("Grace")) });
        ChooseScenes.OnMap();
        Assert.Equal(GamePlayerTypes.Face1, tData.CurrentPlayerType);
        Assert.Null(tData.lastMakeupPainting);
        Assert.Null(tData.makeupMakeOptionResult);
        Assert.False(TallenorDressController.SharedController.StyleItemIsDressed("jewelry_001"));
        Assert.Null(tFace.GetTexture("_DetailTex3"));
    }

    [Fact]
    public void BackOrTheMapButtonLeaveWithoutABrideAndADraggedRoleTurnsBack()
    {
        ChooseScenes.ToMap(true);
        Game.RunUntil(() => Scenes.Button(GameButtonId.Map_Tutorial_SelectRole) != null);
        UICamera.Click(Scenes.Button(GameButtonId.Map_Tutorial_SelectRole));
        Game.RunUntil(() => Game.InScene(GameSceneId.PlayerChoose));
        Transform tCindy = Role("Cindy");
        Transform tCharacter = tCindy.GetComponentInChildren<GamePlayerController>().transform;
        // A 40 px rightward drag on Cindy turns her character by -40 degrees, which is one degree
        // per pixel with the sign reversed.
        ChooseScenes.Drag(ContinuousGesturePhase.Started, OnScreen(tCindy), new Vector2(40f, 0f));
        ChooseScenes.Drag(ContinuousGesturePhase.Updated, OnScreen(tCindy), new Vector2(40f, 0f));
        Assert.Equal(-40f, Mathf.DeltaAngle(0f, tCharacter.localEulerAngles.y), 3);
        ChooseScenes.Drag(ContinuousGesturePhase.Ended, OnScreen(tCindy), Vector2.zero);
        // After the drag ends, the role's collider must come back on within 2 s, and the rotation
        // must be back to 0 within one decimal place.
        Game.RunUntil(() => tCindy.GetComponent<CapsuleCollider>().enabled, 2f);
        Assert.Equal(0f, Mathf.DeltaAngle(0f, tCharacter.localEulerAngles.y), 1);

        // On the first launch back only ends the first visit; later the map button also hands the groom lock over.
        Input.PressKey(KeyCode.Escape);
        ChooseScenes.OnMap();
        Assert.False(GameData.SharedData.isFristOpenGame);
        Assert.False(GameData.SharedData.IsSelectedBride);
        Assert.True(GameData.SharedData.isFristLockGroomScene);
        ChooseScenes.Enter(GameButtonId.Map_PlayerChoose, GameSceneId.PlayerChoose);
        UICamera.Click(Scenes.Button(GameButtonId.Common_Map));
        ChooseScenes.OnMap();
        Assert.False(GameData.SharedData.isFristLockGroomScene);
        // Leaving through the map button keeps the current player type, Face2.
        Assert.Equal(GamePlayerTypes.Face2, GameData.SharedData.CurrentPlayerType);
    }
}
