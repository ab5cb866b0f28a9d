// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform): plain C# driven by the frame loop in Engine.cs.
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a.destroyed;
            var bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, original.transform.rotation);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Engine.Spawn(original, position, rotation);

        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (t.parent is not null) t = t.parent;
            t.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal readonly Action<GameObject> recipe;
        internal bool kept;
        public string tag = "Untagged";

        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object") : this(name, null)
        {
        }

        internal GameObject(string name, Action<GameObject> recipe)
        {
            this.name = name;
            this.recipe = recipe;
            // Every transform is a RectTransform, so UI parts can read theirs.
            transform = AddComponent<RectTransform>();
            if (recipe == null) Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            var behaviours = GetComponentsInChildren<MonoBehaviour>();
            if (!value)
                foreach (var b in behaviours) b.StopAllCoroutines();
            activeSelf = value;
            foreach (var b in behaviours) b.Refresh();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Only the first type each RequireComponent names is added here; Unity also adds the
            // second and third types the attribute can name.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(r.m_Type0.IsInstanceOfType)) AddComponent(r.m_Type0);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Serializer.Fill(component);
            components.Add(component);
            (component as MonoBehaviour)?.Refresh();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive child objects are included here, unlike Unity, whose GetComponentsInChildren
        /// without includeInactive skips components on inactive GameObjects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        /// <summary>
        /// A tag that was never defined just compares false here, while Unity also logs an error
        /// for it.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag that was never defined gives an empty array here, unlike Unity, which throws for
        /// it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();

        public void SendMessage(string methodName, object value = null)
        {
            if (!Engine.Broadcast(this, methodName, value))
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// The walk also returns components on inactive GameObjects here; Unity's overload without
        /// includeInactive passes over them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is { } found) return found;
            return default;
        }

        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                (this as MonoBehaviour)?.Refresh();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        // Runs Awake on first activation, then OnEnable or OnDisable when the live state changes.
        internal void Refresh(bool dying = false)
        {
            if (Engine.building > 0)
            {
                Engine.pending.Add(this);
                return;
            }
            var active = !dying && !destroyed && gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            var shouldLive = active && enabled;
            if (shouldLive == live) return;
            live = shouldLive;
            Engine.Send(this, live ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// The routine starts even when the GameObject is inactive; Unity refuses that case with an
        /// error and starts nothing.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(c => c.routine == routine && c.Stop());
        public void StopAllCoroutines() => Engine.routines.RemoveAll(c => ReferenceEquals(c.owner, this) && c.Stop());

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.now + time));

        public bool IsInvoking(string methodName) =>
            Engine.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.method == methodName);
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double due;
        internal int frame;
        internal bool done;

        internal bool Stop() => done = true;

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                Engine.routines.Remove(this);
                Stop();
                return;
            }
            frame = Time.frameCount;
            due = routine.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var (pos, rot) = (position, rotation);
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
        }

        public Vector3 position
        {
            // World position ignores every ancestor's localScale here, unlike Unity, which scales
            // localPosition by the parent's scale; the setter inverts the same unscaled formula.
            get => _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public class RectTransform : Transform
    {
    }
}
