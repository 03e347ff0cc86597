// Plays the engine's part: starts the game at scene 0, runs the frames at 60 per second and carries
// out a player's commands. The tests drive the game through it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Runner
{
    public const float FrameSeconds = 1f / 60f;

    private static readonly Dictionary<FieldInfo, object> FreshStatics = SnapshotStatics();
    private static Runner current;

    public readonly List<string> Lines = new List<string>();

    static Runner()
    {
        Engine.Printed += line => current?.Lines.Add(line);
    }

    /// <summary>A fresh start of the game, as a new process would be: the scripts' statics as
    /// loaded, the prefs from the file (or none), scene 0 loaded.</summary>
    public Runner(int? seed = null, string prefsFile = null)
    {
        current = this;
        Engine.Reset();
        foreach (KeyValuePair<FieldInfo, object> field in FreshStatics) field.Key.SetValue(null, field.Value);
        PlayerPrefs.UseFile(prefsFile);
        UnityEngine.Random.seed = seed ?? Environment.TickCount;
        Scenes.Register();
        Engine.LoadScene(0);
    }

    private static Dictionary<FieldInfo, object> SnapshotStatics()
    {
        var fields = new Dictionary<FieldInfo, object>();
        foreach (Type type in typeof(HomePanelScript).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) fields[f] = f.GetValue(null);
        return fields;
    }

    public bool Quit { get { return Engine.QuitRequested; } }

    public void Frame()
    {
        Engine.Step(FrameSeconds);
        if (Engine.QuitRequested) Engine.Print("quit");
    }

    public void Wait(float seconds)
    {
        int frames = (int)Math.Round(seconds / FrameSeconds);
        for (int i = 0; i < frames && !Quit; i++) Frame();
    }

    public GameObject Find(string name) { return Engine.SceneObjects.FirstOrDefault(go => go.name == name); }
    public T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    public T Find<T>(string name) { return Find(name).GetComponent<T>(); }

    /// <summary>Taps the button NAME if a player could: active, enabled, interactable, every canvas
    /// group above it shown and taking touches, and the event system on.</summary>
    public bool Click(string name)
    {
        Button button = UnityEngine.Object.FindObjectsOfType(typeof(Button)).Cast<Button>().FirstOrDefault(b => b.name == name);
        EventSystem system = Find<EventSystem>();
        bool clickable = button != null && button.enabled && button.interactable && system != null && system.enabled;
        for (Transform t = button?.transform; clickable && t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            clickable = group == null || group.alpha > 0 && group.interactable && group.blocksRaycasts;
        }
        if (clickable)
        {
            try { button.onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
        else Engine.Print(name + " can't be clicked");
        Frame();
        return clickable;
    }

    /// <summary>A touch dragged a quarter of the screen sideways over a few frames.</summary>
    public void Swipe(bool right)
    {
        float from = Screen.width / 2f, to = from + (right ? 1 : -1) * Screen.width / 4f, y = Screen.height / 4f;
        Input.Touch(true, new Vector3(from, y, 0));
        Frame();
        Input.Touch(true, new Vector3((from + to) / 2, y, 0));
        Frame();
        Input.Touch(true, new Vector3(to, y, 0));
        Frame();
        Input.Touch(false, new Vector3(to, y, 0));
        Frame();
    }

    public void Key(KeyCode key)
    {
        Input.PressKey(key);
        Frame();
    }

    /// <summary>Carries out one typed command; false once the game has quit.</summary>
    public bool Execute(string line)
    {
        int hash = line.IndexOf('#');
        string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return !Quit;
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait": Wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
            case "click": Click(argument); break;
            case "swipe": Swipe(argument == "right"); break;
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), argument, true)); break;
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); break;
            case "state": State(); break;
            default: Engine.Print("unknown command " + words[0]); break;
        }
        return !Quit;
    }

    public void State()
    {
        Engine.Print("scene " + Engine.LoadedScene + ", time scale " + Time.timeScale);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType(typeof(Text)).Cast<Text>())
            Engine.Print("text " + text.name + ": " + text.text);
        foreach (CanvasGroup group in UnityEngine.Object.FindObjectsOfType(typeof(CanvasGroup)).Cast<CanvasGroup>())
            Engine.Print("panel " + group.name + ": " + group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
        ShipInstanceScript ship = Find<ShipInstanceScript>();
        ColorManagerScript colors = Find<ColorManagerScript>();
        RowData rowData = Scenes.RowData;
        if (ship != null && ship._playerPosScript != null)
            Engine.Print("ship " + ship._playerPosScript.name + " x " + ship._playerPosScript.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture)
                + ", colour " + rowData.GetIndexByColor(colors.CurrentColor));
        if (rowData != null) Engine.Print("palette " + rowData.GetCurrentPalette().name + ", ship " + Scenes.ShipData.GetCurrentShip().name);
        Engine.Print("COINS " + PlayerPrefs.GetInt("COINS") + ", BEST " + PlayerPrefs.GetInt("BEST") + ", CurrentScore " + PlayerPrefs.GetInt("CurrentScore"));
    }
}
