/*
 * Tests dressing through the shared dress controller and asset manager. The constructor configures
 * locked model packs, two UI categories and the light-effect categories, then calls
 * PrepareDressDatas. Helpers build a character, queue design items and apply them, and look up
 * item data. Each fact makes a character and points the controller at it with SetDressCharacter,
 * queues adds or removals, and calls UpdateStyleItems to apply them. The last two facts start the
 * whole game and drive it to the map or to a score.
 */
using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using UnityEngine;
using Xunit;

public class DressOrganizationTests : World
{
    /// <summary>
    /// All ten packs start locked in the constructor. A pack left out of this list, such as
    /// model_bridemaids_002, is expected to report hidden in the pack test.
    /// </summary>
    private static readonly string[] Packs = { "model_basic_002", "model_dress_002", "model_hair_002", "model_shoes_002", "model_jewelry_002",
        "model_veil_002", "model_gloves_002", "model_ring_002", "model_makeup_002", "model_role_002" };

    /// <summary>
    /// Every helper and the first four facts act through these two singletons. The last two facts
    /// fetch the controller again after Game.Start.
    /// </summary>
    private readonly TallenorDressController mController = TallenorDressController.SharedController;
    private readonly TallenorDressAssetManager mAssets = TallenorDressAssetManager.SharedManager;

    /// <summary>
    /// xUnit runs this before each fact. Packs, UI categories and light-effect categories are all
    /// registered before PrepareDressDatas, the last call.
    /// </summary>
    public DressOrganizationTests()
    {
        // As GameData configures them: every pack starts locked.
        Dictionary<string, TallenorDressModelPackConfigurationData> tPacks = new Dictionary<string, TallenorDressModelPackConfigurationData>();
        foreach (string tPack in Packs) {
            tPacks.Add(tPack, new TallenorDressModelPackConfigurationData(true));
        }
        mAssets.InitConfigurationDatas(tPacks);
        // The "veil" UI category spans the gloves and veil style categories, so collecting or
        // removing by it reaches items of both. ItemData searches this category and "eyecolor".
        mAssets.AddUICategoryData(new TallenorUIDressStyleCategoryData("veil", new TallenorUIFrameSpriteButtonData("veil", "but", "but_xz", "veil_xz"), new string[] { "gloves", "veil" }));
        mAssets.AddUICategoryData(new TallenorUIDressStyleCategoryData("eyecolor", new TallenorUIFrameSpriteButtonData("eye", "but", "but_xz", "eye_xz"), new string[] { "eyecolor" }));
        mAssets.InitLightEffectCategoryConfigurationDatas(new Dictionary<string, bool>(), new HashSet<string> { "dress", "hair" });
        mController.PrepareDressDatas();
    }

    /// <summary>
    /// The model child is named "doll" and that name is passed as the root bone, which the first
    /// fact checks on the hair renderer. Each call makes this new character the controller's
    /// current one.
    /// </summary>
    private Transform NewCharacter()
    {
        GameObject tCharacter = new GameObject("Player");
        new GameObject("doll").transform.SetParent(tCharacter.transform, false);
        mController.SetDressCharacter(tCharacter.transform, "doll");
        return tCharacter.transform;
    }

    /// <summary>
    /// Each name is used as both key and value of the design, so repeating a name makes
    /// Dictionary.Add throw. The apply flags match those of the first explicit UpdateStyleItems
    /// call.
    /// </summary>
    private void Dress(params string[] pItemNames)
    {
        Dictionary<string, string> tDesign = new Dictionary<string, string>();
        foreach (string tName in pItemNames) {
            tDesign.Add(tName, tName);
        }
        mController.PrepareDesignStyleItems(tDesign);
        mController.UpdateStyleItems(false, false, true);
    }

    /// <summary>
    /// Both lists are sorted, so the test is order-free but must name exactly the dressed set,
    /// basic items included.
    /// </summary>
    private void AssertDressed(params string[] pItemNames)
    {
        List<string> tDressed = new List<string>(mController.mDressedSytleItemLinkedRenderers.Keys);
        tDressed.Sort();
        List<string> tExpected = new List<string>(pItemNames);
        tExpected.Sort();
        Assert.Equal(tExpected, tDressed);
    }

