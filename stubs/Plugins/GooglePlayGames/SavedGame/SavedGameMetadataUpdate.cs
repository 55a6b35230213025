// Stand-in for Google Play Games' SavedGameMetadataUpdate (GooglePlayGames.BasicApi.SavedGame): changes to a save's details.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The details a commit changes; made by its Builder.
    /// </summary>
    public struct SavedGameMetadataUpdate
    {
        /// <summary>The new description, or null to keep it.</summary>
        public string UpdatedDescription { get; private set; }
        /// <summary>The new play time, or null to keep it.</summary>
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        /// <summary>
        /// Builds an update.
        /// </summary>
        public struct Builder
        {
            private string description;
            private TimeSpan? playedTime;

            /// <summary>Sets the new description.</summary>
            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            /// <summary>Sets the new play time.</summary>
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
            {
                this.playedTime = playedTime;
                return this;
            }

            /// <summary>The update built.</summary>
            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { UpdatedDescription = description, UpdatedPlayedTime = playedTime };
            }
        }
    }
}
