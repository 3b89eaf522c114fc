// Stand-in for the Unity engine, which runs only inside its own player: the members that src/ and
// the example call, and the engine's frame loop (Engine.Step) for the host to call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        readonly List<Component> _components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public void SetActive(bool value)
        {
            // Only the flag changes: no OnEnable or OnDisable reaches the object's scripts, as
            // Unity would send.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is called here, unlike Unity, which calls them as soon as a
            // script is added to an active object.
            var component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }

        // Finds a component by its class or by an interface it implements.
        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        internal List<T> GetComponents<T>() => _components.OfType<T>().ToList();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // There is no hierarchy here: the object's own component, which Unity's search includes too.
        public T GetComponentInChildren<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class Sprite : Object
    {
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);
        /// <summary>
        /// A zero vector gives NaN components here, while Unity returns a zero vector.
        /// </summary>
        public Vector2 normalized => this * (1 / magnitude);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public enum KeyCode
    {
        Escape
    }

    // The host sets the input: axes and mouse buttons stay until it changes them, a key press
    // lasts one frame.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButton(int button) => mouseButtons.Contains(button);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var point = new Vector3(Next(), Next(), Next());
                    if (Vector3.Distance(point, default) <= 1)
                        return point;
                }
            }
        }

        static float Next() => (float)(_random.NextDouble() * 2 - 1);
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only raises the event; unlike a Unity player, the process does not shut down afterwards.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Engine
    {
        static readonly HashSet<(CircleCollider2D, CircleCollider2D)> _touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        // One frame of the given length: Start, FixedUpdate, physics, Update, then a pending scene load.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (var behaviour in Components<MonoBehaviour>().Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // FixedUpdate runs once per frame with the frame's deltaTime, unlike Unity, which runs
            // it zero or more times per frame at a fixed step.
            foreach (var behaviour in Components<MonoBehaviour>())
                Call(behaviour, "FixedUpdate");
            Physics(deltaTime);
            foreach (var behaviour in Components<MonoBehaviour>())
                Call(behaviour, "Update");
            Input.keysDown.Clear();
            if (SceneManager.pending is int index)
            {
                SceneManager.pending = null;
                // Old objects are dropped without OnDisable or OnDestroy, which Unity sends when
                // it unloads a scene.
                GameObject.all.Clear();
                _touching.Clear();
                SceneManager.sceneLoaded?.Invoke(index);
            }
        }

        static List<T> Components<T>() => GameObject.all.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<T>()).ToList();

        // Calls a script's message method by name, public or private, as Unity does.
        static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            if (behaviour.enabled && behaviour.gameObject.activeSelf)
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
        }

        static void Physics(float deltaTime)
        {
            // Bodies move only by their velocity: no gravity, mass or pushing apart, unlike a
            // dynamic Rigidbody2D in Unity.
            foreach (var body in Components<Rigidbody2D>())
                body.transform.position += new Vector3(body.velocity.x, body.velocity.y, 0) * deltaTime;

            foreach (var (a, b) in _touching.Where(pair => !Overlap(pair.Item1, pair.Item2)).ToList())
            {
                _touching.Remove((a, b));
                Send(a, b, "OnCollisionExit2D");
            }
            var colliders = Components<CircleCollider2D>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (a.gameObject == b.gameObject || !Overlap(a, b))
                        continue;
                    // Triggers get only OnTriggerStay2D and solid contacts only Enter and Exit,
                    // with no Rigidbody2D required, unlike Unity.
                    if (a.isTrigger || b.isTrigger)
                        Send(a, b, "OnTriggerStay2D");
                    else if (_touching.Add((a, b)))
                        Send(a, b, "OnCollisionEnter2D");
                }
            }
        }

        static bool Overlap(CircleCollider2D a, CircleCollider2D b) =>
            a.enabled && b.enabled && a.gameObject.activeSelf && b.gameObject.activeSelf
            && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius;

        // Sends a contact to the scripts of both objects, each told of the other: a trigger message
        // carries the other collider, a collision message a Collision2D.
        static void Send(CircleCollider2D a, CircleCollider2D b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                object arg = message == "OnTriggerStay2D" ? other : new Collision2D { gameObject = other.gameObject };
                foreach (var behaviour in self.gameObject.GetComponents<MonoBehaviour>())
                    Call(behaviour, message, arg);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float _value;
        public float maxValue = 1;

        // A slider keeps its value within 0..maxValue.
        public float value
        {
            get => _value;
            set => _value = Math.Clamp(value, 0, maxValue);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static int? pending;

        // The host lays out each scene as it is loaded.
        public static Action<int> sceneLoaded;

        // As in Unity, the scene is swapped at the end of the frame.
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }
    }
}
