// Stand-in for the Unity engine: built-in components (camera, renderers, effects, audio, animator)
// and the engine services the scripts call (time, input, player prefs, application, debug, resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 9f / 16f;

        private static Camera _main;

        public static Camera main
        {
            get
            {
                if (!_main || !_main.isActiveAndEnabled) _main = (Camera)Engine.Find(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled);
                return _main;
            }
        }
    }

    public class Sprite : Object
    {
        public Vector2 size;

        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;

        public Bounds bounds
        {
            get
            {
                Vector2 size = sprite == null ? Vector2.zero : sprite.size;
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        private Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows = LightShadows.None;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool mute;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip)
        {
            if (enabled && !mute && clip != null) Engine.Print("sound " + clip.name);
        }

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>Keeps triggers and bools; there are no clips, so the host hangs on a name the action
    /// that the clip and its events would do, run when the name is set on an enabled Animator.</summary>
    public class Animator : Behaviour
    {
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private Dictionary<string, Action> _clips = new Dictionary<string, Action>();

        public void AddClip(string name, Action action) { _clips[name] = action; }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
            Play(name);
        }

        public void ResetTrigger(string name) { _triggers.Remove(name); }
        public bool GetTrigger(string name) { return _triggers.Contains(name); }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
            if (value) Play(name);
        }

        public bool GetBool(string name) { return _bools.TryGetValue(name, out bool value) && value; }

        private void Play(string name)
        {
            if (isActiveAndEnabled && _clips.TryGetValue(name, out Action action)) action();
        }
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float seconds)
        {
            deltaTime = smoothDeltaTime = seconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = smoothDeltaTime = time = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode { None, Escape }

    /// <summary>The host presses keys and moves the touch; the scripts read them for one frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        private static bool held, wasHeld, frameHeld;

        public static Vector3 mousePosition { get; set; }

        public static void PressKey(KeyCode key) { pressed.Add(key); }
        public static void Touch(bool isHeld, Vector3 position)
        {
            held = isHeld;
            mousePosition = position;
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && frameHeld && !wasHeld; }
        public static bool GetMouseButton(int button) { return button == 0 && frameHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !frameHeld && wasHeld; }

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
            frameHeld = held;
        }

        internal static void EndFrame()
        {
            down.Clear();
            wasHeld = frameHeld;
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            held = wasHeld = frameHeld = false;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    /// <summary>Kept in memory, and in a file when the host is given one.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        private static string _file;

        public static void UseFile(string file)
        {
            _file = file;
            values.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                int at = line.LastIndexOf('=');
                if (at > 0) values[line.Substring(0, at)] = int.Parse(line.Substring(at + 1));
            }
        }

        public static int GetInt(string key) { return values.TryGetValue(key, out int value) ? value : 0; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        public static void Save()
        {
            if (_file != null) File.WriteAllLines(_file, values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() { Engine.QuitRequested = true; }
        public static void OpenURL(string url) { Engine.Print("url " + url); }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in phone"; } }
        public static string operatingSystem { get { return "Android OS 13 / API-33"; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("log " + message); }
        public static void LogError(object message) { Engine.Error(message.ToString()); }

        public static void LogException(Exception e)
        {
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Engine.Error(e.GetType().Name + ": " + e.Message + " " + where);
        }
    }

    /// <summary>Prefabs the host registered under a path: objects in no scene, sent no messages.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static void Add(string path, GameObject prefab)
        {
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>())
            {
                t.gameObject.asset = true;
                Engine.objects.Remove(t.gameObject);
            }
            prefabs[path] = prefab;
        }

        public static Object Load(string path, Type type)
        {
            if (!prefabs.TryGetValue(path, out GameObject prefab)) return null;
            return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
        }
    }
}
