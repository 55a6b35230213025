// Stand-in for Google Play Games' SelectUIStatus (GooglePlayGames.BasicApi.SavedGame): how the save picker closed.
namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// How the saved-game picker ended.
    /// </summary>
    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        UserClosedUI = 2,
    }
}
