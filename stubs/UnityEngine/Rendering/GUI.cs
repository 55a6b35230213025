// Stand-in for Unity's immediate-mode GUI (UnityEngine): holds state, draws nothing.
namespace UnityEngine
{
    /// <summary>
    /// Immediate-mode GUI: nothing is drawn and buttons are never clicked.
    /// </summary>
    public class GUI
    {
        /// <summary>Tint of what is drawn.</summary>
        public static Color color { get; set; } = Color.white;

        /// <summary>Whether controls react to input.</summary>
        public static bool enabled { get; set; } = true;

        /// <summary>A button; false since nobody clicks it.</summary>
        public static bool Button(Rect position, string text)
        {
            return false;
        }

        /// <summary>Draws a texture: nothing to do here.</summary>
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}
