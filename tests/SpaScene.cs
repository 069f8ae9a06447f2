using TallenorCommon.GlobalCommon;
using UnityEngine;

/// <summary>
/// Puts in the spa's prefab as the editor's asset database holds it: the manager with its inspector prefabs (the
/// doll, the tray icons, the nose strips, the particles, the ring), the scene UI (category grid, icon panel with the
/// tray, Next, the perfume button), the prop and nozzle roots, the nozzle and the signs it loads, and the lock mask
/// of a locked scene.
/// The face is a square on the doll at head height, so tools can be aimed at its marks by UV.
/// </summary>
public static class SpaScene
{
    /// <summary>The face square's corners in the doll's space: UV (0,0) at FaceMin, (1,1) at FaceMin + FaceSize.</summary>
    public static readonly Vector3 FaceMin = new Vector3(-0.15f, 0.55f, 0f);
    public const float FaceSize = 0.3f;
    /// <summary>The colour of the doll's skin, under the dirt the spa paints on at first.</summary>
    public static readonly Color Skin = new Color(0.9f, 0.7f, 0.6f, 1f);

    public static void Put()
    {
        Mesh tFace = new Mesh();
        tFace.vertices = new Vector3[] { FaceMin, FaceMin + Vector3.right * FaceSize, FaceMin + new Vector3(FaceSize, FaceSize, 0f), FaceMin + Vector3.up * FaceSize };
        tFace.uv = new Vector2[] { Vector2.zero, Vector2.right, Vector2.one, Vector2.up };
        tFace.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
        Resources.Put("model_basic_002/character_face", tFace);
        Resources.Put("model_basic_002/face_001", Plain(Skin));

        Resources.PutPrefab("scene_manager_spa", pRoot => {
            GameSpaSceneManager tSpa = pRoot.AddComponent<GameSpaSceneManager>();
            StartScene.Child(pRoot, "Prop Root").tag = "Scene_Prop_Root";
            GameObject tNozzleRoot = StartScene.Child(pRoot, "Nozzle Root");
            tNozzleRoot.tag = "Scene_Nozzle_Root";
            tNozzleRoot.transform.localPosition = new Vector3(0.3f, 0.8f, -4f);
            tSpa.mDollPrefab = Scenes.Prefab("Spa Doll", Doll);
            tSpa.uiCategoryButtonObjectPrefab = CategoryButton("Spa Category");
            tSpa.UiSpriteButtonSpaCleanserIcon = Tool("Cleanser", false, false);
            tSpa.UiSpriteButtonSpaMaskIcon = Tool("Mask", false, false);
            tSpa.UiSpriteButtonSpaCukeIcon = Tool("Cucumbers", true, false);
            tSpa.UiSpriteButtonSpaPimpleIcon = Tool("Pimple", false, false);
            tSpa.UiSpriteButtonSpaCottonIcon = Tool("Cotton", false, false);
            tSpa.UiSpriteButtonSpaNoseStripIcon = Tool("Nose Strip", false, true);
            tSpa.UiSpriteButtonSpaSteamIcon = Tool("Steam", false, false);
            tSpa.UiSpriteButtonSpaPouchIcon = Tool("Pouch", false, false);
            tSpa.UiSpriteButtonSpaConcealerIcon = Tool("Concealer", false, false);
            tSpa.UiSpriteButtonSpaPerfumeIcon = Tool("Perfume", false, false);
            tSpa.nosestrip1 = Sprite("Strip 1");
            tSpa.nosestrip2 = Sprite("Strip 2");
            tSpa.nosestrip3 = Sprite("Strip 3");
            tSpa.mCuke = Sprite("Cucumber");
            tSpa.pimpleUiSignObj = Sprite("Pimple Sign");
            tSpa.SteamParticleSystem = Particles("Steam");
            tSpa.PerfumeParticleSystem = Particles("Perfume");
            tSpa.pimpleFinishedParticleSystem = Particles("Pimple Done");
            tSpa.FaceEffectObject = Scenes.Prefab("Face Effect", pEffect => pEffect.AddComponent<AudioSource>().playOnAwake = false);
            tSpa.RingProgressBar = Scenes.Prefab("Ring", pRing => {
                pRing.layer = StartScene.UILayer;
                RingProgressBar tBar = StartScene.Child(pRing, "Bar").AddComponent<RingProgressBar>();
                tBar.ForeGround = StartScene.Child(tBar.gameObject, "Fill");
                tBar.ForeGround.AddComponent<UISprite>();
            });

            GameObject tUi = new GameObject("UI Root (2D) - Spa");
            tUi.layer = StartScene.UILayer;
            GameObject tCategories = StartScene.Child(tUi, "Categories");
            tCategories.tag = "UIPanel_DressCategory";
            tCategories.transform.localPosition = new Vector3(-450f, 300f, 0f);
            tCategories.AddComponent<UIPanel>();
            StartScene.Child(tCategories, "Grid").AddComponent<UIGrid>();
            GameObject tIcons = StartScene.Child(tUi, "Icons");
            tIcons.tag = "UIPanel_DressIcon";
            tIcons.transform.localPosition = new Vector3(300f, -280f, 0f);
            TallenorUITransitionPlayer tIconsTransition = tIcons.AddComponent<TallenorUITransitionPlayer>();
            tIconsTransition.appearAnimationClip = "icons_in";
            tIconsTransition.disappearAnimationClip = "icons_out";
            Animation tIconsAnimation = tIcons.AddComponent<Animation>();
            tIconsAnimation.AddClip(new AnimationClip { length = 0.3f }, "icons_in");
            tIconsAnimation.AddClip(new AnimationClip { length = 0.3f }, "icons_out");
            StartScene.Child(tIcons, "Tray").tag = "SpaTray_Item";
            StartScene.Button<GameUISpriteIDButton>(tUi, "Next", new Vector3(450f, 300f, 0f)).buttonId = GameButtonId.Common_Next;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Perfume", new Vector3(450f, 150f, 0f)).buttonId = GameButtonId.perfume_1;
            tSpa.sceneUIObjectPrefab = tUi;
        });

        Resources.PutPrefab("Prop/nozzle_001", pNozzle => {
            pNozzle.AddComponent<BoxCollider>();
            pNozzle.AddComponent<TweenScale>();
            pNozzle.AddComponent<LookAtTarget>();
            pNozzle.AddComponent<AudioSource>().playOnAwake = false;
            GameObject tWater = StartScene.Child(pNozzle, "Water");
            tWater.AddComponent<ParticleSystem>().playOnAwake = false;
            tWater.AddComponent<AudioSource>().playOnAwake = false;
        });
        foreach (string tSign in new string[] { "sign_yandai", "sign_queban", "sign_bitie" }) {
            Resources.PutPrefab(tSign, pSign => pSign.AddComponent<UISprite>());
        }
        StoreScene.PutLockMask(GameSceneLockMaskType.ShowLockFirst);
    }

