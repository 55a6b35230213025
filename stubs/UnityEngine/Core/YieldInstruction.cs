// Stand-in for Unity's YieldInstruction (UnityEngine): base of the values a coroutine yields to wait.
namespace UnityEngine
{
    /// <summary>
    /// Base of the wait instructions a coroutine yields.
    /// </summary>
    public class YieldInstruction
    {
    }
}
