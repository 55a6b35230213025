// Stand-in for Google Play Games' PlayGamesClientConfiguration (GooglePlayGames.BasicApi): the services to start.
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The services PlayGamesPlatform offers; made by its Builder.
    /// </summary>
    public struct PlayGamesClientConfiguration
    {
        /// <summary>Whether PlayGamesPlatform.SavedGame is available.</summary>
        public bool EnableSavedGames { get; private set; }

        /// <summary>
        /// Builds a configuration.
        /// </summary>
        public class Builder
        {
            private bool enableSavedGames;

            /// <summary>Turns on saved games.</summary>
            public Builder EnableSavedGames()
            {
                enableSavedGames = true;
                return this;
            }

            /// <summary>The configuration built.</summary>
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { EnableSavedGames = enableSavedGames };
            }
        }
    }
}
