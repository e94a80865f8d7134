// A plain stand-in for the Unity engine, not Unity itself: only the objects, components and the frame
// loop that src/ calls, plus Engine, through which the host (example/) steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object o) => o is object;

        /// <summary>
        /// Copies the object tree with its components; references inside the copy point at the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Copy(original, original.name + "(Clone)", parent, map);
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is Array a && v is Object[])
                        {
                            a = (Array)a.Clone();
                            for (int i = 0; i < a.Length; i++)
                            {
                                if (a.GetValue(i) != null && map.TryGetValue(a.GetValue(i), out object e)) a.SetValue(e, i);
                            }
                            f.SetValue(c, a);
                        }
                        else if (v != null && map.TryGetValue(v, out object n))
                        {
                            f.SetValue(c, n);
                        }
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, string name, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { tag = original.tag, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b) b.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, child.gameObject.name, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g) Engine.destroyed.Add(g);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject FindWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null), methodName);

        /// <summary>
        /// Stops only the coroutines that were started by this name.
        /// </summary>
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.owner == this && c.name == methodName);

        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Quaternion local = Quaternion.identity;
        public Vector3 localPosition;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Quaternion localRotation { get => local; set => local = value.Normalized(); }

        public Quaternion rotation
        {
            get => parent == null ? local : parent.rotation * local;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value.Normalized();
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Vector3 localEulerAngles { get => local.eulerAngles; set => local = Quaternion.Euler(value.x, value.y, value.z); }

        /// <summary>
        /// Setting it turns the object the shortest way from its rest, so its x axis points there.
        /// </summary>
        public Vector3 right
        {
            get => rotation * Vector3.right;
            set
            {
                Vector3 axis = Vector3.Cross(Vector3.right, value);
                float angle = Mathf.Atan2(axis.magnitude, value.x) * Mathf.Rad2Deg;
                rotation = axis.magnitude > 1e-6f ? Quaternion.AngleAxis(angle, axis) : Quaternion.identity;
            }
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void RotateAround(Vector3 axis, float angle) => rotation = Quaternion.AngleAxis(angle, axis) * rotation;
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        float resumeAt;

        internal bool Ready => frame < Engine.frame && (routine.Current is Coroutine c ? c.done : Time.time >= resumeAt);

        internal void MoveNext()
        {
            frame = Engine.frame;
            done = !routine.MoveNext();
            if (routine.Current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
        }
    }

    /// <summary>
    /// The host's side: Step plays one frame in the order Unity's player loop would.
    /// </summary>
    public static class Engine
    {
        internal static int frame;
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Empties the scene and sets time, input, saved values and chance back to a fresh start.
        /// </summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            coroutines.Clear();
            destroyed.Clear();
            Physics.touching.Clear();
            PlayerPrefs.values.Clear();
            Gizmos.lines.Clear();
            Time.timeScale = 1;
            Time.time = Time.realtimeSinceStartup = 0;
            Input.mouseHeld = false;
            Random.source = new System.Random(1);
            Advertisements.Advertisement.isInitialized = false;
        }

        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += seconds;

            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            if (Time.deltaTime > 0)
            {
                foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Send(b, "FixedUpdate");
                Physics.Simulate(Time.deltaTime);
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Send(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && c.owner.gameObject.activeInHierarchy && c.Ready) c.MoveNext();
                if (c.done) coroutines.Remove(c);
            }

            foreach (GameObject g in destroyed)
            {
                g.transform.parent = null;
                Remove(g.transform);
            }
            destroyed.Clear();
            Input.EndFrame();
        }

        /// <summary>
        /// What the editor does to draw the scene's gizmos.
        /// </summary>
        public static void DrawGizmos()
        {
            foreach (MonoBehaviour b in Behaviours()) Send(b, "OnDrawGizmos");
        }

        static void Remove(Transform t)
        {
            GameObject.all.Remove(t.gameObject);
            foreach (Transform child in t.children) Remove(child);
        }

        static List<MonoBehaviour> Behaviours() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        /// <summary>
        /// Calls the message on each active and enabled behaviour of the object that has it.
        /// </summary>
        internal static void SendAll(GameObject g, string message, object argument)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Send(b, message, argument);
        }

        static void Send(MonoBehaviour b, string message, params object[] arguments)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m != null && b.enabled && b.gameObject.activeInHierarchy)
            {
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                m = methods[(type, name)] = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return m;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            c.MoveNext();
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(which).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }
    }
}
