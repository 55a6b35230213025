// Stand-in for Unity's Event (UnityEngine): the GUI event being handled in OnGUI.
namespace UnityEngine
{
    /// <summary>
    /// A GUI event: a key pressed or released, or a plain repaint.
    /// </summary>
    public sealed class Event
    {
        /// <summary>The event OnGUI is handling (null outside OnGUI).</summary>
        public static Event current { get; internal set; }

        /// <summary>True for key down and key up events.</summary>
        public bool isKey { get; internal set; }

        /// <summary>The key of a key event.</summary>
        public KeyCode keyCode { get; internal set; }
    }
}
