/*
 * Checks the rules the jobs rely on inside the game scene: RowData's orderings and palette lookup,
 * the colours of recycled rows, the coin collision check, when the earn-coins offer shows, the
 * order in which the back key closes things, coin sounds and achievement milestones, and
 * interstitial timing. Some tests raise game events directly or set a private field by reflection
 * instead of playing up to them, so exact counts are reached quickly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on, in the game scene.</summary>
public class RuleTests
{
    [Fact]
    public void RowData_HandsOutEachOrderingOnceUntilGivenBackAndIndexesTheCurrentPalette()
    {
        // Starts the game so a scene is loaded before RowData is created.
        new Play(1);
        RowData data = ScriptableObject.CreateInstance<RowData>();
        // Four lanes have 4! = 24 orderings, so 24 requests with none returned must give each
        // ordering once.
        var rows = Enumerable.Range(0, 24).Select(i => data.GetRow()).ToList();
        Assert.Equal(24, rows.Distinct().Count());
        // Each ordering is a permutation of 0 to 3.
        Assert.All(rows, r => Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { r.first, r.second, r.third, r.fourth }.OrderBy(i => i)));
        data.ReleaseRow(rows[7]);
        // A returned ordering is the next one handed out.
        Assert.Equal(rows[7], data.GetRow());

        // SetCurrentPalette is static, so GetIndexByColor below looks in palette 2.
        RowData.SetCurrentPalette(2);
        List<Color> colors = data.GetPalettes()[2].colors;
        Assert.Equal(3, data.GetIndexByColor(colors[3]));
        // A colour from palette 0 that isn't in palette 2 gives -1.
        Assert.Equal(-1, data.GetIndexByColor(data.GetPalettes()[0].colors[1]));
        // GetColorByIndex(1) gives the ordering's second field.
        Assert.Equal(colors[rows[0].second], colors[rows[0].GetColorByIndex(1)]);
    }

    [Fact]
    public void RowsComingBackToTheTopShowThreeColoursWithTheShipsCurrentAndNext()
    {
        var play = new Play(1);
        play.StartRun();
        ColorManagerScript colors = play.Runner.Find<ColorManagerScript>();
        RowScript[] rows = play.Runner.Find<BoardScript>().GetComponentsInChildren<RowScript>();
        // The last y of every row, used to spot a row that jumps back up.
        var lastY = rows.ToDictionary(r => r, r => r.transform.position.y);
        int recycled = 0;
        play.Until(() =>
        {
            // A row counts as recycled when it rises more than 1 unit in one frame, i.e. returns
            // to the top.
            foreach (RowScript row in rows.Where(r => r.transform.position.y > lastY[r] + 1))
            {
                var shown = row.GetComponentsInChildren<BlockScript>().Select(b => b.DefaultColor).Distinct().ToList();
                // Exactly three distinct colours, two of them the ship's current and next colours.
                Assert.Equal(3, shown.Count);
                Assert.Contains(colors.CurrentColor, shown);
                Assert.Contains(colors.NextColor, shown);
                recycled++;
            }
            foreach (RowScript row in rows) lastY[row] = row.transform.position.y;
            return recycled >= 3;
        }, 60, true);
        // Until stops at the third recycle; exactly 3 also checks that no frame recycled two rows
        // at once past it.
        Assert.Equal(3, recycled);
    }

    [Fact]
    public void SATCollisions_GrabsACoinTheShipTouchesAndMissesOneItDoesNotWithTheShipTurned()
    {
        var play = new Play(1);
        PlayerScript ship = play.Ship.GetComponent<PlayerScript>();
        CoinScript coin = play.Runner.Find<CoinScript>("Coin0");
        // SATCollisions is built over this single coin, so only it is checked.
        var collisions = new SATCollisions(ship, new List<CoinScript> { coin });
        // Offsets are given in units of the ship's half height.
        float tip = ship.PlayerBounds.extents.y;
        Vector3 at = ship.transform.position;

        // Turns the ship, reactivates and places the coin, and runs the check; the result is true
        // when the coin was grabbed and deactivated.
        Func<float, float, float, bool> grabs = (x, y, turn) =>
        {
            ship.transform.rotation = Quaternion.Euler(0, 0, turn);
            coin.Active();
            coin.transform.position = at + new Vector3(x * tip, y * tip, 0);
            collisions.CheckCoinsCollision();
            return !coin.IsActive();
        };
        // Straight ahead, a coin at 1.9 half heights is grabbed and one at 2.3 is missed.
        Assert.True(grabs(0, 1.9f, 0));
        Assert.False(grabs(0, 2.3f, 0));
        // The point (0.8, 1.76) is missed upright but grabbed with the ship turned 90 degrees, and
        // the straight-ahead point is then missed, so the check follows the ship's rotation.
        Assert.False(grabs(0.8f, 1.76f, 0));
        Assert.True(grabs(0.8f, 1.76f, 90));
        Assert.False(grabs(0, 1.9f, 90));
        // Each grab saves a coin: two grabs give 2 coins.
        Assert.Equal(2, PlayerPrefs.GetInt("COINS"));
    }

    [Fact]
    public void EarnCoinsOffer_IsShownBelowTenCoinsWithAVideoReadyAndAgainWhenAPurchaseLeavesTen()
    {
        // Nine coins with a video ready show an enabled offer.
        var play = new Play(1, coins: 9);
        Assert.True(play.Runner.Find("EarnCoinsButton").activeSelf);
        Assert.True(play.Runner.Find<Button>("EarnCoinsButton").enabled);

        // At 110 coins the offer is hidden and disabled.
        play = new Play(1, coins: 110);
        Assert.False(play.Runner.Find("EarnCoinsButton").activeSelf);
        Assert.False(play.Runner.Find<Button>("EarnCoinsButton").enabled);
        play.Runner.Click("ShopButton");
        play.Runner.Wait(0.6f);
        play.Runner.Click("Palette2");
        play.Runner.Click("PaletteBuyButton");
        // Sunset costs 100, leaving 10, and the offer comes back.
        Assert.Equal(10, PlayerPrefs.GetInt("COINS"));
        Assert.True(play.Runner.Find("EarnCoinsButton").activeSelf);
        Assert.True(play.Runner.Find<Button>("EarnCoinsButton").enabled);

        var runner = new Runner(1);
        // Advertisement.Ready is static and is set before the scene loads, so the offer shows
        // disabled, with stripes.
        Advertisement.Ready = false;
        runner.Wait(3.1f);
        Assert.True(runner.Find("EarnCoinsButton").activeSelf);
        Assert.False(runner.Find<Button>("EarnCoinsButton").enabled);
        Assert.True(runner.Find("EarnCoinsStripes").activeSelf);
    }

    [Fact]
    public void BackKey_ClosesThePopupBeforeTheStoreAndTheStoreBeforeAskingToQuit()
    {
        var play = new Play(1);
        play.Runner.Click("CoinPackButton");
        play.Runner.Click("ShopButton");
        play.Runner.Wait(0.6f);
        Assert.Equal(1, play.Alpha("Shop"));
        // The first Escape closes only the popup.
        play.Runner.Key(KeyCode.Escape);
        Assert.Equal(0, play.Alpha("CoinPopup"));
        Assert.Equal(1, play.Alpha("Shop"));
        // The second closes the shop without asking to quit.
        play.Runner.Key(KeyCode.Escape);
        play.Runner.Wait(0.6f);
        Assert.Equal(0, play.Alpha("Shop"));
        Assert.Equal(0, play.Alpha("QuitPopup"));
        // The third asks to quit; the fourth closes the dialog and leaves time running.
        play.Runner.Key(KeyCode.Escape);
        Assert.Equal(1, play.Alpha("QuitPopup"));
        play.Runner.Key(KeyCode.Escape);
        Assert.Equal(0, play.Alpha("QuitPopup"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Milestones_CoinSoundsClimbWithAlternatingBlocksAndCoinsAndReportOnce()
    {
        var play = new Play(1);
        // The block is only an argument to the events.
        BlockScript block = play.Runner.Find<BlockScript>("Row2Block0");
        // Alternating a correct block and a coin raises the coin sound by one each time, from
        // coin_1 to coin_28.
        for (int i = 1; i <= 28; i++)
        {
            BlockScript.OnProperBlockChanged(block);
            CoinScript.OnCoinGrabbed();
            Assert.Equal("sound coin_" + i, play.Runner.Lines.Last(l => l.StartsWith("sound")));
        }
        // 28 in a row unlock achievement 1; the 29th unlocks 4.
        Assert.Equal(1, PlayerPrefs.GetInt("android_achievement_1"));
        Assert.Equal(0, PlayerPrefs.GetInt("android_achievement_4"));
        BlockScript.OnProperBlockChanged(block);
        CoinScript.OnCoinGrabbed();
        Assert.Equal(1, PlayerPrefs.GetInt("android_achievement_4"));
        // Two blocks with no coin between reset the climb to coin_1.
        BlockScript.OnProperBlockChanged(block);
        BlockScript.OnProperBlockChanged(block);
        CoinScript.OnCoinGrabbed();
        Assert.Equal("sound coin_1", play.Runner.Lines.Last());

        // OnPlayClicked starts a new run's counts.
        HomePanelScript.OnPlayClicked();
        // 20 correct blocks in one run unlock 0; 20 coins in a row unlock 17 but not 15.
        for (int i = 0; i < 20; i++) BlockScript.OnProperBlockChanged(block);
        Assert.Equal(1, PlayerPrefs.GetInt("android_achievement_0"));
        for (int i = 0; i < 20; i++) CoinScript.OnCoinGrabbed();
        Assert.Equal(1, PlayerPrefs.GetInt("android_achievement_17"));
        Assert.Equal(0, PlayerPrefs.GetInt("android_achievement_15"));

        // In a fresh run, a single wrong block unlocks 15 and 20.
        HomePanelScript.OnPlayClicked();
        BlockScript.OnWrongBlockChanged(block);
        Assert.Equal(1, PlayerPrefs.GetInt("android_achievement_15"));
        Assert.Equal(1, PlayerPrefs.GetInt("android_achievement_20"));
        // Each unlocked achievement is reported exactly once.
        int unlocked = Enumerable.Range(0, Scenes.Achievements).Count(i => PlayerPrefs.GetInt("android_achievement_" + i) == 1);
        Assert.Equal(unlocked, play.Printed("log Successfully reported achievement progress"));
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void Interstitial_ShownOnTheFifthMenuOrAfterFiveMinutesAndCountedAnewAfterClosing()
    {
        var play = new Play(1);
        play.Runner.Wait(1);
        InterstitialSessionCounterScript counter = play.Runner.Find<InterstitialSessionCounterScript>();
        // The fifth menu load shows the interstitial; the four before it don't.
        for (int load = 1; load <= 5; load++)
        {
            Assert.Equal(0, play.Printed("interstitial shown"));
            HomePanelScript.OnLoadMenu();
        }
        Assert.Equal(1, play.Printed("interstitial shown"));
        // The count restarts after a show, so four more loads show nothing.
        for (int load = 1; load <= 4; load++) HomePanelScript.OnLoadMenu();
        Assert.Equal(1, play.Printed("interstitial shown"));

        // _timer is private and found by name; renaming it breaks this lookup.
        FieldInfo timer = typeof(InterstitialSessionCounterScript).GetField("_timer", BindingFlags.Instance | BindingFlags.NonPublic);
        // 301 s is just past five minutes.
        timer.SetValue(counter, DateTime.Now.AddSeconds(-301));
        // ResetCounter clears the elapsed time as well, so the next load shows nothing.
        counter.ResetCounter();
        HomePanelScript.OnLoadMenu();
        Assert.Equal(1, play.Printed("interstitial shown"));
        // Time alone triggers a show once more than five minutes have passed.
        timer.SetValue(counter, DateTime.Now.AddSeconds(-301));
        HomePanelScript.OnLoadMenu();
        Assert.Equal(2, play.Printed("interstitial shown"));
    }
}
