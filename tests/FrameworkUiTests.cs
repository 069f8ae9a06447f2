/*
 * Checks the UI building blocks on bare objects. It covers buttons fed simulated NGUI presses,
 * drags and clicks, a switch button, a transition player run by animation clips or by a coroutine,
 * and a screen mask that fades, switches its collider and counts clicks. Time is advanced with
 * EngineLoop.Step, and WaitThenEnd serves as a transition coroutine the test can hold open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using UnityEngine;
using Xunit;

public class FrameworkUiTests : World
{
    [Fact]
    public void ButtonsRaiseTheirEventsFromNguiTouchesAndShowTheirState()
    {
        // The prefab registered as button carries a sprite and a Main_Start button with its normal
        // and pressed sprite names; Instantiate makes the working copy.
        GameObject tButtonObject = Resources.PutPrefab("button", pRoot => {
            pRoot.AddComponent<UISprite>().spriteName = "play";
            GameUISpriteIDButton tButton = pRoot.AddComponent<GameUISpriteIDButton>();
            tButton.contentData = new TallenorUISpriteButtonData("play", "play_pressed");
            tButton.buttonId = GameButtonId.Main_Start;
        });
        GameUISpriteIDButton tSpriteButton = UnityEngine.Object.Instantiate(tButtonObject).GetComponent<GameUISpriteIDButton>();
        List<string> tLog = new List<string>();
        tSpriteButton.onWidgetPressed += (pButton, pIsDown) => {
            tLog.Add("pressed " + pIsDown);
            // The handler sets Pressed itself, and the sprite then reads play_pressed while the
            // button is down.
            pButton.Pressed = pIsDown;
        };
        tSpriteButton.onWidgetClicked += pButton => tLog.Add("clicked " + ((IGameUIButtonIdentifier)pButton).ButtonId);

        UICamera.Press(tSpriteButton.gameObject, true);
        Assert.Equal("play_pressed", tSpriteButton.target.spriteName);
        UICamera.Press(tSpriteButton.gameObject, false);
        // A press and release log pressed True, pressed False and then the click with the button's
        // id, in that order.
        Assert.Equal(new[] { "pressed True", "pressed False", "clicked Main_Start" }, tLog);
        Assert.Equal("play", tSpriteButton.target.spriteName);

        // A drag ends without a click.
        tLog.Clear();
        // After a 30-pixel drag, the release raises no click.
        UICamera.Drag(tSpriteButton.gameObject, new Vector2(30f, 0f));
        UICamera.Press(tSpriteButton.gameObject, false);
        Assert.Equal(new[] { "pressed True", "pressed False" }, tLog);

        GameObject tSwitchObject = new GameObject("music");
        tSwitchObject.AddComponent<UISprite>();
        GameUISwitchSpriteIDButton tSwitch = tSwitchObject.AddComponent<GameUISwitchSpriteIDButton>();
        tSwitch.contentData.onSprite = "music_on";
        tSwitch.contentData.offSprite = "music_off";
        // Setting IsOn picks onSprite or offSprite, and the isOn field reads the same state back.
        tSwitch.IsOn = true;
        Assert.Equal("music_on", tSwitch.target.spriteName);
        tSwitch.IsOn = !tSwitch.isOn;
        Assert.False(tSwitch.isOn);
        Assert.Equal("music_off", tSwitch.target.spriteName);
    }

    [Fact]
    public void TransitionPlayerReportsShowedAndHidedOnlyWhenItsTransitionEnds()
    {
        GameObject tPanel = new GameObject("popup");
        Animation tAnimation = tPanel.AddComponent<Animation>();
        tAnimation.AddClip(new AnimationClip { name = "in", length = 0.5f }, "in");
        tAnimation.AddClip(new AnimationClip { name = "out", length = 0.5f }, "out");
        TallenorUITransitionPlayer tPlayer = tPanel.AddComponent<TallenorUITransitionPlayer>();
        tPlayer.appearAnimationClip = "in";
        tPlayer.disappearAnimationClip = "out";
        List<string> tLog = new List<string>();
        tPlayer.onUIAppeared += pPlayer => tLog.Add("appeared");
        tPlayer.onUIDisappeared += pPlayer => tLog.Add("disappeared");
        tPanel.SetActive(false);
        // A deactivated panel counts as hidden before any transition has run.
        Assert.True(tPlayer.IsHided);

        tPlayer.Appear();
        Assert.True(tPanel.activeSelf);
        Assert.True(tAnimation.IsPlaying("in"));
        // Appear activates the panel and plays the in clip; until the clip ends the player is
        // neither showed nor hided.
        Assert.False(tPlayer.IsHided || tPlayer.IsShowed);
        EngineLoop.Step(5);
        // A second Appear partway through still yields only one appeared event.
        tPlayer.Appear();
        EngineLoop.Step(12);
        Assert.True(tPlayer.IsShowed);
        Assert.Equal(new[] { "appeared" }, tLog);

        // A disappear started while appearing takes over; the appear never ends.
        tLog.Clear();
        tPlayer.Disappear();
        EngineLoop.Step(5);
        tPlayer.Appear();
        EngineLoop.Step(5);
        tPlayer.Disappear();
        // The player is hided only after the last Disappear's clip runs out, and the appear
        // started in between logs nothing.
        Assert.False(tPlayer.IsHided);
        EngineLoop.Step(16);
        Assert.True(tPlayer.IsHided);
        Assert.Equal(new[] { "disappeared" }, tLog);

        // A transition coroutine replaces the clip and ends when it calls its end action.
        bool tMayEnd = false;
        // appearCoroutneFunc receives a normalized time and an end action. The player stays
        // unshowed for 30 steps, until WaitThenEnd calls that action.
        tPlayer.appearCoroutneFunc = (pNormalizedTime, pEndAction) => WaitThenEnd(() => tMayEnd, pEndAction);
        tPlayer.Appear();
        EngineLoop.Step(30);
        Assert.False(tPlayer.IsShowed);
        tMayEnd = true;
        EngineLoop.Step(2);
        Assert.True(tPlayer.IsShowed);
    }

    private static IEnumerator WaitThenEnd(Func<bool> pMayEnd, Action pEndAction)
    {
        // Yields one frame at a time while pMayEnd is false, then calls pEndAction once.
        while (!pMayEnd()) {
            yield return null;
        }
        pEndAction();
    }

    [Fact]
    public void ScreenMaskFadesBlocksTouchesAndReportsClicks()
    {
        GameObject tMaskObject = new GameObject("mask");
        UIWidget tWidget = tMaskObject.AddComponent<UIWidget>();
        BoxCollider tCollider = tMaskObject.AddComponent<BoxCollider>();
        TallenorUIScreenMask tMask = tMaskObject.AddComponent<TallenorUIScreenMask>();
        int tClicks = 0;
        tMask.onMaskClicked += () => tClicks++;
        // FadeMask is a coroutine, so a component on another object hosts it.
        MonoBehaviour tRunner = new GameObject("runner").AddComponent<UIWidget>();

        tMask.MaskColor = Color.white;
        tMask.ColliderEnabled = false;
        Assert.False(tCollider.enabled);
        tRunner.StartCoroutine(tMask.FadeMask(Color.clear, 1f));
        // Fifteen steps into a one-second fade from white to clear, alpha sits between 0.4 and
        // 0.6.
        EngineLoop.Step(15);
        Assert.InRange(tWidget.color.a, 0.4f, 0.6f);

        // A newer fade takes over from the running one.
        tRunner.StartCoroutine(tMask.FadeMask(new Color(0f, 0f, 0f, 0.5f), 0.3f));
        EngineLoop.Step(30);
        Assert.Equal(new Color(0f, 0f, 0f, 0.5f), tWidget.color);

        // A click on the mask raises onMaskClicked exactly once.
        UICamera.Click(tMaskObject);
        Assert.Equal(1, tClicks);
    }
}
