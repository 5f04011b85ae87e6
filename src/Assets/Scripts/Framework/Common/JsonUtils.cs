/*
 * Reads a JSON array with System.Text.Json into JsonNode wrappers. Their getters fall back to the
 * caller's default when a key is missing, the node is not an object, or the value is of another
 * JSON kind.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Framework.Common
{
    public static class JsonUtils
    {
        // The objects of a JSON array; null when the text is not a JSON array.
        public static List<JsonNode> ParseArray(string jsonText)
        {
            try
            {
                // Clone copies each element out of the document, so the nodes stay valid after the
                // using block disposes it.
                using (var document = JsonDocument.Parse(jsonText))
                {
                    // An object or scalar root gives null, the same as invalid text, while "[]"
                    // gives an empty list.
                    if (document.RootElement.ValueKind != JsonValueKind.Array)
                        return null;

                    var result = new List<JsonNode>();
                    // Elements of any kind are wrapped; a node made from a number or a string
                    // returns defaults from every getter.
                    foreach (var element in document.RootElement.EnumerateArray())
                        result.Add(new JsonNode(element.Clone()));
                    return result;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public class JsonNode
    {
        private readonly JsonElement _element;

        public JsonNode(JsonElement element)
        {
            _element = element;
        }

        private bool TryGet(string key, JsonValueKind kind, out JsonElement value)
        {
            value = default(JsonElement);
            return _element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(key, out value) &&
                   value.ValueKind == kind;
        }

        public string GetString(string key, string defaultValue)
        {
            JsonElement value;
            return TryGet(key, JsonValueKind.String, out value) ? value.GetString() : defaultValue;
        }

        public int GetInt(string key, int defaultValue)
        {
            JsonElement value;
            int result;
            // The number must fit an int exactly: 3.5 or 3000000000 gives the default.
            return TryGet(key, JsonValueKind.Number, out value) && value.TryGetInt32(out result) ? result : defaultValue;
        }

        public float GetFloat(string key, float defaultValue)
        {
            JsonElement value;
            return TryGet(key, JsonValueKind.Number, out value) ? value.GetSingle() : defaultValue;
        }
    }
}
