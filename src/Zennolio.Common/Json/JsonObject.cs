/*
 * Parses JSON text with System.Text.Json into a light wrapper. JsonObject maps each property of an
 * object to a JsonProperty, keyed by name without regard to case. JsonProperty keeps scalar values
 * as text and wraps the object elements of arrays in new JsonObjects. A lookup of an absent name
 * gives null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Zennolio.Common.Json
{
    /// <summary>
    /// A parsed JSON object whose properties are looked up by name, ignoring case.
    /// </summary>
    public class JsonObject
    {
        /// <summary>
        /// Names that differ only in case share one key, so the later property overwrites the
        /// earlier in the constructor's loop.
        /// </summary>
        private readonly Dictionary<string, JsonProperty> properties = new Dictionary<string, JsonProperty>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// JsonDocument.Parse throws on malformed text, and EnumerateObject throws if the root is
        /// not an object.
        /// </summary>
        public JsonObject(string json)
            : this(JsonDocument.Parse(json).RootElement)
        {
        }

        internal JsonObject(JsonElement element)
        {
            foreach (System.Text.Json.JsonProperty item in element.EnumerateObject())
            {
                properties[item.Name] = new JsonProperty(item.Value);
            }
        }

        /// <summary>The named property, or null when the object has none.</summary>
        public JsonProperty this[string key]
        {
            get
            {
                // TryGetValue leaves property at its default, null, when the key is missing.
                properties.TryGetValue(key, out JsonProperty property);
                return property;
            }
        }
    }

    /// <summary>
    /// One JSON value: scalars as text in Value, the objects of an array as Items.
    /// </summary>
    public class JsonProperty
    {
        public JsonProperty(JsonElement element)
        {
            Items = new List<JsonObject>();
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Type = JsonPropertyType.Object;
                    break;
                case JsonValueKind.Array:
                    Type = JsonPropertyType.Array;
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        // Non-object elements become null, which keeps positions: [{"a":1},2]
                        // gives two Items, a JsonObject and null.
                        Items.Add(item.ValueKind == JsonValueKind.Object ? new JsonObject(item) : null);
                    }
                    break;
                case JsonValueKind.String:
                    Type = JsonPropertyType.String;
                    // GetString gives the unescaped text, while numbers and booleans keep their
                    // raw text, so 1.50 stays "1.50" and true stays "true".
                    Value = element.GetString();
                    break;
                case JsonValueKind.Number:
                    Type = JsonPropertyType.Number;
                    Value = element.GetRawText();
                    break;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    Type = JsonPropertyType.Bool;
                    Value = element.GetRawText();
                    break;
                default:
                    // JSON null lands here, and Value stays null.
                    Type = JsonPropertyType.Null;
                    break;
            }
        }

        public JsonPropertyType Type { get; private set; }
        public string Value { get; private set; }
        public List<JsonObject> Items { get; private set; }
    }
}
