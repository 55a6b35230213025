namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Enumeration representing the options for what leaderboard to show.
    /// </summary>
    public enum LeaderboardCollection {
        // The public leaderboard, i.e. all the scores.
        Public = 1,

        // The social leaderboard, i.e. scores for only friends of the current player.
        Social = 2
    }
}
