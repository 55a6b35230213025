// Stand-in for Unity's WaitForEndOfFrame (UnityEngine): waits until the frame's updates and GUI are done.
namespace UnityEngine
{
    /// <summary>Resumes the coroutine at the end of the frame, after LateUpdate and OnGUI.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
