// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, frames, coroutines,
// time, maths, textures, resources and the screen. Not the engine: a plain loop that the host drives
// with Engine.Frame(); nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        public static void Destroy(Object obj) => Engine.destroys.Add(obj);

        /// <summary>
        /// Copies only public instance fields, sharing any referenced objects, and gives the copy a
        /// new transform at the default position. Unity clones all serialized fields and keeps the
        /// original's transform values.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name);
            foreach (var component in original.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue(clone, field.GetValue(component));
                copy.Add(clone);
            }
            foreach (Transform child in original.transform) Instantiate(child.gameObject, copy.transform);
            copy.transform.SetParent(parent, false);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.components.OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Every GameObject here starts with a RectTransform, where Unity gives a plain Transform.
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Add(new RectTransform());
        }

        public Transform transform => (Transform)components[0];

        /// <summary>
        /// Awake, OnEnable and Start wait for the next Frame here, while Unity runs Awake and
        /// OnEnable inside AddComponent.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.Cast<Transform>().Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            foreach (var component in components.Where(c => c.started)) Engine.Send(component, value ? "OnEnable" : "OnDisable");
        }
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (started) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
    }

    // Positions are world positions: SetParent keeps them whatever worldPositionStays says.
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform { }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal int frame;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSeconds : CustomYieldInstruction
    {
        readonly decimal end;
        public WaitForSeconds(float seconds) => end = Time.scaled + (decimal)seconds;
        public override bool keepWaiting => Time.scaled < end;
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly decimal end;
        public WaitForSecondsRealtime(float seconds) => end = Time.unscaled + (decimal)seconds;
        public override bool keepWaiting => Time.unscaled < end;
    }

    public class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public class WaitForEndOfFrame : CustomYieldInstruction
    {
        public override bool keepWaiting => false;
    }

    public static class Time
    {
        public static float timeScale = 1;
        internal static decimal scaled, unscaled;
        public static float time => (float)scaled;
        public static float unscaledTime => (float)unscaled;
    }

    /// <summary>
    /// The host's way in: each Frame() moves time one step, gives components added since the last
    /// frame Awake, OnEnable and Start, calls Update, resumes the coroutines whose wait is over, and
    /// carries out the frame's Destroys.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame counts as 0.1 s of unscaled time, however much time really passed; in Unity
        /// a frame's delta is measured.
        /// </summary>
        public const decimal Step = 0.1m;
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> destroys = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static int frameCount;

        public static void Reset()
        {
            components.Clear();
            destroys.Clear();
            coroutines.Clear();
            Time.scaled = Time.unscaled = 0;
            Time.timeScale = 1;
        }

        public static void Frame()
        {
            frameCount++;
            Time.scaled += Step * (decimal)Time.timeScale;
            Time.unscaled += Step;
            foreach (var component in components.Where(c => !c.started).ToList())
            {
                component.started = true;
                Send(component, "Awake");
                Send(component, "OnEnable");
                Send(component, "Start");
            }
            // Update goes to every component, including disabled ones and those on inactive
            // objects, which Unity skips.
            foreach (var component in components.ToList()) Send(component, "Update");
            foreach (var coroutine in coroutines.ToList())
            {
                // A yielded Coroutine is not waited for here and resumes on the next frame, unlike
                // Unity. WaitForEndOfFrame also resumes only on the next frame, where Unity
                // resumes it later in the same frame.
                if (coroutines.Contains(coroutine) && coroutine.frame < frameCount && !(coroutine.routine.Current is CustomYieldInstruction wait && wait.keepWaiting))
                    if (!MoveNext(coroutine)) StopCoroutine(coroutine);
            }
            foreach (var obj in destroys.ToList())
            {
                obj.destroyed = true;
                if (obj is GameObject gameObject)
                {
                    gameObject.transform.parent = null;
                    foreach (var component in gameObject.components)
                    {
                        component.destroyed = true;
                        components.Remove(component);
                    }
                }
            }
            destroys.Clear();
        }

        // The body runs at once up to its first yield; only then may a frame resume it.
        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            if (MoveNext(coroutine)) coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
        }

        static bool MoveNext(Coroutine coroutine)
        {
            coroutine.frame = frameCount;
            try { return coroutine.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
        }

        internal static void Send(Component component, string message)
        {
            try { component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color HSVToRGB(float H, float S, float V)
        {
            float sector = H * 6, f = sector - (float)Math.Floor(sector);
            float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
            switch (((int)Math.Floor(sector) % 6 + 6) % 6)
            {
                case 0: return new Color(V, t, p);
                case 1: return new Color(q, V, p);
                case 2: return new Color(p, V, t);
                case 3: return new Color(p, q, V);
                case 4: return new Color(t, p, V);
                default: return new Color(V, p, q);
            }
        }

        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class RenderTexture : Texture
    {
        public bool autoGenerateMips, useMipMap;
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture { width = width, height = height };
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Texture2D : Texture
    {
        static int count;
        readonly int id = System.Threading.Interlocked.Increment(ref count);
        /// <summary>
        /// The pointer is this process's running count of Texture2D objects made, starting at 1,
        /// not a graphics handle as in Unity.
        /// </summary>
        public IntPtr GetNativeTexturePtr() => (IntPtr)id;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public static class Resources
    {
        // A .png or .jpg gives a Sprite (blank art: no pixels are read); any other file gives a plain Object.
        public static Object[] LoadAll(string path) =>
            Directory.GetFiles(Path.Combine(Application.dataPath, "Resources", path)).OrderBy(file => file).Select(file =>
            {
                string name = Path.GetFileNameWithoutExtension(file), extension = Path.GetExtension(file).ToLowerInvariant();
                return extension == ".png" || extension == ".jpg" ? new Sprite { name = name, texture = new Texture2D { name = name } } : new Object { name = name };
            }).ToArray();
    }

    public static class Application
    {
        public static string persistentDataPath = "", dataPath = "";
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static float dpi = 480;
    }

    public static class RectTransformUtility
    {
        // A screen-space canvas: the world point is the screen point on the rectangle's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}
