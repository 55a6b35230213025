// Stand-in for Unity's StaticBatchingUtility (UnityEngine): a render optimisation, nothing to do here.
namespace UnityEngine
{
    /// <summary>Mesh batching; does nothing without a renderer.</summary>
    public sealed class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
