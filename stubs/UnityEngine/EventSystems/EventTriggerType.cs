// Stand-in for Unity's EventTriggerType (UnityEngine.EventSystems): the pointer events an EventTrigger passes on.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The events an EventTrigger entry listens for.
    /// </summary>
    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3
    }
}
