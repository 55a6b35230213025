// Stand-in for Unity's WaitForSeconds (UnityEngine): waits a span of scaled game time.
namespace UnityEngine
{
    /// <summary>
    /// Resumes the coroutine once Time.time has advanced by the seconds (frozen while timeScale is 0).
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