    /// <summary>
    /// Searches the veil and eyecolor categories' packs first, then every suit, and returns the
    /// first match. An item found in neither, such as a hair item outside a suit, gives null.
    /// </summary>
    private TallenorDressIconCategoryItemData ItemData(string pItemName)
    {
        foreach (TallenorUIDressCategoryData tCategory in new[] { mAssets.DressUICategoryData("veil"), mAssets.DressUICategoryData("eyecolor") }) {
            foreach (TallenorDressCategoryItemPackData tPack in tCategory.CategoryItemPackDatas) {
                if (tPack.ItemDatas.ContainsKey(pItemName)) {
                    return tPack.ItemDatas[pItemName];
                }
            }
        }
        foreach (Dictionary<string, TallenorDressIconCategoryItemData> tSuit in mAssets.SuitDatas.Values) {
            if (tSuit.ContainsKey(pItemName)) {
                return tSuit[pItemName];
            }
        }
        return null;
    }

    [Fact]
    public void QueuedItemsAreDressedOnTheCharacterOnlyWhenApplied()
    {
        Transform tCharacter = NewCharacter();
        // Basic dress is reported ready only after PrepareBasicDress has run.
        Assert.False(mController.AllBasicDressPrepareIsReady);
        mController.PrepareBasicDress();
        Assert.True(mController.AllBasicDressPrepareIsReady);

        mController.PrepareDesignStyleItems(new Dictionary<string, string> { { "hair", "hair_006" }, { "eyecolor", "eyecolor_015" } });
        // The veil is queued and then unqueued, so the apply below must not dress it.
        mController.PrepareAddStyleItem("_veil_002", (TallenorDressStyleCategoryItemData)ItemData("veil_002"));
        mController.removePrepareAddStyleItem("_veil_002");
        // Queuing alone puts nothing on the character until UpdateStyleItems runs.
        Assert.True(mController.AllWillAddedStyleItemsIsReady);
        Assert.Empty(mController.mDressedSytleItemLinkedRenderers);

        mController.UpdateStyleItems(false, false, true);
        Assert.False(mController.StyleItemIsDressed("veil_002"));
        // eyecolor_015 from the design has taken the place of the basic eyecolor_001.
        Assert.False(mController.StyleItemIsDressed("eyecolor_001"));
        // The hair renderer hangs off the character, takes its model asset's name and its
        // texture's item name, binds to the "doll" root bone, and maps back to its item data
        // through its GameObject.
        SkinnedMeshRenderer tHair = mController.mDressedSytleItemLinkedRenderers["hair_006"];
        Assert.Same(tCharacter, tHair.transform.parent);
        Assert.Equal("asset_hair_001_item_006", tHair.name);
        Assert.Equal("hair_006", tHair.sharedMaterial.mainTexture.name);
        Assert.Equal("doll", tHair.rootBone.name);
        Assert.Same(mController.CurrStyleItemData("hair_006"), mController.GetDressStyleCategoryItemData(tHair.gameObject));
        Assert.NotNull(tCharacter.Find("character_face").GetComponent<MegaMorph>());
        Assert.NotNull(tCharacter.Find("eyecolor_01_eyecolor").GetComponent<MegaMorph>());

        // An item replaces the one of its category; a basic-dress category is never left empty.
        Dress("hair_002");
        Assert.False(mController.StyleItemIsDressed("hair_006"));
        Assert.Null(tCharacter.Find("asset_hair_001_item_006"));
        // Both removals are applied together. Hair goes, but eyecolor is a basic-dress category,
        // so eyecolor_015 stays on.
        mController.PrepareRemoveStyleItem("hair_002", mController.CurrStyleItemData("hair_002"));
        mController.PrepareRemoveStyleItem("eyecolor_015", mController.CurrStyleItemData("eyecolor_015"));
        mController.UpdateStyleItems();
        Assert.False(mController.StyleItemIsDressed("hair_002"));
        Assert.True(mController.StyleItemIsDressed("eyecolor_015"));

        // Each character keeps its own dress; a new one gets the basic dress it lacks.
        Transform tOther = NewCharacter();
        Dress("dress_016");
        // The new character has none of the first one's items, only dress_016 and the five basic
        // items.
        AssertDressed("dress_016", "body_001", "face_001", "eyelash_001", "eyecolor_001", "eyebrow_001");
        mController.CleanDressCharacter(tOther);
        Assert.Empty(mController.currentStyleItemDatas);
        // Switching back restores the first character's own eyecolor.
        mController.SetDressCharacter(tCharacter, "doll");
        Assert.True(mController.StyleItemIsDressed("eyecolor_015"));
    }

