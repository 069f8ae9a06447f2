/*
 * Drives the Dress scene end to end through simulated clicks, gestures and engine steps. It covers
 * unlocking an item by video or by a store purchase, dressing and tinting it, picking an item by
 * tapping the bride, turning, raising and zooming her, and leaving for the map or for makeup. Each
 * test starts with DressScene.Enter and waits with Game.RunUntil wherever the game reacts over
 * several frames. The two helpers at the end replay a one-finger drag and the unlock-then-dress
 * sequence.
 */
using TallenorCommon.DressOrganization;
using UnityEngine;
using Xunit;

public class DressTests
{
    [Fact]
    public void AnIconUnlockedByAVideoDressesTheBrideTheColourButtonTintsTheItemItsIconTakesItOffAndBackGoesToTheMap()
    {
        DressScene.Enter();
        TallenorDressController tDress = TallenorDressController.SharedController;
        // Baseline on entry: six categories in this order, the dress icons with dress_001 locked,
        // and no popup message queued, so the later message checks show what this visit changed.
        Assert.Equal(new string[] { "dress", "hair", "shoes", "jewelry", "veil", "bouquet" }, DressScene.Categories());
        Assert.Equal(new string[] { "dress_001", "dress_011", "dress_016", "dress_017" }, DressScene.Icons());
        Assert.True(DressScene.Icon("dress_001").Locked);
        Assert.Equal(PopupMessageTypes.msg_Empty, GameData.SharedData.GetNextMessageType());

        // Once a video is made ready, hair_014 offers its free unlock (IsGetFreeShowed), unlike
        // dress_011 in the store test, which shows no such offer.
        TallenorAdRewardController.SharedController.StandInMakeAdReady();
        UICamera.Click(DressScene.Category("hair"));
        Game.RunUntil(() => DressScene.IconsShown() && DressScene.Icon("hair_014") != null);
        GameUIDressIconSpriteButton tIcon = DressScene.Icon("hair_014");
        Assert.True(tIcon.Locked && tIcon.IsGetFreeShowed);
        // The first click only unlocks the item through the video and does not dress it; a second
        // click is needed to put it on.
        UICamera.Click(tIcon.gameObject);
        Game.RunUntil(() => !tIcon.Locked);
        Assert.False(tDress.StyleItemIsDressed("hair_014"));

        UICamera.Click(tIcon.gameObject);
        Game.RunUntil(() => tDress.StyleItemIsDressed("hair_014"));
        // The worn item is a renderer from the hair asset, parented under the scene's character
        // transform, and dressing queues msg_FromDressup as the next message.
        SkinnedMeshRenderer tHair = tDress.mDressedSytleItemLinkedRenderers["hair_014"];
        Assert.Equal("asset_hair_001_item_014", tHair.name);
        Assert.Same(GameMainController.SharedController.SceneCharacterTrans, tHair.transform.parent);
        Assert.Equal(PopupMessageTypes.msg_FromDressup, GameData.SharedData.GetNextMessageType());

        // The colour button writes into the _Graycolor shader property of the worn item's
        // material, not into its main colour.
        UICamera.Click(GameObject.Find("Red"));
        Assert.Equal(DressScene.Red, tHair.material.GetColor("_Graycolor"));
        UICamera.Click(tIcon.gameObject);
        Game.RunUntil(() => !tDress.StyleItemIsDressed("hair_014"));
        // Unity destroys objects at the end of the frame, so one more step is needed before the
        // renderer compares false as destroyed.
        EngineLoop.Step(1);
        Assert.False(tHair);

        // Leaving by Back marks the dress-up as entered, leaves isFristLockGroomScene at 0, and
        // makes msg_FirstFromCover the next message.
        UICamera.Click(Scenes.Button(GameButtonId.Common_Back));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Assert.True(GameData.SharedData.isEnterDressUp);
        Assert.Equal(0, PlayerPrefs.GetInt("isFristLockGroomScene"));
        Assert.Equal(PopupMessageTypes.msg_FirstFromCover, GameData.SharedData.GetNextMessageType());
    }

