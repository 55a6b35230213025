// Stand-in for Unity's HeaderAttribute (UnityEngine): an inspector heading, no effect here.
using System;

namespace UnityEngine
{
    /// <summary>An inspector heading above a field.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