    [Fact]
    public void DressingASuitTakesOffTheRestAndPlaysTheSuitEffectOnceComplete()
    {
        NewCharacter();
        // The effect is stopped first, so isPlaying afterwards shows only what the controller did.
        ParticleSystem tEffect = new GameObject("effect").AddComponent<ParticleSystem>();
        tEffect.Stop();
        mController.MainCharacterSuitEffect = tEffect;
        Dress("jewelry_001", "dress_101");
        SkinnedMeshRenderer tSuitDress = mController.mDressedSytleItemLinkedRenderers["dress_101"];

        // As the dress scene does for a suit item: queue its pieces, then every dressed item for removal.
        foreach (KeyValuePair<string, TallenorDressIconCategoryItemData> tPair in mAssets.SuitDatas["suit_01"]) {
            mController.PrepareAddStyleItem(tPair.Key, (TallenorDressStyleCategoryItemData)tPair.Value);
        }
        foreach (string tName in new List<string>(mController.mDressedSytleItemLinkedRenderers.Keys)) {
            mController.PrepareRemoveStyleItem(tName, mController.CurrStyleItemData(tName));
        }
        // The first flag is true here, unlike in every other apply.
        mController.UpdateStyleItems(true, false, true);

        // jewelry_001 is gone, the basic items stay, and the three suit pieces are on.
        AssertDressed("body_001", "face_001", "eyelash_001", "eyecolor_001", "eyebrow_001", "dress_101", "hair_101", "shoes_101");
        // dress_101 was already dressed, and the same renderer is kept rather than a new one.
        Assert.Same(tSuitDress, mController.mDressedSytleItemLinkedRenderers["dress_101"]);
        Assert.True(tEffect.isPlaying);

        mController.StopCharacterIdleAnimation(false);
        Assert.True(tEffect.isPlaying);
        // Only a true argument stops the suit effect.
        mController.StopCharacterIdleAnimation(true);
        Assert.False(tEffect.isPlaying);
        mController.PrepareRemoveStyleItem("shoes_101", mController.CurrStyleItemData("shoes_101"));
        mController.UpdateStyleItems();
        // Taking a piece off and putting it back does not replay the effect.
        Dress("shoes_101");
        Assert.False(tEffect.isPlaying);
        // Tapping a piece of the complete suit replays it.
        mController.ShowTappedDressEffect(mController.CurrStyleItemData("hair_101"));
        Assert.True(tEffect.isPlaying);
        // The shared controller outlives the fact, so its reference to this effect is cleared.
        mController.MainCharacterSuitEffect = null;
    }

