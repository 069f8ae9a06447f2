using System;
using System.Collections;
using System.Text.Json;
using UnityEngine;

namespace TallenorCommon.EmbeddedAdvertising
{
    /// <summary>Loads a dance chart, a JSON file.</summary>
    public class TallenorDanceDataManager
    {
        private static readonly JsonSerializerOptions sJsonOptions = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Reads the chart at a file path or URL and hands it to pOnFinished, or null when it cannot be read.</summary>
        public IEnumerator DownloadDanceData(string pPath, Action<TallenorDanceButtonIndexData> pOnFinished)
        {
            WWW tWWW = new WWW(pPath);
            yield return tWWW;
            TallenorDanceButtonIndexData tData = null;
            if (!string.IsNullOrEmpty(tWWW.error)) {
                Debug.LogWarning("TallenorDanceDataManager: " + pPath + ": " + tWWW.error);
            } else {
                try {
                    tData = JsonSerializer.Deserialize<TallenorDanceButtonIndexData>(tWWW.text, sJsonOptions);
                } catch (JsonException e) {
                    Debug.LogWarning("TallenorDanceDataManager: bad dance data in " + pPath + ": " + e.Message);
                }
            }
            pOnFinished(tData);
        }
    }
}
