// Stand-in for Unity's AsyncOperation (UnityEngine): a level load in progress, yieldable until done.
namespace UnityEngine
{
    /// <summary>
    /// A level load from Application.LoadLevelAsync. At the end of a frame progress reaches 0.9 and, if
    /// allowSceneActivation is true, the level is loaded (progress 1, isDone).
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string level;

        /// <summary>0 at start, 0.9 while held back, 1 when done.</summary>
        public float progress { get; internal set; }

        /// <summary>True once the level is loaded.</summary>
        public bool isDone { get; internal set; }

        /// <summary>While false the level is not loaded and progress stays at 0.9.</summary>
        public bool allowSceneActivation { get; set; } = true;
    }
}
