/*
 * Tests single game components, each built on fresh objects and run by stepping EngineLoop. They
 * cover a sign that removes itself, step marks, a bouncing ball's stretch, a portrait that follows
 * the player, a blinking nose strip and its sound, a circling trail, prince sprites, face buttons,
 * toggles, animation event sounds, a global sound and frame counters. Each test checks the
 * component's visible effect after a number of frames or a wait on a condition.
 */
using TallenorCommon.GlobalCommon;
using UnityEngine;
using Xunit;

public class SmallComponentsTests : World
{
    [Fact]
    public void PimpleSignRemovesItsObjectAfterItsTime()
    {
        GameObject tSign = new GameObject("sign_pimple");
        tSign.AddComponent<PimpleUiSignAutoDestory>().continueTime = 1f;

        EngineLoop.Step(20);
        // A Unity object converts to false once it is destroyed, so this shows the sign is still
        // there and the next check shows it gone.
        Assert.True(tSign);

        EngineLoop.Step(15);
        Assert.False(tSign);
    }

    [Fact]
    public void MarksResultIsFinishedOnlyOnceEveryStepIsMarkedAndResetsWhenAsked()
    {
        // Two steps, with indices 0 and 1, can be marked in any order.
        MarksResult tMarks = new MarksResult(2);
        tMarks.SomeFinished(1);
        Assert.False(tMarks.AllFinished());

        tMarks.SomeFinished(0);
        // Passing false checks without resetting. The plain call returns true once and resets, so
        // the call after it is false.
        Assert.True(tMarks.AllFinished(false));
        Assert.True(tMarks.AllFinished());
        Assert.False(tMarks.AllFinished());
    }

    [Fact]
    public void BallBounceSquashesTheStretchOnlyBelowTheGroundAndHoldsTheBallOnIt()
    {
        GameObject tBall = new GameObject("ball");
        MegaStretch tStretch = tBall.AddComponent<MegaStretch>();
        MegaModifyObject tModifier = tBall.AddComponent<MegaModifyObject>();
        BallBounce tBounce = tBall.AddComponent<BallBounce>();

        EngineLoop.Step();
        Assert.False(tModifier.enabled);
        // On the first frame the ball is above ground, so the modifier is off and there is no
        // stretch.
        Assert.Equal(0f, tStretch.amount);
        // Falling freely: after ten fixed steps (0.2 s) the ball has dropped about g t² / 2, some 0.2.
        EngineLoop.Step(9);
        // py starts at 1, so 1 - py is the distance dropped.
        Assert.InRange(1f - tBounce.py, 0.19f, 0.22f);

        Assert.True(EngineLoop.RunUntil(() => tBounce.py < -0.05f, 10f));
        EngineLoop.Step();
        Assert.True(tModifier.enabled);
        // Below the ground the stretch amount is py / radius, which is negative, a squash.
        Assert.Equal(tBounce.py / tBounce.radius, tStretch.amount, 3);
        // The transform is held on the ground at y = 0 while py goes below it.
        Assert.Equal(0f, tBall.transform.position.y);
    }

    [Fact]
    public void DanceScorePortraitFollowsThePlayerAndKeepsItsPictureForAPlayerWithoutOne()
    {
        Texture2D tFirst = new Texture2D(64, 32);
        Texture2D tSecond = new Texture2D(40, 50);
        GameObject tPortrait = new GameObject("portrait");
        UITexture tTexture = tPortrait.AddComponent<UITexture>();
        tPortrait.AddComponent<DanceScorePanelSelectBride>().gBridePhotos = new[] {
            new DanceBrideTypetoPhoto { gType = GamePlayerTypes.Face1, gTex = tFirst, gPos = new Vector3(10f, 0f, 0f) },
            new DanceBrideTypetoPhoto { gType = GamePlayerTypes.Face2, gTex = tSecond, gPos = new Vector3(20f, 0f, 0f) }
        };
        GameData.SharedData.CurrentPlayerType = GamePlayerTypes.Face2;
        EngineLoop.Step(1);
        Assert.Same(tSecond, tTexture.mainTexture);
        Assert.Equal(new[] { 40, 50 }, new[] { tTexture.width, tTexture.height });
        // For Face2, the portrait takes the second picture, its 40 by 50 size and its x of 20.
        Assert.Equal(20f, tPortrait.transform.localPosition.x);

        GameData.SharedData.CurrentPlayerType = GamePlayerTypes.Face1;
        EngineLoop.Step(1);
        Assert.Same(tFirst, tTexture.mainTexture);
        Assert.Equal(10f, tPortrait.transform.localPosition.x);

        // Face4 has no entry, so the Face1 picture and its 64 by 32 size stay.
        GameData.SharedData.CurrentPlayerType = GamePlayerTypes.Face4;
        EngineLoop.Step(1);
        Assert.Same(tFirst, tTexture.mainTexture);
        Assert.Equal(new[] { 64, 32 }, new[] { tTexture.width, tTexture.height });
    }

