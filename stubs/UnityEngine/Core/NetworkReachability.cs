// Stand-in for Unity's NetworkReachability (UnityEngine).
namespace UnityEngine
{
    /// <summary>How the device reaches the internet.</summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }
}
