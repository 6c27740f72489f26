// A plain stand-in for the Unity engine: only the members that the game calls, and in Engine the
// engine's own part that the host drives (scenes by build index, loading, frames).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        public static readonly Dictionary<int, Action> scenes = new();
        internal static List<GameObject> objects = new();
        internal static int activeScene = -1, loadingScene = -1;

        static IEnumerable<Component> Active() =>
            objects.SelectMany(o => o.components).ToList().Where(c => c.gameObject.activeSelf);

        public static void Frame() {
            foreach (Component c in Active().Where(c => !c.started)) {
                c.started = true;
                c.Call("Start");
            }
            // FixedUpdate runs exactly once per frame here, before Update; Unity can run it zero
            // or several times in a frame.
            foreach (Component c in Active()) c.Call("FixedUpdate");
            foreach (Component c in Active()) c.Call("Update");
            if (loadingScene < 0) return;
            objects = new();
            activeScene = loadingScene;
            loadingScene = -1;
            scenes[activeScene]();
            // Awake also reaches components on inactive objects here, unlike Unity, which waits
            // until an object is active.
            foreach (Component c in objects.SelectMany(o => o.components).ToList()) c.Call("Awake");
        }
    }

    public class Object {
        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object {
        public string name;
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new();

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName, object value = null) {
            bool received = false;
            foreach (Component c in components.ToList()) received |= c.Call(methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal bool Call(string methodName, object value = null) {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return method != null;
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component {
        Vector3 localPosition;
        public Transform parent;
        public Quaternion rotation;
        IEnumerable<Transform> children => Engine.objects.Select(o => o.transform).Where(t => t.parent == this);

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public int childCount => children.Count();
        public Transform GetChild(int index) => children.ElementAt(index);
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        /// <summary>
        /// relativeTo is ignored and the angles are simply added; Unity composes the rotation as a
        /// quaternion.
        /// </summary>
        public void Rotate(float x, float y, float z, Space relativeTo) =>
            rotation = Quaternion.Euler(eulerAngles.x + x, eulerAngles.y + y, eulerAngles.z + z);
    }

    public enum Space { Self }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public struct Quaternion {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public static class Random {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time {
        public static float timeScale = 1;
        /// <summary>
        /// A fixed 0.02 seconds per frame scaled by timeScale, where Unity measures the real frame
        /// time.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
    }

    public class HideInInspector : Attribute { }

    public class Collision {
        public ContactPoint[] contacts;
    }

    public struct ContactPoint {
        public Vector3 point;
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Once played it stays playing in this stub; Unity stops a finished system that doesn't
        /// loop.
        /// </summary>
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public int buildIndex;
    }

    public static class SceneManager {
        public static void LoadScene(int sceneBuildIndex) => Engine.loadingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData { }

    public interface IPointerEnterHandler {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler {
        void OnPointerExit(PointerEventData eventData);
    }
}