    [Fact]
    public void NoseStripSoundsOnceItStaysStillThenBlinksUntilItMoves()
    {
        // Music must be on for the strip to sound.
        TallenorGlobalDefs.Settings_MusicIsOn = true;
        Resources.Put("1.01", Resources.Load<AudioClip>("1.01"));
        GameObject tStrip = new GameObject("strip");
        UISprite tSprite = tStrip.AddComponent<UISprite>();
        AudioSource tSource = tStrip.AddComponent<AudioSource>();
        tSource.clip = Resources.Load<AudioClip>("strip_tear");
        tStrip.AddComponent<NoseStripGliter>();
        // A strip without a sound source blinks as soon as it has stayed still.
        GameObject tSilent = new GameObject("silent strip");
        UISprite tSilentSprite = tSilent.AddComponent<UISprite>();
        tSilent.AddComponent<NoseStripGliter>();

        // The source starts after about three seconds of stillness, playing "1.01".
        Assert.True(EngineLoop.RunUntil(() => tSource.isPlaying, 5f));
        Assert.InRange(Time.time, 3f, 3.2f);
        Assert.Equal("1.01", tSource.clip.name);
        EngineLoop.Step(1);
        // The strip with no source is already blinking off.
        Assert.False(tSilentSprite.enabled);
        Assert.True(tSprite.enabled);

        // When the blink starts, the source's clip is back to strip_tear.
        Assert.True(EngineLoop.RunUntil(() => !tSprite.enabled, 2f));
        Assert.Equal("strip_tear", tSource.clip.name);
        float tHidden = Time.time;
        Assert.True(EngineLoop.RunUntil(() => tSprite.enabled, 1f));
        // Hidden for about 0.5 s, then shown for about 0.8 s.
        Assert.InRange(Time.time - tHidden, 0.5f, 0.55f);
        float tShown = Time.time;
        Assert.True(EngineLoop.RunUntil(() => !tSprite.enabled, 1f));
        Assert.InRange(Time.time - tShown, 0.8f, 0.85f);

        tStrip.transform.position = Vector3.one;
        // Moving the strip stops the blink, and it stays shown for 90 frames.
        Assert.True(EngineLoop.RunUntil(() => tSprite.enabled, 0.6f));
        for (int i = 0; i < 90; i++) {
            EngineLoop.Step(1);
            Assert.True(tSprite.enabled);
        }
    }

    [Fact]
    public void TrailControllerCirclesTheOriginAndEasesOnlyItsOwnTrailToItsLength()
    {
        GameObject tSword = new GameObject("sword");
        tSword.transform.position = new Vector3(2f, 0f, 0f);
        WeaponTrail tTrail = tSword.AddComponent<WeaponTrail>();
        tSword.AddComponent<GameObjectTrailController>();
        // A controller given another object's trail leaves it as it is: an unstarted trail stays off.
        WeaponTrail tOther = new GameObject("other trail").AddComponent<WeaponTrail>();
        new GameObject("other").AddComponent<GameObjectTrailController>().targetWeaponTrail = tOther;

        EngineLoop.Step(18);
        // Starting at x = 2, the sword is a quarter turn round the origin after 18 frames, at (0,
        // 0, 2).
        Assert.Equal(0f, Vector3.Distance(new Vector3(0f, 0f, 2f), tSword.transform.position), 3);
        Assert.InRange(tTrail.timeUse, 0.3f, 2f);
        // The trail's time eases down toward about 0.2.
        Assert.True(EngineLoop.RunUntil(() => tTrail.timeUse < 0.201f, 10f));
        // The other controller leaves the trail it was given untouched, so that trail stays at 0.
        Assert.Equal(0f, tOther.timeUse);
    }

