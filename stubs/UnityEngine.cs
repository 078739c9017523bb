// Stand-in for the Unity engine (UnityEngine), which can't be had here. It draws and plays
// nothing; it keeps the scene's objects, their transforms, colliders and saved prefs, and the
// Engine class does the engine's own part for the start: frames and the mouse.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit2D
    {
        public Transform transform;
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public static class Screen
    {
        public static int width, height;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public static class Time
    {
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored, so adding a component adds nothing with it, unlike Unity,
        /// which also adds the required component when it is missing.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>A copy of the original's object and its components, placed in the scene.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Copies only the source object's own components, shallowly and field by field, onto a
            // fresh Transform at the position. Children and rotation are dropped, and a copied
            // started flag comes along, unlike Unity, which clones the whole hierarchy with its
            // rotation and runs Start on each clone.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = position;
            foreach (Component c in source.components.Skip(1))
            {
                Component k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                copy.components.Add(k);
            }
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag and sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Adding a Transform (a RectTransform) replaces the object's transform, as in Unity.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            if (c is Transform t)
            {
                components.Remove(transform);
                components.Insert(0, t);
                transform = t;
            }
            else
            {
                components.Add(c);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        protected Vector3 localPosition;
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size;
    }

    public class AudioSource : Component
    {
        public bool mute;
        public void PlayOneShot(AudioClip clip)
        {
            if (!mute && clip != null)
                Console.WriteLine("play " + clip.name);
        }
    }

    /// <summary>An orthographic camera looking along +z.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// Returns the first active object carrying a Camera, in creation order and whatever its
        /// tag, unlike Unity, which returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        private Vector2 halfSize => new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * halfSize.x, c.y + (p.y / Screen.height * 2 - 1) * halfSize.y, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / halfSize.x + 1) / 2 * Screen.width, ((p.y - c.y) / halfSize.y + 1) / 2 * Screen.height, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray { origin = ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), direction = new Vector3(0, 0, 1) };
    }

    /// <summary>
    /// BoxCastAll ignores angle and direction and sweeps nothing: only colliders overlapping the
    /// box at origin come back, unlike Unity, which casts the rotated box along the direction.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>Every active collider whose box overlaps the given one; touching is not overlapping.</summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction) =>
            Engine.Overlapping(origin, size).Select(c => new RaycastHit2D { transform = c.transform }).ToArray();
    }

    /// <summary>Int prefs kept in playerprefs.txt in the working folder, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        private const string file = "playerprefs.txt";
        private static Dictionary<string, int> prefs;

        private static Dictionary<string, int> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            File.Delete(file);
        }
    }

    public static class Resources
    {
        /// <summary>The asset when Resources/NAME.wav lies beside the program, else null.</summary>
        public static T Load<T>(string path) where T : Object, new() =>
            File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav")) ? new T { name = path } : null;
    }

    /// <summary>The engine's own part: the loaded scene's objects, frames and the mouse.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        private static GameObject pressed;

        /// <summary>Each active behaviour's Start once, then Update, found by name.</summary>
        public static void Frame()
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
                Send(b, "Update");
        }

        /// <summary>Sends OnDestroy to each active, started behaviour and removes every object.</summary>
        internal static void Unload()
        {
            Behaviours().Where(b => b.started).ToList().ForEach(b => Send(b, "OnDestroy"));
            objects.Clear();
        }

        /// <summary>Sends OnMouseDown to the nearest collider under the screen point.</summary>
        public static void Press(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            pressed = Overlapping(Camera.main.ScreenToWorldPoint(screenPoint), Vector2.zero)
                .OrderBy(c => c.transform.position.z).FirstOrDefault()?.gameObject;
            SendToObject(pressed, "OnMouseDown");
        }

        /// <summary>Sends OnMouseUp to the object that the press hit.</summary>
        public static void Release()
        {
            SendToObject(pressed, "OnMouseUp");
            pressed = null;
        }

        internal static IEnumerable<BoxCollider2D> Overlapping(Vector2 center, Vector2 size) =>
            objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<BoxCollider2D>()).Where(c => c != null
                && Math.Abs(c.transform.position.x - center.x) < (c.size.x + size.x) / 2
                && Math.Abs(c.transform.position.y - center.y) < (c.size.y + size.y) / 2).ToList();

        private static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        private static void SendToObject(GameObject o, string message) =>
            o?.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message));

        private static void Send(MonoBehaviour b, string message) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
}
