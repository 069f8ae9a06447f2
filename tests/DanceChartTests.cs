/*
 * Runs the dance chart loader, TallenorDanceDataManager.DownloadDanceData, as a coroutine and
 * checks what its callback delivers: the shipped normal and hard charts must have ordered prompts
 * that avoid two time windows and carry at least one button each; missing or malformed files must
 * give null; an empty list must give an empty chart. Load is shared by the first two tests. The
 * third builds the prompt templates with DanceScene.Put and runs the TestDance component over them
 * frame by frame, checking when prompts show and how presses and misses change the score labels.
 */
using System.IO;
using TallenorCommon.EmbeddedAdvertising;
using UnityEngine;
using Xunit;

public class DanceChartTests : World
{
    /// <summary>
    /// An empty MonoBehaviour that gives Load a live component on which to run the coroutine, since
    /// the data manager is created with new.
    /// </summary>
    public class ChartLoader : MonoBehaviour
    {
    }

    /// <summary>Loads a chart in a coroutine, as the dance scene does, and returns what the callback got.</summary>
    private static TallenorDanceButtonIndexData Load(string pPath)
    {
        // Only the callback sets these two locals, so a result of null means the callback itself
        // was given null.
        bool tFinished = false;
        TallenorDanceButtonIndexData tResult = null;
        ChartLoader tLoader = new GameObject("chart_loader").AddComponent<ChartLoader>();
        tLoader.StartCoroutine(new TallenorDanceDataManager().DownloadDanceData(pPath, pData => {
            tResult = pData;
            tFinished = true;
        }));
        // If the callback has not run within the 1f limit, tFinished stays false and the assert
        // below fails rather than returning a stale null.
        EngineLoop.RunUntil(() => tFinished, 1f);
        Assert.True(tFinished);
        return tResult;
    }

    [Fact]
    public void ShippedChartsLoadWithPromptsInOrderOutsideTheShowTimesAndPlaceTheButtons()
    {
        // Both charts go through the same checks, so a prompt order or layout rule broken in
        // either one fails the test.
        foreach (string tFile in new string[] { "dance_normal.json", "dance_hard.json" }) {
            TallenorDanceButtonIndexData tChart = Load(Path.Combine(Application.streamingAssetsPath, tFile));
            Assert.True(tChart.AppDatas.Length >= 10);
            float tLast = 0f;
            foreach (TallenorDanceButtonData tPrompt in tChart.AppDatas) {
                // tLast starts at 0, so the first prompt must come after 0, and the strict
                // comparison also rejects two prompts at the same ShowTime.
                Assert.True(tPrompt.ShowTime > tLast);
                // Both windows are open intervals: a prompt at exactly 32.33 or 49 passes, one at
                // 40 fails.
                Assert.False(tPrompt.ShowTime > 32.33f && tPrompt.ShowTime < 49f);
                Assert.False(tPrompt.ShowTime > 65.8f && tPrompt.ShowTime < 85f);
                // A missing array counts as empty, so a prompt passes only if its single and pair
                // arrays hold at least one entry between them.
                Assert.True((tPrompt.oneButtonClickDatas ?? new TallenorDanceOneButtonClickData[0]).Length
                    + (tPrompt.twoButtonClickDatas ?? new TallenorDanceTwoButtonClickData[0]).Length > 0);
                tLast = tPrompt.ShowTime;
            }
        }
        TallenorDanceButtonIndexData tNormal = Load(Path.Combine(Application.streamingAssetsPath, "dance_normal.json"));
        DanceSceneButtonClick tButton = new GameObject("UI - Sprite Button - Dance - Click").AddComponent<DanceSceneButtonClick>();
        // A bare button with no scene around it is enough for SetButtonPosition to place it; the
        // normal chart's first single lands at local (-220, 120, 0).
        tButton.SetButtonPosition(tNormal.AppDatas[0].oneButtonClickDatas[0], true);
        Assert.Equal(new Vector3(-220f, 120f, 0f), tButton.transform.localPosition);

        TallenorDanceButtonData tPair = Load("file://" + Path.Combine(Application.streamingAssetsPath, "dance_normal.json")).AppDatas[3];
        Assert.Equal(-260f, tPair.twoButtonClickDatas[0].Button1PosX);
        Assert.Equal(140f, tPair.twoButtonClickDatas[0].Button2PosY);
    }

