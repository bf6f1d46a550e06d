// Stand-in of the Unity engine: scene objects, behaviours, coroutines, time, the mouse and the frame
// loop, with only what the game's scripts call and what a host needs to build scenes and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        // New objects belong to the scene being built or played.
        public GameObject(string name)
        {
            this.name = name;
            SceneManager.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // The first object of the loaded scene with this name.
        public static GameObject Find(string name) => SceneManager.objects.FirstOrDefault(o => o.name == name);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Transform parent { get; set; }

        // A direct child by name.
        public Transform Find(string name) =>
            SceneManager.objects.FirstOrDefault(o => o.transform.parent == this && o.name == name)?.transform;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the routine at once to its first yield; the frame loop resumes it when its wait is over.
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        internal static int frameCount;

        public static float deltaTime => 0.02f;
        // Seconds since the host started running frames.
        public static float time => frameCount * deltaTime;
    }

    public static class Input
    {
        private static bool pressed, released, down, up;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        // The host's mouse, in screen pixels; a press or release is seen in the frame that follows.
        public static void Move(float x, float y) => mousePosition = new Vector3(x, y);

        public static void Press(float x, float y)
        {
            Move(x, y);
            pressed = true;
        }

        public static void Release() => released = true;

        internal static void NextFrame()
        {
            down = pressed;
            up = released;
            pressed = released = false;
        }
    }

    /// <summary>
    /// The host's frame loop: frames of 0.02 s, each with one fixed step, in Unity's order.
    /// </summary>
    public static class Engine
    {
        private class Routine
        {
            public IEnumerator steps;
            public float until;
        }

        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            // A scene the host loaded between frames is built first; one a script loads, at the end.
            SceneManager.Apply();
            Time.frameCount++;
            Input.NextFrame();
            List<MonoBehaviour> behaviours = All<MonoBehaviour>();
            List<MonoBehaviour> fresh = behaviours.FindAll(b => !b.started);
            fresh.ForEach(b => b.started = true);
            Send(fresh, "Start");
            Send(behaviours, "FixedUpdate");
            Physics();
            Send(behaviours, "Update");
            foreach (Routine routine in routines.FindAll(r => r.until <= Time.time + 0.001f))
            {
                if (!Advance(routine)) routines.Remove(routine);
            }
            Send(behaviours, "LateUpdate");
            SceneManager.Apply();
        }

        internal static List<T> All<T>() where T : Component =>
            SceneManager.objects.SelectMany(o => o.components).OfType<T>().ToList();

        internal static void StartCoroutine(IEnumerator steps)
        {
            Routine routine = new Routine { steps = steps };
            if (Advance(routine)) routines.Add(routine);
        }

        // A new scene ends the old one's coroutines and contacts.
        internal static void Reset()
        {
            routines.Clear();
            touching.Clear();
        }

        private static bool Advance(Routine routine)
        {
            if (!routine.steps.MoveNext()) return false;
            routine.until = Time.time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime);
            return true;
        }

        // Messages are found by name, private ones included.
        private static void Send(IEnumerable<MonoBehaviour> behaviours, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        // Bodies move by their velocity; colliders that begin to overlap, one of them a trigger, tell both objects.
        private static void Physics()
        {
            foreach (Rigidbody2D body in All<Rigidbody2D>())
            {
                if (body.constraints == RigidbodyConstraints2D.FreezePosition) continue;
                body.transform.position += new Vector3(body.velocity.x, body.velocity.y) * Time.deltaTime;
            }
            List<Collider2D> colliders = All<Collider2D>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (Vector2.Distance(a.transform.position, b.transform.position) > a.radius + b.radius)
                    {
                        touching.Remove((a, b));
                    }
                    else if (touching.Add((a, b)) && (a.isTrigger || b.isTrigger))
                    {
                        Send(a.gameObject.components.OfType<MonoBehaviour>(), "OnTriggerEnter2D", b);
                        Send(b.gameObject.components.OfType<MonoBehaviour>(), "OnTriggerEnter2D", a);
                    }
                }
            }
        }
    }
}