    [Fact]
    public void ItemsOfTheSameSlotLayerClashAndSlotsAreCollectedPerUICategory()
    {
        NewCharacter();
        Dress("dress_001", "gloves_001", "ring_002", "veil_001");
        // bridemaidsdress1 takes the place of dress_001, but ring_002 is kept.
        Dress("bridemaidsdress1");
        Assert.False(mController.StyleItemIsDressed("dress_001"));
        Assert.True(mController.StyleItemIsDressed("ring_002"));

        TallenorDressSlotItemInfo tVeilSlots = mController.CollectDressedUICategorySlotInfo(mAssets.DressUICategoryData("veil"));
        // With gloves_001 and veil_001 dressed, the mask is (1 << 1) | (1 << 4) = 2 + 16 = 18, and
        // bit 4's layer code is 1.
        Assert.Equal((1 << 1) | (1 << 4), tVeilSlots.slotMaskCode);
        Assert.Equal(1, tVeilSlots.slotLayerMaskCodes[4]);
        // gloves_002 clashes with the collected slots, but eyecolor_007 does not.
        Assert.True(tVeilSlots.IsCompatible(ItemData("eyecolor_007").linkedSlotItemInfo));
        Assert.False(tVeilSlots.IsCompatible(ItemData("gloves_002").linkedSlotItemInfo));
        // Adding the eyecolor category's dressed slots leaves the mask at 18.
        tVeilSlots.AddSlotItemInfo(mController.CollectDressedUICategorySlotInfo(mAssets.DressUICategoryData("eyecolor")));
        Assert.Equal((1 << 1) | (1 << 4), tVeilSlots.slotMaskCode);

        // Removal by UI category takes off gloves and veil items only, so the ring stays.
        mController.PrepareRemoveStyleItemsByUICategory(mAssets.DressUICategoryData("veil"));
        mController.UpdateStyleItems();
        Assert.False(mController.StyleItemIsDressed("gloves_001"));
        Assert.False(mController.StyleItemIsDressed("veil_001"));
        Assert.True(mController.StyleItemIsDressed("ring_002"));
    }

    [Fact]
    public void PacksStayLockedUntilUnlockedAndRandomLooksUseOnlyWhatThePlayerHas()
    {
        TallenorDressStyleCategoryItemData tEyecolor = (TallenorDressStyleCategoryItemData)ItemData("eyecolor_012");
        Assert.True(mAssets.DressModelPackIsLocked("model_makeup_002"));
        Assert.False(mAssets.DressModelPackIsHidden("model_makeup_002"));
        Assert.True(mAssets.DressModelPackIsHidden("model_bridemaids_002"));

        // Five random looks, each on a new character, all keep the basic eyecolor while the makeup
        // pack is locked.
        for (int i = 0; i < 5; i++) {
            NewCharacter();
            mController.PrepareRandomStyleItems(false);
            mController.UpdateStyleItems();
            Assert.True(mController.StyleItemIsDressed("eyecolor_001"));
        }

        // A reward unlock marks one model item but leaves its pack locked.
        mController.AddRewardUnlockDressItem(tEyecolor.StyleItemInfo.modelItem);
        Assert.True(mController.DressItemIsRewardUnlocked("eyecolor_01_eyecolor"));
        Assert.True(mAssets.DressModelPackIsLocked("model_makeup_002"));

        // With true, the unlocked items are flagged new, and so is their UI category.
        mAssets.UnlockDressModelPack(new string[] { "model_makeup_002" }, true);
        Assert.False(mAssets.DressModelPackIsLocked("model_makeup_002"));
        Assert.True(mAssets.DressStylePackIsItemNewUnlocked(tEyecolor.linkedIconPackBundleData.IconPackInfo, "eyecolor_012"));
        Assert.True(mAssets.DressUICategoryData("eyecolor").IsNew);
        // Clearing the flag on every item of the category's second pack clears the category's
        // IsNew.
        foreach (TallenorDressIconCategoryItemData tItem in mAssets.DressUICategoryData("eyecolor").CategoryItemPackDatas[1].ItemDatas.Values) {
            mAssets.DressStylePackCancelNewUnlockFlag(tItem.linkedIconPackBundleData.IconPackInfo, ((TallenorDressStyleItemInfo)tItem.itemInfo).id);
        }
        Assert.False(mAssets.DressUICategoryData("eyecolor").IsNew);

        // Unlocked again when the record is loaded: not new.
        mAssets.UnlockDressModelPack(new string[] { "model_veil_002" }, false);
        Assert.False(mAssets.DressModelPackIsLocked("model_veil_002"));
        Assert.False(mAssets.DressUICategoryData("veil").IsNew);
    }