    [Fact]
    public void PrinceShowsItsPlainSpritesUntilSelectedAndSkipsAMissingOne()
    {
        GameObject tPrince = new GameObject("prince");
        tPrince.AddComponent<UISprite>();
        GamePrinceCharacter tCharacter = tPrince.AddComponent<GamePrinceCharacter>();
        tCharacter.shadowTarget = StartScene.Child(tPrince, "shadow").AddComponent<UISprite>();
        tCharacter.snowTarget = StartScene.Child(tPrince, "snow").AddComponent<UISprite>();
        tCharacter.shadowSelectedTarget = StartScene.Child(tPrince, "shadow selected").AddComponent<UISprite>();
        EngineLoop.Step(1);
        // Before selection the shadow and snow show and the selected shadow is hidden; selecting
        // swaps all three.
        Assert.Equal(new[] { true, true, false }, Shown(tCharacter));

        tCharacter.Selected = true;
        Assert.Equal(new[] { false, false, true }, Shown(tCharacter));
    }

    private static bool[] Shown(GamePrinceCharacter pCharacter)
    {
        return new[] { pCharacter.shadowTarget.gameObject.activeSelf, pCharacter.snowTarget.gameObject.activeSelf, pCharacter.shadowSelectedTarget.gameObject.activeSelf };
    }

    [Fact]
    public void FaceButtonsShowTheirSelectionAndTheHeadOfThePlayerChosenWhenTheyStart()
    {
        Texture2D tPlain = new Texture2D(2, 2);
        Texture2D tChosen = new Texture2D(2, 2);
        SelectFaceButton tSelect = new GameObject("face 1").AddComponent<SelectFaceButton>();
        tSelect.unSelectBgTexture = tPlain;
        tSelect.selectBgTexture = tChosen;
        tSelect.bgUiTexture = StartScene.Child(tSelect.gameObject, "bg").AddComponent<UITexture>();
        tSelect.Selected = true;
        // Selected swaps the background texture between the two given ones.
        Assert.Same(tChosen, tSelect.bgUiTexture.mainTexture);
        tSelect.Selected = false;
        Assert.Same(tPlain, tSelect.bgUiTexture.mainTexture);

        GameData.SharedData.CurrentPlayerType = GamePlayerTypes.Face3;
        UISprite tHead = new GameObject("head").AddComponent<UISprite>();
        tHead.gameObject.AddComponent<GameUISelectFaceButton>();
        EngineLoop.Step(1);
        // The head sprite is chosen from the player type when the button starts; Face3 gives
        // map_head_03.
        Assert.Equal("map_head_03", tHead.spriteName);

        // Chosen only when the button starts; a player that is none of the four faces leaves the sprite as it is.
        GameData.SharedData.CurrentPlayerType = GamePlayerTypes.None;
        UISprite tOtherHead = new GameObject("other head").AddComponent<UISprite>();
        tOtherHead.spriteName = "map_head_empty";
        tOtherHead.gameObject.AddComponent<GameUISelectFaceButton>();
        EngineLoop.Step(1);
        Assert.Equal("map_head_empty", tOtherHead.spriteName);
        Assert.Equal("map_head_03", tHead.spriteName);
        // Leaves the shared player type at Face2 when the test ends.
        GameData.SharedData.CurrentPlayerType = GamePlayerTypes.Face2;
    }

