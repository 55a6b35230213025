// Stand-in for Unity's Gizmos (UnityEngine): editor drawing helpers, draws nothing.
namespace UnityEngine
{
    /// <summary>
    /// Editor debug drawing: holds the colour, draws nothing.
    /// </summary>
    public sealed class Gizmos
    {
        /// <summary>Colour of the next drawings.</summary>
        public static Color color { get; set; } = Color.white;

        /// <summary>Draws a line: nothing to do here.</summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
