// Stand-in for Unity's TooltipAttribute (UnityEngine): an inspector tooltip, no effect here.
using System;

namespace UnityEngine
{
    /// <summary>An inspector tooltip for a field.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}
