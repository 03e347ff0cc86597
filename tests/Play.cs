/*
 * Drives the game as a player through a Runner and reads back screen state, saved values and
 * recorded lines. Until advances frame by frame and can let Steer swipe before each frame; ScoreTo
 * and Die build on it, and StartRun clears the steering plan so the rows of a new run are planned
 * afresh. Between calls, Steer keeps the next row's block x positions in _lastX to measure their
 * sideways speed, and keeps _plannedRow so that each row is steered for only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Plays the game as a person would: starts it, reads the screen and steers the ship with swipes.</summary>
public class Play
{
    public readonly Runner Runner;
    /// <summary>
    /// The last seen x of each block of the next row, used to get their speed on the following
    /// call.
    /// </summary>
    private readonly Dictionary<BlockScript, float> _lastX = new Dictionary<BlockScript, float>();
    /// <summary>
    /// The row already steered for; Steer skips it until a different row is next.
    /// </summary>
    private ARowScript _plannedRow;

    public Play(int seed = 1, bool tutorialSeen = true, int coins = 0)
    {
        Runner = new Runner(seed);
        // Saved values are written after the Runner exists and before the 3.1 s wait passes the
        // splash, so the loaded scene reads them.
        if (tutorialSeen) PlayerPrefs.SetInt("TutorialShowed", 1);
        if (coins > 0) PlayerPrefs.SetInt("COINS", coins);
        Runner.Wait(3.1f);
    }

    public string Text(string name) { return Runner.Find<Text>(name).text; }
    public float Alpha(string name) { return Runner.Find<CanvasGroup>(name).alpha; }
    public int Printed(string line) { return Runner.Lines.Count(l => l == line); }
    public PlayerPositionScript Ship { get { return Runner.Find<ShipInstanceScript>()._playerPosScript; } }
    public Color ShipColor { get { return Runner.Find<ColorManagerScript>().CurrentColor; } }
    public int Score { get { return PlayerPrefs.GetInt("CurrentScore"); } }
    /// <summary>
    /// True once any explosion has sounded in this Runner, not only in the current run.
    /// </summary>
    public bool Dead { get { return Runner.Lines.Contains("sound explode"); } }

    /// <summary>Plays frames until the condition holds or the time is up.</summary>
    public bool Until(Func<bool> condition, float seconds, bool steer = false)
    {
        // t advances by one frame length per pass even when Steer swipes instead of playing a
        // frame, so the limit counts passes.
        for (float t = 0; t < seconds; t += Runner.FrameSeconds)
        {
            if (condition()) return true;
            // When Steer swipes, no frame is played in that pass; on the next pass the row is
            // already planned, so the frame is played.
            if (!steer || !Steer()) Runner.Frame();
        }
        // One last check after time is up, so a condition met on the final frame still counts.
        return condition();
    }

    /// <summary>Plays a run from the menu until the countdown has ended.</summary>
    public void StartRun()
    {
        // Clearing the plan lets the first row of the new run be steered for even if it is the
        // same object as the last planned row.
        _plannedRow = null;
        Runner.Click("PlayButton");
        Runner.Wait(3.2f);
    }

    public bool ScoreTo(int points, float seconds = 60) { return Until(() => Score >= points, seconds, true); }

    public bool Die(float seconds = 60)
    {
        // Counting earlier deaths makes each call wait for a new explosion; without steering the
        // ship isn't moved.
        int deaths = Printed("sound explode");
        return Until(() => Printed("sound explode") > deaths, seconds);
    }

    /// <summary>When the next row to reach the ship is a second away, swipes to the lane where a
    /// block of the ship's colour will be: from where its blocks are and how fast they go.</summary>
    private bool Steer()
    {
        float block = StaticMeasuresScript.Instance.GetBlockSize(), lane = block * 0.55f;
        PlayerPositionScript ship = Ship;
        // The nose is the ship's top edge: its y plus its half height.
        float nose = ship.transform.position.y + ship.GetComponent<PlayerScript>().PlayerBounds.extents.y;
        BoardScript board = Runner.Find<BoardScript>();
        // The next row is the lowest row whose bottom edge is still above the nose and that has a
        // block with collisions on.
        ARowScript next = board.GetComponentsInChildren<ARowScript>()
            .Where(r => r.GetComponentsInChildren<BlockScript>().Any(b => b.EnableCollisions) && r.transform.position.y - block / 2 > nose)
            .OrderBy(r => r.transform.position.y).FirstOrDefault();
        var blocks = next == null ? new BlockScript[0] : next.GetComponentsInChildren<BlockScript>();
        // Speeds are known only when every block was also seen on the last call; All is true for
        // an empty array.
        bool known = blocks.All(b => _lastX.ContainsKey(b));
        // Each block's sideways speed is its x change divided by Time.deltaTime, i.e. over one
        // frame.
        var speeds = blocks.Where(b => known).Select(b => (b.transform.position.x - _lastX[b]) / Time.deltaTime).ToList();
        // _lastX is rebuilt on each call, so speeds always come from two consecutive calls.
        _lastX.Clear();
        foreach (BlockScript b in blocks) _lastX[b] = b.transform.position.x;
        // No plan is made for a stripe row, a row already planned, unknown speeds or a stopped
        // board.
        if (next == null || next == _plannedRow || next is StripesRowScript || !known || board.CurrentSpeedMultiplier <= 0) return false;
        // Arrival time is the gap from the row's bottom edge to the nose divided by the board's
        // speed; e.g. a gap of 2 at base speed 1 and multiplier 2 gives 1 s.
        float arrival = (next.transform.position.y - block / 2 - nose) / (board.MovementBaseSpeed * board.CurrentSpeedMultiplier);
        // Rows more than 1.1 s away are left until later; once a row is planned, nothing is
        // recomputed for it.
        if (arrival > 1.1f) return false;
        _plannedRow = next;
        // The speed closest to zero is taken as the row's sideways speed; the row has at least one
        // block, so First has input.
        float vx = speeds.OrderBy(v => Math.Abs(v)).First();
        // Each block of the ship's colour is moved along by its predicted drift until arrival.
        var centres = blocks.Where(b => b.DefaultColor == ShipColor).Select(b => b.transform.position.x + vx * arrival).ToList();
        if (centres.Count == 0) return false;
        // Rounds x to the nearest lane index; e.g. x at 1.4 lanes gives floor(1.9) = 1.
        int current = Mathf.FloorToInt(ship.transform.position.x / lane + 0.5f);
        // Of the five lanes from -2 to 2, picks the one nearest any predicted centre, with
        // distances wrapped every three blocks; ties go to the lower lane.
        int target = Enumerable.Range(-2, 5).OrderBy(l => centres.Min(c => Math.Abs(Wrap(l * lane - c, block * 3)))).First();
        // One swipe per lane of difference, to the right when the target is to the right.
        for (int i = 0; i < Math.Abs(target - current); i++) Runner.Swipe(target > current);
        return true;
    }

    private static float Wrap(float distance, float period)
    {
        // % keeps the sign of distance, so d lies between -period and period before folding.
        float d = distance % period;
        // Folds d into [-period/2, period/2]; e.g. period 3 and distance 2.5 gives -0.5.
        return d > period / 2 ? d - period : d < -period / 2 ? d + period : d;
    }
}
