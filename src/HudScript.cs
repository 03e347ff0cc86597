/*
 * Keeps the score, best-score and coin labels in step with gameplay events, storing the running
 * score in PlayerPrefs as CurrentScore and the coin total as COINS. Each correct block adds one
 * point and pops the score label larger for 0.05 s; grabbed coins and ad rewards add to COINS the
 * same way. BEST is written here only when it does not exist yet; raising it is left to
 * HomePanelScript.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HudScript : MonoBehaviour
{
	[SerializeField]
	Text _scoreText;
	[SerializeField]
	Text _bigScoreTxt;
	[SerializeField]
	Text _bestScoreTxtSmall;
	[SerializeField]
	Text _bestScoreTxtBig;
	[SerializeField]
	Text _coinsText;

	/// <summary>
	/// Points in the current run; reset half a second after Play is pressed.
	/// </summary>
	int _score;

	void Awake()
	{
		HomePanelScript.OnPlayClicked += ResetScore;
		BlockScript.OnProperBlockChanged += ShowScore;
		CoinScript.OnCoinGrabbed += AddCoin;
		BlockScript.OnWrongBlockChanged += SaveBestScoreAndCoinAmount;
		RewardCoinsContainerScript.OnRewardTaken += AddCoins;

		UpdateUI ();
	}

	void OnDestroy()
	{
		HomePanelScript.OnPlayClicked -= ResetScore;
		BlockScript.OnProperBlockChanged -= ShowScore;
		CoinScript.OnCoinGrabbed -= AddCoin;
		BlockScript.OnWrongBlockChanged -= SaveBestScoreAndCoinAmount;
		RewardCoinsContainerScript.OnRewardTaken -= AddCoins;
	}

	void ShowScore(BlockScript block)
	{
		// CurrentScore is written on every point so readers of PlayerPrefs see the live score.
		_score++;

		PlayerPrefs.SetInt("CurrentScore", _score);
		_scoreText.text = _score.ToString ();
		_bigScoreTxt.text = _scoreText.text;
		_scoreText.fontSize = 180;

		// Achievements fire only when the score lands exactly on 10, 25, 50 or 100.
		if (_score == 10) {
			GameCenterScript.ReportProgress ((int)GameCenterScript.AchievementType.SCORE_10);
		} else if (_score == 25) {
			GameCenterScript.ReportProgress ((int)GameCenterScript.AchievementType.SCORE_25);
		} else if (_score == 50) {
			GameCenterScript.ReportProgress ((int)GameCenterScript.AchievementType.SCORE_50);
		} else if (_score == 100) {
			GameCenterScript.ReportProgress ((int)GameCenterScript.AchievementType.SCORE_100);
		}

		StartCoroutine (ResetSize ("score"));
	}

	IEnumerator ResetSize(string type)
	{
		yield return new WaitForSeconds (0.05f);

		if (type == "score") {
			_scoreText.fontSize = 150;
		} else if (type == "coin") {
			_coinsText.fontSize = 80;
		}
	}

	void SetBestScoreTxt()
	{
		if( PlayerPrefs.HasKey( "BEST" ) )
		{
			_bestScoreTxtSmall.text = PlayerPrefs.GetInt("BEST").ToString();
			_bestScoreTxtBig.text = _bestScoreTxtSmall.text;
		}
	}

	public void ResetScore()
	{
		StartCoroutine (ResetScoreCoroutine ());
	}

	IEnumerator ResetScoreCoroutine()
	{
		// The old score stays on screen for half a second after Play before dropping to 0.
		yield return new WaitForSeconds (0.5f);

		_score = 0;
		_scoreText.text = "0";
		_bigScoreTxt.text = "0";

		PlayerPrefs.SetInt("CurrentScore", _score);

		if( PlayerPrefs.HasKey( "COINS" ) )
		{
			_coinsText.text = PlayerPrefs.GetInt("COINS").ToString();
		}

		SetBestScoreTxt ();
	}

	void SaveBestScoreAndCoinAmount(BlockScript block)
	{
		PlayerPrefs.SetInt("CurrentScore", _score);

		// First run ever: the run's score becomes BEST directly and is sent to the leaderboard.
		if (!PlayerPrefs.HasKey ("BEST")) {
			PlayerPrefs.SetInt("BEST", _score);
			GameCenterScript.SetLeaderboardScore(_score);
		}
		
		SetBestScoreTxt ();
	}

	void AddCoin()
	{
		AddCoins ( 1 );
	}

	void AddCoins( int c )
	{
		// A missing COINS key reads as 0, so the first coin stores 1.
		int value = PlayerPrefs.GetInt ("COINS");
		value += c;
		PlayerPrefs.SetInt ("COINS",value);
		
		SetCoinText ();
	}

	public void SetCoinText ()
	{
		int value = PlayerPrefs.GetInt ("COINS");
		
		_coinsText.text = value.ToString ();
		_coinsText.fontSize = 100;

		StartCoroutine (ResetSize ("coin"));
	}

	/// <summary>
	/// Labels are filled only from keys that exist, so a fresh install keeps the text set in the
	/// scene.
	/// </summary>
	void UpdateUI()
	{
		if( PlayerPrefs.HasKey( "BEST" ) )
		{
			_bestScoreTxtSmall.text = PlayerPrefs.GetInt("BEST").ToString();
			_bestScoreTxtBig.text = _bestScoreTxtSmall.text;
		}

		if (PlayerPrefs.HasKey ("COINS")) {
			SetCoinText();
		} 
	}
}
