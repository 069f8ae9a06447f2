/*
 * Drives the program into its Wedding scene with clicks, key presses and runs of the loop until a
 * condition holds, then checks the loaded level, objects, music, camera and ring state. One test
 * takes the full path from the Map through GroomDress into the Wedding, unlocks a ring by video,
 * dresses it and goes on to the Dance. The other two start from EnterWedding: one unlocks the
 * rings with a mini store purchase, the other leaves for the Map by the Map button or Escape.
 */
using UnityEngine;
using Xunit;

public class WeddingTests
{
    /// <summary>The program on the Map, with the Wedding and Dance scenes put in, switched into the Wedding.</summary>
    private static void EnterWedding()
    {
        Game.Start();
        Scenes.PutMap();
        WeddingScene.Put();
        DanceScene.Put();
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        // The Wedding is switched to straight from the Map, so tests using this setup never pass
        // through GroomDress or choose a groom.
        WeddingScene.SwitchTo(GameSceneId.Wedding);
        Game.RunUntil(() => Game.InScene(GameSceneId.Wedding));
    }

    [Fact]
    public void TheCeremonyPlaysThenTheChosenRingIsDressedAndTheDanceFollows()
    {
        // As the program goes: the first idle on the Map opens the grooms; the chosen one is taken to the wedding.
        ChooseScenes.ToMap();
        WeddingScene.Put();
        DanceScene.Put();
        // GroomDress becomes enterable only after time on the Map, so the loop waits for that
        // flag, with 15f passed as the limit.
        Game.RunUntil(() => GameData.SharedData.IsSceneAllowEnter(GameSceneId.GroomDress), 15f);
        ChooseScenes.Enter(GameButtonId.Map_Dance, GameSceneId.GroomDress);
        // An ad is made ready before Role_Confirm; the test then expects the Wedding to follow
        // that click.
        TallenorAdRewardController.SharedController.StandInMakeAdReady();
        UICamera.Click(Scenes.Button(GameButtonId.Role_Confirm));
        Game.RunUntil(() => Game.InScene(GameSceneId.Wedding));
        GameMainController tController = GameMainController.SharedController;
        Assert.Equal("Wedding", Application.loadedLevelName);
        // groom_001 under the scene root is the groom carried over from GroomDress.
        Assert.NotNull(GameObject.Find("WeddingSceneRoot").transform.Find("groom_001"));
        Assert.True(tController.BgMusicIsPlaying(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Wedding_Ceremony)));

        // The ceremony's first five parts, the camera following its rig, then the ring panel comes in.
        Animation tCamera = GameObject.FindWithTag("weddingCameraAnim").GetComponent<Animation>();
        Game.RunUntil(() => tCamera.IsPlaying("camera_part3"));
        // While the ceremony plays, the main camera sits exactly at the weddingCamera rig's
        // position.
        Assert.Equal(GameObject.FindWithTag("weddingCamera").transform.position, Camera.main.transform.position);
        TweenPosition tRingPanel = GameObject.FindWithTag("UIPanel_DressIcon").GetComponent<TweenPosition>();
        // The ring panel starts at its tween's from position and slides to to; by the time it
        // arrives, the camera animation has stopped.
        Assert.Equal(tRingPanel.from, tRingPanel.transform.localPosition);
        Game.RunUntil(() => tRingPanel.transform.localPosition == tRingPanel.to);
        Assert.False(tCamera.isPlaying);

        // The rings: the first shown chosen, all locked; the model ring is rebound to the animated ring's bones.
        GameUIDressIconSpriteButton[] tRings = GameObject.Find("Grid").GetComponentsInChildren<GameUIDressIconSpriteButton>();
        Assert.Equal(3, tRings.Length);
        Transform tBrideRing = GameObject.FindWithTag("weddingBrideRing").transform;
        SkinnedMeshRenderer tRingCopy = tBrideRing.Find("ring_new").GetComponent<SkinnedMeshRenderer>();
        // The copied ring has a single bone, Bone_Ring, and shares Pre_Ring_obj's mesh.
        Assert.Equal(new Transform[] { tBrideRing.Find("Bone_Ring") }, tRingCopy.bones);
        Assert.Same(GameObject.Find("Pre_Ring_obj").GetComponent<SkinnedMeshRenderer>().sharedMesh, tRingCopy.sharedMesh);
        Assert.True(tRings[0].Selected);

        // A video unlocks a ring (the others then show their lock); picked, it is dressed, hidden and copied to the
        // animated ring.
        Assert.True(tRings[1].Locked && tRings[1].IsGetFreeShowed);
        UICamera.Click(tRings[1].gameObject);
        Game.RunUntil(() => !tRings[1].Locked);
        // After that unlock, ring 2 stays locked with no video offer; the second test shows that
        // such a ring leads to the store.
        Assert.True(tRings[2].Locked && !tRings[2].IsGetFreeShowed);

