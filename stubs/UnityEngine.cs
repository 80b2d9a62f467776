// Stand-in for the Unity engine: only the members the game's scripts call, and Engine, the frame loop a host plays.
// Nothing is drawn; the only physics is a ray cast straight down onto box colliders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class Object
    {
        public string name;

        // The copy gets its own copies of the components and of their serialized [Serializable] objects.
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { activeSelf = original.activeSelf };
            copy.components.Clear();
            foreach (Component c in original.components)
            {
                Component k = (Component)clone(c);
                k.gameObject = copy;
                foreach (FieldInfo f in serialized(k).Where(f => f.GetValue(k) != null))
                {
                    f.SetValue(k, clone(f.GetValue(k)));
                }
                if (k is MonoBehaviour m)
                {
                    // Unity runs Awake on an active clone inside Instantiate; here both flags are
                    // cleared, so the clone's Awake and Start wait for the next Engine.Frame.
                    m.awoken = m.started = false;
                }
                if (k is Transform t)
                {
                    copy.transform = t;
                }
                copy.components.Add(k);
            }
            return copy;
        }

        static object clone(object o)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        internal static IEnumerable<FieldInfo> serialized(Component c)
        {
            return c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f =>
                (f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.FieldType.IsClass && !f.FieldType.IsSubclassOf(typeof(Object))
                && f.FieldType.IsDefined(typeof(SerializableAttribute)) && f.FieldType.GetConstructor(Type.EmptyTypes) != null);
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public List<Component> components = new List<Component>();
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        // As Unity's serializer does, a serialized [Serializable] field left null gets an instance.
        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake inside AddComponent on an active object; here it waits for the
            // next Engine.Frame, so fields set right after AddComponent are already set when Awake
            // runs.
            T c = new T { gameObject = this };
            foreach (FieldInfo f in serialized(c).Where(f => f.GetValue(c) == null))
            {
                f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        /// <summary>
        /// Unity's eulerAngles getter returns angles within 0 to 360; this field keeps whatever is
        /// stored, so a value past 360 or below 0 stays that way.
        /// </summary>
        public Vector3 eulerAngles;

        public Vector3 localEulerAngles
        {
            get { return eulerAngles; }
            set { eulerAngles = value; }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal object call(string method)
        {
            return GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        public void StartCoroutine(string method)
        {
            Engine.step(new Engine.Timer { owner = this, name = method, routine = (IEnumerator)call(method) });
        }

        public void StopCoroutine(string method)
        {
            Engine.timers.RemoveAll(t => t.owner == this && t.name == method && t.routine != null);
        }

        public void Invoke(string method, float time)
        {
            Engine.timers.Add(new Engine.Timer { owner = this, name = method, due = Engine.time + time });
        }

        public void CancelInvoke(string method)
        {
            Engine.timers.RemoveAll(t => t.owner == this && t.name == method && t.routine == null);
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    // Not Unity's: what the host plays. Each frame: Awake for new behaviours, Start for new active ones,
    // Update for active ones, then the invokes and coroutines that are due (within a millisecond, for the float sum of frame times);
    // a WaitForEndOfFrame resumes next frame.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static float time;
        internal static List<Timer> timers = new List<Timer>();

        internal class Timer
        {
            public MonoBehaviour owner;
            public string name;
            public float due;
            public IEnumerator routine;
        }

        public static void Clear()
        {
            objects.Clear();
            timers.Clear();
            time = 0;
            Input.mouseHeld = Input.heldLastFrame = false;
        }

        static List<MonoBehaviour> behaviours(Func<MonoBehaviour, bool> which)
        {
            return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(which).ToList();
        }

        public static void Frame(float deltaTime)
        {
            time += deltaTime;
            Time.deltaTime = deltaTime;
            // Unity does not call Awake on a behaviour whose object is inactive until it is
            // activated; here every new behaviour gets Awake in its first frame, active or not.
            foreach (MonoBehaviour b in behaviours(b => !b.awoken))
            {
                b.awoken = true;
                b.call("Awake");
            }
            foreach (MonoBehaviour b in behaviours(b => !b.started && b.gameObject.activeSelf))
            {
                b.started = true;
                b.call("Start");
            }
            foreach (MonoBehaviour b in behaviours(b => b.started && b.gameObject.activeSelf))
            {
                b.call("Update");
            }
            foreach (Timer t in timers.Where(t => t.due <= time + 0.001f).OrderBy(t => t.due).ToList())
            {
                if (!timers.Remove(t))
                {
                    continue;
                }
                // Unity stops an object's coroutines when the object is deactivated; here a due
                // timer runs whatever its owner's activeSelf is.
                if (t.routine == null)
                {
                    t.owner.call(t.name);
                }
                else
                {
                    step(t);
                }
            }
            Input.heldLastFrame = Input.mouseHeld;
        }

        internal static void step(Timer t)
        {
            if (t.routine.MoveNext())
            {
                t.due = time + (t.routine.Current is WaitForSeconds w ? w.seconds : 0);
                timers.Add(t);
            }
        }
    }

    public record struct Vector2(float x, float y)
    {
        public Vector2 normalized
        {
            get
            {
                float m = MathF.Sqrt(x * x + y * y);
                return m > 1e-5f ? new Vector2(x / m, y / m) : default;
            }
        }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static readonly Vector3 zero = default, right = new Vector3(1, 0, 0), down = new Vector3(0, -1, 0);

        public float magnitude
        {
            get { return MathF.Sqrt(x * x + y * y + z * z); }
        }

        public Vector3 normalized
        {
            get { return magnitude > 1e-5f ? this * (1 / magnitude) : zero; }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return a + b * -1;
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public override string ToString()
        {
            return $"({x:0.00}, {y:0.00}, {z:0.00})";
        }
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public override string ToString()
        {
            return $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;

        public static float Floor(float f)
        {
            return MathF.Floor(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)MathF.Ceiling(f);
        }

        public static float Atan2(float y, float x)
        {
            return MathF.Atan2(y, x);
        }

        public static float Min(float a, float b)
        {
            return MathF.Min(a, b);
        }

        public static float Abs(float f)
        {
            return MathF.Abs(f);
        }

        public static float Sign(float f)
        {
            return f >= 0 ? 1 : -1;
        }

        public static float DeltaAngle(float current, float target)
        {
            float d = target - current - 360 * MathF.Floor((target - current) / 360);
            return d > 180 ? d - 360 : d;
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    // The host sets the mouse; a press or release is seen by the first frame after it.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        internal static bool heldLastFrame;

        /// <summary>
        /// The button argument is ignored here, unlike Unity, which tracks each mouse button; every
        /// button reads the one held flag.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return mouseHeld && !heldLastFrame;
        }

        public static bool GetMouseButton(int button)
        {
            return mouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !mouseHeld && heldLastFrame;
        }
    }

    // Kept in memory for the life of the process.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            return values.GetValueOrDefault(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Camera : Component
    {
        public static Camera main
        {
            // Unity's Camera.main returns the first enabled camera tagged MainCamera; this returns
            // the first camera component in object order, whatever its tag.
            get { return Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    [Serializable]
    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class BoxCollider : Component
    {
        public Vector3 size;
    }

    public record struct Ray(Vector3 origin, Vector3 direction);

    public struct RaycastHit
    {
        public Transform transform;
        public Vector2 textureCoord;
    }

    public static class Physics
    {
        // Every ray is taken as cast straight down: it hits an active box collider whose face lies under its origin.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            // Unity returns the nearest hit; this returns the first matching collider in object
            // order and ignores collider height and rotation.
            foreach (BoxCollider c in Engine.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<BoxCollider>()).Where(c => c != null))
            {
                Vector3 p = c.transform.position;
                float u = (ray.origin.x - p.x) / c.size.x + 0.5f, v = (ray.origin.z - p.z) / c.size.z + 0.5f;
                if (ray.origin.y >= p.y && u >= 0 && u <= 1 && v >= 0 && v <= 1)
                {
                    hit = new RaycastHit { transform = c.transform, textureCoord = new Vector2(u, v) };
                    return true;
                }
            }
            hit = default;
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color color;
    }
}
