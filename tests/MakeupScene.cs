using TallenorCommon.GlobalCommon;
using UnityEngine;

/// <summary>
/// Puts in the make-up's prefab as the editor's asset database holds it: the manager with its category button, its
/// icons (paint icons carry the tool's record), the cleaner, and the scene UI (category grid, sliding icon panel,
/// the draggable tool with its shield, Back and Next), the guide props it loads, and a red lipstick to paint with.
/// </summary>
public static class MakeupScene
{
    public static readonly Color Lipstick = new Color(0.8f, 0.1f, 0.2f, 1f);
    public static readonly Color Rouge = new Color(1f, 0.6f, 0.7f, 1f);

    public static void Put()
    {
        Resources.Put("model_makeup_002/lipstick_001", SpaScene.Plain(Lipstick));
        Resources.Put("model_makeup_002/cheek_001", SpaScene.Plain(Rouge));

        Resources.PutPrefab("scene_manager_makeup", pRoot => {
            GameMakeUpSceneManager tMakeup = pRoot.AddComponent<GameMakeUpSceneManager>();
            tMakeup.uiCategoryButtonObjectPrefab = SpaScene.CategoryButton("Makeup Category");
            GameObject tPaint = Icon("Makeup Paint Icon", true);
            GameObject tDress = Icon("Makeup Dress Icon", false);
            tMakeup.uiIconItemObjectPrefab_lipstick = tPaint;
            tMakeup.uiIconItemObjectPrefab_lip_gloss = tPaint;
            tMakeup.uiIconItemObjectPrefab_rouge = tPaint;
            tMakeup.uiIconItemObjectPrefab_eyeshadow = tPaint;
            tMakeup.uiIconItemObjectPrefab_eyeline = tPaint;
            tMakeup.uiIconItemObjectPrefab_eyebrows_shap = tDress;
            tMakeup.uiIconItemObjectPrefab_eyelash = tDress;
            tMakeup.uiIconItemObjectPrefab_pupil = tDress;
            tMakeup.uiIconItemObjectPrefab_painting = tDress;
            tMakeup.uiIconItemObjectPrefab_Cleaner = Scenes.Prefab("Makeup Cleaner", pCleaner => {
                pCleaner.layer = StartScene.UILayer;
                pCleaner.AddComponent<UISprite>().SetDimensions(100, 100);
                pCleaner.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
                pCleaner.AddComponent<GameMakeupCleanerController>().selectSprite = StartScene.Child(pCleaner, "Select");
            });

            GameObject tUi = new GameObject("UI Root (2D) - MakeUp");
            tUi.layer = StartScene.UILayer;
            GameObject tCategories = StartScene.Child(tUi, "Categories");
            tCategories.tag = "UIPanel_DressCategory";
            tCategories.transform.localPosition = new Vector3(-450f, 300f, 0f);
            tCategories.AddComponent<UIPanel>();
            StartScene.Child(tCategories, "Grid").AddComponent<UIGrid>();
            GameObject tIcons = StartScene.Child(tUi, "Icons");
            tIcons.tag = "UIPanel_DressIcon";
            tIcons.transform.localPosition = new Vector3(0f, -300f, 0f);
            tIcons.AddComponent<TallenorUITransitionPlayer>();
            tIcons.AddComponent<UIScrollView>();
            tIcons.AddComponent<UIPanel>();
            StartScene.Child(tIcons, "Grid").AddComponent<UIGrid>();
            GameObject tTool = StartScene.Child(tUi, "Tool");
            tTool.AddComponent<UISprite>().SetDimensions(60, 120);
            tTool.AddComponent<BoxCollider>().size = new Vector3(60f, 120f, 1f);
            GameObject tShield = StartScene.Child(tUi, "Shield");
            tShield.AddComponent<BoxCollider>().enabled = false;
            tTool.AddComponent<GameMakeupToolController>().targetShieldTrans = tShield.transform;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Back", new Vector3(-450f, -330f, 0f)).buttonId = GameButtonId.Common_Back;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Next", new Vector3(450f, -330f, 0f)).buttonId = GameButtonId.Common_Next;
            tMakeup.sceneUIObjectPrefab = tUi;
        });
        foreach (string tGuide in new string[] { "Prop/spa@yanxian", "Prop/spa@yanying", "Prop/spa@saihong", "Prop/spa@zuichun" }) {
            Resources.PutPrefab(tGuide, null);
        }
    }

    /// <summary>An icon of the icon grid; a paint icon records where its tool works: 40 px above the finger.</summary>
    private static GameObject Icon(string pName, bool pPaints)
    {
        return Scenes.Prefab(pName, pIcon => {
            pIcon.layer = StartScene.UILayer;
            UISprite tSprite = pIcon.AddComponent<UISprite>();
            tSprite.SetDimensions(100, 100);
            pIcon.AddComponent<BoxCollider>();
            pIcon.AddComponent<UIPlaySound>();
            GameUIDressIconSpriteButton tButton = pIcon.AddComponent<GameUIDressIconSpriteButton>();
            tButton.target = tSprite;
            tButton.selectTarget = StartScene.Child(pIcon, "Select").AddComponent<UISprite>();
            if (pPaints) {
                pIcon.AddComponent<GameUIButtonRecordScript>().targetWorkPos = new Vector3(0f, 40f, 0f);
            }
        });
    }
}

