/*
 * Drives the photo scene end to end with simulated clicks, gestures, key presses and engine
 * frames, and checks scene state after each step. Each test starts with PhotoScene.Enter. Before
 * each assertion it waits with Game.RunUntil or EngineLoop.Step so that transitions and coroutines
 * can finish. The tests read game-wide singletons such as GameData.SharedData, GameMainController
 * and PlayerPrefs, so their results depend on the state the scene leaves there. The private Drag
 * helper gives the one-finger drag recognizer a started, an updated and an ended gesture in that
 * order, and both the background pan and the character move depend on that order.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PhotoTests
{
    [Fact]
    public void ThePhotoSceneBoughtAtItsLockShootsAWatermarkedPhotoThatTheAlbumButtonSavesAndBackGoesToTheMainMenu()
    {
        PhotoScene.Enter();
        // Entering is expected to leave the photo scene unlocked in the shared game data.
        Assert.True(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Photo));
        Assert.Equal(PhotoScene.Images[0], PhotoScene.Image);
        // Builds a 32x16 all-red logo and registers it under the watermark resource name, so its
        // footprint in the saved screenshot can be found by colour.
        Texture2D tLogo = new Texture2D(32, 16);
        for (int i = 0; i < 32 * 16; i++) {
            tLogo.SetPixel(i % 32, i / 32, Color.red);
        }
        Resources.Put("photo_watermark_logo", tLogo);
        // Removes any earlier screenshot and album so that the later existence check and the
        // one-file count only see files from this run.
        string tPath = GameMainController.SharedController.ScreenshotPath;
        string tAlbum = Path.Combine(Application.persistentDataPath, "Photos");
        if (Directory.Exists(tAlbum)) {
            Directory.Delete(tAlbum, true);
        }
        File.Delete(tPath);

        UICamera.Click(Scenes.Button(GameButtonId.Common_Shoot));
        // Waits on two conditions: the Album button must exist and the preview transition must
        // report itself shown, because the screenshot is only read after that.
        Game.RunUntil(() => GameObject.Find("Album") != null && GameObject.Find("Photo Preview").GetComponent<TallenorCommon.GlobalCommon.TallenorUITransitionPlayer>().IsShowed);
        // The 2x2 size only serves as a start, because LoadImage resizes the texture to the
        // decoded image.
        Texture2D tPhoto = new Texture2D(2, 2);
        tPhoto.LoadImage(File.ReadAllBytes(tPath));
        Assert.Equal(Screen.width, tPhoto.width);
        // The logo is expected at a margin of width/64 from the right and height/64 from the
        // bottom, because texture y counts up from the bottom. On a 1024x768 screen the margins
        // are 16 and 12, so the logo covers x 976..1007 and y 12..27, and x 975 is black.
        Assert.Equal(Color.red, tPhoto.GetPixel(Screen.width - 32 - Screen.width / 64, Screen.height / 64));
        Assert.Equal(Color.red, tPhoto.GetPixel(Screen.width - 1 - Screen.width / 64, Screen.height / 64 + 15));
        Assert.Equal(Color.black, tPhoto.GetPixel(Screen.width - 33 - Screen.width / 64, Screen.height / 64));
        // The preview is expected to offer no Facebook button.
        Assert.Null(GameObject.Find("Facebook"));
        Assert.Equal(Screen.width, GameObject.Find("Photo").GetComponent<UITexture>().mainTexture.width);

        UICamera.Click(GameObject.Find("Album"));
        // Waits for exactly one file in the album folder, then checks that it is a byte-for-byte
        // copy of the screenshot.
        Game.RunUntil(() => Directory.Exists(tAlbum) && Directory.GetFiles(tAlbum).Length == 1);
        Assert.Equal(File.ReadAllBytes(tPath), File.ReadAllBytes(Directory.GetFiles(tAlbum)[0]));
        EngineLoop.Step(2);
        UICamera.Click(GameObject.Find("Close"));
        // Closing the preview is expected to destroy the screenshot capture component, and the
        // preview object with it.
        Game.RunUntil(() => GameObject.FindObjectOfType<GameScreenshotCapture>() == null);
        Assert.Null(GameObject.Find("Photo Preview"));

        UICamera.Click(Scenes.Button(GameButtonId.Common_Back));
        Game.RunUntil(() => Game.InScene(GameSceneId.Main));
        // Leaving through Back is expected to record in the shared data that the photo scene was
        // entered.
        Assert.True(GameData.SharedData.isEnterPhoto);
    }

    [Fact]
    public void TheImagesTurnWithButtonsAndSwipesADragPansTheImageTheCameraModeAndTheAlbumLeaveTheImageInUse()
    {
        PhotoScene.Enter();
        // Gives the second image a 512x128 texture; that image is the one in use when the
        // background pan is checked further down.
        Resources.Put(PhotoScene.Images[1], new Texture2D(512, 128) { name = PhotoScene.Images[1] });
        UICamera.Click(Scenes.Button(GameButtonId.Photo_ImageNext));
        Game.RunUntil(() => PhotoScene.Image == PhotoScene.Images[1]);
        // Two Prev clicks from index 1 go 1 → 0 → 2, so stepping back from the first image wraps
        // to Images[2].
        UICamera.Click(Scenes.Button(GameButtonId.Photo_ImagePrev));
        UICamera.Click(Scenes.Button(GameButtonId.Photo_ImagePrev));
        Game.RunUntil(() => PhotoScene.Image == PhotoScene.Images[2]);

        SwipeRecognizer tSwipe = GameObject.FindObjectOfType<SwipeRecognizer>();
        // Projects the centre of the character collider to the screen, so the first swipe starts
        // on the bride and not on the background.
        Vector2 tOnBride = Camera.main.WorldToScreenPoint(GameObject.FindWithTag("Scene_Character_Root").GetComponent<CapsuleCollider>().bounds.center);
        tSwipe.Raise(new SwipeGesture { Position = tOnBride, StartPosition = tOnBride, Direction = FingerGestures.SwipeDirection.Left });
        EngineLoop.Step(2);
        // A swipe that starts on the character must leave the image unchanged.
        Assert.Equal(PhotoScene.Images[2], PhotoScene.Image);
        Vector2 tOnBackground = new Vector2(100f, 600f);
        // On the background a left swipe moves forward (2 wraps to 0) and each right swipe moves
        // back (0 to 2, then 2 to 1).
        tSwipe.Raise(new SwipeGesture { Position = tOnBackground, StartPosition = tOnBackground, Direction = FingerGestures.SwipeDirection.Left });
        Game.RunUntil(() => PhotoScene.Image == PhotoScene.Images[0]);
        tSwipe.Raise(new SwipeGesture { Position = tOnBackground, StartPosition = tOnBackground, Direction = FingerGestures.SwipeDirection.Right });
        Game.RunUntil(() => PhotoScene.Image == PhotoScene.Images[2]);
        tSwipe.Raise(new SwipeGesture { Position = tOnBackground, StartPosition = tOnBackground, Direction = FingerGestures.SwipeDirection.Right });
        Game.RunUntil(() => PhotoScene.Image == PhotoScene.Images[1]);

        UITexture tImage = PhotoScene.Background.CurrImageBackgroundTrans.GetComponent<UITexture>();
        float tX = tImage.uvRect.x;
        GameObject tTip = GameObject.FindWithTag("Tips_MoveBackground");
        Assert.True(tTip.activeSelf);
        // Dragging the background 100 px to the left must raise uvRect.x. It must also hide the
        // move tip and store 1 under its preference key, so the tip stays hidden later.
        Drag(tOnBackground, new Vector2(-100f, 0f));
        Assert.True(tImage.uvRect.x > tX);
        Assert.False(tTip.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("moveBackgroundTip"));

        // After the mode switch and 30 frames the scene is expected to still be in image mode,
        // with the image visible and no camera background created.
        UICamera.Click(Scenes.Button(GameButtonId.Photo_ModeSwitch));
        EngineLoop.Step(30);
        Assert.Equal(GamePhotoSceneBgController.BackgroundMode.ImageMode, PhotoScene.Background.CurrBackgroundMode);
        Assert.True(tImage.gameObject.activeInHierarchy);
        Assert.Null(PhotoScene.Background.CurrCameraBackgroundTrans);

        // The album button must not change the image in use, and Next then still steps on from it
        // (1 to 2).
        UICamera.Click(Scenes.Button(GameButtonId.Photo_ImageAlbum));
        EngineLoop.Step(5);
        Assert.Equal(PhotoScene.Images[1], PhotoScene.Image);
        UICamera.Click(Scenes.Button(GameButtonId.Photo_ImageNext));
        Game.RunUntil(() => PhotoScene.Image == PhotoScene.Images[2]);

        // Escape leaves the photo scene for the map.
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
    }

    [Fact]
    public void TheGroomJoinsInTheDoublePoseATapShowsTheFocusRingGesturesMoveTurnAndZoomThePairTheEffectsAlternateAndNextLeavesForTheGroom()
    {
        PhotoScene.Enter();
        Transform tRoot = GameObject.FindWithTag("Scene_Character_Root").transform;
        Animation tBride = GameMainController.SharedController.SceneCharacterTrans.GetComponent<Animation>();
        Transform tGroom = tRoot.Find("DoubleCharacterParentTrans/groom");
        // In the single pose the groom under the double-character parent is hidden.
        Assert.False(tGroom.gameObject.activeSelf);

        // After the switch the groom shows, the button shows the single-pose sprite and the root
        // collider grows to a radius of 0.3.
        UICamera.Click(Scenes.Button(GameButtonId.Photo_SingleToDouble));
        EngineLoop.Step(2);
        Assert.True(tGroom.gameObject.activeSelf);
        Assert.Equal("bride_photo_single", Scenes.Button(GameButtonId.Photo_SingleToDouble).GetComponent<UISprite>().spriteName);
        Assert.Equal(0.3f, tRoot.GetComponent<CapsuleCollider>().radius);
        // Finds whichever of the listed pose clips the bride is playing; the groom must be playing
        // the same clip.
        string tPose = System.Array.Find(new string[] { "photo_001", "photo_02_001", "photo_003", "photo_004", "photo_005", "breath_01" }, pClip => tBride.IsPlaying(pClip));
        Assert.NotNull(tPose);
        Assert.True(tGroom.GetComponent<Animation>().IsPlaying(tPose));

        // A tap on the background shows the focus ring, which must hide itself within the RunUntil
        // limit.
        GameObject.FindObjectOfType<TapRecognizer>().Raise(new TapGesture { Position = new Vector2(100f, 600f) });
        GameObject tFocus = GameObject.Find("Focus");
        Assert.True(tFocus.activeSelf);
        Game.RunUntil(() => !tFocus.activeSelf);

        Vector3 tPosition = tRoot.position;
        Vector2 tOnPair = Camera.main.WorldToScreenPoint(tRoot.GetComponent<CapsuleCollider>().bounds.center);
        // A one-finger drag of 60 px upward that starts on the pair must raise the root's y
        // position.
        Drag(tOnPair, new Vector2(0f, 60f));
        Assert.True(tRoot.position.y > tPosition.y);
        PinchRecognizer tPinch = GameObject.FindObjectOfType<PinchRecognizer>();
        // The expected scales imply a start scale of 0.85. A pinch delta of 10 multiplies it by
        // 1.08 to 0.918, and a delta of -1000 stops at the lower bound of 0.5.
        tPinch.Raise(new PinchGesture { Phase = ContinuousGesturePhase.Started, Position = tOnPair });
        tPinch.Raise(new PinchGesture { Phase = ContinuousGesturePhase.Updated, Position = tOnPair, Delta = 10f });
        Assert.Equal(0.85f * 1.08f, tRoot.localScale.x, 4);
        tPinch.Raise(new PinchGesture { Phase = ContinuousGesturePhase.Updated, Position = tOnPair, Delta = -1000f });
        Assert.Equal(0.5f, tRoot.localScale.x, 4);
        DragRecognizer tTwoFingers = System.Array.Find(GameObject.FindObjectsOfType<DragRecognizer>(), pRecognizer => pRecognizer.RequiredFingerCount == 2);
        // A two-finger drag of -60 px is expected to turn the groom's parent by +30 degrees about
        // y, which is half a degree per pixel with the sign reversed.
        Quaternion tTurned = tGroom.parent.localRotation * Quaternion.Euler(0f, 30f, 0f);
        tTwoFingers.Raise(new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = tOnPair, DeltaMove = new Vector2(-60f, 0f) });
        Assert.True(Quaternion.Angle(tTurned, tGroom.parent.localRotation) < 0.01f);

        // Switching back hides the groom and restores the radius of 0.1.
        UICamera.Click(Scenes.Button(GameButtonId.Photo_SingleToDouble));
        Assert.False(tGroom.gameObject.activeSelf);
        Assert.Equal(0.1f, tRoot.GetComponent<CapsuleCollider>().radius);

        // Each Common_Effect click must start the particle system again after the test stops it;
        // Photo_Effect must start it as well.
        ParticleSystem tEffect = GameObject.FindWithTag("Scene_Character_ParticleEffect").GetComponent<ParticleSystem>();
        Assert.False(tEffect.isPlaying);
        UICamera.Click(Scenes.Button(GameButtonId.Common_Effect));
        Assert.True(tEffect.isPlaying);
        tEffect.Stop();
        UICamera.Click(Scenes.Button(GameButtonId.Common_Effect));
        Assert.True(tEffect.isPlaying);
        tEffect.Stop();
        UICamera.Click(Scenes.Button(GameButtonId.Photo_Effect));
        Assert.True(tEffect.isPlaying);

        UICamera.Click(Scenes.Button(GameButtonId.Common_Next));
        // From the double pose, Next is expected to make GroomDress the next scene.
        Assert.Equal(GameSceneId.GroomDress, DressScene.NextSceneId());
    }

    [Fact]
    public void LeavingInTheDoublePoseTakesTheGroomAwayAndTheSceneComesBackInTheSinglePose()
    {
        PhotoScene.Enter();
        Transform tRoot = GameObject.FindWithTag("Scene_Character_Root").transform;
        UICamera.Click(Scenes.Button(GameButtonId.Photo_SingleToDouble));
        // The double pose widens the shared root collider, which the steps below expect to be
        // undone when leaving.
        Assert.Equal(0.3f, tRoot.GetComponent<CapsuleCollider>().radius);

        // Back to the map: the bride's collider is her own again.
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Assert.Equal(0.1f, tRoot.GetComponent<CapsuleCollider>().radius);

        // In again: single, and one tap brings the new groom in.
        UICamera.Click(Scenes.Button(GameButtonId.Map_Photo));
        Game.RunUntil(() => Game.InScene(GameSceneId.Photo));
        // Looks the groom up again after re-entry and checks that he is hidden and the collider is
        // narrow.
        Transform tGroom = tRoot.Find("DoubleCharacterParentTrans/groom");
        Assert.False(tGroom.gameObject.activeSelf);
        Assert.Equal(0.1f, tRoot.GetComponent<CapsuleCollider>().radius);
        UICamera.Click(Scenes.Button(GameButtonId.Photo_SingleToDouble));
        Assert.True(tGroom.gameObject.activeSelf);
        // One click is enough to enter the double pose again, with the button sprite switched.
        Assert.Equal("bride_photo_single", Scenes.Button(GameButtonId.Photo_SingleToDouble).GetComponent<UISprite>().spriteName);
    }

    private static void Drag(Vector2 pStart, Vector2 pMove)
    {
        // Picks the recognizer that needs exactly one finger, so the two-finger turn recognizer is
        // not used.
        DragRecognizer tDrag = System.Array.Find(GameObject.FindObjectsOfType<DragRecognizer>(), pRecognizer => pRecognizer.RequiredFingerCount == 1);
        tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Started, Position = pStart });
        tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = pStart + pMove, DeltaMove = pMove });
        tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Ended, Position = pStart + pMove });
    }
}