    [Fact]
    public void MissingOrBadChartGivesNullAndAnEmptyChartGivesNoPrompts()
    {
        string tFolder = Path.Combine(Application.temporaryCachePath, "charts");
        Directory.CreateDirectory(tFolder);
        // The empty file is valid JSON with an empty array; the bad one stops partway through and
        // cannot parse.
        File.WriteAllText(Path.Combine(tFolder, "empty.json"), "{\"AppDatas\": []}");
        File.WriteAllText(Path.Combine(tFolder, "bad.json"), "{\"AppDatas\": [");

        // Load asserts that the callback ran, so missing and unparsable files must still reach the
        // callback, with null, and not end the coroutine early.
        Assert.Null(Load(Path.Combine(tFolder, "missing.json")));
        Assert.Null(Load(Path.Combine(tFolder, "bad.json")));
        Assert.Empty(Load(Path.Combine(tFolder, "empty.json")).AppDatas);
    }

    [Fact]
    public void TheTestSceneShowsItsChartsPromptsAtTheirFrameCountAndTalliesTheMisses()
    {
        // The test scene holds the dance scene's prompts as templates and the three score labels.
        DanceScene.Put();
        // The templates are cloned from the manager prefab that DanceScene.Put registered, so the
        // test scene gets the same prompt hierarchy and score effects as the dance scene.
        GameDanceSceneManager tDance = Resources.Load<GameObject>("scene_manager_dance_01").GetComponent<GameDanceSceneManager>();
        GameObject tUi = new GameObject("UI Root (2D)") { tag = "UI_Root" };
        GameObject tClick = GameObject.Instantiate(tDance.singleClickBtn);
        tClick.tag = "DanceClick";
        GameObject tDouble = GameObject.Instantiate(tDance.doubleClickBtn);
        tDouble.tag = "DanceDoubleClick";
        UILabel[] tScores = new UILabel[3];
        string[] tNames = { "Label - Coco - Score", "Label - Dancer1 - Score", "Label - Dancer2 - Score" };
        for (int i = 0; i < 3; i++) {
            tScores[i] = StartScene.Child(tUi, tNames[i]).AddComponent<UILabel>();
        }
        tUi.AddComponent<TestDance>();
        // One frame runs the new component's startup; neither template may show yet, since the
        // first prompt is timed for a later frame.
        EngineLoop.Step();
        Assert.False(tClick.activeSelf || tDouble.activeSelf);

        // The shipped test chart counts frames from the load: the click at frame 30, the pair 15 frames later.
        Assert.True(EngineLoop.RunUntil(() => tClick.activeSelf, 2f));
        // The third argument lets the frame count differ from 31 by one.
        Assert.Equal(31f, Time.frameCount, 1f);
        Assert.Equal(new Vector3(-200f, 100f, 0f), tClick.transform.localPosition);
        // Fourteen more frames with the pair still hidden, then one more that shows it, pins the
        // pair to exactly 15 frames after the click.
        EngineLoop.Step(14);
        Assert.False(tDouble.activeSelf);
        EngineLoop.Step();
        Assert.True(tDouble.activeSelf);
        Assert.Equal(new Vector3(150f, 50f, 0f), tDouble.transform.Find("UI - Sprite Button - Dance - DoubleClick2").localPosition);

        // A press scores the bride the button's points and the rivals about as much; an unpressed prompt misses.
        EngineLoop.Step(15);
        UICamera.Click(tClick);
        Assert.Equal("3", tScores[0].text);
        Assert.InRange(float.Parse(tScores[1].text), 1f, 5f);
        // A destroyed object compares false in Unity, so this waits until both prompts are gone,
        // which happens once their shows end.
        EngineLoop.RunUntil(() => !tClick && !tDouble, 5f);
        Assert.False(tClick || tDouble);
        // The bride's label still reads 3 after the unpressed pair is gone, so a miss adds nothing
        // to her score.
        Assert.Equal("3", tScores[0].text);
        Assert.Empty(EngineLoop.Exceptions);

        // Its scene gone, the test scene takes no more scores: a later prompt's press leaves its labels as they were.
        GameObject.Destroy(tUi);
        // Destroy takes effect only at the end of a frame, so this step is needed before the later
        // press can be checked against a scene that is gone.
        EngineLoop.Step();
        DanceSceneButtonClick tLater = GameObject.Instantiate(tDance.singleClickBtn).GetComponent<DanceSceneButtonClick>();
        // Init runs before SetButtonPosition, and default chart data is enough to place the button
        // for the click.
        tLater.Init();
        tLater.SetButtonPosition(new TallenorDanceOneButtonClickData(), true);
        UICamera.Click(tLater.gameObject);
        Assert.Equal("3", tScores[0].text);
    }
}
