// Stand-in for Google Play Games' SavedGameRequestStatus (GooglePlayGames.BasicApi.SavedGame): a saved-game call's result.
namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// How a saved-game request ended.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success = 1,
        BadInputError = -4,
    }
}