    /// <summary>A texture of one colour.</summary>
    public static Texture2D Plain(Color pColor)
    {
        Texture2D tTexture = new Texture2D(64, 64);
        tTexture.SetPixels(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(pColor, 64 * 64)));
        return tTexture;
    }

    /// <summary>A category button of a scene's category grid: its icon in a frame, touchable, with its click sound.</summary>
    public static GameObject CategoryButton(string pName)
    {
        return Scenes.Prefab(pName, pButton => {
            pButton.layer = StartScene.UILayer;
            pButton.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
            pButton.AddComponent<UIPlaySound>();
            GameUIDressCategoryFrameSpriteButton tButton = pButton.AddComponent<GameUIDressCategoryFrameSpriteButton>();
            tButton.target = pButton.AddComponent<UISprite>();
            tButton.frameTarget = StartScene.Child(pButton, "Frame").AddComponent<UISprite>();
        });
    }

    /// <summary>The doll wears the dress the spa gives it; it has the root bone and the face clips the spa plays.</summary>
    private static void Doll(GameObject pDoll)
    {
        Animation tAnimation = pDoll.AddComponent<Animation>();
        foreach (string tClip in new string[] { "face_closeeyes", "face_openeyes", "face_pain", "face_perfume", "face_headup0", "face_headdown0", "face_zhengmian", "face_zhengmian0" }) {
            tAnimation.AddClip(new AnimationClip { length = 0.5f }, tClip);
        }
        StartScene.Child(StartScene.Child(pDoll, "doll"), "doll Pelvis");
    }

    /// <summary>A tray icon: the button sprite, the prop sprite shown while it is dragged and the point it works at.</summary>
    private static GameObject Tool(string pName, bool pIsCucumbers, bool pIsNoseStrip)
    {
        return Scenes.Prefab("Spa Tool " + pName, pTool => {
            pTool.layer = StartScene.UILayer;
            GameUIDragButton tButton = pTool.AddComponent<GameUIDragButton>();
            tButton.uiButtonAtlas = pTool.AddComponent<UISprite>();
            tButton.uiButtonAtlas.SetDimensions(100, 100);
            pTool.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
            pTool.AddComponent<UIPlaySound>();
            pTool.AddComponent<AudioSource>().playOnAwake = false;
            tButton.propButtonAtlas = StartScene.Child(pTool, "Prop").AddComponent<UISprite>();
            tButton.propPoint = StartScene.Child(tButton.propButtonAtlas.gameObject, "Point");
            pTool.AddComponent<UnlockableButton>();
            tButton.isCuke = pIsCucumbers;
            tButton.isNoseStrip = pIsNoseStrip;
        });
    }

    private static GameObject Sprite(string pName)
    {
        return Scenes.Prefab("Spa " + pName, pSprite => {
            pSprite.layer = StartScene.UILayer;
            pSprite.AddComponent<UISprite>().SetDimensions(60, 30);
            pSprite.AddComponent<BoxCollider>().size = new Vector3(60f, 30f, 1f);
        });
    }

    private static GameObject Particles(string pName)
    {
        return Scenes.Prefab("Spa " + pName, pParticles => {
            ParticleSystem tParticles = pParticles.AddComponent<ParticleSystem>();
            tParticles.playOnAwake = false;
            tParticles.loop = false;
            tParticles.duration = 0.3f;
            tParticles.startLifetime = 0.2f;
        });
    }
}

