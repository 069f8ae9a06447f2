/*
 * Checks single components, first on bare objects and then inside the Dress scene.
 * FaceAndDressComponentsTests covers content that evades across the camera view, a makeup icon
 * copying its button's sprite, and a skin icon loading from a pack's atlas. It also holds the
 * Palette and Opaque helpers, which let an expected colour be traced back to the texture pixel it
 * came from. FaceAndDressGameComponentsTests enters the scene and checks the bride's animation
 * player, the face sliders and the item colour slider against items worn through its Dress helper.
 */
using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using UnityEngine;
using Xunit;

public class FaceAndDressComponentsTests : World
{
    [Fact]
    public void EvadeShiftsTheContentAcrossTheViewOnItsOwnAxisAndBackToItsExactOrigin()
    {
        Camera tCamera = new GameObject("Main Camera").AddComponent<Camera>();
        tCamera.cullingMask = ~(1 << StartScene.UILayer);
        tCamera.transform.position = new Vector3(0f, 1f, -5f);
        Transform tContent = new GameObject("Content Root").transform;
        tContent.position = new Vector3(0.3f, 0f, 2f);
        GameObject tPanel = new GameObject("Categories");
        tPanel.layer = StartScene.UILayer;
        // As the Dress scene sets it up: sideways only, on the content root.
        GameSceneContentAutoEvade tEvade = tPanel.AddComponent<GameSceneContentAutoEvade>();
        tEvade.evadedHorizontally = true;
        tEvade.EvadedRootTrans = tContent;
        // The camera is unrotated and looks along z, so a point's viewport x depends only on its x
        // and z.
        float tOriginX = tCamera.WorldToViewportPoint(tContent.position).x;

        // This move happens before the first step, and the component's Start runs on that step, so
        // this position, with y 0.7, becomes the origin it returns to. Viewport x is unchanged by
        // the move.
        tContent.position = new Vector3(0.3f, 0.7f, 2f);
        // An offset of (0.2, 0.1) in viewport units moves the root by exactly 0.2 of the view
        // width; only horizontal evasion is on, so y and z stay put.
        tEvade.evadedOffset = new Vector2(0.2f, 0.1f);
        EngineLoop.Step(1);
        Assert.Equal(tOriginX + 0.2f, tCamera.WorldToViewportPoint(tContent.position).x, 4);
        Assert.Equal(0.7f, tContent.position.y);
        Assert.Equal(2f, tContent.position.z, 4);
        // A zero offset brings the root back exactly to the position recorded at start.
        tEvade.evadedOffset = Vector2.zero;
        EngineLoop.Step(1);
        Assert.Equal(new Vector3(0.3f, 0.7f, 2f), tContent.position);

        // With no root given, the object evades itself from where it stood when it started.
        GameObject tSelf = new GameObject("Self");
        tSelf.transform.position = new Vector3(0.5f, 0.5f, 0f);
        GameSceneContentAutoEvade tSelfEvade = tSelf.AddComponent<GameSceneContentAutoEvade>();
        tSelfEvade.evadedVertically = true;
        // Only vertical evasion is on, so of the offset (0.3, -0.1) just the -0.1 applies: the
        // object drops a tenth of the view height while x stays 0.5.
        tSelfEvade.evadedOffset = new Vector2(0.3f, -0.1f);
        float tSelfOriginY = tCamera.WorldToViewportPoint(tSelf.transform.position).y;
        EngineLoop.Step(1);
        Assert.Equal(tSelfOriginY - 0.1f, tCamera.WorldToViewportPoint(tSelf.transform.position).y, 4);
        Assert.Equal(0.5f, tSelf.transform.position.x);

        // A root given in the inspector evades from where it stood when the component started.
        Transform tGiven = new GameObject("Given Root").transform;
        tGiven.position = new Vector3(-0.4f, 0.2f, 1f);
        GameSceneContentAutoEvade tGivenEvade = new GameObject("Given").AddComponent<GameSceneContentAutoEvade>();
        // Sets the field rather than the EvadedRootTrans property used above. The step before the
        // offset lets Start record this root's position with no offset applied.
        tGivenEvade.evadedRootTrans = tGiven;
        tGivenEvade.evadedHorizontally = true;
        float tGivenOriginX = tCamera.WorldToViewportPoint(tGiven.position).x;
        EngineLoop.Step(1);
        tGivenEvade.evadedOffset = new Vector2(0.25f, 0f);
        EngineLoop.Step(1);
        Assert.Equal(tGivenOriginX + 0.25f, tCamera.WorldToViewportPoint(tGiven.position).x, 4);
        Assert.Equal(0.2f, tGiven.position.y, 4);
        Assert.Equal(1f, tGiven.position.z, 4);
    }

