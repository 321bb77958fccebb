// Stand-in for the game engine (Unity 5 era): the members the game's scripts call, keeping the
// state a player would see, and Engine, the engine's own part (time steps, reset, key presses).
// No rendering, physics solver or navigation runs here.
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
        internal bool destroyed, kept;

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return this == (other as Object); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal virtual void Remove() { destroyed = true; }
        /// <summary>
        /// Destroy takes effect at once here: the object is gone and compares equal to null on the
        /// very next line. Unity waits until the current frame's update loop is over.
        /// </summary>
        public static void Destroy(Object obj) { if (obj) obj.Remove(); }
        public static void DestroyImmediate(Object obj) { Destroy(obj); }
        public static void DontDestroyOnLoad(Object target) { target.kept = true; }

        public static Object[] FindObjectsOfType(Type type)
        {
            Component[] found = GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            Array result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Only the flag changes here: no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }
        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>Awake runs at once, as the engine does for an active object.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }
        public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return null;
        }

        /// <summary>How the engine's part delivers OnTriggerEnter and OnTriggerStay.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                if (behaviour)
                    behaviour.Call(methodName, value);
        }

        /// <summary>
        /// Only an exact name matches here; unlike Unity, a path with '/' is not looked up through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return scene.FirstOrDefault(g => g.activeInHierarchy && g.name == name); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// Any tag string is accepted, and an unknown tag gives an empty array. Unity throws when
        /// the tag is not defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return scene.Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }

        internal override void Remove()
        {
            base.Remove();
            foreach (Transform child in transform.children.ToList())
                child.gameObject.Remove();
            transform.parent = null;
            foreach (Component component in components.ToList())
                component.Remove();
            scene.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() where T : class { return gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        internal override void Remove() { base.Remove(); gameObject.components.Remove(this); }
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;

        /// <summary>Calls a method of the script by name, private ones too; null when it has none.</summary>
        internal object Call(string methodName, object value = null)
        {
            if (!methods.TryGetValue((GetType(), methodName), out MethodInfo method))
                methods[(GetType(), methodName)] = method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return null;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            return method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        public void StartCoroutine(string methodName) { StartCoroutine(methodName, null); }
        /// <summary>
        /// The routine is started even on an inactive object, and no Coroutine handle is returned.
        /// Unity refuses to start a coroutine on an inactive object and returns a Coroutine.
        /// </summary>
        public void StartCoroutine(string methodName, object value)
        {
            Engine.Routine routine = new Engine.Routine { owner = this, name = methodName, body = (IEnumerator)Call(methodName, value) };
            Engine.routines.Add(routine);
            Engine.Advance(routine);
        }
        public void StopCoroutine(string methodName) { Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName); }
        public void Invoke(string methodName, float time) { Engine.invokes.Add((this, methodName, Engine.now + time)); }
    }

    /// <summary>The engine's own part: what the engine does between the scripts' calls.</summary>
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public double wakeAt; public int frame; }
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(MonoBehaviour owner, string name, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static double now;
        static int frame;
        public static readonly List<string> Log = new List<string>();
        public static string OpenedURL;
        public static bool QuitAsked;

        /// <summary>Advances simulated time by fixed steps of 0.02 s, scaled by Time.timeScale.</summary>
        public static void Step(int steps = 1)
        {
            for (int i = 0; i < steps; i++)
            {
                frame++;
                Time.deltaTime = FixedStep * Time.timeScale;
                now += Time.deltaTime;
                foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                // Each step runs FixedUpdate once and then Update once, so frames and physics
                // steps always match. In Unity their counts differ from frame to frame.
                foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
                    if (behaviour) behaviour.Call("FixedUpdate");
                foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
                    if (behaviour) behaviour.Call("Update");
                keys.Clear();
                foreach (AsyncOperation load in loads.ToList())
                    load.Advance();
                foreach (var invoke in invokes.Where(v => now >= v.due - 1e-6).ToList())
                {
                    invokes.Remove(invoke);
                    if (invoke.owner) invoke.owner.Call(invoke.name);
                }
                routines.RemoveAll(r => !r.owner);
                foreach (Routine routine in routines.ToList())
                    if (routines.Contains(routine) && routine.owner && (routine.wakeAt < 0 ? frame > routine.frame : now >= routine.wakeAt - 1e-6))
                        Advance(routine);
            }
        }

        /// <summary>Steps until the condition holds or the seconds of steps run out; tells which.</summary>
        public static bool StepUntil(Func<bool> condition, float seconds)
        {
            for (int i = 0; i < seconds / FixedStep && !condition(); i++)
                Step();
            return condition();
        }

        public static void PressKey(KeyCode key) { keys.Add(key); }

        /// <summary>Destroys every object and sets the engine's statics back, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in GameObject.scene.ToList())
                Object.Destroy(g);
            routines.Clear(); invokes.Clear(); loads.Clear(); keys.Clear(); Log.Clear();
            now = 0; frame = 0; Time.deltaTime = 0; Time.timeScale = 1;
            AudioListener.pause = false; RenderSettings.skybox = null; RenderSettings.ambientIntensity = 0;
            Application.loadedLevelName = null; OpenedURL = null; QuitAsked = false;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        internal static void Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.wakeAt = wait == null ? -1 : now + wait.seconds;
            routine.frame = frame;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        internal string level;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation = true;

        /// <summary>Loading reaches 0.9 in nine steps; the scene loads only once activation is allowed.</summary>
        internal void Advance()
        {
            progress = Math.Min(0.9f, progress + 0.1f);
            if (allowSceneActivation && progress >= 0.9f)
            {
                Engine.loads.Remove(this);
                Application.LoadLevel(level);
                progress = 1;
                isDone = true;
            }
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Environment.CurrentDirectory;
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name)
        {
            // No content of the named scene is loaded: the name is recorded, and the root objects
            // not kept are destroyed at once. The caller builds the new scene's objects itself.
            loadedLevelName = name;
            foreach (GameObject g in GameObject.scene.ToList())
                if (!g.destroyed && g.transform.parent == null && !g.kept)
                    Object.Destroy(g);
            Debug.Log("Loaded scene " + name);
        }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation load = new AsyncOperation { level = name };
            Engine.loads.Add(load);
            return load;
        }
        /// <summary>
        /// No browser opens; the URL is only recorded for the engine's part to read.
        /// </summary>
        public static void OpenURL(string url) { Engine.OpenedURL = url; }
        /// <summary>
        /// The program keeps running; only the flag is set, unlike a Unity player, which quits.
        /// </summary>
        public static void Quit() { Engine.QuitAsked = true; }
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime;
        public static float time { get { return (float)Engine.now; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Log.Add(message?.ToString());
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// NextDouble never gives 1, while Unity's value can be 1.
        /// </summary>
        public static float value { get { return (float)random.NextDouble(); } }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) { return Math.Max(0f, Math.Min(1f, value)); }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
    }

    public static class Screen { public static int sleepTimeout; }
    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class AudioListener { public static bool pause; }
    public static class RenderSettings
    {
        public static Material skybox;
        public static float ambientIntensity;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
        public Vector3 normalized { get { return magnitude == 0 ? this : this * (1 / magnitude); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color cyan { get { return new Color(0, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color red { get { return new Color(1, 0, 0); } }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        /// <summary>
        /// The transform has no rotation or scale. Forward is a plain field that only LookAt and
        /// RotateAround change, and position is the parent's position plus the local offset, with
        /// no parent rotation applied.
        /// </summary>
        public Vector3 forward = new Vector3(0, 0, 1);

        /// <summary>Keeps the world position, as the engine does.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
        public Transform GetChild(int index) { return children[index]; }
        public void LookAt(Transform target) { forward = (target.position - position).normalized; }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 k = axis.normalized;
            float cos = (float)Math.Cos(angle * Math.PI / 180), sin = (float)Math.Sin(angle * Math.PI / 180);
            Func<Vector3, Vector3> turn = v => v * cos + Vector3.Cross(k, v) * sin + k * (Vector3.Dot(k, v) * (1 - cos));
            position = point + turn(position - point);
            forward = turn(forward);
        }
    }

    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { }
    public class MeshRenderer : Component { public bool enabled = true; }

    public enum RigidbodyConstraints { None = 0, FreezePosition = 14 }
    public class Rigidbody : Component { public RigidbodyConstraints constraints; }

    public class Light : Behaviour { public float intensity = 1; }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays. isPlaying stays true until Pause; in Unity it turns false when the clip
        /// ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public class Animation : Behaviour
    {
        string playing;
        public bool IsPlaying(string name) { return playing == name; }
        /// <summary>
        /// Play accepts any name and always returns true. Unity returns false when the clip is not
        /// on the component.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
    }

    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        /// <summary>
        /// The target is only stored, and the agent never moves. True is returned even when the
        /// agent is disabled, where Unity reports an error.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; return true; }
    }

    public class Material : Object { public Color color = new Color(1, 1, 1); }
    public class Sprite : Object { }
    public class Texture2D : Object { }
    public class SplatPrototype { public Texture2D texture; }
    public class TerrainData : Object { public SplatPrototype[] splatPrototypes; }
    public class Terrain : Behaviour { public TerrainData terrainData; }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }
    public class Image : Behaviour { public Sprite sprite; }
    public class Button : Behaviour { public Image image { get { return GetComponent<Image>(); } } }
}
