// Stand-in for Unity's HideInInspector (UnityEngine): hides a field in the inspector, no effect here.
using System;

namespace UnityEngine
{
    /// <summary>Hides a field in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
