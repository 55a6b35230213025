// Stand-in for Unity's ExecuteInEditMode (UnityEngine): editor-only, no effect here.
using System;

namespace UnityEngine
{
    /// <summary>Lets a script run in the editor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
