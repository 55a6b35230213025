// Stand-in for Unity's UI Button (UnityEngine.UI): a control whose click runs onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A clickable control; a click (onClick.Invoke() from the host) runs the listeners.
    /// </summary>
    public class Button : Selectable
    {
        /// <summary>The event type of onClick.</summary>
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>Runs when the button is clicked.</summary>
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
