// Does the editor's part for the game's start scene: the objects the start looks up by tag and name, the
// singletons the scenes reach, and the prefabs the start loads (the Main scene's manager and the scene switch's
// transition). Art is not here: textures, clips and sounds are blank placeholders.
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;
using UnityEngine;

public static class StartScene
{
    public const int UILayer = 5;

    /// <summary>Builds the start scene; the game starts on the frames stepped after it.</summary>
    public static GameMainController Build()
    {
        // The screen: an orthographic UI camera over the screen mask, the scenes' UI root, gesture hints, app shelf.
        GameObject tScreenRoot = Tagged(null, "Screen Root", "Screen_Root");
        Camera tCamera = tScreenRoot.AddComponent<Camera>();
        tCamera.orthographic = true;
        tCamera.orthographicSize = 384f;
        tCamera.cullingMask = 1 << UILayer;
        tCamera.depth = 1f;
        tScreenRoot.AddComponent<UICamera>();
        GameObject tMask = Child(tScreenRoot, "Screen Mask");
        tMask.AddComponent<UISprite>().SetDimensions(Screen.width, Screen.height);
        tMask.AddComponent<BoxCollider>();
        tMask.AddComponent<TallenorUIScreenMask>();
        Tagged(tScreenRoot, "UI Root", "UI_Root");
        GameObject tGestureIcons = Tagged(tScreenRoot, "Gesture Icons", "UIPanel_GestureIcon");
        GameGesturePanel tGesturePanel = tGestureIcons.AddComponent<GameGesturePanel>();
        tGesturePanel.gestureTypes = new TallenorGestureType[] { TallenorGestureType.Drag, TallenorGestureType.TwoFingerDrag, TallenorGestureType.Pinch };
        tGesturePanel.gestureIconTranses = new Transform[] { Child(tGestureIcons, "Drag").transform, Child(tGestureIcons, "Two Finger Drag").transform, Child(tGestureIcons, "Pinch").transform };
        Tagged(tScreenRoot, "App Shelf", "MoreApps_AppShelf");

        // The 3D scene: the main camera looking at the content, the background behind it, and the bride.
        GameObject tSceneRoot = Tagged(null, "Scene Root", "Scene_Root");
        GameObject tMainCamera = Tagged(tSceneRoot, "Main Camera", "MainCamera");
        tMainCamera.AddComponent<Camera>().cullingMask = ~(1 << UILayer);
        tMainCamera.AddComponent<AudioListener>();
        tMainCamera.transform.localPosition = new Vector3(0f, 1f, -5f);
        // The background rides on the camera, 15 in front of it, and takes the taps and swipes that miss the content.
        GameObject tBackgroundRoot = Tagged(tMainCamera, "Background Root", "Scene_Background_Root");
        tBackgroundRoot.transform.localPosition = new Vector3(0f, 0f, 15f);
        tBackgroundRoot.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 0.01f);
        GameObject tContentRoot = Tagged(tSceneRoot, "Content Root", "Scene_Content_Root");
        GameObject tCharacterRoot = Tagged(tContentRoot, "Character Root", "Scene_Character_Root");
        tCharacterRoot.AddComponent<WindowAutoYaw>().uiCamera = tMainCamera.GetComponent<Camera>();
        tCharacterRoot.AddComponent<CapsuleCollider>().center = Vector3.up;
        Bride(Tagged(tCharacterRoot, "bride", "Player"));
        GameObject tSuitEffect = Tagged(tCharacterRoot, "Suit Effect", "Scene_Character_ParticleEffect");
        tSuitEffect.SetActive(false);
        tSuitEffect.AddComponent<ParticleSystem>().playOnAwake = false;
        tSuitEffect.SetActive(true);

        // The singletons the scenes reach, and the controller with its gesture holder.
        new GameObject("Store Controller").AddComponent<GameStoreController>();
        new GameObject("Face Controller").AddComponent<GameFaceController>();
        new GameObject("Makeup Controller").AddComponent<GameMakeupController>();
        new GameObject("Plugin Manager").AddComponent<GamePluginManager>();
        GameObject tController = new GameObject("Game Main Controller");
        tController.AddComponent<AudioSource>().playOnAwake = false;
        Child(tController, "Finger Gestures").AddComponent<FingerGestures>();
        GameMainController tMainController = tController.AddComponent<GameMainController>();