    [Fact]
    public void ATapOnTheBridePicksTheItemTappedDragsTurnOrRaiseHerAndPinchesZoom()
    {
        DressScene.Enter();
        // Registers a quad under the hair asset's resource path, giving the worn hair real
        // geometry for the tap below.
        Resources.Put("model_hair_002/asset_hair_001_item_014", DressScene.Quad());
        SkinnedMeshRenderer tHair = DressUnlockedItem("hair", "hair_014");
        UICamera.Click(DressScene.Category("dress"));
        Game.RunUntil(() => DressScene.IconsShown() && DressScene.Icon("dress_001") != null);
        // After 75 steps the character effect has stopped, so its playing again after the tap
        // shows that the tap started it.
        EngineLoop.Step(75);
        ParticleSystem tEffect = GameObject.FindWithTag("Scene_Character_ParticleEffect").GetComponent<ParticleSystem>();
        Assert.False(tEffect.isPlaying);

        // Screen point of a spot one unit along the hair's local y axis, projected through the
        // main camera, used as the tap position.
        Vector2 tOnHair = Camera.main.WorldToScreenPoint(tHair.transform.TransformPoint(new Vector3(0f, 1f, 0f)));
        GameObject.FindObjectOfType<TapRecognizer>().Raise(new TapGesture { Position = tOnHair });
        Game.RunUntil(() => DressScene.IconsShown() && DressScene.Icon("hair_014") != null);
        // The tap switches to the hair category, selects the tapped item's icon and plays the
        // effect, and leaves no MeshCollider on the renderer.
        Assert.True(DressScene.Category("hair").GetComponent<GameUIDressCategoryFrameSpriteButton>().Selected);
        Assert.True(DressScene.Icon("hair_014").Selected);
        Assert.True(tEffect.isPlaying);
        Assert.Null(tHair.GetComponent<MeshCollider>());
        EngineLoop.Step(75);

        Transform tBride = GameMainController.SharedController.SceneCharacterTrans;
        Transform tContent = GameObject.FindWithTag("Scene_Content_Root").transform;
        float tAngle = tBride.localEulerAngles.y;
        // A 40-pixel drag to the right (2 up) turns the bride by -20 degrees. Both angles pass
        // through WrapAngle, so a turn across 0/360 still compares equal to 3 decimals.
        Drag(new Vector2(500f, 400f), new Vector2(40f, 2f));
        Assert.Equal(TallenorCommon.GlobalCommon.TallenorGlobalDefs.WrapAngle(tAngle - 20f), TallenorCommon.GlobalCommon.TallenorGlobalDefs.WrapAngle(tBride.localEulerAngles.y), 3);
        Vector3 tPosition = tContent.position;
        // A purely vertical drag raises the content root instead of turning her, and leaves its x
        // unchanged.
        Drag(new Vector2(500f, 400f), new Vector2(0f, 50f));
        Assert.True(tContent.position.y > tPosition.y);
        Assert.Equal(tPosition.x, tContent.position.x, 4);

        PinchRecognizer tPinch = GameObject.FindObjectOfType<PinchRecognizer>();
        // From scale 1, a pinch delta of 25 gives 1.2; the huge deltas that follow show the zoom
        // held between 1 and 6.
        tPinch.Raise(new PinchGesture { Phase = ContinuousGesturePhase.Started, Position = new Vector2(500f, 400f) });
        tPinch.Raise(new PinchGesture { Phase = ContinuousGesturePhase.Updated, Position = new Vector2(500f, 400f), Delta = 25f });
        Assert.Equal(1.2f, tContent.localScale.x, 4);
        tPinch.Raise(new PinchGesture { Phase = ContinuousGesturePhase.Updated, Position = new Vector2(500f, 400f), Delta = 1000f });
        Assert.Equal(6f, tContent.localScale.x, 4);
        tPinch.Raise(new PinchGesture { Phase = ContinuousGesturePhase.Updated, Position = new Vector2(500f, 400f), Delta = -1000f });
        Assert.Equal(1f, tContent.localScale.x, 4);
    }

