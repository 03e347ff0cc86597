/*
 * Plays gameplay sound effects and tracks a streak of proper blocks matched by grabbed coins,
 * reporting progress through GameCenterScript at fixed streak lengths; a wrong block resets the
 * streak.
 */
using UnityEngine;

public class GameplaySoundScript : MonoBehaviour 
{
	private int _currentCoin;
	private int _currentBlock;

	private int _maxCoins = 28;

	void Awake () 
	{
		StripesBlockScript.OnColorChanged += ColorChange;
		BlockScript.OnProperBlockChanged += ProperColor;
		BlockScript.OnWrongBlockChanged += ResetCoinSound;
		CoinScript.OnCoinGrabbed += CoinGrabbed;
	}
	
	void OnDestroy()
	{
		StripesBlockScript.OnColorChanged -= ColorChange;
		BlockScript.OnProperBlockChanged -= ProperColor;
		BlockScript.OnWrongBlockChanged -= ResetCoinSound;
		CoinScript.OnCoinGrabbed -= CoinGrabbed;
	}

	private void ColorChange()
	{
		SFXControllerScript.Instance.Play ("color_change");
		GameCenterScript.ReportProgress (14);
	}

	private void ProperColor(BlockScript block)
	{
		if (block is StripesBlockScript) {
			return;
		}

		SFXControllerScript.Instance.Play ("color_row");

		_currentBlock++;
	}

	private void ResetCoinSound(BlockScript block)
	{
		_currentCoin = 0;
		_currentBlock = 0;
	}

	private void CoinGrabbed()
	{
		_currentCoin++;

		// The two counters stay equal only while each proper block is followed by one coin; any
		// mismatch restarts the streak at 1 and skips the milestone checks.
		if (_currentBlock != _currentCoin) {
			_currentCoin = 1;
			_currentBlock = 1;
		} else if (_currentCoin == 8) {
			GameCenterScript.ReportProgress (1);
		} else if (_currentCoin == 15) {
			GameCenterScript.ReportProgress (2);
		} else if (_currentCoin == 22) {
			GameCenterScript.ReportProgress (3);
		} else if (_currentCoin == 29) {
			GameCenterScript.ReportProgress (4);
		}

		// Sound names cycle through 1 to 28: coin 28 plays coin_28 and coin 29 wraps to coin_1.
		SFXControllerScript.Instance.Play ("coin_" + ((_currentCoin - 1) % _maxCoins + 1));
	}
}