    [Fact]
    public void MakeupIconTakesItsButtonsSpriteAndFollowsOnlyItsFirstChange()
    {
        GameObject tButton = new GameObject("lipstick button");
        UISprite tButtonSprite = tButton.AddComponent<UISprite>();
        tButtonSprite.spriteName = "lipstick";
        tButton.AddComponent<GameUIMakeUpDragButton>();
        // The icon child copies its parent button's sprite name on the first step. After following
        // one change it switches its own component off, so the later change back is ignored.
        GameObject tIcon = StartScene.Child(tButton, "icon");
        UISprite tIconSprite = tIcon.AddComponent<UISprite>();
        GameUiMakeupModifyUIScrpit tModify = tIcon.AddComponent<GameUiMakeupModifyUIScrpit>();
        EngineLoop.Step(1);
        Assert.Equal("lipstick", tIconSprite.spriteName);

        tButtonSprite.spriteName = "lipstick_used";
        EngineLoop.Step(1);
        Assert.Equal("lipstick_used", tIconSprite.spriteName);
        Assert.False(tModify.enabled);
        tButtonSprite.spriteName = "lipstick";
        EngineLoop.Step(1);
        Assert.Equal("lipstick_used", tIconSprite.spriteName);
    }

    [Fact]
    public void SkinIconShowsItsItemFromThePacksAtlasAndLetsTheOldItemGo()
    {
        // Registers an atlas prefab at the path made of the pack's bundle name and the items'
        // iconInUiAtlas, holding one sprite skin_01 of 80 x 60.
        Resources.PutPrefab("model_skin_001/skin_icons", pRoot => pRoot.AddComponent<UIAtlas>().spriteList.Add(new UISpriteData { name = "skin_01", width = 80, height = 60 }));
        TallenorDressModelPackBundleRefData tBundle = new TallenorDressModelPackBundleRefData("model_skin_001");
        TallenorDressSkinCategoryItemData tFirst = Skin(tBundle, "skin_01");
        TallenorDressSkinCategoryItemData tSecond = Skin(tBundle, "skin_02");
        GameObject tButton = new GameObject("Skin Icon");
        GameUISkinIconFrameSpriteButton tIcon = tButton.AddComponent<GameUISkinIconFrameSpriteButton>();
        tIcon.frameTarget = tButton.AddComponent<UISprite>();
        tIcon.target = StartScene.Child(tButton, "Icon").AddComponent<UISprite>();

        // Setting ItemData loads that atlas, takes the item's sprite, sizes the widget to the
        // sprite's 80 x 60, and links the item back to this icon.
        tIcon.ItemData = tFirst;
        Assert.Same(Resources.Load<UIAtlas>("model_skin_001/skin_icons"), tIcon.target.atlas);
        Assert.Equal("skin_01", tIcon.target.spriteName);
        Assert.Equal(new Vector2(80f, 60f), tIcon.target.localSize);
        Assert.Same(tIcon, tFirst.linkedUiIconItem);

        // Assigning another item unlinks the previous one first. Null unlinks the item and clears
        // both atlas and sprite name; skin_02 is missing from the atlas, yet its name is still
        // set.
        tIcon.ItemData = tSecond;
        Assert.Null(tFirst.linkedUiIconItem);
        Assert.Same(tIcon, tSecond.linkedUiIconItem);
        Assert.Equal("skin_02", tIcon.target.spriteName);
        tIcon.ItemData = null;
        Assert.Null(tSecond.linkedUiIconItem);
        Assert.Null(tIcon.target.atlas);
        Assert.Null(tIcon.target.spriteName);
    }

    private static TallenorDressSkinCategoryItemData Skin(TallenorDressModelPackBundleRefData pBundle, string pName)
    {
        // Builds a skin item whose name and icon are both pName, pointed at the given pack and at
        // the skin_icons atlas.
        TallenorDressSkinCategoryItemData tSkin = new TallenorDressSkinCategoryItemData();
        tSkin.itemInfo = new TallenorDressStyleItemInfo { name = pName, icon = pName, iconInUiAtlas = "skin_icons" };
        tSkin.linkedIconPackBundleData = pBundle;
        return tSkin;
    }

