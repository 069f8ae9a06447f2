using TallenorCommon.GlobalCommon;
using UnityEngine;

/// <summary>
/// Puts in the prefabs of the choosing scenes (the bride choice, the face shaping "Home", the groom choice) with the
/// objects their code looks up. Art is left blank.
/// </summary>
public static class ChooseScenes
{
    /// <summary>Starts the game (on the first launch, or on a device where it was launched before) with the choosing
    /// scenes put in, and goes from the Main menu to the Map, ready for its buttons.</summary>
    public static void ToMap(bool pFirstLaunch = false)
    {
        EngineLoop.Reset();
        if (!pFirstLaunch) {
            PlayerPrefs.SetInt("isFristOpenGame", 0);
            PlayerPrefs.Save();
        }
        Game.Start(true);
        Scenes.PutMap();
        PutPlayerChoose();
        PutRole();
        PutGroomDress();
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        OnMap();
    }

    /// <summary>Steps until the Map plays and takes its buttons (once the bride's face is set).</summary>
    public static void OnMap()
    {
        Game.RunUntil(() => Game.InScene(GameSceneId.Map) && GameFaceController.SharedController.ChangeFaceStatus == GameFaceController.PlayStatus.Idle);
    }

    /// <summary>Clicks the button and steps until the scene plays.</summary>
    public static void Enter(GameButtonId pButtonId, GameSceneId pSceneId)
    {
        UICamera.Click(Scenes.Button(pButtonId));
        Game.RunUntil(() => Game.InScene(pSceneId));
    }

    /// <summary>The scene the controller is to switch to next.</summary>
    public static GameSceneId NextScene()
    {
        return (GameSceneId)typeof(GameMainController).GetField("mWillEnteredSceneId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(GameMainController.SharedController);
    }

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
                Scenes.Clips(pCharacter, 2f, "chooseanimation_01", "chooseanimation_02");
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
            StartScene.Button<GameUISpriteIDButton>(tUi, "Store", new Vector3(440f, 330f, 0f)).buttonId = GameButtonId.Common_Store;
            tScene.sceneUIObjectPrefab = tUi;
        });
    }

    /// <summary>The face shaping "Home": the category and icon button prefabs (an icon shows its lock or its free
    /// offer), the unlock effect, the category panel in its transition, the icon panel, the next and map buttons.</summary>
    public static void PutRole()
    {
        Resources.PutPrefab("scene_manager_role", pRoot => {
            GameRoleSceneManager tScene = pRoot.AddComponent<GameRoleSceneManager>();
            tScene.uiCategoryButtonObjectPrefab = Scenes.Prefab("Role Category", pButton => {
                GameUIDressCategoryFrameSpriteButton tButton = Touchable<GameUIDressCategoryFrameSpriteButton>(pButton);
                tButton.target = pButton.GetComponent<UISprite>();
                tButton.frameTarget = StartScene.Child(pButton, "Frame").AddComponent<UISprite>();
            });
            tScene.uiIconItemObjectPrefab = Scenes.Prefab("Role Icon", RoleIcon);
            tScene.uiIconItemEyeOrMouthObjectPrefab = Scenes.Prefab("Role Icon - Eye Or Mouth", RoleIcon);
            tScene.unlockEffectPrefab = Scenes.Prefab("Unlock Effect", pEffect => pEffect.AddComponent<ParticleSystem>());

            GameObject tUi = new GameObject("UI Root - Role");
            tUi.layer = StartScene.UILayer;
            GameObject tCategories = StartScene.Child(tUi, "Categories");
            tCategories.AddComponent<TallenorUITransitionPlayer>();
            Panel(StartScene.Child(tCategories, "Category Panel"), "UIPanel_RoleCategory");
            Panel(StartScene.Child(tUi, "Icon Panel"), "UIPanel_RoleIcon").AddComponent<TallenorUITransitionPlayer>();
            StartScene.Button<GameUISpriteIDButton>(tUi, "Next", new Vector3(440f, -330f, 0f)).buttonId = GameButtonId.Common_Next;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Map", new Vector3(-440f, 330f, 0f)).buttonId = GameButtonId.Common_Map;
            tScene.sceneUIObjectPrefab = tUi;
        });
    }

    /// <summary>The groom choice: the four grooms, the effect under the tapped one, the map, confirm and store
    /// buttons.</summary>
    public static void PutGroomDress()
    {
        Scenes.PutGrooms();
        Resources.PutPrefab("scene_manager_groomdress", pRoot => {
            GameGroomDressSceneManager tScene = pRoot.AddComponent<GameGroomDressSceneManager>();
            tScene.backgroundResourceName = "groom_background";
            tScene.groomClickEffect = Scenes.Prefab("Groom Click Effect", pEffect => pEffect.AddComponent<ParticleSystem>());
            GameObject tUi = new GameObject("UI Root (2D) - GroomDress");
            tUi.layer = StartScene.UILayer;
            StartScene.Button<GameUISpriteIDButton>(tUi, "UI - Sprite Button (Id) - map", new Vector3(-440f, 330f, 0f)).buttonId = GameButtonId.Common_Map;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Confirm", new Vector3(440f, -300f, 0f)).buttonId = GameButtonId.Role_Confirm;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Store", new Vector3(440f, 330f, 0f)).buttonId = GameButtonId.Common_Store;
            tScene.sceneUIObjectPrefab = tUi;
        });
    }

    private static void RoleIcon(GameObject pIcon)
    {
        Touchable<GameUIDressIconSpriteButton>(pIcon);
        StartScene.Child(pIcon, "Sprite - Lock").AddComponent<UISprite>();
        StartScene.Child(pIcon, "Sprite - GetFree").AddComponent<UISprite>();
    }

    /// <summary>A scrolling panel with its grid.</summary>
    private static GameObject Panel(GameObject pPanel, string pTag)
    {
        pPanel.tag = pTag;
        pPanel.AddComponent<UIPanel>();
        pPanel.AddComponent<UIScrollView>();
        StartScene.Child(pPanel, "Grid").AddComponent<UIGrid>();
        return pPanel;
    }

    /// <summary>Makes the object a touchable UI button of the given kind.</summary>
    private static T Touchable<T>(GameObject pObject) where T : Component
    {
        pObject.layer = StartScene.UILayer;
        pObject.AddComponent<UISprite>().SetDimensions(100, 100);
        pObject.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
        pObject.AddComponent<UIPlaySound>();
        return pObject.AddComponent<T>();
    }

    /// <summary>A phase of a one-finger drag that started at pStart and has moved by pMove.</summary>
    public static void Drag(ContinuousGesturePhase pPhase, Vector2 pStart, Vector2 pMove)
    {
        DragRecognizer tDrag = System.Array.Find(Object.FindObjectsOfType<DragRecognizer>(), pRecognizer => pRecognizer.RequiredFingerCount == 1);
        tDrag.Raise(new DragGesture { Phase = pPhase, StartPosition = pStart, Position = pStart + pMove, DeltaMove = pMove });
    }

    /// <summary>Where the main camera sees the point.</summary>
    public static Vector2 OnScreen(Vector3 pWorldPoint)
    {
        return Camera.main.WorldToScreenPoint(pWorldPoint);
    }
}
