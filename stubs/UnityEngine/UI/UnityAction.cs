// Stand-in for Unity's UnityAction delegates (UnityEngine.Events): UI event callbacks.
namespace UnityEngine.Events
{
    /// <summary>A callback without arguments.</summary>
    public delegate void UnityAction();

    /// <summary>A callback with one argument.</summary>
    public delegate void UnityAction<T0>(T0 arg0);
}
