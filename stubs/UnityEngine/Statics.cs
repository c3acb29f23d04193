// Stand-in for Unity's static services: Time, Application (scenes by registered builders), Debug, Input (state set
// by the host), Mathf, Random (System.Random, seedable), Resources (registered assets, blank art), Screen,
// SystemInfo, LayerMask, and the enums the game names. The device played is an Android phone of 1280x720.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        static float _timeScale = 1f;

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
            _timeScale = 1f;
        }
    }

    public static class Application
    {
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static string _pendingLevel;
        static AsyncOperation _pendingOp;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; }
        public static string loadedLevelName { get; private set; }
        public static bool isQuit { get; private set; }
        public static readonly List<string> openedURLs = new List<string>();

        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

        public static void LoadLevel(string name) { LoadLevelAsync(name); }

        // The load happens at the end of the current frame (at once when called between frames).
        public static AsyncOperation LoadLevelAsync(string name)
        {
            if (!_scenes.ContainsKey(name))
                throw new ArgumentException("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            _pendingLevel = name;
            _pendingOp = new AsyncOperation();
            AsyncOperation op = _pendingOp;
            if (!Engine.InFrame)
                FinishPendingLoad();
            return op;
        }

        internal static void FinishPendingLoad()
        {
            if (_pendingLevel == null)
                return;
            string name = _pendingLevel;
            AsyncOperation op = _pendingOp;
            _pendingLevel = null;
            _pendingOp = null;
            Engine.UnloadScene();
            loadedLevelName = name;
            int first = Engine.BehaviourCount;
            Engine._loading = true;
            try
            {
                _scenes[name]();
            }
            finally
            {
                Engine.FinishLoading(first);
            }
            op.isDone = true;
            Debug.Log("Loaded scene " + name);
        }

        public static void OpenURL(string url)
        {
            // The URL is only recorded and logged, whereas Unity hands it to the system to open.
            openedURLs.Add(url);
            Debug.Log("OpenURL " + url);
        }

        // The app closes at the end of the frame: the scene is torn down (OnDisable, OnDestroy), then the prefs are
        // written.
        public static void Quit()
        {
            isQuit = true;
            if (!Engine.InFrame)
                Engine.Shutdown();
        }

        internal static void Reset()
        {
            _scenes.Clear();
            _pendingLevel = null;
            _pendingOp = null;
            loadedLevelName = null;
            isQuit = false;
            openedURLs.Clear();
            targetFrameRate = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> _keys = new Dictionary<KeyCode, int>();
        static readonly Dictionary<int, int> _buttons = new Dictionary<int, int>();
        static readonly Dictionary<int, int> _released = new Dictionary<int, int>();

        public static Vector3 mousePosition { get; set; }

        // Host hooks: a key or button pressed now counts as "down" in the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && !_keys.ContainsKey(key))
                _keys[key] = Time.frameCount + 1;
            else if (!down)
                _keys.Remove(key);
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down && !_buttons.ContainsKey(button))
                _buttons[button] = Time.frameCount + 1;
            else if (!down && _buttons.Remove(button))
                _released[button] = Time.frameCount + 1;
        }

        public static bool GetKey(KeyCode key) { return _keys.ContainsKey(key) && _keys[key] <= Time.frameCount; }
        public static bool GetKeyDown(KeyCode key) { int f; return _keys.TryGetValue(key, out f) && f == Time.frameCount; }
        public static bool GetMouseButton(int button) { return _buttons.ContainsKey(button) && _buttons[button] <= Time.frameCount; }
        public static bool GetMouseButtonDown(int button) { int f; return _buttons.TryGetValue(button, out f) && f == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { int f; return _released.TryGetValue(button, out f) && f == Time.frameCount; }

        internal static void EndFrame()
        {
            List<int> old = new List<int>();
            foreach (KeyValuePair<int, int> r in _released)
            {
                if (r.Value <= Time.frameCount)
                    old.Add(r.Key);
            }
            foreach (int b in old)
                _released.Remove(b);
        }

        internal static void Reset()
        {
            _keys.Clear();
            _buttons.Clear();
            _released.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Round(float f) { return (float)Math.Round(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Clamp01(float v) { return v < 0f ? 0f : (v > 1f ? 1f : v); }
        public static int Clamp(int v, int min, int max) { return v < min ? min : (v > max ? max : v); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
    }

    public static class Random
    {
        static System.Random _random = new System.Random();

        // Seeds the generator, so that a run can be repeated.
        public static int seed
        {
            // The generator is System.Random, so a seed repeats runs of this stub but gives other
            // numbers than Unity would give for the same seed.
            set { _random = new System.Random(value); }
        }

        public static int Range(int min, int max)
        {
            if (min >= max)
                return min;
            return _random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // NextDouble is always below 1, so max itself is never returned, whereas Unity's float
            // Range includes max.
            return min + (float)_random.NextDouble() * (max - min);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Texture2D> _blank = new Dictionary<string, Texture2D>();

        // Host hook: the asset loaded from a path.
        public static void Register(string path, Object asset) { _assets[path] = asset; }

        public static Object Load(string path)
        {
            Object asset;
            if (_assets.TryGetValue(path, out asset))
                return asset;
            return null;
        }

        // Art that is not registered is a blank placeholder; prefabs and sounds that are not are null.
        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            // Unity returns null for a missing texture. This stub gives a blank one instead, kept
            // per path so that each load of the same path returns the same object.
            if (asset == null && typeof(T) == typeof(Texture2D))
                return (T)(Object)Blank(path);
            return asset as T;
        }

        internal static Texture2D Blank(string path)
        {
            Texture2D t;
            if (!_blank.TryGetValue(path, out t))
            {
                t = new Texture2D();
                t.name = path;
                _blank[path] = t;
            }
            return t;
        }

        internal static void Reset()
        {
            _assets.Clear();
            _blank.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Returns the host's machine name, whereas Unity returns an identifier derived from the
        /// device's hardware.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    public struct LayerMask
    {
        static readonly List<string> _layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            int i = _layers.IndexOf(layerName);
            // Here an unknown name is appended to the list and gets the next index, whereas Unity
            // returns -1 for a layer name that is not defined.
            if (i < 0)
            {
                _layers.Add(layerName);
                i = _layers.Count - 1;
            }
            return i;
        }
    }
}
