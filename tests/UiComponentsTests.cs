/*
 * Tests single NGUI-based widgets, each built from bare GameObjects inside the test: a slider
 * thumb that also scrolls a list, a three-digit score effect, ring progress bars, a score label's
 * animation, navigation arrows, a photo grid, two popups and localization components. Each test
 * sets the widget's public fields by hand, steps the engine loop so its setup and updates run, and
 * then checks sprite names, scales, sizes, positions or enabled flags. Timings imply 30 steps a
 * second: a five-second ring is half full after 75 steps. Several sizes rest on a 1024x768 screen.
 */
using UnityEngine;
using Xunit;

public class UiComponentsTests : World
{
    [Fact]
    public void SliderThumbSetsTheValueSidewaysScrollsTheListUpwardsAndFollowsTheSlider()
    {
        UISlider tSlider = new GameObject("slider").AddComponent<UISlider>();
        GameObject tList = new GameObject("list");
        tList.AddComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 400f, 300f);
        GameObject tThumb = new GameObject("thumb");
        // The thumb's starting x of 12 becomes its position for value 0. The checks below put
        // value 1 at 292, so the track is 280 units long.
        tThumb.transform.localPosition = new Vector3(12f, 5f, 0f);
        GameSliderDrag tDrag = tThumb.AddComponent<GameSliderDrag>();
        tDrag.mSlider = tSlider;
        tDrag.mScrollView = tList.AddComponent<UIScrollView>();
        // One step runs the drag component's setup before the value is set.
        EngineLoop.Step(1);
        // Setting the value to 0 places the thumb at the start of the track, x 12.
        tSlider.value = 0f;
        Assert.Equal(12f, tThumb.transform.localPosition.x, 3);

        // The drag is mostly sideways, so it moves the slider. 140 is half of the 280-unit track,
        // so the value becomes 0.5 and the thumb moves to 12 + 140 = 152, with its y unchanged.
        UICamera.Drag(tThumb, new Vector2(140f, 10f));
        Assert.Equal(0.5f, tSlider.value, 3);
        Assert.Equal(new Vector3(152f, 5f, 0f), tThumb.transform.localPosition);

        // A further 500 would overshoot, so the value clamps at 1 and the thumb stops at 12 + 280
        // = 292.
        UICamera.Drag(tThumb, new Vector2(500f, 0f));
        Assert.Equal(1f, tSlider.value, 3);
        Assert.Equal(292f, tThumb.transform.localPosition.x, 3);

        // A mostly upward drag, or an exact diagonal, scrolls the list and leaves the slider alone.
        UICamera.Drag(tThumb, new Vector2(20f, 60f));
        // The list's y after the upward drag is kept as the baseline for the next drag.
        float tListY = tList.transform.localPosition.y;
        Assert.True(tListY > 0f);
        // A drag with equal sideways and vertical parts counts as vertical: the list moves down
        // and the value stays 1.
        UICamera.Drag(tThumb, new Vector2(-30f, -30f));
        Assert.True(tList.transform.localPosition.y < tListY);
        Assert.Equal(1f, tSlider.value, 3);
        // Releasing the press ends the drag before the value is set in code.
        UICamera.Press(tThumb, false);