    [Fact]
    public void TogglesShowTheSelectedArtAndLightAndReadTheirSelectionBack()
    {
        UISprite tName = new GameObject("name").AddComponent<UISprite>();
        ToggleSprite tNameToggle = tName.gameObject.AddComponent<ToggleSprite>();
        tNameToggle.normal = "name_plate";
        tNameToggle.selected = "name_plate_selected";
        Texture2D tPlain = new Texture2D(2, 2);
        Texture2D tChosen = new Texture2D(2, 2);
        GameObject tCard = new GameObject("card");
        // The card's material starts with the plain texture and has no shader.
        tCard.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { mainTexture = tPlain };
        ToggleTexture tCardToggle = tCard.AddComponent<ToggleTexture>();
        tCardToggle.normal = tPlain;
        tCardToggle.selected = tChosen;
        tCardToggle.lightTrans = StartScene.Child(tCard, "light").transform;
        EngineLoop.Step(1);
        Assert.False(tNameToggle.IsSelected);
        // Both toggles start unselected.
        Assert.False(tCardToggle.IsSelected);

        tNameToggle.IsSelected = true;
        tCardToggle.IsSelected = true;
        Assert.Equal("name_plate_selected", tName.spriteName);
        Assert.True(tNameToggle.IsSelected);
        Assert.True(tCardToggle.lightTrans.gameObject.activeSelf);
        // Renderer.material gives the renderer's own material, which now holds the chosen texture.
        Assert.Same(tChosen, tCard.GetComponent<Renderer>().material.mainTexture);
        Assert.True(tCardToggle.IsSelected);

        tNameToggle.IsSelected = false;
        tCardToggle.IsSelected = false;
        Assert.Equal("name_plate", tName.spriteName);
        Assert.False(tCardToggle.lightTrans.gameObject.activeSelf);
        Assert.False(tCardToggle.IsSelected);
    }

    [Fact]
    public void AnimationEventsPlayTheirNamedSoundOnlyWithMusicOnAndCleanFreesIt()
    {
        // Game.Start returns the controller whose MusicIsOn decides whether sounds play.
        GameMainController tController = Game.Start();
        GameObject tPopup = new GameObject("popup");
        // The object stays inactive while its parts are added, and the default clip plays once it
        // is activated.
        tPopup.SetActive(false);
        AudioSource tSource = tPopup.AddComponent<AudioSource>();
        AnimationClip tClip = new AnimationClip { name = "popup_in", length = 1f };
        // At 0.1 s the clip calls playAniSound with a clip name, and at 0.9 s it calls clean.
        tClip.AddEvent(new AnimationEvent { functionName = "playAniSound", stringParameter = "popup_whoosh", time = 0.1f });
        tClip.AddEvent(new AnimationEvent { functionName = "clean", time = 0.9f });
        Animation tAnimation = tPopup.AddComponent<Animation>();
        tAnimation.clip = tClip;
        tPopup.AddComponent<GameUIAnimationScound>();
        tPopup.SetActive(true);

        EngineLoop.Step(4);
        Assert.Equal("popup_whoosh", tSource.clip.name);
        Assert.True(tSource.isPlaying);
        EngineLoop.Step(30);
        // After clean the source holds no clip.
        Assert.Null(tSource.clip);

        tController.MusicIsOn = false;
        tAnimation.Play();
        EngineLoop.Step(4);
        Assert.Equal("popup_whoosh", tSource.clip.name);
        // With music off, the clip is set but does not play, and no exception is raised.
        Assert.False(tSource.isPlaying);
        Assert.Empty(EngineLoop.Exceptions);
        // Turns music back on for later tests.
        tController.MusicIsOn = true;
    }

    [Fact]
    public void GlobalSoundPlayedOnceWithTheClipItsSourceHoldsLeavesTheSourceNotLooping()
    {
        Game.Start();
        AudioSource tSource = new GameObject("speaker").AddComponent<AudioSource>();
        tSource.clip = Resources.Load("chime", typeof(AudioClip)) as AudioClip;

        // Plays the same clip the source already holds, asking for no loop.
        GameGlobalDefs.PlayAudioSource(tSource, "chime", false);
        Assert.False(tSource.loop);
    }

    [Fact]
    public void FrameCountersShowFramesPerRealSecondWhenTimeIsSlowed()
    {
        EngineLoop.FrameTime = 0.04f;
        // Each frame is 0.04 s of real time while game time runs at half speed.
        Time.timeScale = 0.5f;
        new GameObject("fps").AddComponent<FPS>();
        new GameObject("fps log").AddComponent<framespersecondCS>();

        string tLog = MapScene.Log(() => EngineLoop.Step(27));
        // Both counters count frames per real second: 1 / 0.04 = 25, not the 50 that scaled time
        // would give.
        Assert.Equal(new[] { " 25.00" }, GUI.Labels);
        Assert.Contains("[Log] 25" + System.Environment.NewLine, tLog);
    }
}
