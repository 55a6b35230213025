// Stand-in for Unity's IDragHandler (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// A script told at each move of the pointer dragged from its object; only such an object is told when the drag ends.
    /// </summary>
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
