/*
 * Tests the role (face shape) scene opened from the map: locked shape icons, the category frame
 * buttons, and drags on the bride. Icon finds a live icon object named "_" plus the item name,
 * Category matches a frame button by its first category, and Face returns the MegaMorph on the
 * player's face. Tests click icons and then compare morph channel percents or the store state.
 */
using UnityEngine;
using Xunit;

public class RoleTests
{
    /// <summary>The live icon button of the style item.</summary>
    private static GameUIDressIconSpriteButton Icon(string pItemName)
    {
        GameObject tIcon = GameObject.Find("_" + pItemName);
        // Returns null when no icon of that name exists, so the RunUntil loops can poll until it
        // appears.
        return tIcon == null ? null : tIcon.GetComponent<GameUIDressIconSpriteButton>();
    }

    private static GameObject Category(string pCategory)
    {
        foreach (GameUIDressCategoryFrameSpriteButton tButton in Object.FindObjectsOfType<GameUIDressCategoryFrameSpriteButton>()) {
            // Compares only the first category of each frame button.
            if (tButton.ItemData.Categories[0] == pCategory) {
                return tButton.gameObject;
            }
        }
        return null;
    }

    private static MegaMorph Face()
    {
        return GameObject.FindWithTag("Player").transform.Find("character_face").GetComponent<MegaMorph>();
    }

    [Fact]
    public void AFreeVideoUnlocksAFaceShapeWhichThenShapesTheBridesFace()
    {
        ChooseScenes.ToMap();
        // Makes a rewarded video available, so a locked icon offers the free-video option.
        TallenorAdRewardController.SharedController.StandInMakeAdReady();
        ChooseScenes.Enter(GameButtonId.Map_Role, GameSceneId.Role);
        Game.RunUntil(() => Icon("roleface_02") != null);

        GameUIDressIconSpriteButton tIcon = Icon("roleface_02");
        Assert.True(tIcon.Locked);
        Assert.True(tIcon.IsGetFreeShowed);
        // The first click on a locked icon with a free video unlocks it; the second click applies
        // it.
        UICamera.Click(tIcon.gameObject);
        Game.RunUntil(() => !tIcon.Locked);

        MegaMorph tFace = Face();
        UICamera.Click(tIcon.gameObject);
        // roleface_02 is expected to set morph channel 1 to 75 and channel 0 to 0.
        Assert.Equal(75f, tFace.GetPercent(1));
        Assert.Equal(0f, tFace.GetPercent(0));

        UICamera.Click(Scenes.Button(GameButtonId.Common_Next));
        // After the role scene, Next is expected to lead to the Spa scene.
        Assert.Equal(GameSceneId.Spa, ChooseScenes.NextScene());
    }

    [Fact]
    public void ACategoryShowsItsShapesAndALockedShapeWithoutAVideoOpensTheStore()
    {
        ChooseScenes.ToMap();
        ChooseScenes.Enter(GameButtonId.Map_Role, GameSceneId.Role);
        Game.RunUntil(() => Category("rolechain") != null && Icon("roleface_01") != null);
        // Five category frame buttons are expected.
        Assert.Equal(5, Object.FindObjectsOfType<GameUIDressCategoryFrameSpriteButton>().Length);

        // Opening the eye category replaces the face icons. roleeye_02 has type Yan and index 1,
        // which is zero-based, so it is the second shape.
        UICamera.Click(Category("roleeye"));
        Game.RunUntil(() => Icon("roleeye_02") != null);
        Assert.Null(Icon("roleface_01"));
        GameUIDressIconSpriteButton tIcon = Icon("roleeye_02");
        Assert.Equal(RoleTypes.Yan, tIcon.GetComponent<RoleItemData>().RoleType);
        Assert.Equal(1, tIcon.GetComponent<RoleItemData>().index);

        // With no video ready a locked icon offers no free option, so the click opens the store
        // and leaves eye channel 2 unchanged.
        float tEyeHeight = Face().GetPercent(2);
        Assert.False(tIcon.IsGetFreeShowed);
        UICamera.Click(tIcon.gameObject);
        Assert.True(GameStoreController.SharedController.StoreIsProcessing);
        Assert.Equal(tEyeHeight, Face().GetPercent(2));
    }

    [Fact]
    public void SideDragsTurnTheBrideUpDragsTiltHerHeadAndBackLeavesForTheMap()
    {
        ChooseScenes.ToMap();
        ChooseScenes.Enter(GameButtonId.Map_Role, GameSceneId.Role);
        Transform tBride = GameObject.FindWithTag("Player").transform;
        Animation tAnimation = tBride.GetComponent<Animation>();

        // Over the icons at the right a drag is the panel's; elsewhere a side drag turns the bride half its length.
        foreach (Vector2 tStart in new Vector2[] { new Vector2(900f, 400f), new Vector2(300f, 400f) }) {
            ChooseScenes.Drag(ContinuousGesturePhase.Started, tStart, new Vector2(20f, 0f));
            ChooseScenes.Drag(ContinuousGesturePhase.Updated, tStart, new Vector2(20f, 0f));
            ChooseScenes.Drag(ContinuousGesturePhase.Ended, tStart, Vector2.zero);
        }
        Assert.Equal(-10f, Mathf.DeltaAngle(0f, tBride.localEulerAngles.y), 3);
        Assert.True(GameData.SharedData.GestureIconIsUsed(GameSceneId.Role, TallenorCommon.SceneManagement.TallenorGestureType.Drag));

        // An upward drag plays the head-up clip, and ending it plays face_headup0. The body
        // rotation stays at -10.
        Vector2 tHead = new Vector2(300f, 500f);
        ChooseScenes.Drag(ContinuousGesturePhase.Started, tHead, new Vector2(0f, 20f));
        ChooseScenes.Drag(ContinuousGesturePhase.Updated, tHead, new Vector2(0f, 20f));
        Assert.True(tAnimation.IsPlaying("face_headup"));
        ChooseScenes.Drag(ContinuousGesturePhase.Ended, tHead, Vector2.zero);
        Assert.True(tAnimation.IsPlaying("face_headup0"));
        Assert.Equal(-10f, Mathf.DeltaAngle(0f, tBride.localEulerAngles.y), 3);

        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        // Leaving through Escape clears the groom-lock flag, both in the data and in PlayerPrefs.
        Assert.False(GameData.SharedData.isFristLockGroomScene);
        Assert.Equal(0, PlayerPrefs.GetInt("isFristLockGroomScene", 1));
    }
}
