using System.IO;
using TallenorCommon.EmbeddedAdvertising;
using UnityEngine;
using Xunit;

public class DanceChartTests : World
{
    public class ChartLoader : MonoBehaviour
    {
    }

    /// <summary>Loads a chart in a coroutine, as the dance scene does, and returns what the callback got.</summary>
    private static TallenorDanceButtonIndexData Load(string pPath)
    {
        bool tFinished = false;
        TallenorDanceButtonIndexData tResult = null;
        ChartLoader tLoader = new GameObject("chart_loader").AddComponent<ChartLoader>();
        tLoader.StartCoroutine(new TallenorDanceDataManager().DownloadDanceData(pPath, pData => {
            tResult = pData;
            tFinished = true;
        }));
        EngineLoop.RunUntil(() => tFinished, 1f);
        Assert.True(tFinished);
        return tResult;
    }

    [Fact]
    public void ShippedChartsLoadWithPromptsInOrderOutsideTheShowTimesAndPlaceTheButtons()
    {
        foreach (string tFile in new string[] { "dance_normal.json", "dance_hard.json" }) {
            TallenorDanceButtonIndexData tChart = Load(Path.Combine(Application.streamingAssetsPath, tFile));
            Assert.True(tChart.AppDatas.Length >= 10);
            float tLast = 0f;
            foreach (TallenorDanceButtonData tPrompt in tChart.AppDatas) {
                Assert.True(tPrompt.ShowTime > tLast);
                Assert.False(tPrompt.ShowTime > 32.33f && tPrompt.ShowTime < 49f);
                Assert.False(tPrompt.ShowTime > 65.8f && tPrompt.ShowTime < 85f);
                Assert.True((tPrompt.oneButtonClickDatas ?? new TallenorDanceOneButtonClickData[0]).Length
                    + (tPrompt.twoButtonClickDatas ?? new TallenorDanceTwoButtonClickData[0]).Length > 0);
                tLast = tPrompt.ShowTime;
            }
        }
        TallenorDanceButtonIndexData tNormal = Load(Path.Combine(Application.streamingAssetsPath, "dance_normal.json"));
        DanceSceneButtonClick tButton = new GameObject("UI - Sprite Button - Dance - Click").AddComponent<DanceSceneButtonClick>();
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
        File.WriteAllText(Path.Combine(tFolder, "empty.json"), "{\"AppDatas\": []}");
        File.WriteAllText(Path.Combine(tFolder, "bad.json"), "{\"AppDatas\": [");

        Assert.Null(Load(Path.Combine(tFolder, "missing.json")));
        Assert.Null(Load(Path.Combine(tFolder, "bad.json")));
        Assert.Empty(Load(Path.Combine(tFolder, "empty.json")).AppDatas);
    }
}