/// <summary>What a player's finger does in the spa: finds the tray's tools and aims them at the face by UV.</summary>
public static class SpaHands
{
    /// <summary>The screen point of a UV of the doll's face.</summary>
    public static Vector2 Face(float pU, float pV)
    {
        Transform tFace = GameObject.Find("stooge").transform.Find("character_face");
        Vector3 tPoint = tFace.TransformPoint(SpaScene.FaceMin + new Vector3(pU, pV, 0f) * SpaScene.FaceSize);
        return Camera.main.WorldToScreenPoint(tPoint);
    }

    /// <summary>The tray's tool for the item, once the tray holds it.</summary>
    public static GameObject Tool(string pItemName)
    {
        foreach (GameUIDragButton tButton in GameObject.FindWithTag("SpaTray_Item").GetComponentsInChildren<GameUIDragButton>()) {
            if (tButton.ItemData != null && tButton.ItemData.name == pItemName) {
                return tButton.gameObject;
            }
        }
        return null;
    }

    /// <summary>The face's paint canvas of a texture property ("_MainTex", or "_DetailTex1" where tools paint).</summary>
    public static Texture2D Canvas(string pProperty)
    {
        return (Texture2D)GameObject.Find("stooge").transform.Find("character_face").GetComponent<Renderer>().material.GetTexture(pProperty);
    }

    /// <summary>Picks the tool up from the tray (the finger moves a little), works it at the face's UVs, lets go.</summary>
    public static void Use(string pItemName, float[,] pMarks, params int[] pOrders)
    {
        GameObject tTool = Tool(pItemName);
        UICamera.Press(tTool, true);
        UICamera.Drag(tTool, new Vector2(-5f, 5f));
        foreach (int i in pOrders) {
            Aim(tTool, Face(pMarks[i, 0], pMarks[i, 1]));
        }
        UICamera.Press(tTool, false);
    }

    /// <summary>Moves the finger so that the held tool's working point comes onto the screen point.</summary>
    public static void Aim(GameObject pTool, Vector2 pScreen)
    {
        Transform tPoint = pTool.GetComponent<GameUIDragButton>().propPoint.transform;
        Vector2 tAt = NGUITools.FindCameraForLayer(pTool.layer).WorldToScreenPoint(tPoint.position);
        UICamera.Drag(pTool, pScreen - tAt);
    }

    /// <summary>Drags the nozzle out and sprays (70 px above the finger) at the face's UVs, a fifth of a second
    /// apart, then lets it go.</summary>
    public static void Rinse(float[,] pMarks, params int[] pOrders)
    {
        Transform tNozzle = GameObject.FindWithTag("Scene_Nozzle_Root").transform.GetChild(0);
        DragRecognizer tDrag = Object.FindObjectOfType<DragRecognizer>();
        Vector2 tAt = Camera.main.WorldToScreenPoint(tNozzle.position);
        tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Started, Position = tAt });
        foreach (int i in pOrders) {
            EngineLoop.Step(6);
            tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = Face(pMarks[i, 0], pMarks[i, 1]) - new Vector2(0f, 70f) });
        }
        tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Ended, Position = tAt });
    }
}
