// Stand-in for the Unity engine (namespace UnityEngine), written from what the game's scripts call:
// a scene of game objects with components, the script messages, frames with Time, coroutines,
// scene loads, PlayerPrefs in memory, touches, a perspective camera and box colliders with ray
// casts. Meshes, renderers, materials and animations hold data only; there is no renderer.
// The host (example/ or tests/) plays the engine's part with Application.sceneBuilder,
// Application.LoadLevel, Application.Step and Input.touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class SerializeField : Attribute { }

    public class UnityException : Exception {
        public UnityException(string message) : base(message) { }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object {
        /// <summary>
        /// Here a component's name is its own field, null unless set; in Unity a component's name
        /// is its object's name.
        /// </summary>
        public string name;

        /// <summary>
        /// This stub removes the object at once and handles only game objects. Unity destroys after
        /// the current update loop and also removes a passed component, which does nothing here.
        /// </summary>
        public static void Destroy(Object obj) { (obj as GameObject)?.Remove(); }

        /// <summary>
        /// The cast throws for a component; Unity accepts a component and keeps its object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }
    }

    public class GameObject : Object {
        /// <summary>Every object in the scene, children included.</summary>
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public bool active = true;
        public int layer;
        public readonly Transform transform;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        string path => transform.parent == null ? name : transform.parent.gameObject.path + "/" + name;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Awake waits for the next Step or LoadLevel here, whereas Unity calls it during
        /// AddComponent on an active object.
        /// </summary>
        public Component AddComponent(Type type) {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
                received |= behaviour.Call(methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>Finds an active object by name, or by a path of names through its parents.</summary>
        public static GameObject Find(string name) =>
            scene.FirstOrDefault(go => go.activeInHierarchy && (go.path == name || go.path.EndsWith("/" + name)));

        internal void Remove() {
            scene.Remove(this);
            foreach (GameObject child in scene.Where(go => go.transform.parent == transform).ToList()) {
                child.Remove();
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal bool awoken, started;

        /// <summary>Runs the routine to its first yield now, and on after each frame's updates.</summary>
        public void StartCoroutine(IEnumerator routine) {
            // What the routine yields is ignored: it moves on after each frame's updates, where
            // Unity waits on a yielded wait instruction or nested routine.
            if (routine.MoveNext()) {
                coroutines.Add((this, routine));
            }
        }

        /// <summary>Calls the script's method of that name, as the engine's messages do.</summary>
        internal bool Call(string message, object value) {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) {
                return false;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }

        internal bool alive => GameObject.scene.Contains(gameObject) && gameObject.activeInHierarchy;
    }

    public class Transform : Component {
        /// <summary>
        /// This is a plain field: setting it keeps localPosition, so the world position moves,
        /// whereas Unity's parent setter keeps the world position.
        /// </summary>
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position {
            get => TransformPoint(Vector3.zero);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>Turns by angle degrees about an axis in local space.</summary>
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

        public Vector3 TransformPoint(Vector3 point) {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point) {
            Vector3 local = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }
    }

    public static class Application {
        /// <summary>The host's: builds scene n, as Unity loads it from the build settings.</summary>
        public static Action<int> sceneBuilder;
        public static int loadedLevel { get; private set; }

        public static void LoadLevel(int index) {
            foreach (GameObject go in GameObject.scene.Where(go => go.transform.parent == null && !go.kept).ToList()) {
                go.Remove();
            }
            sceneBuilder(index);
            loadedLevel = index;
            Wake();
            foreach (GameObject go in GameObject.scene.ToList()) {
                go.SendMessage("OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>One frame of the given seconds: Awake and OnEnable for new scripts, Start once, Update, then coroutines.</summary>
        public static void Step(float seconds) {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Wake();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started)) {
                behaviour.started = true;
                behaviour.Call("Start", null);
            }
            // Start and Update reach scripts whose enabled is false, since alive checks only the
            // object. Unity skips both for a disabled script and calls OnEnable only for an
            // enabled one.
            foreach (MonoBehaviour behaviour in Behaviours()) {
                behaviour.Call("Update", null);
            }
            foreach (var coroutine in MonoBehaviour.coroutines.ToList()) {
                if (!coroutine.owner.alive || !coroutine.routine.MoveNext()) {
                    MonoBehaviour.coroutines.Remove(coroutine);
                }
            }
        }

        static void Wake() {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awoken)) {
                behaviour.awoken = true;
                behaviour.Call("Awake", null);
                behaviour.Call("OnEnable", null);
            }
        }

        // Checked one at a time, so what an earlier script destroyed or disabled gets no message.
        static IEnumerable<MonoBehaviour> Behaviours() =>
            GameObject.scene.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList().Where(b => b.alive);
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class PlayerPrefs {
        /// <summary>
        /// These values live in memory for the run; Unity's PlayerPrefs are saved to disk.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value) { ints[key] = value; }

        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }

        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public struct Color {
        public float r, g, b, a;
        /// <summary>
        /// This is pure yellow (1, 1, 0, 1); Unity's yellow is (1, 0.92, 0.016, 1).
        /// </summary>
        public static Color yellow => new Color { r = 1, g = 1, a = 1 };
    }

    public static class Mathf {
        public const float Infinity = float.PositiveInfinity;

        public static float Sin(float f) => MathF.Sin(f);
    }

    public static class Random {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble is below 1, so max is never returned; Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
        public float magnitude => MathF.Sqrt(Dot(this, this));
        /// <summary>
        /// A zero vector gives NaN components here; Unity returns the zero vector for one too small
        /// to normalize.
        /// </summary>
        public Vector3 normalized => this * (1 / magnitude);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) =>
            vector.magnitude > maxLength ? vector.normalized * maxLength : vector;

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis) {
            float half = angle * MathF.PI / 360;
            Vector3 v = axis.normalized * MathF.Sin(half);
            return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection) {
            Vector3 from = fromDirection.normalized, to = toDirection.normalized;
            Vector3 axis = Vector3.Cross(from, to);
            if (axis.magnitude < 1e-6f) {
                // Parallel or opposite: any axis square to "from" will do.
                axis = Vector3.Cross(from, MathF.Abs(from.x) < 0.9f ? new Vector3(1, 0, 0) : Vector3.up);
            }
            return AngleAxis(MathF.Acos(Math.Clamp(Vector3.Dot(from, to), -1f, 1f)) * 180 / MathF.PI, axis);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct Ray {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    /// <summary>A box in its object's local space.</summary>
    public class Collider : Component {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
            hitInfo = default;
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            origin = origin - center;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int face = 0;
            for (int axis = 0; axis < 3; axis++) {
                float half = size[axis] / 2;
                if (direction[axis] == 0) {
                    if (MathF.Abs(origin[axis]) > half) return false;
                    continue;
                }
                float near = (-half - origin[axis]) / direction[axis], far = (half - origin[axis]) / direction[axis];
                if (near > far) (near, far) = (far, near);
                if (near > enter) { enter = near; face = axis; }
                exit = MathF.Min(exit, far);
            }
            if (enter > exit || enter < 0 || enter > maxDistance) return false;
            float[] normal = new float[3];
            normal[face] = -MathF.Sign(direction[face]);
            hitInfo.point = ray.origin + ray.direction * enter;
            hitInfo.normal = (transform.rotation * new Vector3(normal[0], normal[1], normal[2])).normalized;
            hitInfo.distance = enter;
            hitInfo.collider = this;
            return true;
        }
    }

    public class BoxCollider : Collider { }

    public static class Physics {
        /// <summary>The nearest hit among active colliders whose object's layer is in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = default;
            bool found = false;
            foreach (GameObject go in GameObject.scene.Where(go => go.activeInHierarchy && (layerMask & 1 << go.layer) != 0)) {
                foreach (Collider collider in go.components.OfType<Collider>()) {
                    if (collider.Raycast(ray, out RaycastHit hit, maxDistance) && (!found || hit.distance < hitInfo.distance)) {
                        hitInfo = hit;
                        found = true;
                    }
                }
            }
            return found;
        }
    }

    /// <summary>A perspective camera looking along its transform's forward.</summary>
    public class Camera : Behaviour {
        public float fieldOfView = 60f;
        /// <summary>
        /// Fixed at 800 by 600; in Unity these follow the screen and viewport.
        /// </summary>
        public int pixelWidth = 800, pixelHeight = 600;

        /// <summary>The screen point (pixels) at depth position.z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            float halfHeight = MathF.Tan(fieldOfView * MathF.PI / 360) * position.z;
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            Vector3 local = new Vector3((2 * position.x / pixelWidth - 1) * halfWidth, (2 * position.y / pixelHeight - 1) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>
        /// The ray starts at the camera's position; Unity's starts on the near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1)) - transform.position);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input {
        /// <summary>The host's: the touches of the coming frames.</summary>
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];
    }

    public class Material { }

    public class Mesh {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;

        public void Clear() { vertices = null; uv = null; triangles = null; }
    }

    public class MeshFilter : Component {
        public Mesh mesh = new Mesh();
    }

    public class MeshRenderer : Behaviour {
        public Material material;
    }

    public class AnimationState {
        public string name;
        public float speed = 1f;
    }

    public class Animation : Behaviour, IEnumerable {
        public readonly List<AnimationState> states = new List<AnimationState>();

        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }
}