    [Fact]
    public void OnTheWayToTheMapTheBrideIsDressedInHerDesignAndHerFaceIsShaped()
    {
        Game.Start();
        Scenes.PutMap();
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        // The fact waits for both the map scene and the face change to go idle, so the morph
        // values below are final.
        Game.RunUntil(() => Game.InScene(GameSceneId.Map) && GameFaceController.SharedController.ChangeFaceStatus == GameFaceController.PlayStatus.Idle);

        // The bride wears what she was built with as her basic dress, and Julia's design over it.
        Transform tBride = GameMainController.SharedController.SceneCharacterTrans;
        TallenorDressController tController = TallenorDressController.SharedController;
        // Each item name is passed as the assert message, so a failure names the missing item.
        foreach (string tItem in new[] { "body_001", "face_001", "eyelash_001", "eyebrow_001", "hair_002", "dress_001", "Shoes_007", "eyecolor_007" }) {
            Assert.True(tController.StyleItemIsDressed(tItem), tItem);
        }
        Assert.Same(tBride.Find("character_face").GetComponent<SkinnedMeshRenderer>(), tController.mDressedSytleItemLinkedRenderers["face_001"]);
        // Morph percents are four times the configured values: 14.2 × 4 = 56.8 and 9.55 × 4 =
        // 38.2, each compared to 3 decimals.
        Assert.Equal(14.2f * 4, tBride.Find("character_face").GetComponent<MegaMorph>().GetPercent(1), 3);
        Assert.Equal(9.55f * 4, tBride.Find("eyecolor_01_eyecolor").GetComponent<MegaMorph>().GetPercent(0), 3);
        // The body colour's green channel is 221 / 255 ≈ 0.867.
        Assert.Equal(221f / 255f, tBride.Find("character_body").GetComponent<SkinnedMeshRenderer>().material.color.g, 3);
    }

    [Fact]
    public void TheDressUpScoreOfAKnownOutfitComesFromTheScoreConfig()
    {
        Game.Start();
        // Shown, as the scenes that score show her (the Main menu hides her).
        GameMainController.SharedController.SceneCharacterRootTrans.gameObject.SetActive(true);
        GameData tData = GameData.SharedData;
        TallenorDressController tController = TallenorDressController.SharedController;
        // These steps run in the same order as the fixture: prepare data, set the character with
        // GameData's root bone name, queue the design and the extras, then apply.
        tController.PrepareDressDatas();
        tController.SetDressCharacter(GameMainController.SharedController.SceneCharacterTrans, tData.CharacterRootBoneName);
        tController.PrepareDesignStyleItems(tData.CurrentPlayerDatas(tData.CurrentPlayerType).designDresses);
        tController.PrepareDesignStyleItems(new Dictionary<string, string> { { "jewelry", "jewelry_001" }, { "ring", "ring_001" } });
        // The first expected score is 55 + 35 + 25 + 10 + 10 = 135.
        tController.UpdateStyleItems();

        // Julia's own dress 55, hair 35 and shoes 25, jewelry 10, ring 10.
        Assert.Equal(135, GameScoreManager.SharedScore.SceneScore(GameSceneNames.DressUp));

        // The suit's pieces are not her design (50, 30, 20) but complete the suit (15); the jewelry is taken off.
        tController.PrepareDesignStyleItems(new Dictionary<string, string> { { "dress", "dress_101" }, { "hair", "hair_101" }, { "shoes", "shoes_101" } });
        tController.PrepareRemoveStyleItem("jewelry_001", tController.CurrStyleItemData("jewelry_001"));
        tController.UpdateStyleItems();
        // After the change, 50 + 30 + 20 + 15 for the suit + 10 for the kept ring = 125. The total
        // equals this one scene's score.
        Assert.Equal(125, GameScoreManager.SharedScore.SceneScore(GameSceneNames.DressUp));
        Assert.Equal(125, GameScoreManager.SharedScore.TotalScore());
    }
}
