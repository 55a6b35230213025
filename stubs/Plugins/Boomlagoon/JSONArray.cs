// Stand-in for Boomlagoon's JSONArray (Boomlagoon.JSON): an ordered list of JSON values.
using System.Collections;
using System.Collections.Generic;

namespace Boomlagoon.JSON
{
    /// <summary>
    /// A JSON array; enumerates its values in order.
    /// </summary>
    public class JSONArray : IEnumerable<JSONValue>
    {
        private readonly List<JSONValue> values = new List<JSONValue>();

        /// <summary>Number of values.</summary>
        public int Length => values.Count;

        /// <summary>The value at an index.</summary>
        public JSONValue this[int index] => values[index];

        /// <summary>Appends a value.</summary>
        public void Add(JSONValue value)
        {
            values.Add(value);
        }

        public IEnumerator<JSONValue> GetEnumerator() => values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => values.GetEnumerator();
    }
}
