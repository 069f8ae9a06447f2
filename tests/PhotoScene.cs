using TallenorCommon.GlobalCommon;
using UnityEngine;

/// <summary>
/// The Photo scene's prefab as the editor holds it: the manager and its background controller with the preset
/// images; its UI with the shoot, mode, camera, album, image, single/double, effect, Next and Back buttons, the
/// "move the background" tip and the focus ring. Also what it loads: the groom, the lock put over the scene while
/// it is not bought, and the screenshot capture with its flash clip and preview popup.
/// </summary>
public static class PhotoScene
{
    public static readonly string[] Images = { "photo_bg_01", "photo_bg_02", "photo_bg_03" };

    public static void Put()
    {
        Resources.PutPrefab("scene_manager_photo", pRoot => {
            GamePhotoSceneManager tManager = pRoot.AddComponent<GamePhotoSceneManager>();
            pRoot.AddComponent<GamePhotoSceneBgController>().backgroundImageNames = Images;
            tManager.sceneBackgroundObjectPrefab = Scenes.Prefab("Photo Background", pBackground => pBackground.AddComponent<UITexture>().SetDimensions(1366, 768));

            GameObject tUi = new GameObject("UI Root (2D) - Photo");
            tUi.layer = StartScene.UILayer;
            GameButtonId[] tButtonIds = { GameButtonId.Common_Shoot, GameButtonId.Photo_CameraSwitch, GameButtonId.Photo_ImageAlbum, GameButtonId.Photo_ImagePrev,
                GameButtonId.Photo_ImageNext, GameButtonId.Common_Effect, GameButtonId.Photo_Effect, GameButtonId.Common_Next, GameButtonId.Common_Back };
            for (int i = 0; i < tButtonIds.Length; i++) {
                StartScene.Button<GameUISpriteIDButton>(tUi, tButtonIds[i].ToString(), new Vector3(-440f + 110f * i, -330f, 0f)).buttonId = tButtonIds[i];
            }
            StartScene.Button<GameUISwitchSpriteIDButton>(tUi, "Mode Switch", new Vector3(440f, 330f, 0f)).buttonId = GameButtonId.Photo_ModeSwitch;
            StartScene.Button<GameUISwitchSpriteIDButton>(tUi, "Single To Double", new Vector3(440f, 220f, 0f)).buttonId = GameButtonId.Photo_SingleToDouble;
            StartScene.Child(tUi, "Tip - Move Background").tag = "Tips_MoveBackground";
            GameObject tFocus = StartScene.Child(tUi, "Focus");
            tFocus.tag = "Photo_Focus_Effect";
            tFocus.AddComponent<TweenScale>().enabled = false;
            tManager.sceneUIObjectPrefab = tUi;
        });
        Scenes.PutGrooms();
        StoreScene.PutLockMask(GameSceneLockMaskType.ShowLockFirst);
        Resources.PutPrefab("common_screenshot_capture", pRoot => {
            pRoot.AddComponent<Animation>().AddClip(new AnimationClip(), "ScreenshotCapture_Flash");
            pRoot.AddComponent<AudioSource>().playOnAwake = false;
            pRoot.AddComponent<GameScreenshotCapture>().previewPopupObjectPrefab = Scenes.Prefab("Photo Preview", pPopup => {
                pPopup.layer = StartScene.UILayer;
                pPopup.AddComponent<TallenorUITransitionPlayer>();
                GameObject tPhoto = StartScene.Child(pPopup, "Photo");
                tPhoto.AddComponent<UITexture>().SetDimensions(400, 300);
                tPhoto.AddComponent<GameUIPopupPhotoContent>();
                GameObject tGrid = StartScene.Child(pPopup, "Buttons");
                tGrid.AddComponent<UIGrid>().cellWidth = 100f;
                StartScene.Button<GameUISpriteIDButton>(tGrid, "Album", Vector3.zero).buttonId = GameButtonId.Share_PhotoAlbum;
                StartScene.Button<GameUISpriteIDButton>(tGrid, "Facebook", Vector3.zero).buttonId = GameButtonId.Share_Facebook;
                StartScene.Button<GameUISpriteIDButton>(tGrid, "Close", Vector3.zero).buttonId = GameButtonId.Share_Closed;
            });
        });
    }

    /// <summary>Goes from the map into the Photo scene, which its lock buys on the way in: the store has the
    /// purchase on record (the test's own call), as for a player who pays.</summary>
    public static void Enter()
    {
        DressScene.EnterFromMap(GameButtonId.Map_Photo, GameSceneId.Photo, () => {
            Put();
            Unibiller.RecordPurchase("unlock_photo", "unlock_photo");
        });
        Game.RunUntil(() => GameObject.FindObjectOfType<GameSceneLockMask>() == null && Background.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.ImageMode);
    }

    public static GamePhotoSceneBgController Background {
        get { return GameObject.FindObjectOfType<GamePhotoSceneBgController>(); }
    }

    /// <summary>The name of the image the background shows.</summary>
    public static string Image {
        get { return Background.CurrImageBackgroundTrans.name; }
    }
}