    /// <summary>Puts on the object a sprite of an atlas whose palette texture gives every pixel its own colour.</summary>
    public static Texture2D Palette(GameObject pObject, string pSpriteName)
    {
        // Pixel (x, y) gets colour (x/64, y/32, 0.5, 0.5), which differs for each pixel, so a
        // sampled colour names its pixel. Texture rows count up from the bottom while NGUI sprite
        // rects count down from the top, hence the rows of the form 32 - (...) in the tests.
        Texture2D tTexture = new Texture2D(64, 32);
        for (int x = 0; x < 64; x++) {
            for (int y = 0; y < 32; y++) {
                tTexture.SetPixel(x, y, new Color(x / 64f, y / 32f, 0.5f, 0.5f));
            }
        }
        UIAtlas tAtlas = new GameObject("palette atlas").AddComponent<UIAtlas>();
        tAtlas.texture = tTexture;
        // The sprite spans x 8 to 47 and rows 4 to 23 from the top. Its padding of 2 on the left
        // and 1 on top enters the colour slider's sampling but not the face sliders'.
        tAtlas.spriteList.Add(new UISpriteData { name = pSpriteName, x = 8, y = 4, width = 40, height = 20, paddingLeft = 2, paddingTop = 1 });
        UISprite tSprite = pObject.AddComponent<UISprite>();
        tSprite.atlas = tAtlas;
        tSprite.spriteName = pSpriteName;
        return tTexture;
    }

    public static Color Opaque(Color pColor, float pAlpha = 1f)
    {
        // Copies a colour with its alpha replaced, 1 by default. Expected colours then keep a
        // material's own alpha instead of the palette's 0.5.
        return new Color(pColor.r, pColor.g, pColor.b, pAlpha);
    }
}

/// <summary>The components that reach the running game: its controller, its data and the bride's dress, in the Dress scene.</summary>
public class FaceAndDressGameComponentsTests
{
    /// <summary>
    /// Enters the Dress scene and dresses the bride by handing PrepareDesignStyleItems a map from
    /// each named item to itself, then applying it with UpdateStyleItems. A repeated name makes
    /// Dictionary.Add throw.
    /// </summary>
    private static TallenorDressController Dress(params string[] pItems)
    {
        DressScene.Enter();
        TallenorDressController tDress = TallenorDressController.SharedController;
        Dictionary<string, string> tDesign = new Dictionary<string, string>();
        foreach (string tItem in pItems) {
            tDesign.Add(tItem, tItem);
        }
        tDress.PrepareDesignStyleItems(tDesign);
        tDress.UpdateStyleItems(false, false, true);
        return tDress;
    }

    [Fact]
    public void AnimPlayerPlaysTheFirstClipWithItsSoundThenPosesUntilANewQueueTakesOver()
    {
        DressScene.Enter();
        GameObject tBride = GameObject.FindWithTag("Player");
        Animation tAnimation = tBride.GetComponent<Animation>();
        GameAnimPlayerController tPlayer = tBride.GetComponent<GameAnimPlayerController>();

        // As the scene plays it when an item is put on.
        tPlayer.IsStopAll = true;
        tPlayer.PlayCharacterAnimsQueue(GameCharacterAnimType.Dress_Shang, GameCharacterAnimType.Dress_Pos, true, AnimListPlayMode.RandomList);
        // The queue starts shang at once, clears IsStopAll and plays clip 3.4 on the bride's
        // AudioSource. When shang ends, a pose is drawn at random from the Dress_Pos list, so any
        // of four is accepted.
        Assert.Equal("shang", Playing(tAnimation));
        Assert.False(tPlayer.IsStopAll);
        AudioSource tSound = tBride.GetComponent<AudioSource>();
        Assert.True(tSound.isPlaying);
        Assert.Equal("3.4", tSound.clip.name);
        Game.RunUntil(() => Playing(tAnimation) != "shang");
        Assert.Contains(Playing(tAnimation), new[] { "feiwen", "hi", "no", "breathe" });

        // Halfway through a pose another queue starts; the pose list it replaced no longer cuts in. Music off: no clip sound.
        GameMainController.SharedController.MusicIsOn = false;
        EngineLoop.Step(15);
        // The new queue starts 15 steps into a pose. Twenty-five steps later xia plays rather than
        // a pose from the replaced list, and with music off the source does not hold clip 3.5.
        tPlayer.PlayCharacterAnimsQueue(GameCharacterAnimType.Dress_Xia, GameCharacterAnimType.Dress_Pos, true, AnimListPlayMode.RandomList);
        EngineLoop.Step(25);
        Assert.Equal("xia", Playing(tAnimation));
        Assert.NotEqual("3.5", tSound.clip.name);
        // Turns music back on, since the flag lives on the shared controller.
        GameMainController.SharedController.MusicIsOn = true;
    }

