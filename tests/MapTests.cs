/*
 * Runs the map scene end to end. MapScene.Start boots a fresh game in which every destination
 * scene's manager stays disabled, and MapScene.Enter walks from Main to the map. Each test then
 * clicks, presses Escape or raises gestures, stepping the loop until a condition holds. The tests
 * cover the zoom before each scene switch, which buildings are greyed as locked, the idle hand-off
 * of the groom scene, the first-launch tutorial, when the rating popup asks, the pan and pinch
 * limits, and the gesture hint row. Helpers at the end raise gestures, make a Main-and-back round
 * trip and read a building's grey.
 */
using System;
using TallenorCommon.SceneManagement;
using UnityEngine;
using Xunit;

public class MapTests
{
    [Fact]
    public void EachBuildingZoomsTheMapTowardItselfThenSwitchesToItsScene()
    {
        // Button, scene, zoom, and where the zoom brings the map: the building to the middle, the height kept
        // within the background's (Photo and Makeup 70 higher first).
        foreach (Tuple<GameButtonId, GameSceneId, float, Vector2> tCase in new Tuple<GameButtonId, GameSceneId, float, Vector2>[] {
            Tuple.Create(GameButtonId.Map_PlayerChoose, GameSceneId.PlayerChoose, 1f, Vector2.zero),
            Tuple.Create(GameButtonId.Map_SPA, GameSceneId.Spa, 2f, new Vector2(400f, -384f)),
            Tuple.Create(GameButtonId.Map_Makeup, GameSceneId.Makeup, 2.3f, new Vector2(0f, -384f)),
            Tuple.Create(GameButtonId.Map_Dressup, GameSceneId.Dress, 2f, new Vector2(-400f, -384f)),
            Tuple.Create(GameButtonId.Map_Dance, GameSceneId.GroomDress, 2f, new Vector2(-800f, -384f)),
            Tuple.Create(GameButtonId.Map_Role, GameSceneId.Role, 2f, new Vector2(800f, 384f)),
            Tuple.Create(GameButtonId.Map_Photo, GameSceneId.Photo, 2.4f, new Vector2(480f, 384f)) }) {
            // Each case starts a fresh game, so the map's scale and position begin from their
            // defaults whatever earlier cases did.
            MapScene.Start();
            MapScene.Enter();
            Transform tMap = GameObject.Find("Map").transform;

            // Item1 is the building's button, Item2 the scene it leads to, Item3 the zoom and
            // Item4 the map position the zoom ends at.
            UICamera.Click(Scenes.Button(tCase.Item1));
            // A zoom of 1, the PlayerChoose case, skips the zoom checks and only waits for the
            // switch.
            if (tCase.Item3 != 1f) {
                // The scale must reach exactly the zoom within 4 seconds while the scene is still
                // the map, so the switch comes after the zoom.
                Game.RunUntil(() => tMap.localScale == Vector3.one * tCase.Item3, 4f);
                Assert.True(Game.InScene(GameSceneId.Map));
                // Precision 0 rounds positions to whole units before comparing.
                Assert.Equal(tCase.Item4.x, tMap.localPosition.x, 0);
                Assert.Equal(tCase.Item4.y, tMap.localPosition.y, 0);
            }
            // The switch is done once the manager found under the main controller reports the
            // case's scene.
            Game.RunUntil(() => MapScene.Current != null && MapScene.Current.SceneId == tCase.Item2);
        }
    }