        // A second click on the now unlocked ring selects it, and the RingEffect particles start
        // as it is dressed.
        UICamera.Click(tRings[1].gameObject);
        Game.RunUntil(() => GameObject.Find("RingEffect").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(tRings[1].Selected && !tRings[0].Selected);
        Transform tDressed = GameObject.FindWithTag("Player").transform.Find("ring_002");
        Assert.False(tDressed.gameObject.activeSelf);
        // The dressed ring_002 on Player is hidden, and its mesh is the one now shown on the
        // bride's animated ring.
        Assert.Same(tDressed.GetComponent<SkinnedMeshRenderer>().sharedMesh, tBrideRing.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh);

        // Next: the last part with the rings, then the Dance.

        UICamera.Click(Scenes.Button(GameButtonId.Common_Next));
        // Common_Next starts camera_part6, in which both the groom's and the bride's rings
        // animate.
        Game.RunUntil(() => tCamera.IsPlaying("camera_part6"));
        Assert.True(GameObject.FindWithTag("weddingGroomRing").GetComponent<Animation>().isPlaying);
        Assert.True(tBrideRing.GetComponent<Animation>().isPlaying);
        Game.RunUntil(() => Game.InScene(GameSceneId.Dance));
        Assert.Equal("Dance", Application.loadedLevelName);
        // Once the Dance is loaded, the Wedding's root is gone.
        Assert.Null(GameObject.Find("WeddingSceneRoot"));
    }

    [Fact]
    public void ALockedRingWithoutAVideoOpensTheMiniStoreWhosePurchaseUnlocksTheRingsAndSkipGoesToTheDance()
    {
        EnterWedding();
        TweenPosition tRingPanel = GameObject.FindWithTag("UIPanel_DressIcon").GetComponent<TweenPosition>();
        Game.RunUntil(() => tRingPanel.transform.localPosition == tRingPanel.to);
        GameUIDressIconSpriteButton[] tRings = GameObject.Find("Grid").GetComponentsInChildren<GameUIDressIconSpriteButton>();
        Assert.True(tRings[2].Locked && !tRings[2].IsGetFreeShowed);

        UICamera.Click(tRings[2].gameObject);
        // Clicking a locked ring with no video opens the mini store; the wait lasts until a store
        // manager exists and is processing.
        Game.RunUntil(() => GameStoreController.SharedController.StoreManager != null && GameStoreController.SharedController.StoreManager.StoreIsProcessing);
        Assert.Equal(GameStoreProductId.Dresses, ((GameMiniStoreManager)GameStoreController.SharedController.StoreManager).SingleStoreProductId);
        string tBundle = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Dresses);
        // A purchase is recorded under the Dresses bundle identifier before its button is clicked.
        Unibiller.RecordPurchase(tBundle, tBundle);
        UICamera.Click(GameObject.Find("Button - Dresses"));
        // The store manager goes back to null when the store closes, and by then every ring is
        // unlocked.
        Game.RunUntil(() => GameStoreController.SharedController.StoreManager == null);
        Assert.DoesNotContain(tRings, pRing => pRing.Locked);

        // Map_Dance leaves the ring choice and goes to the Dance.
        UICamera.Click(Scenes.Button(GameButtonId.Map_Dance));
        Game.RunUntil(() => Game.InScene(GameSceneId.Dance));
    }

    [Fact]
    public void MapAndBackLeaveTheCeremonyForTheMapAndTheMapButtonEndsTheFirstGroomLock()
    {
        // The setup runs twice: false leaves by the Common_Map button, true by Escape.
        foreach (bool tBack in new bool[] { false, true }) {
            EnterWedding();
            GameData tData = GameData.SharedData;
            Assert.True(tData.isFristLockGroomScene);
            Assert.False(tData.IsSceneAllowEnter(GameSceneId.GroomDress));
            // The Wedding uses a near clip plane of 0.01; back on the Map, where the level is
            // "Empty", it returns to 0.3.
            Assert.Equal(0.01f, Camera.main.nearClipPlane);
            if (tBack) {
                Input.PressKey(KeyCode.Escape);
            } else {
                UICamera.Click(Scenes.Button(GameButtonId.Common_Map));
            }
            Game.RunUntil(() => Game.InScene(GameSceneId.Map));
            Assert.Equal("Empty", Application.loadedLevelName);
            Assert.Equal(0.3f, Camera.main.nearClipPlane);
            // Only the Map button clears isFristLockGroomScene, saving 0 to PlayerPrefs (read with
            // a default of 1) and allowing GroomDress again; these are not checked after Escape.
            if (!tBack) {
                Assert.False(tData.isFristLockGroomScene);
                Assert.Equal(0, PlayerPrefs.GetInt("isFristLockGroomScene", 1));
                Assert.True(tData.IsSceneAllowEnter(GameSceneId.GroomDress));
            }
        }
    }
}
