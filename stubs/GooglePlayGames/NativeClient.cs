// Stand-in for Google Play Games: the device's client. It signs a local player in at once and keeps
// the unlocked achievements and the best score per leaderboard in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.Native
{
    public class NativeClient : IPlayGamesClient
    {
        private readonly Android.AndroidClient _platform;
        private readonly List<string> _unlocked = new List<string>();
        private readonly Dictionary<string, long> _best = new Dictionary<string, long>();
        private bool _signedIn;

        public NativeClient(PlayGamesClientConfiguration configuration, Android.AndroidClient platform) { _platform = platform; }

        public void Authenticate(Action<bool> callback)
        {
            _signedIn = true;
            OurUtils.Logger.d("Signed in as " + _platform.AccountName);
            callback(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(_unlocked.Select(id => (IAchievement)new Achievement { id = id, completed = true }).ToArray());
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            if (_signedIn && !_unlocked.Contains(achievementId)) _unlocked.Add(achievementId);
            callback(_signedIn);
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            if (_signedIn && (!_best.TryGetValue(leaderboardId, out long best) || score > best)) _best[leaderboardId] = score;
            callback(_signedIn);
        }

        public void ShowAchievementsUI() { Engine.Print("achievements: " + string.Join(", ", _unlocked)); }

        public void ShowLeaderboardUI()
        {
            Engine.Print("leaderboard: " + string.Join(", ", _best.Select(pair => pair.Key + " " + _platform.AccountName + " " + pair.Value)));
        }
    }
}

namespace GooglePlayGames.Android
{
    /// <summary>The Android side of the client: the account the device is signed in with.</summary>
    public class AndroidClient
    {
        public string AccountName { get { return "Player (" + SystemInfo.deviceModel + ")"; } }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static bool DebugLogEnabled { get; set; }

        public static void d(string msg)
        {
            if (DebugLogEnabled) Debug.Log("PlayGames: " + msg);
        }
    }
}
