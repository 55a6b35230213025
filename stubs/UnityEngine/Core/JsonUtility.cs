// Stand-in for Unity's JsonUtility (UnityEngine): JSON written into an object's serialized fields.
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Reads JSON into objects' serialized fields.
    /// </summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Sets each serialized field the JSON object names to its value; the object's other fields stay.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    FieldInfo field = Engine.Serialized(objectToOverwrite.GetType()).FirstOrDefault(f => f.Name == property.Name);
                    field?.SetValue(objectToOverwrite, JsonSerializer.Deserialize(property.Value.GetRawText(), field.FieldType));
                }
            }
        }
    }
}
