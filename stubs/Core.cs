// Stand-in for Unity's core services: Debug and Application, PlayerPrefs (kept in a file), Time,
// Screen, Resources, the attributes the scripts carry, yield instructions, ScriptableObject,
// UnityEngine.SceneManagement, UnityEngine.Events, UnityEngine.Playables and UnityEngine.EventSystems.
using UnityEngine.Events;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);

        private static void Write(object message, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? $"{message}" : $"[{type}] {message}");
            Application.Raise($"{message}", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static bool isPlaying => true;
        public static bool isEditor { get; set; }

        internal static void Raise(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);
    }

    public static class PlayerPrefs
    {
        private static readonly string s_path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "arena-playerprefs.txt");
        private static Dictionary<string, string> s_values;

        private static Dictionary<string, string> Values => s_values ??= File.Exists(s_path)
            ? File.ReadAllLines(s_path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => Values.GetValueOrDefault(key, "");
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();
        public static void Save() => File.WriteAllLines(s_path, Values.Select(p => p.Key + "\t" + p.Value));
        internal static void Reload() => s_values = null;
    }

    public static class Time
    {
        internal static double now;
        internal static float delta;
        internal static bool inFixed;
        public static float time => (float)now;
        public static float deltaTime => inFixed ? fixedDeltaTime : delta;
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new();
        public static T Load<T>(string path) where T : Object => prefabs.GetValueOrDefault(path) as T;
    }

    /// <summary>Only the name that a script aliases.</summary>
    public static class Random
    {
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public class ScriptableObject : Object
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class SerializeField : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class MinAttribute : Attribute
    {
        public MinAttribute(float min) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class ExecuteAlways : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) =>
            Engine.loading = new AsyncOperation { scene = sceneBuildIndex };

        internal static void Loaded(int index) =>
            sceneLoaded?.Invoke(new Scene { buildIndex = index }, LoadSceneMode.Single);

        internal static void Clear() => sceneLoaded = null;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
    }

    public abstract class UnityEventBase<TAction> : UnityEventBase where TAction : Delegate
    {
        protected readonly List<TAction> calls = new();
        public void AddListener(TAction call) => calls.Add(call);
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() => calls.ToList().ForEach(call => call());
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) => calls.ToList().ForEach(call => call(arg0));
    }

    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) => calls.ToList().ForEach(call => call(arg0, arg1));
    }
}

namespace UnityEngine.Playables
{
    public record struct PlayableGraph(int id)
    {
        private static int s_count;
        public static PlayableGraph Create() => new(++s_count);
    }

    public struct Playable
    {
        private PlayableGraph _graph;
        public static Playable Create(PlayableGraph graph) => new() { _graph = graph };
        public PlayableGraph GetGraph() => _graph;
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new();
        public GameObject currentSelectedGameObject { get; internal set; }
    }
}
