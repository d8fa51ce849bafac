// Stand-in for the Unity engine's core, not the engine: objects, components, transforms, prefabs,
// the frame loop with coroutines, sphere-collider physics, and the hooks a headless host needs to
// build scenes and step frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Engine.Clone(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj)
        {
            if (obj != null) Engine.Doomed.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool destroyed;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when a tag has not been
        /// defined in its tag list.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active => activeInHierarchy;

        /// <summary>A new object joins the running scene, as in the engine.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Roots.Add(this);
        }

        /// <summary>
        /// Only a whole object name matches here, while Unity also treats a name with slashes as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.name == name);
        /// <summary>
        /// Only the flag changes here: no OnEnable or OnDisable is called, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake and OnEnable are never called here, unlike Unity, which calls them as the
            // component is added; a script's first call is Start on the next frame.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            for (var t = transform; t != null; t = t.parent) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool enabled = true;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public sealed class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Quaternion local = Quaternion.identity;
        Transform up;
        internal readonly List<Transform> children = new();

        /// <summary>A rotation with NaN in it is ignored, as the engine does.</summary>
        public Quaternion localRotation
        {
            get => local;
            set { if (!float.IsNaN(value.q.X + value.q.Y + value.q.Z + value.q.W)) local = value; }
        }

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => up;
            // The local scale is kept as it was here, while Unity also changes it so that the
            // world scale stays the same.
            set
            {
                var (p, r) = (position, rotation);
                if (up == null) Engine.Roots.Remove(gameObject); else up.children.Remove(this);
                up = value;
                if (up == null) Engine.Roots.Add(gameObject); else up.children.Add(this);
                (position, rotation) = (p, r);
            }
        }

        public Vector3 position
        {
            get => up == null ? localPosition : up.TransformPoint(localPosition);
            set => localPosition = up == null ? value : up.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => up == null ? local : up.rotation * local;
            set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
        }

        Vector3 TransformPoint(Vector3 p)
        {
            var inParent = localPosition + local * Vector3.Of(p.N * localScale.N);
            return up == null ? inParent : up.TransformPoint(inParent);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = up == null ? p : up.InverseTransformPoint(p);
            return Vector3.Of((Quaternion.Inverse(local) * (inParent - localPosition)).N / localScale.N);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.Begin(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public enum ForceMode { Force, Impulse }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity = velocity + (mode == ForceMode.Impulse ? force : force * Time.deltaTime);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);
    }

    /// <summary>Every collider is a sphere of this radius around its object's position.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public sealed class CapsuleCollider : Collider { }

    public sealed class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    /// <summary>The host's side of the engine: scenes, prefabs and the frame loop, 60 frames a second.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Roots = new(), Doomed = new();
        static readonly List<Routine> routines = new();
        static readonly List<Action> later = new();
        static readonly HashSet<(Collider, Collider)> contacts = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        static int frame;
        static int? next;

        /// <summary>Builds scene i; the host gives it.</summary>
        public static Action<int> Builder;
        public static int Scene { get; private set; }
        public static bool Quit;

        /// <summary>The active objects of the scene, depth first.</summary>
        public static IEnumerable<GameObject> Objects => Roots.ToList().SelectMany(r => r.Tree()).Where(g => g.activeInHierarchy);

        /// <summary>Keeps an object and its children out of the scene, as a prefab.</summary>
        public static void Prefab(GameObject obj) => Roots.Remove(obj);

        public static void Load(int scene)
        {
            Roots.Clear();
            routines.Clear();
            later.Clear();
            contacts.Clear();
            Scene = scene;
            Debug.Log("scene " + scene + " loaded");
            Builder(scene);
            foreach (var source in Objects.SelectMany(g => g.GetComponents<AudioSource>()).Where(s => s.clip != null)) source.Play();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++) Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.Tick();
            var due = later.ToList();
            later.Clear();
            due.ForEach(Safe);
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (var b in fresh)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (var b in Behaviours().Where(b => b.started)) Call(b, "Update");
            if (Time.deltaTime > 0)
            {
                // FixedUpdate runs once per frame here, after Update and with the frame's time
                // step, whereas Unity runs it before Update at a fixed step, zero or more times
                // per frame.
                foreach (var b in Behaviours().Where(b => b.started)) Call(b, "FixedUpdate");
                Step(Time.deltaTime);
            }
            foreach (var r in routines.ToList())
            {
                // A routine here only stops when its owner is destroyed; Unity also stops an
                // object's coroutines when the object is deactivated.
                if (r.Owner.gameObject.destroyed) routines.Remove(r);
                else if (frame > r.Frame && Time.time >= r.Until) Resume(r);
            }
            foreach (var g in Doomed.ToList())
            {
                if (g.transform.parent == null) Roots.Remove(g); else g.transform.parent.children.Remove(g.transform);
                // The objects are only marked as destroyed here; no OnDestroy is called, unlike
                // Unity.
                Doom(g);
            }
            Doomed.Clear();
            Input.Clear();
            if (next is int scene)
            {
                next = null;
                Load(scene);
            }
        }

        internal static void LoadAtEndOfFrame(int scene) => next = scene;
        internal static void Later(Action action) => later.Add(action);
        static void Doom(GameObject g) => g.Tree().ToList().ForEach(o => o.destroyed = true);
        static IEnumerable<MonoBehaviour> Behaviours() => Objects.SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();

        /// <summary>Calls a script's message method, public or not, if it has one.</summary>
        static void Call(object target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var m)) methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Safe(() => m.Invoke(target, args));
        }

        /// <summary>As in the engine, a script's exception is logged and the frame goes on.</summary>
        public static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException t ? t.InnerException : e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message);
            }
        }

        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public int Frame;
            public float Until;
        }

        internal static void Begin(MonoBehaviour owner, IEnumerator body) => Resume(new Routine { Owner = owner, Body = body });

        static void Resume(Routine r)
        {
            bool more = false;
            Safe(() => more = r.Body.MoveNext());
            routines.Remove(r);
            if (!more) return;
            r.Frame = frame;
            r.Until = Time.time + (r.Body.Current is WaitForSeconds w ? w.seconds : 0);
            routines.Add(r);
        }

        /// <summary>Copies a hierarchy with its components into the scene and points references inside it at the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>())
            {
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Only fields that hold an engine object directly are pointed at the
                        // copies; Unity also points references inside arrays and lists at them.
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                    }
                }
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            if (parent != null) copy.transform.parent = parent;
            copy.SetActive(original.activeSelf);
            var (from, to) = (original.transform, copy.transform);
            (to.localPosition, to.localRotation, to.localScale) = (from.localPosition, from.localRotation, from.localScale);
            map[original] = copy;
            map[from] = to;
            foreach (var c in original.components.Skip(1))
            {
                // MemberwiseClone copies every field, private ones included, and leaves arrays
                // shared between the original and the copy; Unity copies only serialized fields
                // and gives the copy its own arrays.
                var k = c.Copy();
                k.gameObject = copy;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (var child in from.children) Copy(child.gameObject, to, map);
            return copy;
        }

        /// <summary>
        /// Moves each non-kinematic body under gravity and its velocity; when one of its colliders
        /// first touches another enabled collider on the way, both objects' scripts get OnCollisionEnter.
        /// </summary>
        static void Step(float dt)
        {
            var all = Objects.ToList();
            var colliders = all.SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();
            foreach (var body in all.SelectMany(g => g.GetComponents<Rigidbody>()).Where(b => !b.isKinematic).ToList())
            {
                var from = body.transform.position.N;
                body.velocity = body.velocity + new Vector3(0, -9.81f, 0) * dt;
                var path = body.velocity.N * dt;
                // Bodies pass through whatever they touch and only get OnCollisionEnter; Unity's
                // physics would also stop them or push them apart.
                body.transform.position = Vector3.Of(from + path);
                foreach (var mine in body.gameObject.GetComponents<Collider>().Where(c => c.enabled))
                {
                    foreach (var other in colliders.Where(o => o.gameObject != body.gameObject))
                    {
                        var along = path == N.Vector3.Zero ? 0 : Math.Clamp(N.Vector3.Dot(other.transform.position.N - from, path) / path.LengthSquared(), 0, 1);
                        bool touching = N.Vector3.Distance(from + path * along, other.transform.position.N) < mine.radius + other.radius;
                        if (!touching) contacts.Remove((mine, other));
                        else if (contacts.Add((mine, other)))
                        {
                            Hit(body.gameObject, other.gameObject);
                            Hit(other.gameObject, body.gameObject);
                        }
                    }
                }
            }
        }

        static void Hit(GameObject target, GameObject other)
        {
            foreach (var script in target.GetComponents<MonoBehaviour>()) Call(script, "OnCollisionEnter", new Collision { gameObject = other });
        }
    }
}
