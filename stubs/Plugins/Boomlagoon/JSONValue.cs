// Stand-in for Boomlagoon's JSONValue (Boomlagoon.JSON): one JSON value of any type.
using System.Text.Json;

namespace Boomlagoon.JSON
{
    /// <summary>
    /// A string, number, object, array, boolean or null.
    /// </summary>
    public class JSONValue
    {
        /// <summary>Which of the values this holds.</summary>
        public JSONValueType Type { get; private set; }
        /// <summary>The string, when Type is String.</summary>
        public string Str { get; private set; }
        /// <summary>The number, when Type is Number.</summary>
        public double Number { get; private set; }
        /// <summary>The object, when Type is Object.</summary>
        public JSONObject Obj { get; private set; }
        /// <summary>The array, when Type is Array.</summary>
        public JSONArray Array { get; private set; }
        /// <summary>The boolean, when Type is Boolean.</summary>
        public bool Boolean { get; private set; }

        /// <summary>Creates a value of the given type, holding nothing yet (Null holds null).</summary>
        public JSONValue(JSONValueType type)
        {
            Type = type;
        }

        /// <summary>Creates a string value.</summary>
        public JSONValue(string str) : this(JSONValueType.String) { Str = str; }
        /// <summary>Creates a number value.</summary>
        public JSONValue(double number) : this(JSONValueType.Number) { Number = number; }
        /// <summary>Creates an object value.</summary>
        public JSONValue(JSONObject obj) : this(JSONValueType.Object) { Obj = obj; }
        /// <summary>Creates an array value.</summary>
        public JSONValue(JSONArray array) : this(JSONValueType.Array) { Array = array; }
        /// <summary>Creates a boolean value.</summary>
        public JSONValue(bool boolean) : this(JSONValueType.Boolean) { Boolean = boolean; }

        /// <summary>Reads a parsed System.Text.Json element into a value.</summary>
        internal static JSONValue From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String: return new JSONValue(element.GetString());
                case JsonValueKind.Number: return new JSONValue(element.GetDouble());
                case JsonValueKind.Object: return new JSONValue(JSONObject.From(element));
                case JsonValueKind.True: return new JSONValue(true);
                case JsonValueKind.False: return new JSONValue(false);
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array.Add(From(item));
                    }
                    return new JSONValue(array);
                default: return new JSONValue(JSONValueType.Null);
            }
        }
    }
}
