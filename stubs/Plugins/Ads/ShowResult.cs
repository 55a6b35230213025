// Stand-in for Unity Ads' ShowResult (UnityEngine.Advertisements): how a shown ad ended.
namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Finished means watched to its end.
    /// </summary>
    public enum ShowResult
    {
        Failed,
        Finished
    }
}
