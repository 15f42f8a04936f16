// Stand-in for the Unity engine, not Unity: the types and members that the scripts in src/ call, and the frame loop that plays a scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of the engine's objects; an object tests true in an if when it exists.
    /// </summary>
    public class Object
    {
        public static implicit operator bool(Object o) { return o != null; }
    }

    /// <summary>
    /// An object of the loaded scene and its components.
    /// </summary>
    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        /// Looks on this object first, then on its children through Transform.parent.
        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponent<T>() ?? Engine.objects.Where(o => o.transform.parent == transform)
                .Select(o => o.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name); }
    }

    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    /// <summary>
    /// A component that can be switched off.
    /// </summary>
    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Base of the scripts; the frame loop calls their Start, Update and OnTriggerEnter, and the
    /// started ones' OnDestroy when their scene unloads.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    /// <summary>
    /// Place, rotation in degrees, scale and parent of an object.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;

        public void Rotate(float x, float y, float z) { localEulerAngles += new Vector3(x, y, z); }
    }

    /// <summary>
    /// A point or direction in space.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
    }

    /// <summary>
    /// A point in the plane.
    /// </summary>
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    /// <summary>
    /// A colour with alpha.
    /// </summary>
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    /// <summary>
    /// Maths helpers.
    /// </summary>
    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
    }

    /// <summary>
    /// The clock of the frame loop.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    /// <summary>
    /// Keys that the host presses.
    /// </summary>
    public enum KeyCode { None, Space, Escape, L }

    /// <summary>
    /// Keys and mouse movement of the current frame.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Vector2 mouse;

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), name, true)); }

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse X" ? mouse.x : axisName == "Mouse Y" ? mouse.y : 0;
        }
    }

    /// <summary>
    /// Writes messages to standard output.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>
    /// Settings kept in memory for the run; 0 when unset.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public static int GetInt(string key) { return ints.GetValueOrDefault(key); }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static float GetFloat(string key) { return floats.GetValueOrDefault(key); }
        public static void SetFloat(string key, float value) { floats[key] = value; }
    }

    /// <summary>
    /// Size of the screen in pixels.
    /// </summary>
    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    /// <summary>
    /// The mouse pointer.
    /// </summary>
    public static class Cursor
    {
        public static bool visible = true;
    }

    /// <summary>
    /// The running program.
    /// </summary>
    public static class Application
    {
        public static string dataPath { get { return Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory); } }

        public static void Quit() { Engine.quit = true; }
    }

    /// <summary>
    /// Names a script's place in the editor's menu.
    /// </summary>
    public class AddComponentMenuAttribute : Attribute
    {
        public AddComponentMenuAttribute(string menuName) { }
    }

    /// <summary>
    /// A physics body.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool freezeRotation;
    }

    /// <summary>
    /// A sound.
    /// </summary>
    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Plays sounds and remembers that it did.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { isPlaying = true; }
    }

    /// <summary>
    /// Plays animations and remembers the last one.
    /// </summary>
    public class Animation : Behaviour
    {
        public string played;

        public bool Play(string animation) { played = animation; return true; }
    }

    /// <summary>
    /// A trigger sphere around its object.
    /// </summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    /// <summary>
    /// Moves its object straight toward a destination.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120;
        internal Vector3? destination;
        internal readonly HashSet<Collider> inside = new HashSet<Collider>();

        public bool SetDestination(Vector3 target) { destination = target; return true; }
    }

    /// <summary>
    /// Host side of the stand-in: the scene builders, the player's input and the frame loop.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static int scene = -1;
        public static bool quit;
        internal static int? sceneToLoad;

        public static void Press(KeyCode key) { Input.keys.Add(key); }

        public static void MoveMouse(float x, float y) { Input.mouse = new Vector2(x, y); }

        /// Plays one frame of the given length.
        public static void Frame(float length)
        {
            if (sceneToLoad.HasValue)
            {
                scene = sceneToLoad.Value;
                sceneToLoad = null;
                foreach (MonoBehaviour behaviour in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.started).ToList())
                    Call(behaviour, "OnDestroy");
                objects.Clear();
                Time.timeSinceLevelLoad = 0;
                scenes[scene]();
                Console.WriteLine("scene " + scene);
            }
            Time.deltaTime = length;

            List<MonoBehaviour> behaviours = objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeSelf))
                Call(behaviour, "Update");

            foreach (GameObject o in objects.Where(o => o.activeSelf).ToList())
            {
                NavMeshAgent agent = o.GetComponent<NavMeshAgent>();
                if (agent == null)
                    continue;
                if (agent.destination.HasValue)
                {
                    Vector3 way = agent.destination.Value - o.transform.position;
                    float step = agent.speed * length;
                    o.transform.position = way.magnitude <= step ? agent.destination.Value : o.transform.position + way * (step / way.magnitude);
                }
                foreach (Collider collider in objects.Where(c => c != o && c.activeSelf).SelectMany(c => c.components).OfType<Collider>().ToList())
                {
                    if ((collider.transform.position - o.transform.position).magnitude > collider.radius)
                        agent.inside.Remove(collider);
                    else if (agent.inside.Add(collider))
                        foreach (MonoBehaviour behaviour in o.components.OfType<MonoBehaviour>().ToList())
                            Call(behaviour, "OnTriggerEnter", collider);
                }
            }

            Time.timeSinceLevelLoad += length;
            Input.keys.Clear();
            Input.mouse = new Vector2();
        }

        static void Call(object target, string method, params object[] arguments)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A text label.
    /// </summary>
    public class Text : Behaviour
    {
        public string text = "";
    }

    /// <summary>
    /// A coloured rectangle on the screen.
    /// </summary>
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public Transform rectTransform { get { return transform; } }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads scenes by build index at the start of the next frame.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.sceneToLoad = sceneBuildIndex; }
    }
}

namespace UnityEngine.VR
{
    /// <summary>
    /// Whether the headset renders the view.
    /// </summary>
    public static class VRSettings
    {
        public static bool enabled;
    }
}
