// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): signs a local player in and keeps scores, achievements and saved games.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// The game service, with the device's user as its one player (it is also that player's ILocalUser).
    /// Scores and achievements are kept in memory, saved games in files (LocalSavedGameClient).
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private static PlayGamesPlatform instance;
        private readonly PlayGamesClientConfiguration configuration;
        private readonly LocalSavedGameClient savedGameClient = new LocalSavedGameClient();
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        private bool signedIn;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>The platform; made with the default configuration if InitializeInstance was not called.</summary>
        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform(new PlayGamesClientConfiguration());
                }
                return instance;
            }
        }

        /// <summary>Makes a new, signed-out platform with the configuration.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform(configuration);
        }

        /// <summary>Makes the platform Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>The player (this object).</summary>
        public ILocalUser localUser { get { return this; } }

        /// <summary>The saved games, when the configuration enables them; otherwise null.</summary>
        public ISavedGameClient SavedGame { get { return configuration.EnableSavedGames ? savedGameClient : null; } }

        string IUserProfile.id { get { return signedIn ? "local:" + Environment.UserName : "0"; } }

        string IUserProfile.userName { get { return signedIn ? Environment.UserName : string.Empty; } }

        bool ILocalUser.authenticated { get { return signedIn; } }

        /// <summary>Signs the device's user in, silently or not, and calls back with success.</summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            signedIn = true;
            Debug.Log("[PlayGames] signed in " + (silent ? "silently " : "") + "as " + Environment.UserName);
            callback(true);
        }

        /// <summary>Whether the player is signed in.</summary>
        public bool IsAuthenticated()
        {
            return signedIn;
        }

        /// <summary>Signs the player out.</summary>
        public void SignOut()
        {
            signedIn = false;
            Debug.Log("[PlayGames] signed out");
        }

        /// <summary>The achievement with the id (locked until progress of 100 is reported).</summary>
        public Achievement GetAchievement(string id)
        {
            if (!achievements.ContainsKey(id))
            {
                achievements[id] = new Achievement(id);
            }
            return achievements[id];
        }

        /// <summary>Records progress; 100 unlocks. Calls back false when signed out.</summary>
        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            if (signedIn && progress >= 100)
            {
                GetAchievement(id).IsUnlocked = true;
            }
            callback(signedIn);
        }

        /// <summary>Keeps the best score on the board. Calls back false when signed out.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn)
            {
                scores[board] = scores.ContainsKey(board) ? Math.Max(scores[board], score) : score;
            }
            callback(signedIn);
        }

        /// <summary>Logs the leaderboards that the service's screen would show.</summary>
        public void ShowLeaderboardUI()
        {
            Debug.Log("[PlayGames] leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " = " + s.Value)));
        }

        /// <summary>Logs the achievements that the service's screen would show.</summary>
        public void ShowAchievementsUI()
        {
            Debug.Log("[PlayGames] achievements: " + string.Join(", ", achievements.Values.Select(a => a.Id + (a.IsUnlocked ? " (unlocked)" : " (locked)"))));
        }
    }
}
