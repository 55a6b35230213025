// Stand-in for Unity's BaseEventData (UnityEngine.EventSystems): what an input event passes its handlers.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the data an input event passes its handlers.
    /// </summary>
    public class BaseEventData
    {
    }
}
