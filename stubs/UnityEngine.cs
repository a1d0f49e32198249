// Stand-in for the Unity engine (UnityEngine): only the types and members that src/ calls, and what
// the example and tests need to lay out a scene. It runs the scripts as Unity does, frame by frame;
// nothing is drawn. It holds none of the game's logic.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// This stub only checks for null; Unity's operator also gives false for a destroyed
        /// object.
        /// </summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);

        public static T FindObjectOfType<T>() where T : Object => SceneLoop.Live().OfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => SceneLoop.Live().OfType<T>().ToArray();

        /// <summary>A named copy of the object, with its tag and layer but no components, at that place.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            SceneLoop.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes in this stub; Unity also sends OnEnable or OnDisable to the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake runs at once here even when the object is inactive, unlike Unity, which holds
            // it back until the object is first activated.
            var component = new T { gameObject = this };
            components.Add(component);
            SceneLoop.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message) => Console.WriteLine(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            SceneLoop.routines.Add(coroutine);
            SceneLoop.Resume(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => SceneLoop.routines.Remove(coroutine);

        public void Invoke(string methodName, float time) =>
            SceneLoop.invokes.Add((Time.time + time, this, methodName));
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This stub only constructs the object; Unity's CreateInstance also sends Awake and
        /// OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    /// <summary>
    /// Stand-in only: the engine's frame loop. Step runs frames of frameTime seconds each: Start for
    /// scripts not yet started, Update, the coroutines and Invokes that are due, LateUpdate, then the
    /// coroutines waiting for the end of the frame. Reset empties the scene and the clock.
    /// </summary>
    public static class SceneLoop
    {
        public static float frameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(float time, MonoBehaviour owner, string method)> invokes =
            new List<(float, MonoBehaviour, string)>();
        static int frames;

        public static void Step(float seconds)
        {
            for (int n = (int)Math.Round(seconds / frameTime); n > 0; n--)
            {
                Frame();
            }
        }

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            frames = 0;
            Time.time = 0f;
        }

        static void Frame()
        {
            frames++;
            Time.deltaTime = frameTime;
            // The clock advances by exactly frameTime per frame, unlike Unity, whose time follows
            // the real frame length; Step(0.2f) is always 10 frames and 0.2 s.
            Time.time = frames * frameTime;
            foreach (var c in Live().Where(c => !c.started).ToList())
            {
                c.started = true;
                Send(c, "Start");
            }
            foreach (var c in Live().ToList()) Send(c, "Update");
            foreach (var r in Due(false)) Resume(r);
            foreach (var call in invokes.Where(i => i.time <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(call);
                Call(call.owner, call.owner.GetType().GetMethod(call.method, Flags));
            }
            foreach (var c in Live().ToList()) Send(c, "LateUpdate");
            foreach (var r in Due(true)) Resume(r);
        }

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static IEnumerable<Component> Live() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components);

        /// <summary>
        /// A coroutine on an inactive object is only held back here and resumes once the object is
        /// active again, unlike Unity, which stops coroutines when their object is deactivated.
        /// </summary>
        static List<Coroutine> Due(bool endOfFrame) => routines.Where(r =>
            r.owner.gameObject.activeInHierarchy && (endOfFrame || r.frame < frames) &&
            (r.routine.Current is WaitForEndOfFrame) == endOfFrame && r.resumeAt <= Time.time + 1e-4f).ToList();

        internal static void Send(Component c, string message) => Call(c, c.GetType().GetMethod(message, Flags, Type.EmptyTypes));

        static void Call(object target, MethodInfo method)
        {
            try
            {
                method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void Resume(Coroutine r)
        {
            if (!routines.Contains(r)) return;
            try
            {
                if (!r.routine.MoveNext())
                {
                    routines.Remove(r);
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                routines.Remove(r);
                return;
            }
            r.frame = frames;
            r.resumeAt = Time.time + (r.routine.Current is WaitForSeconds w ? w.seconds : 0f);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        /// <summary>The child keeps its place and from then on moves with its parent (turning does not carry it).</summary>
        public void SetParent(Transform p)
        {
            var at = position;
            parent = p;
            position = at;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static float Angle(Vector3 from, Vector3 to) =>
            (float)(Math.Acos(Math.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    /// <summary>A rotation held as Euler angles: pitch (x) then yaw (y); roll is not used here.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { eulerAngles = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };

        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.magnitude < 1e-5f) return identity;
            var f = forward.normalized;
            return Euler((float)-Math.Asin(f.y) * Mathf.Rad2Deg, (float)Math.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0f);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            double p = q.eulerAngles.x * Mathf.Deg2Rad, yaw = q.eulerAngles.y * Mathf.Deg2Rad;
            double y = v.y * Math.Cos(p) - v.z * Math.Sin(p), z = v.y * Math.Sin(p) + v.z * Math.Cos(p);
            return new Vector3((float)(v.x * Math.Cos(yaw) + z * Math.Sin(yaw)), (float)y,
                (float)(z * Math.Cos(yaw) - v.x * Math.Sin(yaw)));
        }

        static float Wrap(float angle) => (angle % 360f + 360f) % 360f;
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    /// <summary>The saved game, kept in memory.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.TryGetValue(key, out var v) ? v : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    public class MultilineAttribute : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