        PutMainScene();
        PutTransition();
        return tMainController;
    }

    /// <summary>The bride: the clips the scenes play on her, her root bone and the finger bones the dance puts trails on, her
    /// body, face, eyelashes and eye colour meshes (the face can be painted).</summary>
    private static void Bride(GameObject pBride)
    {
        Animation tAnimation = pBride.AddComponent<Animation>();
        // The clips the scenes play on her: face shaping, the dress-up poses, the photo poses alone and with the groom, the
        // dance's steps, stumble and victory.
        foreach (string tClip in new string[] { "face_headup", "face_headup0", "face_headdown", "face_headdown0", "breathe", "shang", "xia", "feiwen", "hi", "no",
            "pose1", "pose2", "pose3", "photo_001", "photo_02_001", "photo_003", "photo_004", "photo_005", "breath_01",
            "dance_01", "dance_02", "daduan", "shengli" }) {
            tAnimation.AddClip(new AnimationClip { name = tClip }, tClip);
        }
        pBride.AddComponent<TallenorRoleIdleAnimationPlayer>();
        GameObject tDoll = Child(pBride, "doll");
        foreach (string tBone in new string[] { "doll Pelvis", "doll L Finger4", "doll R Finger4" }) {
            Child(tDoll, tBone);
        }
        foreach (string tPart in new string[] { "character_body", "character_face", "eyelash_01_eyelash", "eyecolor_01_eyecolor" }) {
            SkinnedMeshRenderer tRenderer = Child(pBride, tPart).AddComponent<SkinnedMeshRenderer>();
            tRenderer.sharedMesh = Resources.Load<Mesh>(tPart);
            tRenderer.sharedMaterial.mainTexture = Resources.Load<Texture2D>(tPart);
            if (tPart != "character_body") {
                tRenderer.gameObject.AddComponent<MegaMorph>();
            }
        }
    }

    /// <summary>The Main scene's manager, whose UI holds the background, the music switch and the start button.</summary>
    private static void PutMainScene()
    {
        GameObject tUi = null;
        Resources.PutPrefab("scene_manager_main", pRoot => {
            pRoot.AddComponent<GameMainSceneManager>();
            tUi = new GameObject("UI Root (2D) - Main");
            tUi.layer = UILayer;
            Child(tUi, "BackGround").AddComponent<UITexture>();
            Button<GameUISwitchSpriteIDButton>(tUi, "Music", new Vector3(440f, 330f, 0f)).buttonId = GameButtonId.Common_Music;
            Button<GameUISpriteIDButton>(tUi, "Start", new Vector3(0f, -250f, 0f)).buttonId = GameButtonId.Main_Start;
            tUi.transform.Find("Start").gameObject.AddComponent<TallenorUITransitionPlayer>();
            Button<GameUISpriteIDButton>(tUi, "For Parents", new Vector3(-440f, 330f, 0f)).buttonId = GameButtonId.Main_ForParents;
            pRoot.GetComponent<GameMainSceneManager>().sceneUIObjectPrefab = tUi;
        });
    }

    /// <summary>The scene switch's transition: a progress label and bar, and the light that runs along a path.</summary>
    private static void PutTransition()
    {
        Resources.PutPrefab("UI Root (2D) - Transition", pRoot => {
            pRoot.layer = UILayer;
            Child(pRoot, "Label - Progress").AddComponent<UILabel>();
            Child(pRoot, "Progress Bar").AddComponent<UIProgressBar>();
            GameObject tPath = Child(pRoot, "path");
            for (int i = 0; i < 3; i++) {
                GameObject tPoint = Child(tPath, "path0" + i);
                tPoint.AddComponent<UISprite>();
                tPoint.transform.localPosition = new Vector3(-300f + 300f * i, 0f, 0f);
            }
            Child(pRoot, "light");
        });
    }

    /// <summary>A touchable button of the scene UI: its sprite, a collider to be hit and its click sound.</summary>
    public static T Button<T>(GameObject pParent, string pName, Vector3 pPosition) where T : Component
    {
        GameObject tButton = Child(pParent, pName);
        tButton.transform.localPosition = pPosition;
        UISprite tSprite = tButton.AddComponent<UISprite>();
        tSprite.SetDimensions(100, 100);
        tButton.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
        tButton.AddComponent<UIPlaySound>();
        T tComponent = tButton.AddComponent<T>();
        if (tComponent is TallenorUISpriteButton) {
            ((TallenorUISpriteButton)(object)tComponent).target = tSprite;
        } else if (tComponent is TallenorUISwitchSpriteButton) {
            ((TallenorUISwitchSpriteButton)(object)tComponent).target = tSprite;
        }
        return tComponent;
    }

    public static GameObject Child(GameObject pParent, string pName)
    {
        GameObject tChild = new GameObject(pName);
        tChild.layer = pParent.layer;
        tChild.transform.parent = pParent.transform;
        return tChild;
    }

    private static GameObject Tagged(GameObject pParent, string pName, string pTag)
    {
        GameObject tObject = pParent == null ? new GameObject(pName) : Child(pParent, pName);
        tObject.tag = pTag;
        if (pTag == "Screen_Root") {
            tObject.layer = UILayer;
        }
        return tObject;
    }
}
