namespace GooglePlayGames.BasicApi
{
        /// <summary>
        /// Enumeration representing the different time spans from which to retrieve scores.
        /// </summary>
        public enum LeaderboardTimeSpan {
            /// <summary>
            /// Values start at 1, so 0 is not a named time span.
            /// </summary>
            Daily = 1,          // The scores posted today are shown.
            Weekly = 2,         // The scores posted this week are shown.
            AllTime = 3        // All scores ever posted are shown.
        }
}