    [Fact]
    public void ALockedIconWithoutAVideoOpensTheDressesStoreWhosePurchaseUnlocksTheIconsAndNextLeavesForMakeup()
    {
        DressScene.Enter();
        // PutMiniStore sets up the single-product store that is cast to GameMiniStoreManager
        // below. No video was made ready, so dress_011 shows no free offer.
        DressScene.PutMiniStore();
        GameUIDressIconSpriteButton tIcon = DressScene.Icon("dress_011");
        Assert.False(tIcon.IsGetFreeShowed);

        UICamera.Click(tIcon.gameObject);
        Game.RunUntil(() => GameObject.Find("Dresses") != null && GameStoreController.SharedController.StoreManager.StoreIsProcessing);
        Assert.Equal(GameStoreProductId.Dresses, ((GameMiniStoreManager)GameStoreController.SharedController.StoreManager).SingleStoreProductId);
        Assert.True(tIcon.Locked);
        // A click on the store's Dresses button with no purchase recorded keeps the store
        // processing and leaves the icon locked.
        EngineLoop.Step(2);
        UICamera.Click(GameObject.Find("Dresses"));
        EngineLoop.Step(5);
        Assert.True(GameStoreController.SharedController.StoreIsProcessing);
        Assert.True(tIcon.Locked);

        // Once Unibiller has recorded the unlock_dresses purchase, the next click completes it and
        // unlocks every dress icon.
        Unibiller.RecordPurchase("unlock_dresses", "unlock_dresses");
        UICamera.Click(GameObject.Find("Dresses"));
        Game.RunUntil(() => !GameStoreController.SharedController.StoreIsProcessing);
        Assert.All(DressScene.Icons(), pName => Assert.False(DressScene.Icon(pName).Locked));
        UICamera.Click(tIcon.gameObject);
        Game.RunUntil(() => TallenorDressController.SharedController.StyleItemIsDressed("dress_011"));

        // Next moves on to the Makeup scene, and the Dress scene has already been left without any
        // RunUntil wait.
        UICamera.Click(Scenes.Button(GameButtonId.Common_Next));
        Assert.Equal(GameSceneId.Makeup, DressScene.NextSceneId());
        Assert.False(Game.InScene(GameSceneId.Dress));
    }

    private static void Drag(Vector2 pStart, Vector2 pMove)
    {
        // Replays a drag as Started, Updated and Ended gestures on the drag recognizer whose
        // RequiredFingerCount is 1. The Started delta is a tenth of the move and the Updated delta
        // is the whole move, so the 40-pixel turn carries 4 pixels and then 40.
        DragRecognizer tDrag = System.Array.Find(GameObject.FindObjectsOfType<DragRecognizer>(), pRecognizer => pRecognizer.RequiredFingerCount == 1);
        tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Started, Position = pStart, DeltaMove = pMove * 0.1f });
        tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = pStart + pMove, DeltaMove = pMove });
        tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Ended, Position = pStart + pMove });
    }

    /// <summary>Opens the category with a video ready, unlocks the item by watching it, then dresses it.</summary>
    private static SkinnedMeshRenderer DressUnlockedItem(string pCategory, string pItem)
    {
        TallenorAdRewardController.SharedController.StandInMakeAdReady();
        UICamera.Click(DressScene.Category(pCategory));
        Game.RunUntil(() => DressScene.IconsShown() && DressScene.Icon(pItem) != null);
        GameUIDressIconSpriteButton tIcon = DressScene.Icon(pItem);
        UICamera.Click(tIcon.gameObject);
        Game.RunUntil(() => !tIcon.Locked);
        // The second click on the now-unlocked icon dresses it, and the renderer returned is
        // looked up by item name in the controller's map of dressed items.
        UICamera.Click(tIcon.gameObject);
        Game.RunUntil(() => TallenorDressController.SharedController.StyleItemIsDressed(pItem));
        return TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers[pItem];
    }
}
