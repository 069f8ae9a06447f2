using System;
using System.Collections.Generic;
using System.IO;
using TallenorCommon.GlobalCommon;
using UnityEngine;

/// <summary>
/// What the map loads besides its own prefab (the phone's invitation popup, the rating popup), the scenes it leads
/// to as far as the switch goes, and the way a test comes to the map.
/// </summary>
public static class MapScene
{
    /// <summary>The phone's present: a popup with its close and stage buttons and one message for each message type.</summary>
    public static GameObject DailyPresent()
    {
        GameObject tPopup = Scenes.Prefab("Invitation Popup", pPopup => {
            pPopup.layer = StartScene.UILayer;
            AnimationClip tOut = new AnimationClip();
            tOut.length = 0.3f;
            pPopup.AddComponent<Animation>().AddClip(tOut, "out");
            pPopup.AddComponent<TallenorUITransitionPlayer>().disappearAnimationClip = "out";
            StartScene.Button<GameUISpriteIDButton>(pPopup, "Close", new Vector3(300f, 200f, 0f)).buttonId = GameButtonId.Invitation_Close;
            StartScene.Button<GameUISpriteIDButton>(pPopup, "Stage", new Vector3(0f, -200f, 0f)).buttonId = GameButtonId.Invitation_Stage;
            GameUiInvitationAutoController tMessages = pPopup.AddComponent<GameUiInvitationAutoController>();
            tMessages.inviterHeader = StartScene.Child(pPopup, "Header").transform;
            tMessages.inviterHeader.gameObject.AddComponent<UISprite>();
            tMessages.inviterHeaderBg = StartScene.Child(pPopup, "Header Background").transform;
            tMessages.senderName = StartScene.Child(pPopup, "Sender").AddComponent<UILabel>();
            tMessages.invitationCountTime = new UILabel[] { StartScene.Child(pPopup, "Count Time").AddComponent<UILabel>() };
            List<MessageTypeTransform> tTypes = new List<MessageTypeTransform>();
            for (PopupMessageTypes tType = PopupMessageTypes.msg_FirstFromCover; tType <= PopupMessageTypes.msg_IdleTimeout; tType++) {
                GameObject tMessage = StartScene.Child(pPopup, tType.ToString());
                tMessage.AddComponent<GameChooseMessageSender>();
                tTypes.Add(new MessageTypeTransform { type = tType, trans = new Transform[] { tMessage.transform } });
            }
            tMessages.allTransforms = tTypes.ToArray();
        });
        return Scenes.Prefab("Invitation Present", pPresent => pPresent.AddComponent<GameInvitationPresent>().popupObjectPrefab = tPopup);
    }

    /// <summary>The rating popup the map loads as "common_retaus": close, rate, feedback and the ask-later switch, and
    /// the feedback popup.</summary>
    public static void PutRetaus()
    {
        GameObject tPopup = Scenes.Prefab("Rate Us", pPopup => {
            pPopup.layer = StartScene.UILayer;
            pPopup.AddComponent<TallenorUITransitionPlayer>();
            StartScene.Button<GameUISpriteIDButton>(pPopup, "Close", new Vector3(300f, 200f, 0f)).buttonId = GameButtonId.Gutaus_Close;
            StartScene.Button<GameUISpriteIDButton>(pPopup, "Rate", new Vector3(0f, -200f, 0f)).buttonId = GameButtonId.Gutaus_GoGutaus;
            StartScene.Button<GameUISpriteIDButton>(pPopup, "Feedback", new Vector3(-300f, -200f, 0f)).buttonId = GameButtonId.Gutaus_FeedBack;
            GameUISwitchSpriteIDButton tAskLater = StartScene.Button<GameUISwitchSpriteIDButton>(pPopup, "Ask Later", new Vector3(0f, -300f, 0f));
            tAskLater.buttonId = GameButtonId.Gutaus_Point;
            tAskLater.isOn = true;
        });
        GameObject tFeedback = Scenes.Prefab("Feedback Popup", pPopup => {
            pPopup.layer = StartScene.UILayer;
            pPopup.AddComponent<TallenorUITransitionPlayer>();
            StartScene.Button<GameUISpriteIDButton>(pPopup, "Close", new Vector3(300f, 200f, 0f)).buttonId = GameButtonId.FeedBack_Close;
        });
        Resources.PutPrefab("common_retaus", pRoot => {
            GameRetaus tRetaus = pRoot.AddComponent<GameRetaus>();
            tRetaus.previewPopupObjectPrefab = tPopup;
            tRetaus.feedbackPopupObjectPrefab = tFeedback;
        });
    }

    /// <summary>Starts the game on a device where the first launch is over (or a new one), with the map put in and
    /// the scenes it leads to stopping right after the switch has made their managers.</summary>
    public static GameMainController Start(bool pFirstLaunch = false)
    {
        EngineLoop.Reset();
        if (!pFirstLaunch) {
            PlayerPrefs.SetInt("isFristOpenGame", 0);
            PlayerPrefs.Save();
        }
        GameMainController tController = Game.Start(true);
        Scenes.PutMap();
        Stop<GamePlayerChooseSceneManager>("scene_manager_playerchoose");
        Stop<GameSpaSceneManager>("scene_manager_spa", "Scene_Prop_Root", "Scene_Nozzle_Root");
        Stop<GameMakeUpSceneManager>("scene_manager_makeup");
        Stop<GameDressSceneManager>("scene_manager_dress");
        Stop<GameGroomDressSceneManager>("scene_manager_groomdress");
        Stop<GameRoleSceneManager>("scene_manager_role");
        Stop<GamePhotoSceneManager>("scene_manager_photo");
        return tController;
    }

    /// <summary>A scene's manager kept disabled, with the tagged roots its controller setter looks up: the switch
    /// makes it the current scene, and the test goes no further.</summary>
    private static void Stop<T>(string pName, params string[] pTags) where T : GameSceneManagerBase
    {
        Resources.PutPrefab(pName, pRoot => {
            pRoot.AddComponent<T>().enabled = false;
            foreach (string tTag in pTags) {
                StartScene.Child(pRoot, tTag).tag = tTag;
            }
        });
    }

    /// <summary>From the Main menu to the map, as the player goes.</summary>
    public static void Enter()
    {
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
    }

    /// <summary>The scene the switch has made current (or null while it has none).</summary>
    public static GameSceneManagerBase Current {
        get { return GameMainController.SharedController.GetComponentInChildren<GameSceneManagerBase>(true); }
    }

    /// <summary>What the game writes to its log while the action runs.</summary>
    public static string Log(Action pAction)
    {
        TextWriter tConsole = Console.Error;
        StringWriter tLog = new StringWriter();
        Console.SetError(tLog);
        try {
            pAction();
        } finally {
            Console.SetError(tConsole);
        }
        return tLog.ToString();
    }
}