    [Fact]
    public void LockedScenesGreyTheirBuildingsUntilTheFirstIdleSpellHandsTheGroomSceneOver()
    {
        MapScene.Start();
        MapScene.Enter();
        // The phone's news button, under the map's UI root, stays hidden until the groom scene is
        // handed over.
        GameObject tNews = GameObject.Find("UI Root (2D) - Map").transform.Find("Phone - News").gameObject;

        // Spa, Photo and the dance building, which leads to GroomDress, start greyed; Role,
        // Makeup, Dress-up and Store do not.
        foreach (GameButtonId tButtonId in new GameButtonId[] { GameButtonId.Map_SPA, GameButtonId.Map_Photo, GameButtonId.Map_Dance }) {
            Assert.True(Greyed(tButtonId));
        }
        foreach (GameButtonId tButtonId in new GameButtonId[] { GameButtonId.Map_Role, GameButtonId.Map_Makeup, GameButtonId.Map_Dressup, GameButtonId.Map_Store }) {
            Assert.False(Greyed(tButtonId));
        }
        // The map has played for a second and a half by the time the switch has finished.
        EngineLoop.Step(8 * 30);
        // After these frames the dance building is still greyed and the phone still hidden, so the
        // hand-off has not come yet.
        Assert.True(Greyed(GameButtonId.Map_Dance));
        Assert.False(tNews.activeSelf);

        // Within the next second of run time the dance building loses its grey and the unlock is
        // stored: GetInt's default of 1 means a 0 was written.
        Game.RunUntil(() => !Greyed(GameButtonId.Map_Dance), 1f);
        Assert.Equal(0, PlayerPrefs.GetInt("isFristLockGroomScene", 1));
        // Only the groom scene is unlocked; Spa stays greyed.
        Assert.True(Greyed(GameButtonId.Map_SPA));
        // The news button appears within a tenth of a second after the unlock and plays its sound.
        Game.RunUntil(() => tNews.activeSelf, 0.1f);
        Assert.True(tNews.GetComponent<AudioSource>().isPlaying);

        // The phone tells of it; the next idle spell only raises an idle message.
        UICamera.Click(Scenes.Button(GameButtonId.Map_PhoneNews));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Invitation_Close) != null);
        // The popup opened from the phone after the hand-off carries msg_FirstFromCover.
        Assert.Equal(PopupMessageTypes.msg_FirstFromCover, GameObject.FindObjectOfType<GameUiInvitationAutoController>().PopupMessageType);
        UICamera.Click(Scenes.Button(GameButtonId.Invitation_Close));
        Game.RunUntil(() => !tNews.activeSelf);
        // Once closed, the news button hides, then comes back by itself within 10.5 seconds.
        Game.RunUntil(() => tNews.activeSelf, 10.5f);
        UICamera.Click(Scenes.Button(GameButtonId.Map_PhoneNews));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Invitation_Close) != null);
        // This second opening carries msg_IdleTimeout instead, and the groom scene stays unlocked.
        Assert.Equal(PopupMessageTypes.msg_IdleTimeout, GameObject.FindObjectOfType<GameUiInvitationAutoController>().PopupMessageType);
        Assert.False(Greyed(GameButtonId.Map_Dance));
    }

    [Fact]
    public void OnTheFirstLaunchTheTutorialLeadsToTheBrideChoiceOrToThePhone()
    {
        // Start(true) does not store isFristOpenGame as 0, so the game runs as on its first
        // launch.
        GameMainController tController = MapScene.Start(true);
        MapScene.Enter();
        Game.RunUntil(() => Scenes.Button(GameButtonId.Map_Tutorial_SelectRole) != null);
        Assert.Null(Scenes.Button(GameButtonId.Map_Tutorial_PhoneNews));
        // The tutorial offers the bride choice and not the phone, and the main screen mask's
        // collider is enabled meanwhile.
        Assert.True(tController.MainScreenMask.GetComponent<Collider>().enabled);
        // No idle hand-off while the first launch lasts.
        EngineLoop.Step(11 * 30);
        Assert.True(Greyed(GameButtonId.Map_Dance));

        UICamera.Click(Scenes.Button(GameButtonId.Map_Tutorial_SelectRole));
        Game.RunUntil(() => MapScene.Current != null && MapScene.Current.SceneId == GameSceneId.PlayerChoose);
        // Following the tutorial into PlayerChoose turns the mask's collider off.
        Assert.False(tController.MainScreenMask.GetComponent<Collider>().enabled);

        // With a bride chosen, the tutorial shows the phone, which opens the invitation.
        MapScene.Start(true);
        // Set after Start but before Enter, a chosen bride makes the tutorial show the phone
        // instead.
        GameData.SharedData.IsSelectedBride = true;
        MapScene.Enter();
        Game.RunUntil(() => Scenes.Button(GameButtonId.Map_Tutorial_PhoneNews) != null);
        Assert.Null(Scenes.Button(GameButtonId.Map_Tutorial_SelectRole));
        UICamera.Click(Scenes.Button(GameButtonId.Map_Tutorial_PhoneNews));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Invitation_Close) != null);
        // Opening the invitation removes the tutorial's phone button.
        Assert.Null(Scenes.Button(GameButtonId.Map_Tutorial_PhoneNews));

        // Back closes the tutorial on the way to the Main menu.
        tController = MapScene.Start(true);
        MapScene.Enter();
        Game.RunUntil(() => Scenes.Button(GameButtonId.Map_Tutorial_SelectRole) != null);
        // Escape during the tutorial goes back to Main, removes the tutorial button and turns the
        // mask's collider off.
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Main));
        Assert.Null(Scenes.Button(GameButtonId.Map_Tutorial_SelectRole));
        Assert.False(tController.MainScreenMask.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void TheRatingPopupComesAfterThreeScenesOrADanceAndAsksAgainUntilRatedFedBackOrToldNot()
    {
        MapScene.Start();
        // appLinkUrl is the address the rate button opens; Application.lastOpenedURL shows that it
        // was opened.
        GamePluginManager.ShareManager.appLinkUrl = "market://details?id=wedding";
        GameData tData = GameData.SharedData;
        // With canShowRetausPopup set before entering, the rating popup appears on arrival.
        tData.canShowRetausPopup = true;
        MapScene.Enter();
        Game.RunUntil(() => Scenes.Button(GameButtonId.Gutaus_GoGutaus) != null);
        UICamera.Click(Scenes.Button(GameButtonId.Gutaus_GoGutaus));
        Assert.Equal("market://details?id=wedding", Application.lastOpenedURL);
        Game.RunUntil(() => Scenes.Button(GameButtonId.Gutaus_GoGutaus) == null);
        // Rating closes the popup and stores isShowPopupLater as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("isShowPopupLater"));
        tData.isEnterSpa = tData.isEnterMakeup = tData.isEnterDressUp = true;
        // After rating, even three visited scenes do not bring the popup back, and no GameRetaus
        // is left.
        Assert.False(ReturnToMapAsks());
        Assert.Null(GameObject.FindObjectOfType<GameRetaus>());

        MapScene.Start();
        tData = GameData.SharedData;
        tData.isEnterSpa = tData.isEnterRole = true;
        MapScene.Enter();
        EngineLoop.Step(5);
        // Two visited scenes are not enough: five frames after arriving there is no popup.
        Assert.Null(Scenes.Button(GameButtonId.Gutaus_Close));
        tData.isEnterPhoto = true;
        // A third visited scene makes the next return ask, and the three scene flags are cleared,
        // so the count starts over.
        Assert.True(ReturnToMapAsks());
        Assert.False(tData.isEnterSpa || tData.isEnterRole || tData.isEnterPhoto);
        // Back closes the popup, not the map; it asks again next time.
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Scenes.Button(GameButtonId.Gutaus_Close) == null);
        Assert.True(Game.InScene(GameSceneId.Map));
        // Escape leaves isShowPopupLater at 0, so the popup may ask again.
        Assert.Equal(0, PlayerPrefs.GetInt("isShowPopupLater"));
        tData.canShowRetausPopup = true;
        Assert.True(ReturnToMapAsks());
        // The ask-later switch is built switched on; clicking it and then closing stops further
        // asks, even with canShowRetausPopup set again.
        UICamera.Click(Scenes.Button(GameButtonId.Gutaus_Point));
        UICamera.Click(Scenes.Button(GameButtonId.Gutaus_Close));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Gutaus_Close) == null);
        tData.canShowRetausPopup = true;
        Assert.False(ReturnToMapAsks());

        // Feedback swaps the rating popup for the feedback popup, and asks no more.
        GameMainController tController = MapScene.Start();
        GameData.SharedData.canShowRetausPopup = true;
        MapScene.Enter();
        Game.RunUntil(() => Scenes.Button(GameButtonId.Gutaus_FeedBack) != null);
        UICamera.Click(Scenes.Button(GameButtonId.Gutaus_FeedBack));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Gutaus_Close) == null);
        Assert.True(GameObject.Find("Feedback Popup").GetComponent<TallenorCommon.GlobalCommon.TallenorUITransitionPlayer>().IsShowed);
        Assert.Equal(1, PlayerPrefs.GetInt("isShowPopupLater"));
        // Feedback closes the rating popup, shows the feedback popup, stores isShowPopupLater as 1
        // and keeps the mask's collider on while feedback is up.
        Assert.True(tController.MainScreenMask.GetComponent<Collider>().enabled);
        UICamera.Click(Scenes.Button(GameButtonId.FeedBack_Close));
        // Closing feedback removes both the feedback popup and the GameRetaus root, and turns the
        // mask's collider off.
        Game.RunUntil(() => GameObject.Find("Feedback Popup") == null && GameObject.FindObjectOfType<GameRetaus>() == null);
        Assert.False(tController.MainScreenMask.GetComponent<Collider>().enabled);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void PanAndPinchKeepTheMapCoveringTheScreen()
    {
        MapScene.Start();
        MapScene.Enter();
        Transform tMap = GameObject.Find("Map").transform;
        // Of the map's drag recognizers, the one that needs a single finger is the one that pans.
        DragRecognizer tDrag = System.Array.Find(GameObject.FindObjectsOfType<DragRecognizer>(), pDrag => pDrag.RequiredFingerCount == 1);
        PinchRecognizer tPinch = GameObject.FindObjectOfType<PinchRecognizer>();

        // The map (1366 x 768 on a 1024 x 768 screen) pans no further than its edges.
        Drag(tDrag, new Vector2(1000f, 1000f));
        // The map is 342 units wider than the screen and exactly as tall, so it pans at most (1366
        // - 1024) / 2 = 171 right and 0 vertically.
        Assert.Equal(new Vector3(171f, 0f, 0f), tMap.localPosition);
        // Zoomed in twice, it pans to its new edges; zoomed out, it never gets smaller than the screen.
        Pinch(tPinch, 1000f);
        // A pinch delta of 1000 leaves the scale at exactly 2, so the zoom stops there.
        Assert.Equal(Vector3.one * 2f, tMap.localScale);
        Drag(tDrag, new Vector2(1000f, 1000f));
        // At scale 2 the map is 2732 by 1536, so the limits become (2732 - 1024) / 2 = 854 and
        // (1536 - 768) / 2 = 384.
        Assert.Equal(new Vector3(854f, 384f, 0f), tMap.localPosition);
        Pinch(tPinch, -1000f);
        Assert.Equal(Vector3.one, tMap.localScale);
        // Zooming back to 1 pulls the position inside the scale-1 limits again, from (854, 384) to
        // (171, 0).
        Assert.Equal(new Vector3(171f, 0f, 0f), tMap.localPosition);
        // The pinch is recorded as used for the map's gesture hint.
        Assert.True(GameData.SharedData.GestureIconIsUsed(GameSceneId.Map, TallenorGestureType.Pinch));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AUsedGestureHidesItsHintAndTheOthersCloseUpTheRow()
    {
        GameMainController tController = Game.Start();
        // The gesture panel is found by its tag, without entering the map.
        GameGesturePanel tPanel = GameObject.FindWithTag("UIPanel_GestureIcon").GetComponent<GameGesturePanel>();
        Transform tDrag = tPanel.gestureIconTranses[0], tTwoFingers = tPanel.gestureIconTranses[1], tPinch = tPanel.gestureIconTranses[2];
        tController.GesturePromptResetIcons(GameSceneId.Photo, TallenorGestureType.Drag, TallenorGestureType.TwoFingerDrag, TallenorGestureType.Pinch);
        EngineLoop.Step(31);
        // The hints are laid out 110 apart, so after 31 frames the third, pinch, sits at x 220.
        Assert.Equal(new Vector3(220f, 0f, 0f), tPinch.localPosition);

        // Using drag hides its hint at once; after 31 more frames the other two close up to 0 and
        // 110.
        tController.GesturePromptGestureUsed(GameSceneId.Photo, TallenorGestureType.Drag);
        Assert.False(tDrag.gameObject.activeSelf);
        EngineLoop.Step(31);
        Assert.Equal(Vector3.zero, tTwoFingers.localPosition);
        Assert.Equal(new Vector3(110f, 0f, 0f), tPinch.localPosition);
        // The use is stored under the scene and gesture names joined by an underscore.
        Assert.Equal(1, PlayerPrefs.GetInt("Photo_Drag"));

        // Used in that scene, its hint is not shown there again; elsewhere it is.
        tController.GesturePromptResetIcons(GameSceneId.Photo, TallenorGestureType.Drag, TallenorGestureType.Pinch);
        Assert.False(tDrag.gameObject.activeSelf);
        Assert.True(tPinch.gameObject.activeSelf);
        // The stored use is per scene, so for Dress the drag hint shows again.
        tController.GesturePromptResetIcons(GameSceneId.Dress, TallenorGestureType.Drag);
        Assert.True(tDrag.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Raises a whole one-finger drag from (500, 400): started, one update carrying the whole move
    /// as DeltaMove, then ended where it stopped.
    /// </summary>
    private static void Drag(DragRecognizer pDrag, Vector2 pMove)
    {
        Vector2 tFrom = new Vector2(500f, 400f);
        pDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Started, Position = tFrom });
        pDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = tFrom + pMove, DeltaMove = pMove });
        pDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Ended, Position = tFrom + pMove });
    }

    /// <summary>
    /// Raises a pinch at (500, 400) whose single update carries the whole delta; in the pan test a
    /// positive delta zooms in and a negative one zooms out.
    /// </summary>
    private static void Pinch(PinchRecognizer pPinch, float pDelta)
    {
        Vector2 tAt = new Vector2(500f, 400f);
        pPinch.Raise(new PinchGesture { Phase = ContinuousGesturePhase.Started, Position = tAt });
        pPinch.Raise(new PinchGesture { Phase = ContinuousGesturePhase.Updated, Position = tAt, Delta = pDelta });
        pPinch.Raise(new PinchGesture { Phase = ContinuousGesturePhase.Ended, Position = tAt });
    }

    /// <summary>
    /// Leaves the map with Escape for Main, comes back and, after five frames, tells whether the
    /// rating popup's close button exists, that is whether it asked.
    /// </summary>
    private static bool ReturnToMapAsks()
    {
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Main));
        MapScene.Enter();
        EngineLoop.Step(5);
        return Scenes.Button(GameButtonId.Gutaus_Close) != null;
    }

    /// <summary>
    /// A building counts as greyed only when both its sprite and its child named Sprite carry this
    /// grey with alpha 1.
    /// </summary>
    private static bool Greyed(GameButtonId pButtonId)
    {
        Transform tButton = Scenes.Button(pButtonId).transform;
        Color tGrey = new Color(0.61f, 0.61f, 0.61f);
        return tButton.GetComponent<UISprite>().color == tGrey && tButton.Find("Sprite").GetComponent<UISprite>().color == tGrey;
    }
}
