/*
 * Counts points and coins in the current run and reports achievements by index when set totals are
 * reached. The counters reset only when play is clicked, so a continue keeps adding to the same
 * totals.
 */
using UnityEngine;

public class CoinCheckerScript : MonoBehaviour
{
    private int _currentCoins = 0;
    private int _currentPoints = 0;

    private void Awake()
    {
        HomePanelScript.OnPlayClicked += ResetCoins;
        BlockScript.OnProperBlockChanged += AddPoint;
        CoinScript.OnCoinGrabbed += AddCoin;
        BlockScript.OnWrongBlockChanged += CheckCurrentScore;
    }

    private void OnDestroy()
    {
        HomePanelScript.OnPlayClicked -= ResetCoins;
        BlockScript.OnProperBlockChanged -= AddPoint;
        CoinScript.OnCoinGrabbed -= AddCoin;
        BlockScript.OnWrongBlockChanged -= CheckCurrentScore;
    }

    private void ResetCoins()
    {
        _currentCoins = 0;
        _currentPoints = 0;
    }

    private void AddPoint(BlockScript block)
    {
        _currentPoints++;

        // Fires on the block that brings the total to 20, and only if no coin has been taken by
        // then.
        if (_currentPoints == 20 && _currentCoins == 0)
            GameCenterScript.ReportProgress(0);
    }

    private void AddCoin()
    {
        _currentCoins++;

        if (_currentCoins == 20)
            GameCenterScript.ReportProgress(17);
        else if (_currentCoins == 50)
            GameCenterScript.ReportProgress(18);
        else if (_currentCoins == 100)
            GameCenterScript.ReportProgress(19);
    }

    /// <summary>
    /// Runs when a wrong block ends the run; the zero-points and zero-coins checks are independent,
    /// so both can report.
    /// </summary>
    private void CheckCurrentScore(BlockScript block)
    {
        if (_currentPoints == 0)
            GameCenterScript.ReportProgress(15);

        if (_currentCoins == 0)
            GameCenterScript.ReportProgress(20);
    }
}