        // Setting the value in code moves the thumb too: 12 + 0.25 × 280 = 82.
        tSlider.value = 0.25f;
        Assert.Equal(82f, tThumb.transform.localPosition.x, 3);
    }

    [Fact]
    public void ScoreEffectShowsOneSpritePerDigitAndPopsTheDigitsThatChanged()
    {
        GameUIScoreEffects tEffect = new GameObject("score effect").AddComponent<GameUIScoreEffects>();
        // The three digit sprites are children of the effect, first to third, for the hundreds,
        // tens and ones of a three-digit score.
        GameObject[] tDigits = new GameObject[3];
        for (int i = 0; i < tDigits.Length; i++) {
            tDigits[i] = new GameObject("digit" + i);
            tDigits[i].transform.parent = tEffect.transform;
            tDigits[i].AddComponent<UISprite>();
        }
        tEffect.mFirstObj = tDigits[0];
        tEffect.mSecondObj = tDigits[1];
        tEffect.mThirdObj = tDigits[2];

        // A one-digit score uses only the first sprite and hides the other two.
        tEffect.addScoreEffect(7);
        Assert.Equal(new[] { "7", null, null }, Shown(tDigits));
        tEffect.addScoreEffect(40);
        Assert.Equal(new[] { "4", "0", null }, Shown(tDigits));
        // With two digits, both sprites pop to scale 2.
        Assert.Equal(new[] { 2f, 2f }, new[] { tDigits[0].transform.localScale.x, tDigits[1].transform.localScale.x });

        // Three digits: the ones always pop, the tens after a 0 in the ones, the hundreds after a 0 in the tens.
        tEffect.addScoreEffect(120);
        Assert.Equal(new[] { "1", "2", "0" }, Shown(tDigits));
        // For 120 the ones digit 0 pops, the tens 2 pops because the ones digit is 0, and the
        // hundreds 1 stays at 1 because the tens digit is not 0.
        Assert.Equal(new[] { 1f, 2f, 2f }, new[] { tDigits[0].transform.localScale.x, tDigits[1].transform.localScale.x, tDigits[2].transform.localScale.x });
        tEffect.addScoreEffect(305);
        Assert.Equal(new[] { "3", "0", "5" }, Shown(tDigits));
        // For 305 the ones digit pops, the tens 0 does not because the ones digit is 5, and the
        // hundreds pops because the tens digit is 0.
        Assert.Equal(new[] { 2f, 1f, 2f }, new[] { tDigits[0].transform.localScale.x, tDigits[1].transform.localScale.x, tDigits[2].transform.localScale.x });
        Assert.True(tEffect.IsEffectShowing());

        // A score of 0 ends the effect.
        tEffect.addScoreEffect(0);
        Assert.False(tEffect.IsEffectShowing());
    }

    /// <summary>The sprite name of each active digit, null for a hidden one.</summary>
    private static string[] Shown(GameObject[] pDigits)
    {
        string[] tShown = new string[pDigits.Length];
        for (int i = 0; i < pDigits.Length; i++) {
            // activeSelf is read instead of the sprite's own state, because the effect hides
            // digits by deactivating their objects.
            tShown[i] = pDigits[i].activeSelf ? pDigits[i].GetComponent<UISprite>().spriteName : null;
        }
        return tShown;
    }

    [Fact]
    public void RingFillsOverFiveSecondsOrByCountAndReportsFullOnce()
    {
        UISprite tTimeRing = new GameObject("time ring").AddComponent<UISprite>();
        RingProgressBar tTimeBar = new GameObject("time bar").AddComponent<RingProgressBar>();
        tTimeBar.ForeGround = tTimeRing.gameObject;
        // The time bar fills by itself over time; the count bar fills only as mStartNum is raised.
        tTimeBar.mType = RingProgressBar.CountType.TimeCount;
        int tTimeFull = 0;
        tTimeBar.RingProgressBarFinlshed += () => tTimeFull++;
        UISprite tCountRing = new GameObject("count ring").AddComponent<UISprite>();
        RingProgressBar tCountBar = new GameObject("count bar").AddComponent<RingProgressBar>();
        tCountBar.ForeGround = tCountRing.gameObject;
        tCountBar.mType = RingProgressBar.CountType.NumCount;
        int tCountFull = 0;
        tCountBar.RingProgressBarFinlshed += () => tCountFull++;

        // 75 steps fill the time ring halfway; with five seconds to full, that makes 75 steps 2.5
        // seconds.
        EngineLoop.Step(75);
        Assert.Equal(UIBasicSprite.Type.Filled, tTimeRing.type);
        Assert.Equal(0.5f, tTimeRing.fillAmount, 2);
        // The count ring stays empty while mStartNum is unset.
        Assert.Equal(0f, tCountRing.fillAmount);

        // 3 gives a fill of 0.6, so the count ring is full at 5.
        tCountBar.mStartNum = 3f;
        EngineLoop.Step(1);
        Assert.Equal(0.6f, tCountRing.fillAmount, 3);
        // 7 is past 5, so the count ring clamps at full. 90 more steps bring the time bar to 165
        // steps, 5.5 seconds, past its five.
        tCountBar.mStartNum = 7f;
        EngineLoop.Step(90);
        Assert.Equal(1f, tTimeRing.fillAmount);
        Assert.Equal(1f, tCountRing.fillAmount);
        // Each bar stays full through many steps yet fires its finished event once, and both end
        // in Stop.
        Assert.Equal(1, tTimeFull);
        Assert.Equal(1, tCountFull);
        Assert.Equal(RingProgressBar.RingStatus.Stop, tTimeBar.Status);
        Assert.Equal(RingProgressBar.RingStatus.Stop, tCountBar.Status);
    }

    [Fact]
    public void ScoreLabelPlaysItsEffectWhenItsTextChanges()
    {
        GameObject tScore = new GameObject("score");
        UILabel tLabel = tScore.AddComponent<UILabel>();
        tLabel.text = "0";
        Animation tAnimation = tScore.AddComponent<Animation>();
        // The clip is half a second long, which is 15 steps at 30 steps a second.
        tAnimation.clip = new AnimationClip { name = "score_add", length = 0.5f };
        tScore.AddComponent<DancePlayerScoreAddEffect>();
        // Two steps with unchanged text start nothing.
        EngineLoop.Step(2);
        Assert.False(tAnimation.isPlaying);

        tLabel.text = "100";
        // One step after the text changes, the clip is already playing.
        EngineLoop.Step(1);
        Assert.True(tAnimation.isPlaying);
        // 30 steps outlast the 15-step clip.
        EngineLoop.Step(30);
        Assert.False(tAnimation.isPlaying);
    }

    [Fact]
    public void NavigationArrowHidesOnceThePanelHasScrolledToItsMark()
    {
        UIPanel tPanel = new GameObject("panel").AddComponent<UIPanel>();
        NavManager tLeft = new GameObject("left").AddComponent<NavManager>();
        UISprite tLeftArrow = tLeft.gameObject.AddComponent<UISprite>();
        tLeft.panel = tPanel;
        // The left arrow's mark is x 0, the right's x -100, and both watch the same panel.
        tLeft.val = 0f;
        NavManager tRight = new GameObject("right").AddComponent<NavManager>();
        UISprite tRightArrow = tRight.gameObject.AddComponent<UISprite>();
        tRight.panel = tPanel;
        tRight.val = -100f;
        tRight.isLeft = false;

        // At -50 the panel is between both marks, so both arrows show.
        tPanel.transform.localPosition = new Vector3(-50f, 0f, 0f);
        EngineLoop.Step(1);
        Assert.True(tLeftArrow.enabled);
        Assert.True(tRightArrow.enabled);

        // At 0 the panel has reached the left mark, so only the left sprite is disabled.
        tPanel.transform.localPosition = Vector3.zero;
        EngineLoop.Step(1);
        Assert.False(tLeftArrow.enabled);
        Assert.True(tRightArrow.enabled);

        // At -100 the right mark is reached and the left arrow shows again.
        tPanel.transform.localPosition = new Vector3(-100f, 0f, 0f);
        EngineLoop.Step(1);
        Assert.True(tLeftArrow.enabled);
        Assert.False(tRightArrow.enabled);
    }

    [Fact]
    public void PhotoGridSpansTheVirtualScreenOfItsRootWithItsLinesASixthFromTheCentre()
    {
        GameObject tRoot = new GameObject("root");
        // The root's manual height of 720 sets the virtual screen's height; its width follows from
        // the screen's shape.
        tRoot.AddComponent<UIRoot>().manualHeight = 720;
        GameObject tGridObject = new GameObject("grid");
        tGridObject.transform.parent = tRoot.transform;
        GamePhotoGrid tGrid = tGridObject.AddComponent<GamePhotoGrid>();
        // Four shadows and four lines, wired to the grid's fields in the order below.
        UISprite[] tSprites = new UISprite[8];
        for (int i = 0; i < tSprites.Length; i++) {
            tSprites[i] = new GameObject("part" + i).AddComponent<UISprite>();
        }
        tGrid.mShadowLeft = tSprites[0];
        tGrid.mShadowRight = tSprites[1];
        tGrid.mShadowTop = tSprites[2];
        tGrid.mShadowBottom = tSprites[3];
        tGrid.mLineLeft = tSprites[4];
        tGrid.mLineRight = tSprites[5];
        tGrid.mLineTop = tSprites[6];
        tGrid.mLineBottom = tSprites[7];
        // One step lets the grid size and place its parts from its root.
        EngineLoop.Step(1);

        // 1024x768 pixels shown 720 units high are 960 units wide.
        Assert.Equal(960, tGrid.mShadowTop.width);
        Assert.Equal(960, tGrid.mShadowBottom.width);
        Assert.Equal(960, tGrid.mLineTop.width);
        Assert.Equal(960, tGrid.mLineBottom.width);
        // Heights match the root's manual height of 720.
        Assert.Equal(720, tGrid.mShadowLeft.height);
        Assert.Equal(720, tGrid.mShadowRight.height);
        Assert.Equal(720, tGrid.mLineLeft.height);
        Assert.Equal(720, tGrid.mLineRight.height);
        // The lines stand a sixth of the virtual width or height from the centre.
        Assert.Equal(new Vector3(-160f, 0f, 0f), tGrid.mLineLeft.transform.localPosition);
        Assert.Equal(new Vector3(160f, 0f, 0f), tGrid.mLineRight.transform.localPosition);
        Assert.Equal(new Vector3(0f, -120f, 0f), tGrid.mLineTop.transform.localPosition);
        Assert.Equal(new Vector3(0f, 120f, 0f), tGrid.mLineBottom.transform.localPosition);
    }

    [Fact]
    public void PhotoPopupStretchesToThePhotoAndKeepsItsFrameBorder()
    {
        GameObject tContent = new GameObject("photo");
        UITexture tPhoto = tContent.AddComponent<UITexture>();
        tPhoto.SetDimensions(100, 100);
        UIWidget tFrame = new GameObject("frame").AddComponent<UIWidget>();
        // The frame starts 20 units wider and 30 taller than the photo.
        tFrame.SetDimensions(120, 130);
        GameUIPopupPhotoContent tPopup = tContent.AddComponent<GameUIPopupPhotoContent>();
        tPopup.photoBackground = tFrame.gameObject;

        // The photo keeps its height of 100 and takes its width from the texture's 2:1 shape, 200.
        // The frame ends at 230, 30 wider than the photo, the same as its height margin of 130 -
        // 100.
        tPopup.TextureContent = new Texture2D(200, 100);
        Assert.Equal(200, tPhoto.width);
        Assert.Equal(100, tPhoto.height);
        Assert.Equal(230, tFrame.width);

        // Without a photo the screen's 1024x768 shape is used.
        tPhoto.SetDimensions(300, 300);
        tFrame.SetDimensions(320, 330);
        tPopup.TextureContent = null;
        Assert.Null(tPhoto.mainTexture);
        // Without a texture the photo keeps its height of 300 and takes the 1024:768 shape, 300 ×
        // 1024 / 768 = 400. The frame again ends 30 wider, at 430.
        Assert.Equal(400, tPhoto.width);
        Assert.Equal(430, tFrame.width);
    }

    [Fact]
    public void ProductPopupShowsItsPreviewAtItsOwnSizeAndItsTitleInTheFirstChildren()
    {
        GameObject tContent = new GameObject("product");
        // The preview is made the content's first child and the title its second; the popup finds
        // them there.
        UITexture tPreview = StartScene.Child(tContent, "preview").AddComponent<UITexture>();
        UILabel tTitle = StartScene.Child(tContent, "title").AddComponent<UILabel>();
        GameUIPopupStoreProductContent tPopup = tContent.AddComponent<GameUIPopupStoreProductContent>();

        Texture2D tTexture = new Texture2D(320, 240);
        // The preview takes the texture's own 320x240 size, not a fixed one.
        tPopup.ContentTexture = tTexture;
        tPopup.ContentTitle = "Unlock All";
        Assert.Same(tTexture, tPreview.mainTexture);
        Assert.Equal(320, tPreview.width);
        Assert.Equal(240, tPreview.height);
        Assert.Equal("Unlock All", tTitle.text);
    }

    [Fact]
    public void LabelsAndPicturesTakeTheirLocalizedTextAndPath()
    {
        Texture2D tSign = new Texture2D(4, 4);
        // The texture is put in under the path the picture's key should resolve to, so the match
        // can be checked by reference.
        Resources.Put("photo_watermark_logo", tSign);

        GameObject tTitle = new GameObject("title");
        UILabel tLabel = tTitle.AddComponent<UILabel>();
        tTitle.AddComponent<GameUILabelLocalization>().mTextTitleStr = "txt_prompt_button_ok";
        GameObject tPicture = new GameObject("picture");
        // A component added to an inactive object does not run Awake until the object is
        // activated, so the picture's language component first runs at SetActive(true).
        tPicture.SetActive(false);
        UITexture tTexture = tPicture.AddComponent<UITexture>();
        tPicture.AddComponent<TextureMultipleLanguage>().languageKey = "texture_photo_watermark_logo";
        tPicture.SetActive(true);
        EngineLoop.Step(1);

        // After one step the label holds the localized text for its key, and the picture holds the
        // very texture put in above.
        Assert.Equal("OK", tLabel.text);
        Assert.Same(tSign, tTexture.mainTexture);
    }
}
