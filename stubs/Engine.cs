// Host side of the engine stand-in, not Unity's API: the frame loop that Unity's player runs, the
// scene and prefab registries, and the reset that gives each test a clean engine.
using System.Reflection;
using Photon.Pun;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Object> destroyQueue = new();
        internal static readonly List<Coroutine> routines = new();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new();
        internal static readonly List<MonoBehaviour> pending = new();
        internal static readonly Dictionary<int, Action> scenes = new();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new();
        internal static int building;
        internal static int? sceneToLoad;
        internal static AsyncOperation loading;
        private static double s_fixedTime;

        public static void RegisterScene(int buildIndex, Action builder) => scenes[buildIndex] = builder;

        /// <summary>A prefab: not live itself; Instantiate runs the recipe on a fresh object.</summary>
        public static GameObject Prefab(string name, Action<GameObject> recipe) => new(name, recipe);

        public static void RegisterResource(GameObject prefab) => Resources.prefabs[prefab.name] = prefab;

        /// <summary>Runs a builder; Awake and OnEnable wait until every object it makes exists.</summary>
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building > 0) return;
            var woken = pending.ToArray();
            pending.Clear();
            foreach (var b in woken) b.Refresh();
        }

        /// <summary>Loads a scene at once, as the player does with the first one.</summary>
        public static void LoadScene(int buildIndex) => Load(buildIndex);

        internal static GameObject Spawn(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject made = null;
            Build(() =>
            {
                made = new GameObject(original.name + "(Clone)");
                original.recipe(made);
                made.transform.position = position;
                made.transform.rotation = rotation;
            });
            return made;
        }

        public static void Run(float seconds, float step = 0.02f)
        {
            for (var t = 0f; t < seconds - 1e-4f; t += step) Frame(step);
        }

        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.now += deltaTime;
            Time.delta = deltaTime;
            foreach (var b in Live(false).Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            while (s_fixedTime + Time.fixedDeltaTime <= Time.now + 1e-6)
            {
                s_fixedTime += Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (var b in Live(true)) Send(b, "FixedUpdate");
                Physics.Step();
                Time.inFixed = false;
            }
            foreach (var b in Live(true)) Send(b, "Update");
            foreach (var i in invokes.ToArray())
                if (i.due <= Time.now + 1e-6 && invokes.Remove(i)) Send(i.owner, i.method);
            foreach (var c in routines.ToArray())
                if (!c.done && c.frame < Time.frameCount && c.due <= Time.now + 1e-6) c.Step();
            while (destroyQueue.Count > 0)
            {
                var doomed = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in doomed) Remove(o);
            }
            if (loading != null && (loading.progress += 0.3f) > 1) sceneToLoad = loading.scene;
            if (sceneToLoad is { } index) Load(index);
        }

        public static void Quit()
        {
            foreach (var b in Live(false)) Send(b, "OnApplicationQuit");
        }

        private static void Load(int index)
        {
            sceneToLoad = null;
            foreach (var go in objects.ToArray())
                if (go.transform.parent is null && !go.kept) Remove(go);
            Build(scenes[index]);
            if (loading != null) (loading.progress, loading.isDone, loading) = (1, true, null);
            SceneManager.Loaded(index);
        }

        private static void Remove(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) Remove(child.gameObject);
                foreach (var c in go.components.ToArray()) Remove(c);
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    b.Refresh(dying: true);
                    b.StopAllCoroutines();
                    invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
                }
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        internal static List<T> Active<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        private static IEnumerable<MonoBehaviour> Live(bool started) =>
            Active<MonoBehaviour>().Where(b => b.live && !b.destroyed && (b.started || !started));

        internal static bool Broadcast(GameObject target, string message, object arg)
        {
            var sent = false;
            foreach (var b in target.components.OfType<MonoBehaviour>().ToArray())
                sent |= Send(b, message, arg);
            return sent;
        }

        /// <summary>Calls a message by name, public or private, taking the most derived declaration.</summary>
        internal static bool Send(MonoBehaviour target, string message, object arg = null)
        {
            var type = target.GetType();
            if (!s_methods.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(object); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                s_methods[(type, message)] = method;
            }
            if (method == null) return false;
            try
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null,
                    method.GetParameters().Length == 0 ? null : new[] { arg }, null);
            }
            catch (Exception e)
            {
                // As in Unity, an exception in one script is logged and the frame goes on.
                Debug.LogError(e);
            }
            return true;
        }

        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            destroyQueue.Clear();
            routines.Clear();
            invokes.Clear();
            pending.Clear();
            scenes.Clear();
            Resources.prefabs.Clear();
            (building, sceneToLoad, loading, s_fixedTime) = (0, null, null, 0);
            (Time.now, Time.delta, Time.frameCount) = (0, 0, 0);
            Physics.contacts.Clear();
            SceneManager.Clear();
            EventSystem.current.currentSelectedGameObject = null;
            Application.isEditor = false;
            InputSystem.Pointer.current.position.value = default;
            PlayerPrefs.Reload();
            PhotonNetwork.Reset();
            Unity.Cloud.UserReporting.Plugin.UnityUserReporting.CurrentClient = null;
        }
    }
}
