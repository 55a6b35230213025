// Stand-in for Unity's IPointerDownHandler (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// A script told when the pointer goes down on its object.
    /// </summary>
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
