// A plain stand-in for the Unity engine, which can't run here: only the members that the game's
// scripts and the example call. Animator triggers, sounds and log messages are written to the
// console; Engine is the host's side: the running scene and its frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public enum KeyCode { D, A, RightArrow, LeftArrow, Space, B }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 v => new N.Vector3(x, y, z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.v);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.v * k);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(N.Vector3.Lerp(a.v, b.v, Math.Clamp(t, 0, 1)));
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Time
    {
        /// <summary>
        /// In this stub the step is fixed at 1/60 s; in Unity it is the measured time of the last
        /// frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * (float)random.NextDouble();
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = held;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    }

    public static class Engine
    {
        public static readonly List<GameObject> scene = new List<GameObject>();

        public static void Clear()
        {
            scene.Clear();
            Time.frameCount = 0;
            Input.held = Input.before = new HashSet<KeyCode>();
        }

        // Starts the new scripts of active objects, then updates them all, with these keys held.
        public static void Frame(IEnumerable<KeyCode> keys)
        {
            Input.before = Input.held;
            Input.held = new HashSet<KeyCode>(keys);
            Time.frameCount++;
            var scripts = scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var script in scripts.Where(s => !s.started).ToList())
            {
                script.started = true;
                script.Call("Start");
            }
            foreach (var script in scripts) script.Call("Update");
        }
    }

    public class GameObject
    {
        public string name;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool activeSelf = true;

        // A prefab is kept out of the running scene; its clones are in it.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (!prefab) Engine.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => gameObject.components.OfType<T>()
            .Concat(Engine.scene.Where(o => o.transform.parent == transform).SelectMany(o => o.transform.GetComponentsInChildren<T>()))
            .ToArray();

        internal Component CopyTo(GameObject clone)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = clone;
            return copy;
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// In this stub, position is kept per object and does not follow the parent; in Unity,
        /// moving a parent moves its children.
        /// </summary>
        public Vector3 position, localScale = new Vector3(1, 1, 1);
        public Transform parent;
        N.Quaternion rotation = N.Quaternion.Identity;

        public Vector3 right => new Vector3(N.Vector3.Transform(N.Vector3.UnitX, rotation));
        public void Translate(Vector3 v) => position = new Vector3(position.v + N.Vector3.Transform(v.v, rotation));
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void Rotate(float x, float y, float z) =>
            rotation *= N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        /// <summary>
        /// This stub copies only the object's own components, field by field; Unity also clones the
        /// object's children.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var clone = new GameObject(original.name + "(Clone)");
            clone.components = original.components.Select(c => c.CopyTo(clone)).ToList();
            clone.transform = clone.GetComponent<Transform>();
            return clone;
        }

        /// <summary>
        /// This stub removes the object from the scene at once and leaves its children there; Unity
        /// destroys it after the current frame's updates and destroys its children too.
        /// </summary>
        public static void Destroy(GameObject obj) => Engine.scene.Remove(obj);
    }

    public class Animator : Component
    {
        public void SetTrigger(string name) => Console.WriteLine($"{gameObject.name}: {name}");
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Material
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 offset) => offsets[name] = offset;
        public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name);
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class AudioClip
    {
        public string name;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{gameObject.name} plays {clip.name}");
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { }
}