    [Fact]
    public void AnimPlayerListsPlayOnTheirOwnReplaceTheSequenceRunningAndStopWhenTheCharacterStops()
    {
        DressScene.Enter();
        GameObject tBride = GameObject.FindWithTag("Player");
        Animation tAnimation = tBride.GetComponent<Animation>();
        GameAnimPlayerController tPlayer = tBride.GetComponent<GameAnimPlayerController>();

        // With the character stopped, a list cycled in order plays with no list-to-list before it; every clip here lasts a second.
        tPlayer.StopCharacterAnim();
        tPlayer.PlayAnimationList(GameCharacterAnimType.Dress_Pos, AnimListPlayMode.OneByOneCycle);
        // Cycling in order starts with feiwen; 31 steps, just past that one-second clip, bring on
        // hi.
        Assert.Equal("feiwen", Playing(tAnimation));
        EngineLoop.Step(31);
        Assert.Equal("hi", Playing(tAnimation));

        // A list-to-list started halfway through another one's first clip takes over alone; so it does over a looped clip.
        tPlayer.PlayCharacterAnimListToList(GameCharacterAnimType.Dress_Pos, GameCharacterAnimType.Dress_Pos);
        EngineLoop.Step(15);
        tPlayer.PlayCharacterAnimListToList(GameCharacterAnimType.Photo_SinglePos, GameCharacterAnimType.Photo_SinglePos);
        EngineLoop.Step(20);
        // The second list-to-list, started 15 steps into the first, is what plays 20 steps later:
        // pose1 from the photo list.
        Assert.Equal("pose1", Playing(tAnimation));
        tPlayer.PlayCharacterAnimLoop(GameCharacterAnimType.Common_Idle);
        EngineLoop.Step(5);
        // Started 5 steps into the looped idle clip, a list-to-list also takes over within 2
        // steps.
        tPlayer.PlayCharacterAnimListToList(GameCharacterAnimType.Dress_Pos, GameCharacterAnimType.Dress_Pos);
        EngineLoop.Step(2);
        Assert.Equal("feiwen", Playing(tAnimation));

        // Stopping the character ends a looped clip and a looping pose list.
        tPlayer.PlayCharacterAnimLoop(GameCharacterAnimType.Common_Idle);
        EngineLoop.Step(5);
        tPlayer.StopCharacterAnim();
        EngineLoop.Step(40);
        // Forty steps after the stop, no animation state is enabled. This holds for the looped
        // clip and again for a queue that has reached its pose list.
        Assert.Null(Playing(tAnimation));
        tPlayer.PlayCharacterAnimsQueue(GameCharacterAnimType.Dress_Shang, GameCharacterAnimType.Dress_Pos, true, AnimListPlayMode.RandomList);
        Game.RunUntil(() => Playing(tAnimation) != "shang");
        tPlayer.StopCharacterAnim();
        EngineLoop.Step(40);
        Assert.Null(Playing(tAnimation));
    }

    private static string Playing(Animation pAnimation)
    {
        // Returns the name of the first enabled state, or null when none is, which the tests read
        // as nothing playing.
        foreach (AnimationState tState in pAnimation) {
            if (tState.enabled) {
                return tState.name;
            }
        }
        return null;
    }