/// <summary>What a player's finger does in the make-up: finds icons, works the tool at the bride's face by UV.</summary>
public static class MakeupHands
{
    /// <summary>The face the make-up paints: the bride's first morphing mesh, a unit square of UVs.</summary>
    public static Transform Face()
    {
        return GameObject.FindWithTag("Player").GetComponentInChildren<MegaMorph>().transform;
    }

    public static Color FaceColor(float pU, float pV)
    {
        return ((Texture2D)Face().GetComponent<Renderer>().material.mainTexture).GetPixelBilinear(pU, pV);
    }

    /// <summary>The icon grid's icon of the item (or "__clear" and "__{category}_cleaner" buttons), once shown.</summary>
    public static GameObject Icon(string pName)
    {
        Transform tGrid = GameObject.FindWithTag("UIPanel_DressIcon").GetComponentInChildren<UIGrid>().transform;
        foreach (Transform tIcon in tGrid) {
            if (tIcon.name == pName || tIcon.name == "_" + pName) {
                return tIcon.gameObject;
            }
        }
        return null;
    }

    public static GameObject Category(string pName)
    {
        foreach (GameUIDressCategoryFrameSpriteButton tButton in Object.FindObjectsOfType<GameUIDressCategoryFrameSpriteButton>()) {
            if (tButton.ItemData.Name == pName) {
                return tButton.gameObject;
            }
        }
        return null;
    }

    /// <summary>Takes the tool (the finger moves a little and the step's brush loads), works it at the face's UVs,
    /// lets go.</summary>
    public static void Paint(params Vector2[] pUVs)
    {
        GameMakeupToolController tTool = Object.FindObjectOfType<GameMakeupToolController>();
        UICamera.Press(tTool.gameObject, true);
        UICamera.Drag(tTool.gameObject, new Vector2(-5f, 5f));
        EngineLoop.Step(6);
        Camera tUiCamera = NGUITools.FindCameraForLayer(tTool.gameObject.layer);
        foreach (Vector2 tUV in pUVs) {
            Vector2 tAt = tUiCamera.WorldToScreenPoint(tTool.transform.TransformPoint(tTool.TargetButtonRecord.targetWorkPos));
            Vector2 tFace = Camera.main.WorldToScreenPoint(Face().TransformPoint(new Vector3(tUV.x - 0.5f, tUV.y - 0.5f, 0f)));
            UICamera.Drag(tTool.gameObject, tFace - tAt);
        }
        UICamera.Press(tTool.gameObject, false);
    }
}
