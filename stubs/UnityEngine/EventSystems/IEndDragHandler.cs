// Stand-in for Unity's IEndDragHandler (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// A script told when a drag that began on its object ends.
    /// </summary>
    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
