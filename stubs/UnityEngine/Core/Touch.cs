// Stand-in for Unity's Touch (UnityEngine): a finger on the screen (the desktop stand-in never has any).
namespace UnityEngine
{
    /// <summary>
    /// A touch reported by Input.GetTouch.
    /// </summary>
    public struct Touch
    {
        private TouchPhase touchPhase;
        private Vector2 touchPosition;
        private int touchFingerId;

        /// <summary>The finger's id, the same in each frame while it touches.</summary>
        public int fingerId { get { return touchFingerId; } }

        /// <summary>The touch's stage.</summary>
        public TouchPhase phase { get { return touchPhase; } }

        /// <summary>Screen position in pixels.</summary>
        public Vector2 position { get { return touchPosition; } }
    }
}
