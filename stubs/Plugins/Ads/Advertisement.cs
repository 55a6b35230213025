// Stand-in for Unity Ads' Advertisement (UnityEngine.Advertisements): every ad loads at once and is watched to its end.
namespace UnityEngine.Advertisements
{
    /// <summary>
    /// The ad network. After Initialize every placement is ready; Show reports the ad finished.
    /// </summary>
    public static class Advertisement
    {
        private static bool initialized;

        /// <summary>
        /// Starts the network for the game; the ads load at once.
        /// </summary>
        public static void Initialize(string gameId)
        {
            initialized = true;
        }

        /// <summary>
        /// True when an ad of the placement is loaded.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        /// <summary>
        /// Shows the placement's ad and reports the result: Finished, or Failed when none is ready.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[Ads] " + placementId + (IsReady(placementId) ? " ad watched to its end" : " ad failed"));
            showOptions.resultCallback(IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
