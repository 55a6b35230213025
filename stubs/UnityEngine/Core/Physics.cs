// Stand-in for Unity's Physics (UnityEngine): only the gravity setting.
namespace UnityEngine
{
    /// <summary>Physics settings.</summary>
    public sealed class Physics
    {
        /// <summary>Unity's default gravity, (0, -9.81, 0).</summary>
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }
}
