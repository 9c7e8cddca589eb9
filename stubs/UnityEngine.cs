// Stand-in for the Unity engine's scene objects, components, time, logging, storage path and
// JsonUtility: only what the game's scripts and the start call. The frame loop is in Engine.cs.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum FindObjectsInactive { Exclude, Include }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // The engine's null rule: a destroyed object equals null.
        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Puts an active copy of original into the scene, with copies of its components.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Fields are copied shallowly, so a field pointing at the original's own components
            // keeps pointing there; Unity repoints such references to the copy.
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            foreach (var c in original.components.Where(c => c is not Transform))
                copy.components.Add(c.CopyTo(copy));
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Takes the object out at the end of the current frame.</summary>
        public static void Destroy(Object obj) => Engine.pending.Add(obj);

        /// <summary>
        /// Does nothing here, since this stub has one scene and never loads another; in Unity it
        /// keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive) where T : Object =>
            Engine.Objects.Where(g => findObjectsInactive == FindObjectsInactive.Include || g.activeSelf)
                .SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Deactivating an object stops the coroutines of its behaviours.
            if (!value) Engine.routines.RemoveAll(r => r.owner.gameObject == this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.Objects.Where(g => g.activeSelf && g.CompareTag(tag)).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (Behaviour)base.CopyTo(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield, then once a frame as it asks.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime, time, unscaledTime, timeScale = 1f;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "persistentData")).FullName;
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Uses Json.NET, which also writes public properties and skips private [SerializeField]
        /// fields; Unity's JsonUtility writes public and [SerializeField] fields and no properties.
        /// </summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, aspect = 1f;

        public static Camera main => Engine.Objects.Where(g => g.activeSelf && g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>Viewport x and y run 0..1 across the view; z is the distance from the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (2 * p.x - 1) * orthographicSize * aspect,
                c.y + (2 * p.y - 1) * orthographicSize, c.z + p.z);
        }
    }

    public class Animator : Behaviour
    {
        public float stateLength = 1f;
        private string state;
        private float startTime;

        public void Play(string stateName)
        {
            state = stateName;
            startTime = Time.time;
        }

        // There is no recorded playback here to stop.
        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = state, normalizedTime = (Time.time - startTime) / stateLength };
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;
        public bool IsName(string name) => name == state;
    }

    /// <summary>The sound device's stand-in: it prints which source played.</summary>
    public class AudioSource : Behaviour
    {
        public void Play() => Console.WriteLine("[sound] " + gameObject.name);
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
        public Collider2D collider;
        public GameObject gameObject;
    }
}
