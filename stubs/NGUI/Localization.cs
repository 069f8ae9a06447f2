// Stand-in for NGUI's localization (Localization, UILocalize): the English strings are read from the text resource
// `Localization`, a CSV table whose first line is `KEY,English` and whose other lines are `key,value` (a value may
// be double-quoted, with "" for a quote inside); a key not in the table stands for itself.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    private static TextAsset sAsset;
    private static Dictionary<string, string> sTable = new Dictionary<string, string>();

    public static string Get(string pKey)
    {
        TextAsset tAsset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
        if (tAsset != sAsset) {
            sAsset = tAsset;
            sTable = tAsset == null ? new Dictionary<string, string>() : Read(tAsset.text);
        }
        string tValue;
        return pKey != null && sTable.TryGetValue(pKey, out tValue) ? tValue : pKey;
    }

    private static Dictionary<string, string> Read(string pText)
    {
        Dictionary<string, string> tTable = new Dictionary<string, string>();
        string[] tLines = pText.Replace("\r\n", "\n").Split('\n');
        for (int i = 1; i < tLines.Length; i++) {
            List<string> tFields = Fields(tLines[i]);
            if (tFields.Count >= 2 && tFields[0].Length > 0) {
                tTable[tFields[0]] = tFields[1];
            }
        }
        return tTable;
    }

    /// <summary>The comma-separated fields of one line, quotes removed.</summary>
    private static List<string> Fields(string pLine)
    {
        List<string> tFields = new List<string>();
        StringBuilder tField = new StringBuilder();
        bool tQuoted = false;
        for (int i = 0; i < pLine.Length; i++) {
            char tChar = pLine[i];
            if (tQuoted) {
                if (tChar != '"') {
                    tField.Append(tChar);
                } else if (i + 1 < pLine.Length && pLine[i + 1] == '"') {
                    tField.Append('"');
                    i++;
                } else {
                    tQuoted = false;
                }
            } else if (tChar == '"') {
                tQuoted = true;
            } else if (tChar == ',') {
                tFields.Add(tField.ToString());
                tField.Length = 0;
            } else {
                tField.Append(tChar);
            }
        }
        tFields.Add(tField.ToString());
        return tFields;
    }
}

/// <summary>Gives the UILabel on its object the localized text of its key when enabled.</summary>
public class UILocalize : MonoBehaviour
{
    public string key;

    private void OnEnable()
    {
        UILabel tLabel = GetComponent<UILabel>();
        if (tLabel != null && !string.IsNullOrEmpty(key)) {
            tLabel.text = Localization.Get(key);
        }
    }
}
