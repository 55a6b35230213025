using System;

namespace Boomlagoon.JSON
{
    /// <summary>
    /// JSONValueType is an enum with all the different value types for a JSONValue. 
    /// </summary>
    public enum JSONValueType
    {
        /// <summary>
        /// String is 0, the default value type.
        /// </summary>
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    };
}
