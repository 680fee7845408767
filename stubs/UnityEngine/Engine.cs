// A stand-in for the Unity engine, not Unity's code: objects, the frame loop, coroutines, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o != null && !(o is Component c ? c.gameObject : o).destroyed;

        /// <summary>
        /// Destroys at once, children first, and sends no OnDestroy, unlike Unity, which defers
        /// destruction to the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            foreach (Transform child in obj.transform.children.ToList())
            {
                Destroy(child.gameObject);
            }
            obj.SetActive(false);
            obj.destroyed = true;
            Engine.objects.Remove(obj);
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool Active => activeSelf && (transform.parent == null || transform.parent.gameObject.Active);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Behaviours that have not yet woken are only woken on the next Frame; Unity runs Awake
        /// and OnEnable during the SetActive(true) call itself.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value != activeSelf)
            {
                activeSelf = value;
                foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => b.awake).ToList())
                {
                    Engine.Call(b, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        /// <summary>
        /// Calls the method on every component that has it, public or not, and does nothing when
        /// none does; Unity's default SendMessage logs an error when a message has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToList())
            {
                Engine.Call(c, methodName, value);
            }
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.Active && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool Live => enabled && gameObject.Active;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.routines.Add((this, routine));
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Transform parent { get; private set; }
        /// <summary>
        /// Always the world x axis, since this Transform has no rotation; Unity's follows the
        /// object's rotation.
        /// </summary>
        public Vector3 right => new Vector3(1, 0, 0);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float until;

        public WaitForSeconds(float seconds)
        {
            until = Engine.time + seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static float time;

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            Physics2D.pairs.Clear();
            InputSystem.InputSystem.Reset();
            Time.timeScale = 1;
            time = 0;
        }

        public static void Frame(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Time.deltaTime = 0.02f * Time.timeScale;
                time += Time.deltaTime;
                foreach (MonoBehaviour b in Behaviours().Where(b => !b.awake))
                {
                    b.awake = true;
                    Call(b, "Awake");
                    Call(b, "OnEnable");
                }
                foreach (MonoBehaviour b in Behaviours().Where(b => b.awake && !b.started))
                {
                    b.started = true;
                    Call(b, "Start");
                }
                if (Time.timeScale > 0)
                {
                    Each("FixedUpdate");
                    Physics2D.Step();
                }
                Each("Update");
                foreach ((MonoBehaviour owner, IEnumerator routine) r in routines.ToList())
                {
                    if (!r.owner.gameObject.Active || !(r.routine.Current is WaitForSeconds w && time < w.until) && !r.routine.MoveNext())
                    {
                        routines.Remove(r);
                    }
                }
            }
        }

        // Each phase works on a snapshot and skips what became inactive or destroyed meanwhile.
        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList().Where(b => b.Live);

        static void Each(string method)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
            {
                Call(b, method);
            }
        }

        internal static void Call(object target, string method, object arg = null)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        /// <summary>
        /// Loads at once and ignores an index with no builder; Unity completes the load in the next
        /// frame and logs an error for an unknown scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (builders.TryGetValue(sceneBuildIndex, out Action build))
            {
                foreach (GameObject o in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                {
                    Object.Destroy(o);
                }
                build();
            }
        }
    }
}
