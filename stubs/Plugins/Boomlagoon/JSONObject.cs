// Stand-in for Boomlagoon's JSONObject (Boomlagoon.JSON): a JSON object and its parser (via System.Text.Json).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Boomlagoon.JSON
{
    /// <summary>
    /// A JSON object; enumerates its pairs in the order they were added.
    /// </summary>
    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        private readonly List<KeyValuePair<string, JSONValue>> pairs = new List<KeyValuePair<string, JSONValue>>();

        /// <summary>The value under a key, or null when missing.</summary>
        public JSONValue this[string key] => GetValue(key);

        /// <summary>
        /// Parses a JSON object; logs an error and returns null when the text is empty, invalid or not an object.
        /// </summary>
        public static JSONObject Parse(string text)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(text))
                {
                    if (document.RootElement.ValueKind == JsonValueKind.Object)
                    {
                        return From(document.RootElement);
                    }
                }
            }
            catch (System.Exception e) when (e is JsonException || e is System.ArgumentNullException)
            {
            }
            Debug.LogError("JSONObject.Parse: the text is not a JSON object");
            return null;
        }

        /// <summary>Reads a parsed System.Text.Json object element.</summary>
        internal static JSONObject From(JsonElement element)
        {
            JSONObject obj = new JSONObject();
            foreach (JsonProperty property in element.EnumerateObject())
            {
                obj.Add(property.Name, JSONValue.From(property.Value));
            }
            return obj;
        }

        /// <summary>Whether the key is present.</summary>
        public bool ContainsKey(string key) => pairs.Any(p => p.Key == key);

        /// <summary>Sets the value under a key, replacing one already there.</summary>
        public void Add(string key, JSONValue value)
        {
            int index = pairs.FindIndex(p => p.Key == key);
            KeyValuePair<string, JSONValue> pair = new KeyValuePair<string, JSONValue>(key, value);
            if (index < 0)
            {
                pairs.Add(pair);
            }
            else
            {
                pairs[index] = pair;
            }
        }

        /// <summary>The value under a key, or null (with an error logged) when missing.</summary>
        public JSONValue GetValue(string key)
        {
            int index = pairs.FindIndex(p => p.Key == key);
            if (index < 0)
            {
                Debug.LogError("JSONObject: no value for key " + key);
                return null;
            }
            return pairs[index].Value;
        }

        /// <summary>The string under a key; "" when missing.</summary>
        public string GetString(string key) => GetValue(key) is JSONValue value ? value.Str : string.Empty;

        /// <summary>The number under a key; NaN when missing.</summary>
        public double GetNumber(string key) => GetValue(key)?.Number ?? double.NaN;

        /// <summary>The boolean under a key; false when missing.</summary>
        public bool GetBoolean(string key) => GetValue(key)?.Boolean ?? false;

        /// <summary>The object under a key; null when missing.</summary>
        public JSONObject GetObject(string key) => GetValue(key)?.Obj;

        /// <summary>The array under a key; null when missing.</summary>
        public JSONArray GetArray(string key) => GetValue(key)?.Array;

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() => pairs.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => pairs.GetEnumerator();
    }
}
