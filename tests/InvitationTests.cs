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

        // Nothing new: an empty message, with no sender. The map waits while it shows.
        UICamera.Click(Scenes.Button(GameButtonId.Map_PhoneNews));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Invitation_Close) != null);
        GameUiInvitationAutoController tMessage = GameObject.FindObjectOfType<GameUiInvitationAutoController>();
        Assert.Equal(PopupMessageTypes.msg_Empty, tMessage.PopupMessageType);
        Assert.False(tMessage.inviterHeader.gameObject.activeSelf);
        Assert.True(tController.MainScreenMask.GetComponent<Collider>().enabled);
        EngineLoop.Step(11 * 30);
        UICamera.Click(Scenes.Button(GameButtonId.Invitation_Close));
        Game.RunUntil(() => Scenes.Button(GameButtonId.Invitation_Close) == null);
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
}
