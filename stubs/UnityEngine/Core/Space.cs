// Stand-in for Unity's Space (UnityEngine).
namespace UnityEngine
{
    /// <summary>The frame a rotation axis is given in.</summary>
    public enum Space
    {
        World,
        Self
    }
}
