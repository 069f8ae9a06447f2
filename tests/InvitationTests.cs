using UnityEngine;
using Xunit;

public class InvitationTests
{
    [Fact]
    public void ThePhoneShowsTheNextMessageAndItsStageButtonGoesToTheGroomScene()
    {
        GameMainController tController = MapScene.Start();
        MapScene.Enter();
        GameData tData = GameData.SharedData;
        GameObject tNews = GameObject.Find("UI Root (2D) - Map").transform.Find("Phone - News").gameObject;

        // Nothing new: an empty message, with no sender. The map waits while it shows; back pressed before the
        // popup is built neither throws nor leaves the map.
        UICamera.Click(Scenes.Button(GameButtonId.Map_PhoneNews));
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Scenes.Button(GameButtonId.Invitation_Close) != null);
        Assert.True(Game.InScene(GameSceneId.Map));
        GameUiInvitationAutoController tMessage = GameObject.FindObjectOfType<GameUiInvitationAutoController>();
        Assert.Equal(PopupMessageTypes.msg_Empty, tMessage.PopupMessageType);
        Assert.False(tMessage.inviterHeader.gameObject.activeSelf);
        Assert.True(tController.MainScreenMask.GetComponent<Collider>().enabled);
        // Told of a message with a sender instead, the popup shows the sender's portrait again.
        tMessage.PopupMessageType = PopupMessageTypes.msg_FromSpa;
        Assert.True(tMessage.inviterHeader.gameObject.activeSelf && tMessage.inviterHeaderBg.gameObject.activeSelf);
        tMessage.PopupMessageType = PopupMessageTypes.msg_Empty;
        EngineLoop.Step(11 * 30);
        // Back closes the popup, not the map.
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Scenes.Button(GameButtonId.Invitation_Close) == null);
        Assert.True(Game.InScene(GameSceneId.Map));
        Assert.False(tData.HasNewMessage());
        Assert.False(tController.MainScreenMask.GetComponent<Collider>().enabled);
        Assert.Equal(2, tData.InvitationRemainingTimes);

        // The spa left news: the phone rings, and its message is the spa's, from the bride.
        tData.FromSpa = true;
        Game.RunUntil(() => tNews.activeSelf, 0.1f);
        UICamera.Click(Scenes.Button(GameButtonId.Map_PhoneNews));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Invitation_Stage) != null);
        tMessage = GameObject.FindObjectOfType<GameUiInvitationAutoController>();
        Assert.Equal(PopupMessageTypes.msg_FromSpa, tMessage.PopupMessageType);
        Assert.True(tMessage.transform.Find("msg_FromSpa").gameObject.activeSelf);
        Assert.False(tMessage.transform.Find("msg_FromMakeup").gameObject.activeSelf);
        Assert.Equal(tData.CurrentPlayerDatas(tData.CurrentPlayerType).playerName, tMessage.senderName.text);
        Assert.False(tData.HasNewMessage());
        UICamera.Click(Scenes.Button(GameButtonId.Invitation_Stage));
        Game.RunUntil(() => MapScene.Current != null && MapScene.Current.SceneId == GameSceneId.GroomDress);

        // Each invitation shown counts one; the count is saved with the game.
        EngineLoop.SendApplicationPause(true);
        Game.Start(true);
        Assert.Equal(3, GameData.SharedData.InvitationRemainingTimes);
    }

    [Fact]
    public void TheGroomSceneOpensByTheFirstInvitationThenByTheDailyTimerOrAPurchase()
    {
        GameMainController tController = MapScene.Start();
        GameData tData = GameData.SharedData;
        Assert.False(tData.IsSceneAllowEnter(GameSceneId.GroomDress));
        tData.isFristLockGroomScene = false;
        Assert.True(tData.IsSceneAllowEnter(GameSceneId.GroomDress));
        // After the first invitation, the daily present's timer opens it; none set yet, so it is ready.
        tData.isFristOpenInvitation = false;
        Assert.True(tData.IsSceneAllowEnter(GameSceneId.GroomDress));
        tData.SetNextDailyPresentStartTime();
        Assert.False(tData.NextDailyPresentCanUnlocked);
        Assert.InRange(tData.UnlockRemainingTimespan.TotalHours, 7.99, 8);
        Assert.False(tData.IsSceneAllowEnter(GameSceneId.GroomDress));

        // The map greys the groom's building and counts the time down on it.
        MapScene.Enter();
        GameObject tDance = Scenes.Button(GameButtonId.Map_Dance);
        Assert.Equal(new Color(0.61f, 0.61f, 0.61f), tDance.GetComponent<UISprite>().color);
        UILabel tRemaining = null;
        Game.RunUntil(() => (tRemaining = tDance.GetComponentInChildren<UILabel>()) != null && tRemaining.text != string.Empty);
        Assert.StartsWith("07:59:", tRemaining.text);

        // Eight hours on, the countdown ends and the building lights.
        Game.PassDailyPresentHours(8);
        Game.RunUntil(() => tDance.GetComponentInChildren<UILabel>() == null, 1.5f);
        Assert.Equal(Color.white, tDance.GetComponent<UISprite>().color);
        Assert.True(tData.IsSceneAllowEnter(GameSceneId.GroomDress));

        // Bought: open for good, whatever the timer says, and the invitations unlimited.
        tData.SetNextDailyPresentStartTime();
        Assert.False(tData.IsSceneAllowEnter(GameSceneId.GroomDress));
        Unibiller.RecordPurchase("unlock_dance", "unlock_dance");
        tController.StartCoroutine(GamePluginManager.ShareManager.StoreKitPurchaseProduct("unlock_dance"));
        Game.RunUntil(() => tData.InvitationTimesLimitationIsReleased);
        Assert.True(tData.IsSceneAllowEnter(GameSceneId.GroomDress));
    }

    [Fact]
    public void MessagesComeByPriorityAndTheDaysInvitationOnce()
    {
        Game.Start();
        GameData tData = GameData.SharedData;
        Assert.Equal(PopupMessageTypes.msg_Empty, tData.GetNextMessageType());
        tData.IdleTimeout = true;
        tData.FromSpa = true;
        Assert.Equal(PopupMessageTypes.msg_FromSpa, tData.GetNextMessageType());
        tData.FirstFromCover = true;
        Assert.Equal(PopupMessageTypes.msg_FirstFromCover, tData.GetNextMessageType());
        tData.ResetInvitationData();
        Assert.False(tData.HasNewMessage());

        // After a dance, the next news brings the day's invitation first, while the groom scene is not bought.
        tData.SetNextDailyPresentStartTime();
        tData.FromMakeup = true;
        Assert.Equal(PopupMessageTypes.msg_Invitation, tData.GetNextMessageType());
        tData.ResetInvitationData();
        tData.FromMakeup = true;
        Assert.Equal(PopupMessageTypes.msg_FromMakeup, tData.GetNextMessageType());
    }
}