    [Fact]
    public void FaceSlidersTintTheSkinFromThePaletteTheHairSwatchAndPushOneMorphChannelOfEachPair()
    {
        // hair_006 is worn so that the hair slider's colour can be checked on a real hair
        // material.
        Dress("hair_006");
        UISprite tFaceSwatch = Swatch("FaceSliderColor");
        UISprite tHairSwatch = Swatch("HairSliderColor");
        UIProgressBar tSkin = FaceSlider(1);
        UIProgressBar tHair = FaceSlider(0);
        UIProgressBar tEyes = FaceSlider(3);
        // Every slider built by FaceSlider has its own palette texture with the same pixels, so
        // expected colours are read from the skin slider's. The step runs the new components'
        // Start before any value changes.
        Texture2D tPalette = (Texture2D)tSkin.GetComponent<UISprite>().atlas.texture;
        EngineLoop.Step(1);
        Transform tBride = GameObject.FindWithTag("Player").transform;
        Material tFace = tBride.Find("character_face").GetComponent<SkinnedMeshRenderer>().material;
        Material tBody = tBride.Find("character_body").GetComponent<SkinnedMeshRenderer>().material;
        MegaMorph tFaceMorph = tBride.Find("character_face").GetComponent<MegaMorph>();
        MegaMorph tEyecolorMorph = tBride.Find("eyecolor_01_eyecolor").GetComponent<MegaMorph>();

        // The palette is read along the sprite's middle row: x 8 + 40 x 0.25, y 32 - (4 + 20 / 2).
        tSkin.value = 0.25f;
        Color tSkinColor = FaceAndDressComponentsTests.Opaque(tPalette.GetPixel(18, 18), tFace.color.a);
        Assert.Equal(tSkinColor, tFace.color);
        // The body takes the same colour but keeps its own alpha, and the face swatch shows the
        // colour too.
        Assert.Equal(FaceAndDressComponentsTests.Opaque(tSkinColor, tBody.color.a), tBody.color);
        Assert.Equal(tSkinColor, tFaceSwatch.color);
        // Exactly the middle keeps the face's colour and takes it as the player's skin colour.
        tSkin.value = 0.5f;
        Assert.Equal(tSkinColor, tFace.color);
        Assert.Equal(tSkinColor, GameData.SharedData.CurrentPlayerSkinColor);

        // The hair slider stores its raw value and samples x 8 + 40 x 0.75 = 38 on the same row
        // 18.
        tHair.value = 0.75f;
        Assert.Equal(0.75f, GameMainController.SharedController.RoleHairColorValue);
        Assert.Equal(FaceAndDressComponentsTests.Opaque(tPalette.GetPixel(38, 18)), tHairSwatch.color);
        // The worn hair takes the colour too.
        Material tHairMaterial = TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers["hair_006"].material;
        Assert.Equal(FaceAndDressComponentsTests.Opaque(tPalette.GetPixel(38, 18), tHairMaterial.color.a), tHairMaterial.color);

        tEyes.value = 0.2f;
        // The eye slider pushes face morph channels 2 and 3 as a pair. At 0.2 and 0.8 the two
        // mirror each other, 60 on one and 0 on the other, and the eye-colour morph's channel 0
        // also reaches 60.
        Assert.Equal(new[] { 60f, 0f }, new[] { tFaceMorph.GetPercent(2), tFaceMorph.GetPercent(3) });
        Assert.Equal(60f, tEyecolorMorph.GetPercent(0), 3);
        tEyes.value = 0.8f;
        Assert.Equal(new[] { 0f, 60f }, new[] { tFaceMorph.GetPercent(2), tFaceMorph.GetPercent(3) });
        tEyes.value = 0.5f;
        Assert.Equal(60f, tFaceMorph.GetPercent(3), 3);
        // The ends are held off: the far left gives 90.
        tEyes.value = 0f;
        Assert.Equal(new[] { 90f, 0f }, new[] { tFaceMorph.GetPercent(2), tFaceMorph.GetPercent(3) });
    }

    private static UISprite Swatch(string pTag)
    {
        // Makes a bare sprite on an object carrying the given tag; the test then finds the slider
        // colours on it.
        GameObject tSwatch = new GameObject(pTag);
        tSwatch.tag = pTag;
        return tSwatch.AddComponent<UISprite>();
    }

    private static UIProgressBar FaceSlider(int pIndex)
    {
        // Builds a slider from a palette sprite, a progress bar and GameChangeFace set to pIndex.
        // The face test uses index 0 for hair, 1 for skin and 3 for eyes.
        GameObject tSlider = new GameObject("Face Slider " + pIndex);
        FaceAndDressComponentsTests.Palette(tSlider, "palette");
        UIProgressBar tBar = tSlider.AddComponent<UIProgressBar>();
        tSlider.AddComponent<GameChangeFace>().index = pIndex;
        return tBar;
    }

