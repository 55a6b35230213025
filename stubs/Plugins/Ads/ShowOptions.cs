// Stand-in for Unity Ads' ShowOptions (UnityEngine.Advertisements): where Show reports how the ad ended.
using System;

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Options of one Show call.
    /// </summary>
    public class ShowOptions
    {
        /// <summary>
        /// Called when the ad is closed, with how it ended.
        /// </summary>
        public Action<ShowResult> resultCallback { get; set; }
    }
}
