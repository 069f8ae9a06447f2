using TallenorCommon.GlobalCommon;
using UnityEngine;
using Xunit;

public class SpaTests
{
    private static void EnterSpa()
    {
        EngineLoop.Reset();
        PlayerPrefs.SetInt("isFristOpenGame", 0);
        PlayerPrefs.Save();
        Game.Start(true);
        Scenes.PutMap();
        SpaScene.Put();
        Unibiller.RecordPurchase("unlock_spa", "unlock_spa");
        UICamera.Click(Scenes.Button(GameButtonId.Main_Start));
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        EngineLoop.Step(30);
        UICamera.Click(Scenes.Button(GameButtonId.Map_SPA));
        Game.RunUntil(() => Game.InScene(GameSceneId.Spa), 60f);
        Game.RunUntil(() => GameData.SharedData.IsSceneAllowEnter(GameSceneId.Spa), 60f);
    }

    [Fact]
    public void Reach()
    {
        EnterSpa();
        Game.RunUntil(() => SpaHands.Tool("spa_01_cleanser_01") != null);
        EngineLoop.Step(30);
        GameObject tCleanser = SpaHands.Tool("spa_01_cleanser_01");
        float[,] tMarks = GameData.SharedData.mRandMaskMarkPos;
        SpaHands.PickUp(tCleanser);
        for (int i = 0; i < 6; i++) {
            SpaHands.Aim(tCleanser, SpaHands.Face(tMarks[i, 0], tMarks[i, 1]));
        }
        UICamera.Press(tCleanser, false);
        EngineLoop.Step(30);

        GameObject tNozzle = GameObject.FindWithTag("Scene_Nozzle_Root").transform.GetChild(0).gameObject;
        DragRecognizer tDrag = GameObject.FindObjectOfType<DragRecognizer>();
        Vector2 tAt = Camera.main.WorldToScreenPoint(tNozzle.transform.position);
        tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Started, Position = tAt });
        for (int i = 0; i < 6; i++) {
            EngineLoop.Step(4);
            Vector2 tMark = SpaHands.Face(tMarks[i, 0], tMarks[i, 1]);
            tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = tMark - new Vector2(0f, 70f) });
        }
        tDrag.Raise(new DragGesture { Phase = ContinuousGesturePhase.Ended, Position = tAt });
        EngineLoop.Step(30);

        Assert.False(GameData.SharedData.HasNewMessage());
        Input.PressKey(KeyCode.Escape);
        Game.RunUntil(() => Game.InScene(GameSceneId.Map));
        Assert.Equal(20, GameScoreManager.SharedScore.SceneScore(GameSceneNames.SPA));
        Assert.True(GameData.SharedData.HasNewMessage());
    }
}
