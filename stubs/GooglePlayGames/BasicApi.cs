// Stand-in for Google Play Games: the client interface, its configuration and the editor's client.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void UnlockAchievement(string achievementId, Action<bool> callback);
        void SubmitScore(string leaderboardId, long score, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
    }

    public class Achievement : IAchievement
    {
        public string id { get; set; }
        public bool completed { get; set; }
    }

    /// <summary>The editor's client: no services, every call fails.</summary>
    public class DummyClient : IPlayGamesClient
    {
        public void Authenticate(Action<bool> callback) { callback(false); }
        public void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }
        public void UnlockAchievement(string achievementId, Action<bool> callback) { callback(false); }
        public void SubmitScore(string leaderboardId, long score, Action<bool> callback) { callback(false); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}
