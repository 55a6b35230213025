// Stand-in for Unity's SerializeField (UnityEngine): marks a private field as saved with the object (and copied by Instantiate).
using System;

namespace UnityEngine
{
    /// <summary>A private field that Instantiate copies like a public one.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
