namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Enumeration representing the options for the start of the leaderboard.
    /// </summary>
    public enum LeaderboardStart {
        // The top ranked entries in the leaderboard.
        TopScores = 1,

        // Entries near the current player's score.
        PlayerCentered = 2,
    }
}
