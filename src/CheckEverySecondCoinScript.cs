/*
 * Tracks one run's correctly matched blocks and grabbed coins, and reports progress id 21 when a
 * run reaches 20 coins with each coin grabbed exactly when points are twice the coin count.
 */
using UnityEngine;

public class CheckEverySecondCoinScript : MonoBehaviour {
	private int _currentCoins;
	private int _currentPoints;

	void Awake () {
		HomePanelScript.OnPlayClicked += ResetCoins;
		BlockScript.OnProperBlockChanged += AddPoint;
		CoinScript.OnCoinGrabbed += AddCoin;
	}

	void OnDestroy () {
		HomePanelScript.OnPlayClicked -= ResetCoins;
		BlockScript.OnProperBlockChanged -= AddPoint;
		CoinScript.OnCoinGrabbed -= AddCoin;
	}

	private void ResetCoins () {
		_currentCoins = 0;
		_currentPoints = 0;
	}

	private void AddPoint (BlockScript block) {
		_currentPoints++;
	}

	/// <summary>
	/// Points 2 then a coin gives 1*2 == 2, so the streak continues. A coin at any other ratio
	/// resets both counts, and the report fires only when exactly 20 is reached.
	/// </summary>
	private void AddCoin () {
		_currentCoins++;
		if(_currentCoins * 2 == _currentPoints) {
			if(_currentCoins == 20) {
				GameCenterScript.ReportProgress(21);
			}
		} 
		else {
			_currentCoins = 0;
			_currentPoints = 0;
		}
	}
}
