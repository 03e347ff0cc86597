/*
 * Signs in through Unity's Social API, with Google Play Games activated as its implementation, and
 * reports achievements and leaderboard scores. Achievement IDs come from per-platform inspector
 * arrays that Start copies into static lists, so static ReportProgress works only after Start has
 * run. Completion is cached in PlayerPrefs under each achievement ID. The cache is loaded from the
 * service after sign-in and updated after each report, and an ID already marked 1 is not sent
 * again.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class GameCenterScript : MonoBehaviour
{
	/// <summary>
	/// Values are indices into the achievement ID lists used by ReportProgress.
	/// </summary>
	public enum AchievementType
	{
		SCORE_10 = 5,
		SCORE_25 = 6,
		SCORE_50 = 7,
		SCORE_100 = 8,
		CONTINUE = 9
	}

	[SerializeField]
	private string[] _androidAchievements, _iosAchievements;

	private static List<string> _androidAchievementsList, _iosAchievementsList;

    public static Action OnDataLoadedFromCloud = () => { };

    private void Start()
    {
        _androidAchievementsList = new List<string>(_androidAchievements);
        _iosAchievementsList = new List<string>(_iosAchievements);

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate(ProcessAuthentication);
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
    }

    void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        // Overwrites the local cache with the service's state, so completions stored online are
        // restored locally.
        for (int i = 0; i < achievements.Length; i++)
        {
            if (achievements[i].completed)
                PlayerPrefs.SetInt(achievements[i].id, 1);
            else
                PlayerPrefs.SetInt(achievements[i].id, 0);
        }
    }

    void UpdateUICallback(string callbackValue)
    {
        OnDataLoadedFromCloud.Invoke();
    }

    public static void ReportProgress(int id)
    {
        // Nothing is reported or cached when running in the editor.
        if (Application.isEditor)
            return;

        string achievementId = string.Empty;

        // Any non-Android platform uses the iOS list, and an index outside the list's range
        // throws.
        if (Application.platform == RuntimePlatform.Android)
            achievementId = _androidAchievementsList[id];
        else
            achievementId = _iosAchievementsList[id];

        if (PlayerPrefs.GetInt(achievementId) == 1)
            return;

        // Each report sends full progress (100), completing the achievement outright; on failure
        // the cache is set to 0, so a later call tries again.
        Social.ReportProgress(achievementId, 100f,
            (bool result) =>
            {
                if (result)
                {
                    PlayerPrefs.SetInt(achievementId, 1);
                    Debug.Log("Successfully reported achievement progress");
                }
                else
                {
                    PlayerPrefs.SetInt(achievementId, 0);
                    Debug.Log("Failed to report achievement");
                }
            });
    }

    public static void SetLeaderboardScore(int score)
    {
        if (Application.isEditor)
            return;
        
        string lbId = "YOUR_IOS_LEADERBOARD_ID";

        // Uses the same platform split as ReportProgress.
        if (Application.platform == RuntimePlatform.Android)
            lbId = "YOUR_ANDROID_LEADERBOARD_ID";

        Social.ReportScore(score, lbId, (bool success) =>
        {
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
        });
    }

    public void ShowLeaderboards()
    {
        Social.ShowLeaderboardUI();

        Debug.Log("ShowLeaderboards");
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();

        Debug.Log("ShowAchievements");
    }

    public void GoToFacebook()
    {
        Application.OpenURL("https://www.facebook.com/example.studio/");
    }
}
