using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using UnityEngine;
using Xunit;

public class DressTests
{
    [Fact]
    public void AnIconUnlockedByAVideoDressesTheBrideTheColourButtonTintsItAndBackGoesToTheMap()
    {
        DressScene.Enter();
        TallenorDressController tDress = TallenorDressController.SharedController;
        Assert.Equal(new string[] { "dress", "hair", "shoes", "jewelry", "veil", "bouquet" }, DressScene.Categories());
        Assert.Equal(new string[] { "_dress_001", "_dress_011", "_dress_016", "_dress_017" }, DressScene.Icons());
        Assert.True(DressScene.Icon("dress_001").Locked);
        Assert.Equal(PopupMessageTypes.msg_Empty, GameData.SharedData.GetNextMessageType());

        TallenorAdRewardController.SharedController.StandInMakeAdReady();
        UICamera.Click(DressScene.Category("hair"));
        Game.RunUntil(() => DressScene.IconsShown() && DressScene.Icon("hair_014") != null);
        GameUIDressIconSpriteButton tIcon = DressScene.Icon("hair_014");
        Assert.True(tIcon.Locked && tIcon.IsGetFreeShowed);
        UICamera.Click(tIcon.gameObject);
        Game.RunUntil(() => !tIcon.Locked);
        Assert.False(tDress.StyleItemIsDressed("hair_014"));

        UICamera.Click(tIcon.gameObject);
        Game.RunUntil(() => tDress.StyleItemIsDressed("hair_014"));
        SkinnedMeshRenderer tHair = tDress.mDressedSytleItemLinkedRenderers["hair_014"];
        Assert.Equal("asset_hair_001_item_014", tHair.name);
        Assert.Same(GameMainController.SharedController.SceneCharacterTrans, tHair.transform.parent);
        Assert.Equal(PopupMessageTypes.msg_FromDressup, GameData.SharedData.GetNextMessageType());

        UICamera.Click(GameObject.Find("Red"));
        Assert.Equal(DressScene.Red, tHair.material.GetColor("_Graycolor"));

        UICamera.Click(Scenes.Button(GameButtonId.Common_Back));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Assert.True(GameData.SharedData.isEnterDressUp);
        Assert.True(tDress.StyleItemIsDressed("hair_014"));
    }
}
