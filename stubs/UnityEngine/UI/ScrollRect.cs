// Stand-in for Unity's UI ScrollRect (UnityEngine.UI): scrolls a content rect inside a viewport.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Scrolls content inside viewport. The normalized position (0 = left/bottom edges aligned,
    /// 1 = right/top) moves content.anchoredPosition, taken as the offset of the content's
    /// bottom-left corner from the viewport's, and raises onValueChanged; so does a drag.
    /// </summary>
    public class ScrollRect : Behaviour, IDragHandler
    {
        /// <summary>The event type of onValueChanged.</summary>
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        /// <summary>The scrolled rect.</summary>
        public RectTransform content { get; set; }

        /// <summary>The visible area (this object when unset).</summary>
        public RectTransform viewport { get; set; }

        /// <summary>Whether horizontal scrolling is allowed.</summary>
        public bool horizontal { get; set; } = true;

        /// <summary>Whether vertical scrolling is allowed.</summary>
        public bool vertical { get; set; } = true;

        /// <summary>Raised with the new normalized position when it changes.</summary>
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        /// <summary>Scroll position, each axis 0 to 1 (0 when content is not larger than the view).</summary>
        public Vector2 normalizedPosition
        {
            get
            {
                Vector2 range = ScrollRange();
                Vector2 offset = content.anchoredPosition;
                return new Vector2(range.x > 0f ? -offset.x / range.x : 0f, range.y > 0f ? -offset.y / range.y : 0f);
            }
            set
            {
                Vector2 range = ScrollRange();
                Vector2 old = content.anchoredPosition;
                MoveContent(new Vector2(range.x > 0f ? -value.x * range.x : old.x, range.y > 0f ? -value.y * range.y : old.y));
            }
        }

        /// <summary>Moves the content by the pointer's move on each axis that scrolls, within its range.</summary>
        public void OnDrag(PointerEventData eventData)
        {
            Vector2 range = ScrollRange();
            Vector2 old = content.anchoredPosition;
            MoveContent(new Vector2(horizontal ? Mathf.Clamp(old.x + eventData.delta.x, -Mathf.Max(range.x, 0f), 0f) : old.x,
                vertical ? Mathf.Clamp(old.y + eventData.delta.y, -Mathf.Max(range.y, 0f), 0f) : old.y));
        }

        /// <summary>Puts the content there, raising onValueChanged when it moved.</summary>
        private void MoveContent(Vector2 next)
        {
            if (next != content.anchoredPosition)
            {
                content.anchoredPosition = next;
                onValueChanged.Invoke(normalizedPosition);
            }
        }

        private Vector2 ScrollRange()
        {
            RectTransform view = viewport != null ? viewport : transform as RectTransform;
            return new Vector2(content.rect.width - view.rect.width, content.rect.height - view.rect.height);
        }
    }
}
