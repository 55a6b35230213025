// Stand-in for Unity's PointerEventData (UnityEngine.EventSystems): where a touch went down and where it is now.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// A touch or click: where it went down and where it is now, in screen pixels.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        /// <summary>Where the pointer is.</summary>
        public Vector2 position { get; set; }

        /// <summary>Where the pointer went down.</summary>
        public Vector2 pressPosition { get; set; }

        /// <summary>How far the pointer moved since the last event.</summary>
        public Vector2 delta { get; set; }
    }
}
