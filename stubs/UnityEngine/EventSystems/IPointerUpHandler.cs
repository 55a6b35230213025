// Stand-in for Unity's IPointerUpHandler (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// A script told when the pointer that went down on its object is lifted.
    /// </summary>
    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
