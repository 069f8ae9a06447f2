using TallenorCommon.GlobalCommon;
using UnityEngine;

/// <summary>
/// Puts in the store's prefabs as the editor's asset database would: the full store (and group B's), the mini store,
/// the purchase process they start, and the lock mask a locked scene shows; and the groom scene as a locked host.
/// </summary>
public static class StoreScene
{
    private static readonly GameStoreProductId[] sFullStoreProducts = {
        GameStoreProductId.Unlock_All, GameStoreProductId.SceneLimitation_Dance, GameStoreProductId.Dresses,
        GameStoreProductId.SceneLimitation_Spa, GameStoreProductId.SceneLimitation_Photo, GameStoreProductId.RemoveAds
    };

    /// <summary>The full store: close and restore buttons and one button (with its price label) per product.</summary>
    public static void PutNormalStore(string pName = "common_normal_store")
    {
        Resources.PutPrefab(pName, pRoot => {
            GameNormalStoreManager tManager = pRoot.AddComponent<GameNormalStoreManager>();
            tManager.uiStoreUIAtlasResourceName = "uiatlas_store";
            tManager.storeProductPurchaseObjectPrefab = PurchasePrefab();
            GameObject tUi = StoreUi("UI - Store");
            StartScene.Button<GameUISpriteIDButton>(tUi, "Restore", new Vector3(300f, -300f, 0f)).buttonId = GameButtonId.Store_Restore;
            for (int i = 0; i < sFullStoreProducts.Length; i++) {
                ProductButton(tUi, sFullStoreProducts[i].ToString(), sFullStoreProducts[i], new Vector3(-375f + 150f * i, 0f, 0f));
            }
            tManager.uiStoreObjectPrefab = tUi;
        });
    }

    /// <summary>The mini store: the "full" bundle button, one button per single product (named as the manager matches
    /// them) when asked, the shop button, the name sprite, the bundle's "Party_buy" parts and the background.</summary>
    public static void PutMiniStore(bool pWithSingles)
    {
        Resources.PutPrefab("common_mini_store", pRoot => {
            GameMiniStoreManager tManager = pRoot.AddComponent<GameMiniStoreManager>();
            tManager.uiStoreUIAtlasResourceName = "uiatlas_store";
            tManager.storeProductPurchaseObjectPrefab = PurchasePrefab();
            GameObject tUi = StoreUi("UI - Mini Store");
            StartScene.Child(tUi, "Texture - Background").AddComponent<UITexture>();
            StartScene.Child(tUi, "Sprite - Name").AddComponent<UISprite>();
            StartScene.Child(StartScene.Child(tUi, "Party_buy"), "Label - Bundle").SetActive(false);
            StartScene.Button<GameUISpriteIDButton>(tUi, "UI - Sprite Button (Id) Shop", new Vector3(300f, -300f, 0f)).buttonId = GameButtonId.Store_Shop;
            ProductButton(tUi, "Button - Full", GameStoreProductId.Unlock_All, new Vector3(-200f, 0f, 0f));
            if (pWithSingles) {
                ProductButton(tUi, "Button - Dresses", GameStoreProductId.Dresses, new Vector3(200f, 0f, 0f));
                ProductButton(tUi, "Button - Dance", GameStoreProductId.SceneLimitation_Dance, new Vector3(200f, 0f, 0f));
                ProductButton(tUi, "Button - Spa", GameStoreProductId.SceneLimitation_Spa, new Vector3(200f, 0f, 0f));
                ProductButton(tUi, "Button - Photo", GameStoreProductId.SceneLimitation_Photo, new Vector3(200f, 0f, 0f));
            }
            tManager.uiStoreObjectPrefab = tUi;
        });
    }

    private static GameObject StoreUi(string pName)
    {
        GameObject tUi = new GameObject(pName);
        tUi.layer = StartScene.UILayer;
        tUi.AddComponent<TallenorUITransitionPlayer>();
        StartScene.Button<GameUISpriteIDButton>(tUi, "Close", new Vector3(440f, 330f, 0f)).buttonId = GameButtonId.Store_Close;
        return tUi;
    }

    private static void ProductButton(GameObject pUi, string pName, GameStoreProductId pProductId, Vector3 pPosition)
    {
        GameUIStoreProductSpriteButton tButton = StartScene.Button<GameUIStoreProductSpriteButton>(pUi, pName, pPosition);
        tButton.storeProductId = pProductId;
        StartScene.Child(tButton.gameObject, "Label - Price").AddComponent<UILabel>();
    }

    private static GameObject PurchasePrefab()
    {
        return Scenes.Prefab("Store Product Purchase", pPurchase => pPurchase.AddComponent<GameStoreProductPurchase>());
    }

    /// <summary>The live button of the open store for a product.</summary>
    public static GameUIStoreProductSpriteButton ProductButton(GameStoreProductId pProductId)
    {
        foreach (GameUIStoreProductSpriteButton tButton in Object.FindObjectsOfType<GameUIStoreProductSpriteButton>()) {
            if (tButton.storeProductId == pProductId && tButton.gameObject.activeInHierarchy) {
                return tButton;
            }
        }
        return null;
    }

    /// <summary>The product's id in the store for the current group.</summary>
    public static string BundleId(GameStoreProductId pProductId)
    {
        return GamePluginManager.ShareManager.StoreProductBundleIdentifier(pProductId);
    }

    /// <summary>The lock mask: its UI with the map, unlock and remaining-time buttons (the latter with its label).</summary>
    public static void PutLockMask(GameSceneLockMaskType pType)
    {
        Resources.PutPrefab("common_scene_lock_mask", pRoot => {
            GameSceneLockMask tMask = pRoot.AddComponent<GameSceneLockMask>();
            tMask.mSelfLockMaskType = pType;
            tMask.lockMaskObjectPrefab = Scenes.Prefab("Scene Lock Mask", pUi => {
                pUi.layer = StartScene.UILayer;
                StartScene.Button<GameUISpriteIDButton>(pUi, "Map", new Vector3(-440f, 330f, 0f)).buttonId = GameButtonId.Common_Map;
                StartScene.Button<GameUISpriteIDButton>(pUi, "Unlock", Vector3.zero).buttonId = GameButtonId.SceneLock_UnLock;
                GameObject tLeftTime = StartScene.Button<GameUISpriteIDButton>(pUi, "Left Time", new Vector3(0f, -200f, 0f)).gameObject;
                tLeftTime.GetComponent<GameUISpriteIDButton>().buttonId = GameButtonId.SceneLock_LeftTime;
                StartScene.Child(tLeftTime, "Label - Time").AddComponent<UILabel>();
            });
        });
    }


    /// <summary>The live lock mask's button with that id.</summary>
    public static GameObject LockButton(GameButtonId pButtonId)
    {
        foreach (GameUISpriteIDButton tButton in GameObject.FindWithTag("Screen_Root").GetComponentsInChildren<GameUISpriteIDButton>(true)) {
            if (tButton.buttonId == pButtonId && tButton.transform.parent.name.StartsWith("Scene Lock Mask")) {
                return tButton.gameObject;
            }
        }
        return null;
    }
}
