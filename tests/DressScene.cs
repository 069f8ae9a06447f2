using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using UnityEngine;

/// <summary>
/// The Dress scene's prefab as the editor holds it: the manager with its category button, icon and empty-cell
/// prefabs and the unlock effect; its UI with the category panel and the icon panel (each with a grid), the
/// Back and Next buttons and two colour buttons.
/// </summary>
public static class DressScene
{
    public static readonly Color Red = new Color(1f, 0f, 0f, 1f);

    public static void Put()
    {
        Resources.PutPrefab("scene_manager_dress", pRoot => {
            GameDressSceneManager tManager = pRoot.AddComponent<GameDressSceneManager>();
            tManager.uiCategoryButtonObjectPrefab = Scenes.Prefab("Dress Category", pButton => {
                GameUIDressCategoryFrameSpriteButton tCategory = Widget<GameUIDressCategoryFrameSpriteButton>(pButton);
                tCategory.target = pButton.GetComponent<UISprite>();
                tCategory.frameTarget = StartScene.Child(pButton, "Frame").AddComponent<UISprite>();
            });
            tManager.uiIconItemObjectPrefab = Scenes.Prefab("Dress Icon", pIcon => {
                Widget<GameUIDressIconSpriteButton>(pIcon).target = pIcon.GetComponent<UISprite>();
                foreach (string tPart in new string[] { "select", "default", "lock", "getfree", "new", "background" }) {
                    StartScene.Child(pIcon, "Sprite - " + tPart).AddComponent<UISprite>();
                }
            });
            tManager.uiIconItemEmptyObjectPrefab = Scenes.Prefab("Dress Icon Empty", pEmpty => pEmpty.AddComponent<UISprite>());
            tManager.unlockEffectPrefab = Scenes.Prefab("Unlock Effect", pEffect => pEffect.AddComponent<ParticleSystem>());

            GameObject tUi = new GameObject("UI Root (2D) - Dress");
            tUi.layer = StartScene.UILayer;
            GameObject tCategories = StartScene.Child(tUi, "Categories");
            tCategories.AddComponent<TallenorUITransitionPlayer>();
            GameObject tCategoryPanel = StartScene.Child(tCategories, "Panel");
            tCategoryPanel.tag = "UIPanel_DressCategory";
            tCategoryPanel.AddComponent<UIPanel>();
            StartScene.Child(tCategoryPanel, "Grid").AddComponent<UIGrid>();
            GameObject tIcons = StartScene.Child(tUi, "Icons");
            tIcons.tag = "UIPanel_DressIcon";
            tIcons.AddComponent<TallenorUITransitionPlayer>();
            tIcons.AddComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 240f, 600f);
            tIcons.AddComponent<UIScrollView>();
            UIGrid tGrid = StartScene.Child(tIcons, "Grid").AddComponent<UIGrid>();
            tGrid.maxPerLine = 2;
            tGrid.cellWidth = 100f;
            tGrid.cellHeight = 100f;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Back", new Vector3(-440f, -330f, 0f)).buttonId = GameButtonId.Common_Back;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Next", new Vector3(440f, -330f, 0f)).buttonId = GameButtonId.Common_Next;
            GameObject tColors = StartScene.Child(tUi, "Colors");
            ColorButton(tColors, "White", Color.white, true);
            ColorButton(tColors, "Red", Red, false);
            tManager.sceneUIObjectPrefab = tUi;
        });
    }

    /// <summary>The mini store a locked icon opens: the whole bundle and the dresses, each with its price label.</summary>
    public static void PutMiniStore()
    {
        Resources.PutPrefab("common_mini_store", pRoot => {
            GameMiniStoreManager tStore = pRoot.AddComponent<GameMiniStoreManager>();
            tStore.storeProductPurchaseObjectPrefab = Scenes.Prefab("Store Purchase", pPurchase => pPurchase.AddComponent<GameStoreProductPurchase>());
            tStore.uiStoreObjectPrefab = Scenes.Prefab("Mini Store", pPopup => {
                pPopup.layer = StartScene.UILayer;
                pPopup.AddComponent<TallenorUITransitionPlayer>();
                Product(pPopup, "Full", GameStoreProductId.Unlock_All);
                Product(pPopup, "Dresses", GameStoreProductId.Dresses);
                StartScene.Button<GameUISpriteIDButton>(pPopup, "Close", new Vector3(300f, 200f, 0f)).buttonId = GameButtonId.Store_Close;
            });
        });
    }

    private static void Product(GameObject pPopup, string pName, GameStoreProductId pProductId)
    {
        GameUIStoreProductSpriteButton tButton = StartScene.Button<GameUIStoreProductSpriteButton>(pPopup, pName, Vector3.zero);
        tButton.storeProductId = pProductId;
        tButton.priceLabel = StartScene.Child(tButton.gameObject, "Price").AddComponent<UILabel>();
    }

    /// <summary>Opens the app again on a device where the game was played before (no first-launch tutorial), puts in
    /// the map, goes from the Main menu to the map and through the building into the scene.</summary>
    public static void EnterFromMap(GameButtonId pBuilding, GameSceneId pSceneId, System.Action pPutScene)
    {
        EngineLoop.Reset();
        PlayerPrefs.SetInt("isFristOpenGame", 0);
        PlayerPrefs.Save();
        Game.Start(true);
        Scenes.PutMap();
        pPutScene();
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        UICamera.Click(Scenes.Button(pBuilding));
        Game.RunUntil(() => Game.InScene(pSceneId));
    }

    /// <summary>The scene the controller has been told to switch to.</summary>
    public static GameSceneId NextSceneId()
    {
        return (GameSceneId)typeof(GameMainController).GetField("mWillEnteredSceneId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(GameMainController.SharedController);
    }

    public static void Enter()
    {
        EnterFromMap(GameButtonId.Map_Dressup, GameSceneId.Dress, Put);
        Game.RunUntil(IconsShown);
    }

    /// <summary>The style categories of the category buttons shown, in order.</summary>
    public static string[] Categories()
    {
        return System.Array.ConvertAll(Object.FindObjectsOfType<GameUIDressCategoryFrameSpriteButton>(), pButton => pButton.ItemData.Name);
    }

    public static GameObject Category(string pName)
    {
        return System.Array.Find(Object.FindObjectsOfType<GameUIDressCategoryFrameSpriteButton>(), pButton => pButton.ItemData.Name == pName).gameObject;
    }

    /// <summary>The items of the icons shown (the grid's fillers left out), in order.</summary>
    public static string[] Icons()
    {
        List<string> tNames = new List<string>();
        foreach (GameUIDressIconSpriteButton tIcon in Object.FindObjectsOfType<GameUIDressIconSpriteButton>()) {
            if (tIcon.ItemData != null) {
                tNames.Add(tIcon.ItemData.itemInfo.name);
            }
        }
        return tNames.ToArray();
    }

    /// <summary>The icon panel has come in: its icons take clicks.</summary>
    public static bool IconsShown()
    {
        return GameObject.FindWithTag("UIPanel_DressIcon").GetComponent<TallenorUITransitionPlayer>().IsShowed;
    }

    public static GameUIDressIconSpriteButton Icon(string pItemName)
    {
        return System.Array.Find(Object.FindObjectsOfType<GameUIDressIconSpriteButton>(), pIcon => pIcon.ItemData != null && pIcon.ItemData.itemInfo.name == pItemName);
    }

    /// <summary>A dressed item's mesh: a 2 x 2 quad standing at the item's origin, so a tap can find it.</summary>
    public static Mesh Quad()
    {
        Mesh tMesh = new Mesh();
        tMesh.vertices = new Vector3[] { new Vector3(-1f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(1f, 2f, 0f), new Vector3(-1f, 2f, 0f) };
        tMesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        return tMesh;
    }

    private static void ColorButton(GameObject pParent, string pName, Color pColor, bool pIsDefault)
    {
        GameDressColorButton tButton = StartScene.Button<GameDressColorButton>(pParent, pName, new Vector3(pIsDefault ? 300f : 400f, 300f, 0f));
        tButton.mainColor = pColor;
        tButton.isDefult = pIsDefault;
        TweenScale tTween = tButton.gameObject.AddComponent<TweenScale>();
        tTween.from = Vector3.zero;
        tTween.enabled = false;
    }

    /// <summary>A touchable widget on the prefab's root: sprite, collider, click sound.</summary>
    private static T Widget<T>(GameObject pRoot) where T : Component
    {
        pRoot.layer = StartScene.UILayer;
        pRoot.AddComponent<UISprite>().SetDimensions(100, 100);
        pRoot.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
        pRoot.AddComponent<UIPlaySound>();
        return pRoot.AddComponent<T>();
    }
}
