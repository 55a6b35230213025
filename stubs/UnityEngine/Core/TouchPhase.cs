// Stand-in for Unity's TouchPhase (UnityEngine).
namespace UnityEngine
{
    /// <summary>The stage of a touch.</summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }
}
