// Plain stand-in for the Unity engine: time, input, screen, physics queries, scenes, and the frame loop
// that the host drives one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        internal static float time;

        /// <summary>
        /// deltaTime is a fixed 0.02 s scaled by timeScale, so timeScale 0 gives 0. Unity instead
        /// measures the real frame time.
        /// </summary>
        public static float deltaTime => Engine.Step * timeScale;
    }

    public enum KeyCode { None, Space, LeftShift, LeftControl, Escape, F, F11, Mouse0, Mouse1 }

    // The host fills held and axes before each frame.
    public static class Input
    {
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldLastFrame.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        public static bool fullScreen;
        public static Resolution[] resolutions = new Resolution[0];
        public static Resolution currentResolution;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static int level;

        public static void SetQualityLevel(int index) => level = index;
    }

    public static class Application
    {
        public static bool quitting;

        public static void Quit() => quitting = true;
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        // The nearest box in the mask along the ray; a box that holds the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var dir = direction.normalized;
            foreach (var c in Engine.InMask(layerMask))
            {
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int k = 0; k < 3; k++)
                {
                    float t1 = (c.Min[k] - origin[k]) / dir[k], t2 = (c.Max[k] - origin[k]) / dir[k];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter >= 0 && enter <= exit && enter <= maxDistance)
                {
                    maxDistance = enter;
                    hitInfo = new RaycastHit { transform = c.transform, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => Engine.InMask(layerMask).Any(c =>
        {
            var nearest = position;
            for (int k = 0; k < 3; k++)
                nearest[k] = Mathf.Clamp(position[k], c.Min[k], c.Max[k]);
            return Vector3.Distance(position, nearest) <= radius;
        });
    }

    public static class Engine
    {
        // A frame's length in seconds; a test may set another frame rate.
        public static float Step;
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        public static int scene;
        internal static int? sceneToLoad;
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void Reset()
        {
            objects.Clear();
            scenes.Clear();
            invokes.Clear();
            contacts.Clear();
            sceneToLoad = null;
            Step = 0.02f;
            Time.timeScale = 1;
            Time.time = 0;
            Input.held.Clear();
            Input.axes.Clear();
            Input.heldLastFrame.Clear();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Screen.fullScreen = false;
            QualitySettings.level = 0;
            Application.quitting = false;
            // A fixed seed makes each run repeatable.
            Random.generator = new System.Random(1);
        }

        internal static IEnumerable<T> All<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();

        internal static IEnumerable<Collider> InMask(int layerMask) => All<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0);

        static void Call(MonoBehaviour behaviour, string method, params object[] args) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);

        static void CallRunning(string method)
        {
            foreach (var b in All<MonoBehaviour>().Where(b => b.started).ToList())
                if (b.enabled && b.gameObject.activeInHierarchy)
                    Call(b, method);
        }

        // Collision messages go to the behaviours on the collider's object and on its parents.
        static void Send(GameObject target, string method, object other)
        {
            for (var t = target.transform; t != null; t = t.parent)
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Call(b, method, other);
        }

        public static void Load(int index)
        {
            sceneToLoad = null;
            objects.RemoveAll(o => !o.kept);
            scene = index;
            scenes[index].build();
            foreach (var b in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
                Call(b, "OnLevelWasLoaded", index);
        }

        public static void Frame()
        {
            // Awake and Start both run at the first frame after an object exists, and a disabled
            // behaviour gets neither. Unity calls Awake when the object is created, even for a
            // disabled behaviour.
            var fresh = All<MonoBehaviour>().Where(b => !b.started && b.enabled).ToList();
            fresh.ForEach(b => b.started = true);
            fresh.ForEach(b => Call(b, "Awake"));
            fresh.ForEach(b => Call(b, "Start"));

            bool running = Time.timeScale > 0;
            if (running)
            {
                // Exactly one FixedUpdate runs per frame. Unity may run none or several, depending
                // on its fixed time step.
                CallRunning("FixedUpdate");
                foreach (var body in All<Rigidbody>())
                    body.transform.position += body.velocity * Time.deltaTime;
                Collide();
            }
            CallRunning("Update");
            if (running)
                foreach (var agent in All<NavMeshAgent>().ToList())
                    agent.Move();

            Time.time += Time.deltaTime;
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(due);
                Call(due.behaviour, due.method);
            }
            foreach (var gone in objects.Where(o => o.destroyed).ToList())
            {
                gone.transform.SetParent(null);
                foreach (var o in gone.Tree())
                    objects.Remove(o);
            }
            Input.heldLastFrame = new HashSet<KeyCode>(Input.held);
            if (sceneToLoad != null)
                Load(sceneToLoad.Value);
        }

        static void Collide()
        {
            var colliders = All<Collider>().ToList();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.GetComponent<Rigidbody>(), bodyB = b.GetComponent<Rigidbody>();
                    if (a.gameObject == b.gameObject || bodyA == null && bodyB == null)
                        continue;

                    var apart = a.transform.position - b.transform.position;
                    var overlap = (a.Extent + b.Extent) / 2;
                    for (int k = 0; k < 3; k++)
                        overlap[k] -= Math.Abs(apart[k]);
                    // Touching still counts, so a body resting on the ground stays one contact.
                    if (Math.Min(overlap.x, Math.Min(overlap.y, overlap.z)) < -1e-4f)
                    {
                        // A contact that ends just leaves the set, with no OnTriggerExit or
                        // OnCollisionExit sent, unlike in Unity.
                        contacts.Remove((a, b));
                        continue;
                    }

                    bool first = contacts.Add((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (first)
                        {
                            Send(a.gameObject, "OnTriggerEnter", b);
                            Send(b.gameObject, "OnTriggerEnter", a);
                        }
                        Send(a.gameObject, "OnTriggerStay", b);
                        Send(b.gameObject, "OnTriggerStay", a);
                        continue;
                    }
                    if (first)
                    {
                        Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }

                    // A body pressed into a box without one is pushed out along the axis of least overlap.
                    if (bodyA != null && bodyB != null)
                        continue;
                    var (body, side) = bodyA != null ? (bodyA, 1) : (bodyB, -1);
                    int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
                    var position = body.transform.position;
                    var velocity = body.velocity;
                    position[axis] += side * Math.Sign(apart[axis]) * overlap[axis];
                    velocity[axis] = 0;
                    body.transform.position = position;
                    body.velocity = velocity;
                }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // A load takes effect at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;

        public static void LoadScene(string sceneName)
        {
            int index = Engine.scenes.FindIndex(s => s.name == sceneName);
            // A scene missing from the list throws here. Unity logs an error instead and loads
            // nothing.
            if (index < 0)
                throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
            Engine.sceneToLoad = index;
        }
    }
}
