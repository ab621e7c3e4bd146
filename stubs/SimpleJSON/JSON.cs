// Replacement for the SimpleJSON library (not served by any registry), written from its callers.
using System.Text.Json;

namespace SimpleJSON;

public static class JSON
{
    // Member order kept; empty text gives a missing node, malformed text throws JsonException
    public static JSONNode Parse(string pText)
    {
        if (string.IsNullOrWhiteSpace(pText)) return new JSONMissing(null, null);
        JsonDocumentOptions lOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
            MaxDepth = 256
        };
        using (JsonDocument lDocument = JsonDocument.Parse(pText.TrimStart('\uFEFF'), lOptions))
        {
            return Convert(lDocument.RootElement);
        }
    }

    private static JSONNode Convert(JsonElement pElement)
    {
        switch (pElement.ValueKind)
        {
            case JsonValueKind.Object:
                JSONObject lObject = new JSONObject();
                foreach (JsonProperty lProperty in pElement.EnumerateObject())
                {
                    lObject[lProperty.Name] = Convert(lProperty.Value);
                }
                return lObject;
            case JsonValueKind.Array:
                JSONArray lArray = new JSONArray();
                foreach (JsonElement lItem in pElement.EnumerateArray())
                {
                    lArray.Add(Convert(lItem));
                }
                return lArray;
            case JsonValueKind.String:
                return new JSONValue(JSONValue.Kind.String, pElement.GetString());
            case JsonValueKind.Number:
                // The number keeps its JSON text in this stub, so Value gives back "1.50" as
                // written; SimpleJSON's JSONNumber holds a double and gives "1.5".
                return new JSONValue(JSONValue.Kind.Number, pElement.GetRawText());
            case JsonValueKind.True:
            case JsonValueKind.False:
                return new JSONValue(JSONValue.Kind.Bool, pElement.ValueKind == JsonValueKind.True ? "true" : "false");
            default:
                return new JSONValue(JSONValue.Kind.Null, null);
        }
    }
}
