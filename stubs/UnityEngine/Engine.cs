// Stand-in for the Unity engine: the frame loop that host/ and the tests step, message sending,
// Time, Input, Camera, PlayerPrefs, Random, Mathf and scene loading.
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Not Unity's API: what host/ and the tests call to play the engine's part.</summary>
    public static class Engine
    {
        internal static readonly List<Transform> roots = new();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new();

        /// <summary>FixedUpdate and the physics step unless paused, then Update and LateUpdate.</summary>
        public static void Frame()
        {
            Input.NextFrame();
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.unscaledTime += Time.fixedDeltaTime;
            if (Time.timeScale > 0)
            {
                Call("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Call("Update");
            Call("LateUpdate");
        }

        /// <summary>Drops every object of the scene; assets and PlayerPrefs live on.</summary>
        public static void Clear()
        {
            roots.Clear();
            Physics2D.touching.Clear();
        }

        static void Call(string message)
        {
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
        }

        internal static IEnumerable<GameObject> Objects() => roots.ToList().Where(t => t.gameObject.active).SelectMany(Walk);

        internal static IEnumerable<GameObject> Walk(Transform transform)
        {
            yield return transform.gameObject;
            foreach (var child in transform.children.ToList())
                if (child.gameObject.active)
                    foreach (var o in Walk(child)) yield return o;
        }

        /// <summary>Awake (once) and OnEnable on each script of an object that became active, then of its children.</summary>
        internal static void Activate(GameObject gameObject)
        {
            foreach (var o in Walk(gameObject.transform))
            {
                o.life++;
                foreach (var b in o.components.OfType<MonoBehaviour>().ToList())
                    if (o.activeInHierarchy) Wake(b);
            }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        /// <summary>Calls the method of that name, private ones too; as in Unity, an exception is logged and the frame goes on.</summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"{b.GetType().Name}.{message}: {e}");
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float unscaledTime { get; internal set; }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new();
        static HashSet<string> pressed = new(), down = new();

        /// <summary>Screen pixels; set by host/ and the tests.</summary>
        public static Vector3 mousePosition { get; set; }
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);

        /// <summary>Not Unity's API: a held axis, set by host/ and the tests.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>Not Unity's API: GetButtonDown answers true in the next frame only.</summary>
        public static void Press(string buttonName) => pressed.Add(buttonName);

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new();
        }
    }

    public class Camera : Behaviour
    {
        public int pixelWidth => 800;
        public int pixelHeight => 640;
        public float orthographicSize = 5f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = orthographicSize * 2 / pixelHeight;
            var c = transform.position;
            return new Vector3(c.x + (position.x - pixelWidth / 2f) * unit, c.y + (position.y - pixelHeight / 2f) * unit, c.z + position.z);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>Not Unity's API: the file that keeps the keys, beside the program unless pointed elsewhere.</summary>
        public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static Dictionary<string, int> Load() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new();

        public static bool HasKey(string key) => Load().ContainsKey(key);
        public static int GetInt(string key) => Load().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Random
    {
        static System.Random random = new();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Not Unity's API: builds scene 0 as its scene file would; registered by host/.</summary>
        public static Action sceneBuilder;

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Clear();
            sceneBuilder();
        }
    }
}
