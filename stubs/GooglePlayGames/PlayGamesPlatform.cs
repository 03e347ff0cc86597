// Stand-in for Google Play Games: the platform that GameCenterScript's Social calls reach.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private readonly IPlayGamesClient _client;

        public static PlayGamesPlatform Instance { get; private set; }

        public static bool DebugLogEnabled
        {
            get { return OurUtils.Logger.DebugLogEnabled; }
            set { OurUtils.Logger.DebugLogEnabled = value; }
        }

        private PlayGamesPlatform(IPlayGamesClient client) { _client = client; }

        /// <summary>Takes the client the project's factory gives for this platform and becomes Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            Instance = new PlayGamesPlatform(PlayGamesClientFactory.GetPlatformPlayGamesClient(PlayGamesClientConfiguration.DefaultConfiguration));
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            _client.Authenticate(success =>
            {
                authenticated = success;
                callback(success);
            });
        }

        public void LoadAchievements(Action<IAchievement[]> callback) { _client.LoadAchievements(callback); }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (progress >= 100) _client.UnlockAchievement(achievementID, callback);
            else callback(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback) { _client.SubmitScore(board, score, callback); }
        public void ShowAchievementsUI() { _client.ShowAchievementsUI(); }
        public void ShowLeaderboardUI() { _client.ShowLeaderboardUI(); }
    }
}
