using TallenorCommon.GlobalCommon;
using UnityEngine;

/// <summary>
/// Puts in the prefabs of the choosing scenes (the bride choice, the face shaping "Home", the groom choice) with the
/// objects their code looks up. Art is left blank.
/// </summary>
public static class ChooseScenes
{
    /// <summary>The bride choice: a role's content (its collider and shadow) and character (rig and pose clips), the
    /// four name plates, the map and confirm buttons.</summary>
    public static void PutPlayerChoose()
    {
        Resources.PutPrefab("scene_manager_playerchoose", pRoot => {
            GamePlayerChooseSceneManager tScene = pRoot.AddComponent<GamePlayerChooseSceneManager>();
            tScene.backgroundResourceName = "bride_choose_background";
            tScene.roleContentPrefab = Scenes.Prefab("Role Content", pContent => {
                CapsuleCollider tCollider = pContent.AddComponent<CapsuleCollider>();
                tCollider.center = new Vector3(0f, 0.5f, 0f);
                tCollider.radius = 0.12f;
                tCollider.height = 1f;
                StartScene.Child(pContent, "Shadow").AddComponent<TallenorSceneObjectShadow>();
            });
            tScene.roleCharacterPrefab = Scenes.Prefab("Role Character", pCharacter => {
                Clips(pCharacter.AddComponent<Animation>(), 2f, "chooseanimation_01", "chooseanimation_02");
                StartScene.Child(StartScene.Child(pCharacter, "doll"), "doll Pelvis");
            });

            GameObject tUi = new GameObject("UI Root (2D) - PlayerChoose");
            tUi.layer = StartScene.UILayer;
            GameObject tNames = StartScene.Child(tUi, "Role Names");
            tNames.tag = "RoleNames";
            for (int i = 0; i < 4; i++) {
                GameObject tName = StartScene.Child(tNames, "RoleName" + i);
                tName.AddComponent<UISprite>();
                ToggleSprite tToggle = tName.AddComponent<ToggleSprite>();
                tToggle.normal = "name_plate";
                tToggle.selected = "name_plate_selected";
                StartScene.Child(tName, "Label").AddComponent<UILabel>();
            }
            StartScene.Button<GameUISpriteIDButton>(tUi, "UI - Sprite Button (Id) - map", new Vector3(-440f, 330f, 0f)).buttonId = GameButtonId.Common_Map;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Confirm", new Vector3(440f, -300f, 0f)).buttonId = GameButtonId.Role_Confirm;
            tScene.sceneUIObjectPrefab = tUi;
        });
    }

    /// <summary>Gives the animation clips of the given names and length.</summary>
    public static void Clips(Animation pAnimation, float pLength, params string[] pNames)
    {
        foreach (string tName in pNames) {
            AnimationClip tClip = new AnimationClip();
            tClip.name = tName;
            tClip.length = pLength;
            pAnimation.AddClip(tClip, tName);
        }
    }

    /// <summary>Where the main camera sees the point.</summary>
    public static Vector2 OnScreen(Vector3 pWorldPoint)
    {
        return Camera.main.WorldToScreenPoint(pWorldPoint);
    }
}
