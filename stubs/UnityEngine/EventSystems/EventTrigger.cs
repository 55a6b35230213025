// Stand-in for Unity's EventTrigger (UnityEngine.EventSystems): a scene's table of pointer events and the methods they call.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Passes the pointer events its object gets to the callbacks of the entries listening for them.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>The event type of an entry's callback.</summary>
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        /// <summary>An event and the callback it runs.</summary>
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerDown;
            public TriggerEvent callback = new TriggerEvent();
        }

        /// <summary>The entries, in the order they run.</summary>
        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerDown, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerUp, eventData);
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }
}
