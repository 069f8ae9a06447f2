/*
 * Registers, under resource names, the prefabs and the level that the dance scene loads, with only
 * the components, tags, child names and clips its code works with. Put runs PutGrooms first, then
 * fills in the dance manager prefab: the bridesmaid, the popups, the single and double prompt
 * templates built by Prompt and Scores, the step list and the scene UI from Ui. The level builder
 * puts in the tagged stage objects and three camera rigs made by Rig. The score panel, hand trail,
 * scene lock mask and mini store are put in last. Clip lengths come from PromptLength and
 * DanceLength, so changing either changes prompt timing and the length of the dance camera's clip.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts in the Dance scene: its manager with the popups, the prompts and the bridesmaid, its UI, the level "Dance"
/// with the tagged cameras and effects, the hand trail and score panel it loads, and (the store's) scene lock mask and
/// mini store the mid-dance offer opens.
/// </summary>
public static class DanceScene
{
    /// <summary>Seconds a prompt shows: its timing ring shrinks from 1.5 to 0 and the miss comes at the end, so a
    /// press at its ShowTime (one second after it appears) is a perfect.</summary>
    public const float PromptLength = 1.5f;

    /// <summary>Seconds the dance runs: the dancers' steps, one second each.</summary>
    public const int DanceLength = 96;

    public static void Put()
    {
        Scenes.PutGrooms();
        // The tests load this prefab under the same name with Resources.Load, so renaming it
        // breaks them.
        Resources.PutPrefab("scene_manager_dance_01", pRoot => {
            GameDanceSceneManager tManager = pRoot.AddComponent<GameDanceSceneManager>();
            tManager.dancerPrefab = Scenes.Prefab("Bridesmaid", pDancer => {
                Scenes.Clips(pDancer, 1f, "banniang_stay", "banniang_01", "banniang_02", "banniang_03", "clap", "dance_01", "dance_02");
                StartScene.Child(pDancer, "doll");
            });
            // Popup lays the given buttons out in a row; the pause popup gets continue first, then
            // map.
            tManager.mPopupDanceTutorial = Popup("Popup Dance Tutorial", GameButtonId.Dance_Tutorial_Close);
            tManager.mPopupDancePause = Popup("Popup Dance Pause", GameButtonId.Dance_Continue, GameButtonId.Dance_Map);
            tManager.danceNamePrefab = Scenes.Prefab("Dance Name", pName => StartScene.Child(pName, "Label").AddComponent<UILabel>());
            // A single prompt is both the animated object and the button, so its show clip and
            // timing ring both sit on the prefab root.
            tManager.singleClickBtn = Scenes.Prefab("Dance Click", pPrompt => {
                Prompt(pPrompt, pPrompt);
                DanceSceneButtonClick tButton = pPrompt.AddComponent<DanceSceneButtonClick>();
                GameObject[] tScores = Scores(pPrompt);
                // The indices follow the Perfect, Cool, Good, Miss order in which Scores creates
                // the effects.
                tButton.mScorePerfect = tScores[0];
                tButton.mScoreCool = tScores[1];
                tButton.mScoreGood = tScores[2];
                tButton.mScoreMiss = tScores[3];
            });
            tManager.doubleClickBtn = Scenes.Prefab("Dance Double Click", pPrompt => {
                pPrompt.layer = StartScene.UILayer;
                // The two buttons are created before "Obj - flash", which is what makes
                // GetChild(0) and GetChild(1) below return them.
                Prompt(pPrompt, StartScene.Child(pPrompt, "UI - Sprite Button - Dance - DoubleClick1"));
                // The second button gets no show clip of its own; the root's clip, made with the
                // first call, shrinks both rings and reports the end of the show.
                Prompt(null, StartScene.Child(pPrompt, "UI - Sprite Button - Dance - DoubleClick2"));
                StartScene.Child(StartScene.Child(pPrompt, "Obj - flash"), "Texture").AddComponent<UITexture>().SetDimensions(100, 20);
                DanceSceneButtonDoubleClick tButton = pPrompt.AddComponent<DanceSceneButtonDoubleClick>();
                GameObject[] tScores1 = Scores(pPrompt.transform.GetChild(0).gameObject);
                GameObject[] tScores2 = Scores(pPrompt.transform.GetChild(1).gameObject);
                // Each array holds the first button's effect followed by the second button's.
                tButton.mScorePerfect = new GameObject[] { tScores1[0], tScores2[0] };
                tButton.mScoreCool = new GameObject[] { tScores1[1], tScores2[1] };
                tButton.mScoreGood = new GameObject[] { tScores1[2], tScores2[2] };
                tButton.mScoreMiss = new GameObject[] { tScores1[3], tScores2[3] };
            });
            // One step per second of the dance, alternating: index 0 is dance_01, index 1 is
            // dance_02, and index 95 is dance_02.
            List<string> tSteps = new List<string>();
            for (int i = 0; i < DanceLength; i++) {
                tSteps.Add(i % 2 == 0 ? "dance_01" : "dance_02");
            }
            tManager.mDanceOrder1 = tSteps.ToArray();
            tManager.sceneUIObjectPrefab = Ui();
        });
        EngineLoop.PutLevel("Dance", () => {
            new GameObject("3D_Scene_Root");
            // Each of these objects is given its tag as its name as well.
            foreach (string tTag in new string[] { "ShowTimeEffect", "BanJiangEffect", "DanceScene", "DanceSceneEffect" }) {
                WeddingScene.Tagged(tTag, tTag);
            }
            Rig("CameraEntrance", "entrance", 5.4f);
            Rig("CameraCelebrate", "celebrate", 3f);
            // The dance camera's clip is as long as the step list, 96 seconds, while the entrance
            // and celebrate rigs get 5.4 and 3.
            Rig("CameraDance", "dance", DanceLength);
            Scenes.Clips(WeddingScene.Tagged("Award", "PositionAward"), 3f, "award");
        });
        Resources.PutPrefab("TrailBox", pTrail => pTrail.AddComponent<WeaponTrail>());
        // playOnAwake is turned off on all three sources, so the panel's sounds play only when
        // they are started.
        Resources.PutPrefab("UI - GameObject - ScoreTotal - NO1", pPanel => {
            pPanel.layer = StartScene.UILayer;
            pPanel.AddComponent<AudioSource>().playOnAwake = false;
            StartScene.Child(pPanel, "UI - Sprite - NewHigh").AddComponent<AudioSource>().playOnAwake = false;
            foreach (string tScore in new string[] { "Dance", "DressUp", "MakeUp", "Spa", "Total" }) {
                StartScene.Child(pPanel, "UI - Label - Score" + tScore).AddComponent<UILabel>();
            }
            // This looks up the total label made by the loop above, so it has to run after it.
            StartScene.Child(pPanel.transform.Find("UI - Label - ScoreTotal").gameObject, "Count").AddComponent<AudioSource>().playOnAwake = false;
            // Eight star clips on one object; the dance test checks which of them plays for a
            // given score.
            Scenes.Clips(StartScene.Child(pPanel, "UI - Obj - Stars"), 1f, "Dance_UI_Star1", "Dance_UI_Star2", "Dance_UI_Star2_5", "Dance_UI_Star3",
                "Dance_UI_Star3_5", "Dance_UI_Star4", "Dance_UI_Star4_5", "Dance_UI_Star5");
        });
        // The lock mask opens the mini store first, and the mini store is put in for it to show.
        StoreScene.PutLockMask(GameSceneLockMaskType.ShowMiniStoreFirst);
        StoreScene.PutMiniStore(true);
    }

    /// <summary>The scene UI: pause and map buttons, the difficulty and continue popups, the countdowns, the ranking
    /// board with the bride's score, the combo badges, the show-time sign and the places prompts and panels go.</summary>
    private static GameObject Ui()
    {
        GameObject tUi = new GameObject("UI Root (2D) - Dance");
        tUi.layer = StartScene.UILayer;
        // Pause is a switch button, unlike the map button below it.
        StartScene.Button<GameUISwitchSpriteIDButton>(tUi, "Pause", new Vector3(-440f, 330f, 0f)).buttonId = GameButtonId.Dance_Pause;
        StartScene.Button<GameUISpriteIDButton>(tUi, "UI - Sprite Button (map)", new Vector3(-440f, 200f, 0f)).buttonId = GameButtonId.Common_Map;
        StartScene.Child(tUi, "UI Panel - Popup DanceContinue");
        StartScene.Child(tUi, "UI Panel - Popup DanceContinue_01");
        // Both kinds of difficulty popup carry the same Beginner and Master buttons, so the same
        // button ids work whichever one the scene shows.
        foreach (string tName in new string[] { "UI Panel - Popup DanceHardSelect", "UI Panel - Popup DanceHardSelect_Tutorial" }) {
            GameObject tSelect = StartScene.Child(tUi, tName);
            StartScene.Button<GameUISpriteIDButton>(tSelect, "Beginner", new Vector3(-150f, 0f, 0f)).buttonId = GameButtonId.Dance_Beginner;
            StartScene.Button<GameUISpriteIDButton>(tSelect, "Master", new Vector3(150f, 0f, 0f)).buttonId = GameButtonId.Dance_Master;
        }
        Scenes.Clips(StartScene.Child(tUi, "UI - Texture - Score BG"), 0.5f, "Dance_UI_Ranking_Appear", "Dance_UI_Ranking_DisAppear");
        Scenes.Clips(StartScene.Child(tUi, "UI - Texture - Read GO"), 1f, "read_go");
        Scenes.Clips(StartScene.Child(tUi, "UI - Texture - 321"), 3f, "read_321");
        StartScene.Child(tUi, "UI - Texture - Mask");
        GameObject tCombo = StartScene.Child(tUi, "Sprite - Combo");
        // Three digit sprites under the combo badge; the master test reads the first digit's
        // sprite name to check the combo count.
        GameUIScoreEffects tComboDigits = tCombo.AddComponent<GameUIScoreEffects>();
        tComboDigits.mFirstObj = Sprite(tCombo, "Digit 1");
        tComboDigits.mSecondObj = Sprite(tCombo, "Digit 2");
        tComboDigits.mThirdObj = Sprite(tCombo, "Digit 3");
        Scenes.Clips(StartScene.Child(tUi, "Sprite - AllCombo"), 1f, "Dance_UI_ShowAllCombo");
        StartScene.Child(tUi, "Label - Tallenor").AddComponent<UILabel>();
        StartScene.Child(tUi, "Label - Tallenor - Score").AddComponent<UILabel>();
        StartScene.Child(tUi, "Score - Tallenor");
        // The dance tests find the prompts' parent and the score panel's parent by these tags, not
        // by name.
        WeddingScene.Tagged("Prompts", "DanceButtonPos", tUi);
        WeddingScene.Tagged("Score Panel", "DanceScorePos", tUi);
        GameObject tShowTime = WeddingScene.Tagged("Show Time", "DanceShowTime", tUi);
        Scenes.Clips(tShowTime, 2f, "Dance_UI_ShowTime_Appear");
        tShowTime.AddComponent<AudioSource>().playOnAwake = false;
        // The stars stay stopped until the show-time sign plays them.
        StartScene.Child(tShowTime, "Stars").AddComponent<ParticleSystem>().playOnAwake = false;
        return tUi;
    }

    /// <summary>A prompt button: its sprite and collider, the timing ring that shrinks, and (on the animated object)
    /// the show clip that shrinks it and reports the end of the show.</summary>
    private static void Prompt(GameObject pAnimated, GameObject pButton)
    {
        // Every prompt button, single or one half of a pair, gets a 100 by 100 sprite and collider
        // and a ClickEffects child used as its timing ring.
        pButton.layer = StartScene.UILayer;
        pButton.AddComponent<UISprite>().SetDimensions(100, 100);
        pButton.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
        StartScene.Child(pButton, "ClickEffects");
        // With no animated object, only the button parts are added; the double prompt's second
        // button relies on this.
        if (pAnimated == null) {
            return;
        }
        Animation tAnimation = Scenes.Clips(pAnimated, PromptLength, "Dance_UI_Button_Show");
        tAnimation.playAutomatically = true;
        // Curve paths are relative to the animated object: a single prompt's ring is its own
        // child, a pair's first ring sits one level down under DoubleClick1.
        string tRing = pAnimated == pButton ? "ClickEffects" : "UI - Sprite Button - Dance - DoubleClick1/ClickEffects";
        // A straight line from 1.5 at time 0 to 0 at 1.5, so the ring's x scale is 0.5 after one
        // second, at the ShowTime, and 0 when the miss comes.
        tAnimation.clip.SetCurve(tRing, typeof(Transform), "localScale.x", AnimationCurve.Linear(0f, PromptLength, PromptLength, 0f));
        if (pAnimated != pButton) {
            tAnimation.clip.SetCurve("UI - Sprite Button - Dance - DoubleClick2/ClickEffects", typeof(Transform), "localScale.x", AnimationCurve.Linear(0f, PromptLength, PromptLength, 0f));
        }
        // Unity sends an animation event to the components on the object that holds the Animation,
        // so the prompt's button component must be on that same object.
        tAnimation.clip.AddEvent(new AnimationEvent { functionName = "onButtonShowEnd", time = PromptLength });
    }

    /// <summary>The perfect, cool, good and miss effects of a prompt button, hidden until it scores.</summary>
    private static GameObject[] Scores(GameObject pButton)
    {
        // Every effect gets the same one-second clip and starts inactive; the order of this list
        // is the one callers index from 0 to 3.
        List<GameObject> tScores = new List<GameObject>();
        foreach (string tScore in new string[] { "Perfect", "Cool", "Good", "Miss" }) {
            GameObject tEffect = StartScene.Child(pButton, "Score - " + tScore);
            Scenes.Clips(tEffect, 1f, "Dance_UI_Cool_Effect");
            tEffect.SetActive(false);
            tScores.Add(tEffect);
        }
        return tScores.ToArray();
    }

    /// <summary>
    /// Each button is placed at 150 times the popup's child count when it is made, so in a popup
    /// that starts empty the first button sits at x 0 and the second at x 150.
    /// </summary>
    private static GameObject Popup(string pName, params GameButtonId[] pButtonIds)
    {
        return Scenes.Prefab(pName, pPopup => {
            pPopup.layer = StartScene.UILayer;
            foreach (GameButtonId tButtonId in pButtonIds) {
                StartScene.Button<GameUISpriteIDButton>(pPopup, tButtonId.ToString(), new Vector3(150f * pPopup.transform.childCount, 0f, 0f)).buttonId = tButtonId;
            }
        });
    }

    /// <summary>A camera rig of the level: the animated holder with its clip and sound, the place the camera goes and
    /// the point it looks at.</summary>
    private static void Rig(string pTag, string pClip, float pLength)
    {
        // The rig's name and tag are the same, and its _Pos and _Focus children are named and
        // tagged the same way too.
        GameObject tRig = WeddingScene.Tagged(pTag, pTag);
        Scenes.Clips(tRig, pLength, pClip);
        tRig.AddComponent<AudioSource>().playOnAwake = false;
        // Positions are local to the rig, so moving the rig moves the camera spot at (0, 1.5, -4)
        // and the look-at point at (0, 1, 0) with it.
        WeddingScene.Tagged(pTag + "_Pos", pTag + "_Pos", tRig).transform.localPosition = new Vector3(0f, 1.5f, -4f);
        WeddingScene.Tagged(pTag + "_Focus", pTag + "_Focus", tRig).transform.localPosition = new Vector3(0f, 1f, 0f);
    }

    /// <summary>
    /// Makes a named child with an empty UISprite and returns the child, which the combo digits are
    /// assigned from.
    /// </summary>
    private static GameObject Sprite(GameObject pParent, string pName)
    {
        GameObject tSprite = StartScene.Child(pParent, pName);
        tSprite.AddComponent<UISprite>();
        return tSprite;
    }
}
