/*
 * Plays each job of the game end to end through a Runner, which advances frames, clicks named
 * objects, swipes and presses keys, and records lines such as sounds, ads and store answers that
 * the tests then count. Most tests build a Play, which waits out the splash, then drive the game
 * from the menu and assert on canvas alphas, texts, PlayerPrefs and the recorded lines. Saved
 * values and the static Engine, Advertisement and Store settings are shared by every test, so the
 * tests run one at a time and each sets what it depends on before the game reads it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of the design's list, played through the host as a person would.</summary>
public class JobTests
{
    [Fact]
    public void Start_SplashLoadsTheGameWithTheMenuMusicAndTheSavedCoinsAndBest()
    {
        // A bare Runner is used rather than Play so the splash timing itself can be checked.
        var runner = new Runner(1);
        // Prefs are written after the Runner exists but before the splash ends, so the game scene
        // reads them when it loads.
        PlayerPrefs.SetInt("COINS", 42);
        PlayerPrefs.SetInt("BEST", 7);
        // Scene 0 is still shown at 2.9 s and scene 1 has loaded by 3.1 s, so the switch falls
        // between them.
        runner.Wait(2.9f);
        Assert.Equal(0, Engine.LoadedScene);
        runner.Wait(0.2f);
        Assert.Equal(1, Engine.LoadedScene);
        Assert.Equal(1, runner.Find<CanvasGroup>("MenuPanel").alpha);
        Assert.Equal(1, runner.Find<CanvasGroup>("PlayButton").alpha);
        Assert.True(runner.Find<AudioSource>("Music").isPlaying);
        Assert.Equal("42", runner.Find<Text>("Coins").text);
        Assert.Equal("7", runner.Find<Text>("Best").text);
        // ErrorCount catches errors logged during loading that the visible asserts would miss.
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void FirstRun_ShowsTheTutorialWithItsDotsThenTheBoardAndOnlyOnce()
    {
        // tutorialSeen false leaves the TutorialShowed flag unset, so the first Play click opens
        // the tutorial.
        var play = new Play(1, tutorialSeen: false);
        play.Runner.Click("PlayButton");
        // 0.6 s covers the fade from menu to tutorial; the same wait follows every panel change
        // below.
        play.Runner.Wait(0.6f);
        Assert.Equal(1, play.Alpha("Tutorial"));
        Assert.Equal(0, play.Alpha("MenuPanel"));
        // Click returns false because the last panel's button can't be reached while the first
        // panel is shown.
        Assert.False(play.Runner.Click("TutorialNext3"));
        for (int panel = 0; panel < 3; panel++)
        {
            Assert.Equal(1, play.Alpha("Tutorial" + (panel + 1)));
            Assert.Equal(Color.white, play.Runner.Find<Image>("Dot" + panel).color);
            // (panel + 1) % 3 picks the following dot and wraps on the last panel, e.g. panel 2
            // checks that Dot0 is dimmed to alpha 0.3.
            Assert.Equal(0.3f, play.Runner.Find<Image>("Dot" + (panel + 1) % 3).color.a);
            Assert.True(play.Runner.Click("TutorialNext" + (panel + 1)));
            play.Runner.Wait(0.6f);
        }
        Assert.Equal(0, play.Alpha("Tutorial"));
        // The row height is taken as the tutorial closes, so the 3 s wait that follows spans the
        // countdown and some board movement.
        float rowY = play.Runner.Find("Row2").transform.position.y;
        play.Runner.Wait(3f);
        Assert.Equal(1, play.Printed("sound ready_steady"));
        Assert.True(play.Ship.GetComponent<Animator>().GetTrigger("start"));
        // Row2 must have fallen more than half a unit, so the board is moving once the run starts.
        Assert.True(play.Runner.Find("Row2").transform.position.y < rowY - 0.5f);

        // Die leaves the ship unsteered and waits for a new explosion sound.
        play.Die();
        Assert.True(play.Until(() => play.Alpha("ReplayButton") == 1, 10));
        play.Runner.Click("ReplayButton");
        play.Runner.Wait(1f);
        // After the replay the tutorial stays hidden, so it is shown on the first run only.
        Assert.Equal(0, play.Alpha("Tutorial"));
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void Steer_ASwipeMovesTheShipOneLaneAndNotPastTheOuterLanes()
    {
        // The run is entered through the tutorial's first panel, as on a first launch.
        var play = new Play(1, tutorialSeen: false);
        play.Runner.Click("PlayButton");
        play.Runner.Wait(0.6f);
        play.Runner.Click("TutorialNext1");
        play.Runner.Wait(0.6f);
        // The lane pitch is 0.55 of a block, the same width Play.Steer uses; x positions are
        // compared to 3 decimals.
        float lane = StaticMeasuresScript.Instance.GetBlockSize() * 0.55f;

        play.Runner.Swipe(true);
        play.Runner.Wait(1f);
        Assert.Equal(lane, play.Ship.transform.position.x, 3);
        Assert.Equal(1, play.Printed("sound move"));

        // Two more right swipes from lane 1 reach lane 2 only: the second is refused, so x stops
        // at 2 lanes and the move sound is heard twice in all, not three times.
        play.Runner.Swipe(true);
        play.Runner.Swipe(true);
        play.Runner.Wait(1f);
        Assert.Equal(2 * lane, play.Ship.transform.position.x, 3);
        Assert.Equal(2, play.Printed("sound move"));

        // A left swipe from the outer lane moves back by one lane.
        play.Runner.Swipe(false);
        play.Runner.Wait(1f);
        Assert.Equal(lane, play.Ship.transform.position.x, 3);
    }

    [Fact]
    public void Score_ABlockOfTheShipsColourScoresRecoloursItsRowSpeedsUpAndStripesSwitchTheColour()
    {
        // Play defaults to tutorialSeen true, so StartRun goes straight to the countdown.
        var play = new Play(1);
        var passed = new List<BlockScript>();
        // The static event records every block reported as a correct hit, in order, so passed[0]
        // is the first scored block.
        BlockScript.OnProperBlockChanged += block => passed.Add(block);
        play.StartRun();
        // ScoreTo plays frames while Play.Steer swipes toward blocks of the ship's colour until
        // the score is reached.
        Assert.True(play.ScoreTo(1));
        Assert.Equal("1", play.Text("Score"));
        Assert.Equal(1, play.Printed("sound color_row"));
        // Every block in the first scored block's row must have been recoloured to the ship's
        // colour.
        Assert.All(passed[0].transform.parent.GetComponentsInChildren<BlockScript>(), b => Assert.Equal(play.ShipColor, b.DefaultColor));
        // The expected multiplier is the same formula evaluated with the camera's aspect ratio and
        // compared to 4 decimals, so a change to the speed curve must change this line too.
        Assert.Equal((Mathf.Log(1 + 0.1f * Camera.main.aspect + 53, 1.02f) - 200) * 0.85f, play.Runner.Find<BoardScript>().CurrentSpeedMultiplier, 4);

        Color before = play.ShipColor;
        // Steering goes on for up to 20 s until a colour-change sound; passing that row switches
        // the ship's colour and raises the score to 2 without a death.
        Assert.True(play.Until(() => play.Printed("sound color_change") == 1, 20, true));
        Assert.NotEqual(before, play.ShipColor);
        Assert.Equal("2", play.Text("Score"));
        Assert.False(play.Dead);
    }

    [Fact]
    public void Coins_PassingACoinGrabsItWithItsPairAndSavesIt()
    {
        var play = new Play(1);
        // Coins are gathered before the run so their active flags can be compared across it.
        CoinScript[] coins = play.Runner.Find("CoinManager").GetComponentsInChildren<CoinScript>();
        int activeBefore = 0;
        play.StartRun();
        // Each frame before the saved count turns positive stores how many coins are active, so
        // activeBefore holds the count from the frame just before the grab.
        Assert.True(play.Until(() =>
        {
            if (PlayerPrefs.GetInt("COINS") > 0) return true;
            activeBefore = coins.Count(c => c.IsActive());
            return false;
        }, 60, true));
        Assert.Equal(1, PlayerPrefs.GetInt("COINS"));
        Assert.Equal(1, play.Printed("sound coin_1"));
        // Two coins go inactive at once: the grabbed coin and its pair.
        Assert.Equal(activeBefore - 2, coins.Count(c => c.IsActive()));
        Assert.Equal("1", play.Text("Coins"));
    }

    [Fact]
    public void GameOver_OffersAContinueAtItsPriceThenShowsScoreAndANewBest()
    {
        var play = new Play(1);
        // A best of 1 means reaching 4 points sets a new best.
        PlayerPrefs.SetInt("BEST", 1);
        play.StartRun();
        Assert.True(play.ScoreTo(4));
        Assert.True(play.Die());
        // The score is read after the death; the continue price and the score screen use this
        // value.
        int score = play.Score;
        // On death every board block takes the ship's colour.
        Assert.All(play.Runner.Find<BoardScript>().GetComponentsInChildren<BlockScript>(), b => Assert.Equal(play.ShipColor, b.DefaultColor));
        play.Runner.Wait(0.7f);
        Assert.Equal(1, play.Alpha("ContinuePanel"));
        // The price is 10 + floor(0.4 * score^1.5); for a score of 4 that is 10 + floor(0.4 * 8) =
        // 13.
        Assert.Equal((10 + Mathf.FloorToInt(0.4f * Mathf.Pow(score, 1.5f))).ToString(), play.Text("ContinuePrice"));

        // With no continue chosen, the offer runs out within 5 s and the score board replaces it.
        Assert.True(play.Until(() => play.Alpha("ScoreBoard") == 1, 5));
        Assert.Equal(0, play.Alpha("ContinuePanel"));
        Assert.Equal(score.ToString(), play.Text("BigScore"));
        // A new best shows HighScore and hides BestScore.
        Assert.True(play.Runner.Find("HighScore").activeSelf);
        Assert.False(play.Runner.Find("BestScore").activeSelf);
        Assert.Equal(score, PlayerPrefs.GetInt("BEST"));
        Assert.Equal(1, play.Printed("sound highScore"));
        Assert.True(play.Runner.Find<ParticleSystem>("Confetti").isPlaying);
        play.Runner.Click("LeaderboardButton");
        // The leaderboard line must end with a space and the posted score.
        Assert.Contains(play.Runner.Lines, l => l.StartsWith("leaderboard: YOUR_ANDROID_LEADERBOARD_ID") && l.EndsWith(" " + score));
    }

    [Fact]
    public void ContinueForCoins_PaysResumesSlowerOnceARunAndNotWhenShort()
    {
        // 100 coins covers the price at a small score.
        var play = new Play(1, coins: 100);
        play.StartRun();
        Assert.True(play.ScoreTo(4));
        Assert.True(play.Die());
        // The multiplier is read at death because paying to continue sets the new speed from this
        // value.
        float speed = play.Runner.Find<BoardScript>().CurrentSpeedMultiplier;
        Assert.True(play.Until(() => play.Alpha("ContinueCoinsButton") == 1, 2));
        int coins = PlayerPrefs.GetInt("COINS"), price = int.Parse(play.Text("ContinuePrice"));
        Assert.True(play.Runner.Click("ContinueCoinsButton"));
        // Exactly the shown price is taken from the saved coins.
        Assert.Equal(coins - price, PlayerPrefs.GetInt("COINS"));
        Assert.Equal(1, play.Printed("sound pay_sqrs"));
        // Resuming slows to 0.7 of the speed at death but not below 1.2; e.g. 2.0 gives 1.4, and
        // 1.5 gives 1.2 rather than 1.05.
        Assert.Equal(Mathf.Max(1.2f, speed * 0.7f), play.Runner.Find<BoardScript>().CurrentSpeedMultiplier, 4);
        // 3.5 s covers the second countdown, whose ready sound is the second of the run.
        play.Runner.Wait(3.5f);
        Assert.Equal(2, play.Printed("sound ready_steady"));
        // Every marker sprite is close to fully opaque again after the countdown.
        Assert.All(play.Runner.Find("Markers").GetComponentsInChildren<SpriteRenderer>(), m => Assert.True(m.color.a > 0.9f));

        Assert.True(play.Die());
        play.Runner.Wait(0.7f);
        // A second death in the same run offers no continue and goes to the score board within 2
        // s.
        Assert.Equal(0, play.Alpha("ContinuePanel"));
        Assert.True(play.Until(() => play.Alpha("ScoreBoard") == 1, 2));

        // With zero coins, a new run still offers a continue but can't pay it; even a score of 0
        // costs 10.
        PlayerPrefs.SetInt("COINS", 0);
        play.Runner.Click("ReplayButton");
        play.Runner.Wait(3.2f);
        Assert.True(play.Die());
        Assert.True(play.Until(() => play.Alpha("ContinueCoinsButton") == 1, 2));
        coins = PlayerPrefs.GetInt("COINS");
        Assert.True(coins < int.Parse(play.Text("ContinuePrice")));
        play.Runner.Click("ContinueCoinsButton");
        Assert.Equal(coins, PlayerPrefs.GetInt("COINS"));
        // A refused payment plays no pay sound, so the count stays at the earlier payment's 1.
        Assert.Equal(1, play.Printed("sound pay_sqrs"));
    }

    [Fact]
    public void ContinueForVideo_ResumesTheRunAndASkippedVideoShowsTheScore()
    {
        var play = new Play(1);
        play.StartRun();
        Assert.True(play.Die());
        Assert.True(play.Until(() => play.Alpha("ContinueAdButton") == 1, 2));
        play.Runner.Click("ContinueAdButton");
        // The click asks for the rewarded video once; with the default Advertisement.Result it
        // counts as watched and the run resumes.
        Assert.Equal(1, play.Printed("rewarded video rewardedVideo"));
        play.Runner.Wait(3.5f);
        Assert.Equal(2, play.Printed("sound ready_steady"));
        Assert.Equal(0, play.Alpha("ScoreBoard"));

        // 20 s without steering lets the resumed run end, so the score board's ReplayButton can be
        // clicked.
        play.Runner.Wait(20);
        play.Runner.Click("ReplayButton");
        play.Runner.Wait(3.2f);
        // Advertisement.Result is static, so this skipped result applies to every later video
        // until changed.
        Advertisement.Result = ShowResult.Skipped;
        Assert.True(play.Die());
        Assert.True(play.Until(() => play.Alpha("ContinueAdButton") == 1, 2));
        // Countdown sounds are counted now to show that the skipped video adds none.
        int countdowns = play.Printed("sound ready_steady");
        play.Runner.Click("ContinueAdButton");
        play.Runner.Wait(0.5f);
        // A skipped video gives up the continue and shows the score board within 0.5 s.
        Assert.Equal(1, play.Alpha("ScoreBoard"));
        play.Runner.Wait(3f);
        Assert.Equal(countdowns, play.Printed("sound ready_steady"));
    }

    [Fact]
    public void EarnCoins_AVideoPaysThirtyFiveCoinsAndGreysTheOffer()
    {
        var play = new Play(1);
        // With 0 coins and a video ready, the menu offer can be clicked.
        Assert.True(play.Runner.Click("EarnCoinsButton"));
        play.Runner.Wait(1.1f);
        Assert.Equal(1, play.Printed("rewarded video rewardedVideo"));
        Assert.Equal(1, play.Alpha("RewardPanel"));
        // The reward panel closes within these 4 s and the menu returns.
        play.Runner.Wait(4f);
        Assert.Equal(35, PlayerPrefs.GetInt("COINS"));
        Assert.Equal("35", play.Text("RewardCoinsText"));
        Assert.Equal("35", play.Text("ShopCoins"));
        Assert.Equal(0, play.Alpha("RewardPanel"));
        Assert.Equal(1, play.Alpha("MenuPanel"));
        // Once paid, the button is disabled and Click reports that it can't be used.
        Assert.False(play.Runner.Find<Button>("EarnCoinsButton").enabled);
        Assert.False(play.Runner.Click("EarnCoinsButton"));

        // A large balance checks that the reward is added to it: 40000 + 35 = 40035, shown in full
        // on the reward text.
        PlayerPrefs.SetInt("COINS", 40000);
        // The score-screen offer is a separate button that still pays after the menu one is spent.
        Assert.True(play.Runner.Click("ScoreEarnCoinsButton"));
        play.Runner.Wait(5f);
        Assert.Equal(40035, PlayerPrefs.GetInt("COINS"));
        Assert.Equal("40035", play.Text("RewardCoinsText"));
    }

    [Fact]
    public void PaletteShop_BrowsesBuysSelectsAndKeepsThePalette()
    {
        // 120 coins covers Palette2 but not Palette3.
        var play = new Play(1, coins: 120);
        // Scenes.RowData is the RowData the scene uses; it is read here for the current palette.
        RowData data = Scenes.RowData;
        play.Runner.Click("ShopButton");
        play.Runner.Wait(0.6f);
        Assert.Equal(1, play.Alpha("Shop"));
        Assert.Equal("Classic", play.Text("PaletteName"));
        Assert.Equal("SELECT", play.Text("PaletteBuyText"));

        // Clicking a palette only previews it: the name, the buy label and the white border move
        // to it, while the current palette is unchanged.
        play.Runner.Click("Palette3");
        Assert.Equal("Ocean", play.Text("PaletteName"));
        Assert.Equal("BUY", play.Text("PaletteBuyText"));
        Assert.Equal(Color.white, play.Runner.Find<Image>("Palette3Border").color);
        Assert.Equal(Color.black, play.Runner.Find<Image>("Palette1Border").color);
        // Buying Ocean fails for lack of coins: coins stay at 120, the palette stays Classic, and
        // the color_row sound plays instead of the pay sound.
        play.Runner.Click("PaletteBuyButton");
        Assert.Equal(1, play.Printed("sound color_row"));
        Assert.Equal(120, PlayerPrefs.GetInt("COINS"));
        Assert.Equal("Classic", data.GetCurrentPalette().name);

        play.Runner.Click("Palette2");
        play.Runner.Click("PaletteBuyButton");
        // Sunset costs 100, leaving 120 - 100 = 20, and is bought and selected in one click.
        Assert.Equal(20, PlayerPrefs.GetInt("COINS"));
        Assert.Equal(1, play.Printed("sound pay_sqrs"));
        Assert.Equal("Sunset", data.GetCurrentPalette().name);
        Assert.Equal("SELECT", play.Text("PaletteBuyText"));
        Assert.Equal("20", play.Text("ShopCoins"));
        // The shop button takes a colour from the new palette.
        Assert.Contains(data.GetCurrentPalette().colors, c => c == play.Runner.Find<Image>("ShopButton").color);
        // Half a second lets the rows repaint; the ship's colour becomes the palette's first
        // colour.
        play.Runner.Wait(0.5f);
        Assert.All(play.Runner.Find("Row5").GetComponentsInChildren<BlockScript>(), b => Assert.Equal(play.ShipColor, b.DefaultColor));
        Assert.Equal(data.GetCurrentPalette().colors[0], play.ShipColor);

        play.Runner.Click("Palette1");
        play.Runner.Click("PaletteBuyButton");
        // An owned palette is selected without payment and plays the select click sound.
        Assert.Equal(1, play.Printed("sound selectClick"));
        Assert.Equal("Classic", data.GetCurrentPalette().name);
        play.Runner.Click("Palette2");
        play.Runner.Click("PaletteBuyButton");
        Assert.Equal(2, play.Printed("sound selectClick"));
        // The saved index is the button number less one, so Palette2 is stored as 1; ownership is
        // kept under the palette's name.
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentPalette"));
        Assert.Equal(1, PlayerPrefs.GetInt("Palette_Sunset"));
    }

    [Fact]
    public void ShipShop_BuysAndSelectsAShipThatClosingTheShopSpawns()
    {
        // 150 coins covers Dart but not Comet.
        var play = new Play(1, coins: 150);
        play.Runner.Click("ShopButton");
        play.Runner.Wait(0.6f);
        play.Runner.Click("ShipTabButton");
        // 1.1 s lets the tab switch finish.
        play.Runner.Wait(1.1f);
        Assert.Equal("Arrow", play.Text("ShipName"));
        play.Runner.Click("Ship3");
        Assert.Equal("Comet", play.Text("ShipName"));
        Assert.Equal("BUY", play.Text("ShipBuyText"));
        play.Runner.Click("ShipBuyButton");
        // Comet can't be bought with 150 coins, so nothing is taken.
        Assert.Equal(150, PlayerPrefs.GetInt("COINS"));
        play.Runner.Click("Ship2");
        play.Runner.Click("ShipBuyButton");
        // Dart costs 100, leaving 50, and is selected with its ribbon hidden.
        Assert.Equal(50, PlayerPrefs.GetInt("COINS"));
        Assert.Equal("SELECT", play.Text("ShipBuyText"));
        Assert.False(play.Runner.Find("Ship2Ribbon").activeSelf);
        // The ship in play stays the old one while the shop is open.
        Assert.Equal("Ships/Arrow", play.Ship.name);

        play.Runner.Click("CloseShopButton");
        play.Runner.Wait(1f);
        // Closing the shop spawns the selected ship in place of the old one, leaving exactly one
        // PlayerPositionScript.
        Assert.Equal("Ships/Dart", play.Ship.name);
        Assert.Single(Object.FindObjectsOfType(typeof(PlayerPositionScript)));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentShip"));
        Assert.Equal(0, play.Alpha("Shop"));
    }

    [Fact]
    public void Settings_SoundAndShadowsSwitchAndAreSaved()
    {
        var play = new Play(1);
        // 2 s lets the music fade to zero.
        play.Runner.Click("SoundButton");
        play.Runner.Wait(2);
        Assert.True(play.Runner.Find<AudioSource>("SFX").mute);
        Assert.Equal(0, play.Runner.Find<AudioSource>("Music").volume);
        int sounds = play.Runner.Lines.Count(l => l.StartsWith("sound"));
        // With sound off, starting a run adds no sound lines.
        play.Runner.Click("PlayButton");
        Assert.Equal(sounds, play.Runner.Lines.Count(l => l.StartsWith("sound")));
        Assert.Equal(0, PlayerPrefs.GetInt("sounds"));

        // A fresh Play starts the game again; shadows begin off.
        play = new Play(1);
        Assert.Equal(LightShadows.None, play.Runner.Find<Light>().shadows);
        play.Runner.Click("ShadowButton");
        // Turning shadows on sets hard shadows and caps the frame rate at 30.
        Assert.Equal(LightShadows.Hard, play.Runner.Find<Light>().shadows);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(1, PlayerPrefs.GetInt("shadows"));
        // Two clicks switch sound off and back on; after 2 s the SFX source is unmuted and the
        // music is back at 0.9.
        play.Runner.Click("SoundButton");
        play.Runner.Click("SoundButton");
        play.Runner.Wait(2);
        Assert.False(play.Runner.Find<AudioSource>("SFX").mute);
        Assert.Equal(0.9f, play.Runner.Find<AudioSource>("Music").volume);
    }

    [Fact]
    public void BackKey_ClosesAPopupOrTheStoreElsePausesWithTheQuitDialog()
    {
        var play = new Play(1);
        // Each Escape closes the top-most layer first.
        play.Runner.Click("CoinPackButton");
        Assert.Equal(1, play.Alpha("CoinPopup"));
        play.Runner.Key(KeyCode.Escape);
        Assert.Equal(0, play.Alpha("CoinPopup"));
        play.Runner.Click("ShopButton");
        play.Runner.Wait(0.6f);
        // Escape in the shop closes it without asking to quit.
        play.Runner.Key(KeyCode.Escape);
        play.Runner.Wait(0.6f);
        Assert.Equal(0, play.Alpha("Shop"));
        Assert.Equal(0, play.Alpha("QuitPopup"));

        play.StartRun();
        // The EventSystem is off during a run.
        Assert.False(play.Runner.Find<EventSystem>().enabled);
        // Escape during a run pauses time and shows the quit dialog; the board stays still for a
        // full second.
        play.Runner.Key(KeyCode.Escape);
        Assert.Equal(1, play.Alpha("QuitPopup"));
        Assert.Equal(0, Time.timeScale);
        float y = play.Runner.Find("Row4").transform.position.y;
        play.Runner.Wait(1);
        Assert.Equal(y, play.Runner.Find("Row4").transform.position.y);
        // Click still reaches the quit dialog's buttons with the EventSystem off; cancelling
        // restores time scale 1 and keeps the EventSystem off for the run.
        Assert.True(play.Runner.Click("CancelQuitButton"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, play.Alpha("QuitPopup"));
        Assert.False(play.Runner.Find<EventSystem>().enabled);

        play.Runner.Key(KeyCode.Escape);
        Assert.True(play.Runner.Click("QuitButton"));
        // Confirming sets Runner.Quit and makes "quit" the last line.
        Assert.True(play.Runner.Quit);
        Assert.Equal("quit", play.Runner.Lines.Last());
    }

    [Fact]
    public void Achievements_SignInReportEachOnceAndShowTheScreensAndThePage()
    {
        var play = new Play(1);
        // The local user is signed in as soon as the game is up.
        Assert.True(Social.localUser.authenticated);
        for (int run = 1; run <= 2; run++)
        {
            // The second run starts from the score board's ReplayButton.
            if (run > 1) play.Runner.Click("ReplayButton");
            play.StartRun();
            Assert.True(play.ScoreTo(2));
            // Each run that reaches 2 points passes one colour change, so the count equals the run
            // number.
            Assert.Equal(run, play.Printed("sound color_change"));
            // The achievement flag is saved on the first run and stays set.
            Assert.Equal(1, PlayerPrefs.GetInt("android_achievement_14"));
            Assert.True(play.Die());
            Assert.True(play.Until(() => play.Alpha("ReplayButton") == 1, 10));
        }
        // Every unlocked achievement is reported exactly once, even though both runs reach it.
        int unlocked = Enumerable.Range(0, Scenes.Achievements).Count(i => PlayerPrefs.GetInt("android_achievement_" + i) == 1);
        Assert.Equal(unlocked, play.Printed("log Successfully reported achievement progress"));

        play.Runner.Wait(5);
        play.Runner.Click("AchievementsButton");
        Assert.Contains(play.Runner.Lines, l => l.StartsWith("achievements: ") && l.Contains("android_achievement_14"));
        play.Runner.Click("LeaderboardButton");
        Assert.Contains(play.Runner.Lines, l => l.StartsWith("leaderboard: YOUR_ANDROID_LEADERBOARD_ID"));
        // The social page's address is written as the last line.
        play.Runner.Click("FacebookButton");
        Assert.Equal("url https://www.facebook.com/example.studio/", play.Runner.Lines.Last());
    }

    [Fact]
    public void Ads_BannerDuringARunHiddenInTheMenuAndAnInterstitialOnTheFifthReturn()
    {
        var play = new Play(1);
        play.Runner.Click("PlayButton");
        // The banner appears between 0.4 s and 0.6 s after the Play click.
        play.Runner.Wait(0.4f);
        Assert.Equal(0, play.Printed("banner shown"));
        play.Runner.Wait(0.2f);
        Assert.Equal(1, play.Printed("banner shown"));
        // Each game runs unsteered until its ReplayButton shows, for up to 60 s, and the banner is
        // hidden each time.
        for (int game = 1; game <= 5; game++)
        {
            if (game > 1) play.Runner.Click("ReplayButton");
            Assert.True(play.Until(() => play.Alpha("ReplayButton") == 1, 60));
            Assert.Equal("banner hidden", play.Runner.Lines.Last(l => l.StartsWith("banner")));
            // Only the fifth return to the score board shows an interstitial.
            Assert.Equal(game == 5 ? 1 : 0, play.Printed("interstitial shown"));
        }
        // Music is off right after the interstitial and plays again one frame later.
        Assert.False(play.Runner.Find<AudioSource>("Music").isPlaying);
        play.Runner.Frame();
        Assert.True(play.Runner.Find<AudioSource>("Music").isPlaying);
    }

    [Fact]
    public void RateMe_TheButtonOpensThePopupWhoseAnswersAreKept()
    {
        var play = new Play(1);
        play.Runner.Click("RateButton");
        Assert.Equal(1, play.Alpha("RatePopup"));
        play.Runner.Click("RateLaterButton");
        Assert.Equal(0, play.Alpha("RatePopup"));
        // Later closes the popup without saving an answer.
        Assert.False(PlayerPrefs.HasKey("canshowrateme"));

        play.Runner.Click("RateButton");
        play.Runner.Click("RateCancelButton");
        // Cancel saves the flag as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("canshowrateme"));

        // Prefs are cleared to show that RateNow sets the same flag on its own.
        PlayerPrefs.DeleteAll();
        play.Runner.Click("RateButton");
        play.Runner.Click("RateNowButton");
        // RateNow opens the store page and closes the popup.
        Assert.Equal("url market://details?id=YOUR_GOOGLE_PLAY_APP_ID", play.Runner.Lines.Last());
        Assert.Equal(0, play.Alpha("RatePopup"));
        Assert.Equal(1, PlayerPrefs.GetInt("canshowrateme"));
    }

    [Fact]
    public void Purchases_TheStoreRefusesSoNothingChangesAndAPaidOneTakesEffect()
    {
        var play = new Play(1);
        // The top row's spacing shows whether no-ads is owned.
        HorizontalLayoutGroup top = play.Runner.Find<HorizontalLayoutGroup>("TopButtons");
        play.Runner.Click("NoAdsButton");
        play.Runner.Click("BuyNoAdsButton");
        // Escape closes the no-ads popup before the coin pack is tried.
        play.Runner.Key(KeyCode.Escape);
        play.Runner.Click("CoinPackButton");
        play.Runner.Click("BuyCoinPackButton");
        // By default the store refuses both products; each refusal is logged once and nothing
        // changes.
        Assert.Equal(1, play.Printed("store no_ads refused"));
        Assert.Equal(1, play.Printed("store sqrs_pack refused"));
        Assert.Equal(0, top.spacing);
        Assert.Equal(0, PlayerPrefs.GetInt("COINS"));

        // Store.Answer is static; from here on, every purchase is accepted.
        Store.Answer = productId => true;
        play.Runner.Click("BuyCoinPackButton");
        // A coin pack adds 500 coins and updates the shop counter.
        Assert.Equal(500, PlayerPrefs.GetInt("COINS"));
        Assert.Equal("500", play.Text("ShopCoins"));
        play.Runner.Key(KeyCode.Escape);
        play.Runner.Click("NoAdsButton");
        play.Runner.Click("BuyNoAdsButton");
        // Owning no-ads changes the top row's spacing from 0 to 195.
        Assert.Equal(195, top.spacing);
        int banners = play.Printed("banner shown");
        play.StartRun();
        // With no-ads owned, starting a run shows no banner.
        Assert.Equal(banners, play.Printed("banner shown"));
    }
}
