// Stand-in for Unity's RequireComponent (UnityEngine): AddComponent adds the required component first.
using System;

namespace UnityEngine
{
    /// <summary>Adding the marked component also adds the required one when missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
