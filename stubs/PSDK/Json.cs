// Stand-in for the publisher SDK's ("PSDK") small JSON reader (the SDK is not here), built on the BCL's
// System.Text.Json: objects come back as Dictionary<string, object>, arrays as List<object>, strings as string,
// whole numbers as long and other numbers as double (so ToString() gives their text), true/false as bool, null as
// null. Malformed text gives null.
using System.Collections.Generic;
using System.Text.Json;

namespace TabTale.Plugins.PSDK
{
    public static class Json
    {
        public static object Deserialize(string pJson)
        {
            try {
                using (JsonDocument tDocument = JsonDocument.Parse(pJson)) {
                    return Read(tDocument.RootElement);
                }
            } catch (JsonException) {
                return null;
            }
        }

        private static object Read(JsonElement pElement)
        {
            switch (pElement.ValueKind) {
            case JsonValueKind.Object:
                Dictionary<string, object> tMap = new Dictionary<string, object>();
                foreach (JsonProperty tProperty in pElement.EnumerateObject()) {
                    tMap[tProperty.Name] = Read(tProperty.Value);
                }
                return tMap;
            case JsonValueKind.Array:
                List<object> tList = new List<object>();
                foreach (JsonElement tItem in pElement.EnumerateArray()) {
                    tList.Add(Read(tItem));
                }
                return tList;
            case JsonValueKind.String:
                return pElement.GetString();
            case JsonValueKind.Number:
                long tWhole;
                return pElement.TryGetInt64(out tWhole) ? (object)tWhole : pElement.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
            }
        }
    }
}