    [Fact]
    public void ColorSliderRecoloursTheChosenItemFromThePaletteAndItsStartBringsBackTheItemsOwnColour()
    {
        TallenorDressController tDress = Dress("hair_006", "dress_016");
        GameObject tPanel = new GameObject("Color Panel");
        TallenorUITransitionPlayer tTransition = tPanel.AddComponent<TallenorUITransitionPlayer>();
        GameObject tSlider = StartScene.Child(tPanel, "Color Slider");
        // The slider carries the DressColorSlider tag and sits under a panel whose transition
        // ShowColorSlider plays, which the test waits on below.
        tSlider.tag = "DressColorSlider";
        Texture2D tPalette = FaceAndDressComponentsTests.Palette(tSlider, "party_dressup_ui_biansetiao1");
        tSlider.AddComponent<UIPlaySound>();
        UIProgressBar tBar = tSlider.AddComponent<UIProgressBar>();
        GameObject tThumb = StartScene.Child(tSlider, "Thumb");
        GameObject tDefaultThumb = StartScene.Child(tSlider, "Thumb-Default");
        GameDressColorController tColors = GameDressColorController.SharedController;
        tColors.Init();
        EngineLoop.Step(1);
        // After Init and one step the default thumb shows and the ordinary thumb is hidden,
        // marking the slider at its start.
        Assert.False(tThumb.activeSelf);
        Assert.True(tDefaultThumb.activeSelf);

        Material tHair = tDress.mDressedSytleItemLinkedRenderers["hair_006"].material;
        Color tHairOwn = tHair.color;
        tColors.ItemData = tDress.CurrStyleItemData("hair_006");
        // UpdateDressColorSlider returns true for the worn hair_006, and the slider then acts on
        // that item.
        Assert.True(tColors.UpdateDressColorSlider());
        tColors.ShowColorSlider(true);
        Game.RunUntil(() => tTransition.IsShowed);
        // A drag; the palette runs upwards: x 8 + 2 + 40 / 2, y 32 - (4 + 1 + 20 x 0.4).
        tBar.value = 0.3f;
        tBar.value = 0.6f;
        // For hair the sample goes into _Graycolor with alpha 1, and moving off the start swaps
        // which thumb shows.
        Assert.Equal(FaceAndDressComponentsTests.Opaque(tPalette.GetPixel(30, 19)), tHair.GetColor("_Graycolor"));
        Assert.True(tThumb.activeSelf);
        Assert.False(tDefaultThumb.activeSelf);
        tBar.value = 0f;
        // Back at 0, _Graycolor holds the hair's own colour with alpha 0, and the default thumb
        // returns.
        Assert.Equal(FaceAndDressComponentsTests.Opaque(tHairOwn, 0f), tHair.GetColor("_Graycolor"));
        Assert.True(tDefaultThumb.activeSelf);

        // Another item takes the colour as its main colour; each item gets its slider back where it left it,
        // until it is taken off.
        TallenorDressIconCategoryItemData tDressItem = tDress.CurrStyleItemData("dress_016");
        tColors.ItemData = tDressItem;
        tColors.UpdateDressColorSlider();
        tBar.value = 0.5f;
        tBar.value = 0.9f;
        // At 0.9 the row is 32 - (4 + 1 + 20 x 0.1) = 25; for the dress the sample becomes the
        // material's main colour.
        Assert.Equal(FaceAndDressComponentsTests.Opaque(tPalette.GetPixel(30, 25)), tDress.mDressedSytleItemLinkedRenderers["dress_016"].material.color);
        tColors.ItemData = tDress.CurrStyleItemData("hair_006");
        tColors.UpdateDressColorSlider();
        // Switching items brings back each item's saved value: 0 for the hair, and 0.9 for the
        // dress below.
        Assert.Equal(0f, tBar.value);
        tColors.ItemData = tDressItem;
        tColors.UpdateDressColorSlider();
        Assert.Equal(0.9f, tBar.value);
        // Taking the dress off and calling RemoveUnusedStyleItemColors drops its saved value, so
        // its slider comes back at 0.
        tDress.PrepareRemoveStyleItem("dress_016", tDress.CurrStyleItemData("dress_016"));
        tDress.UpdateStyleItems(false, false, true);
        tColors.RemoveUnusedStyleItemColors();
        tColors.ItemData = tDressItem;
        tColors.UpdateDressColorSlider();
        Assert.Equal(0f, tBar.value);
    }
}
