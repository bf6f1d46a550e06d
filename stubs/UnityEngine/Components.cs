// Stand-in of the Unity engine: the components, UI, video and scene loading that the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity;
        public float spotAngle;
    }

    public class SpriteRenderer : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePosition = 3
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
    }

    // A circle around its object's position.
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.All<Camera>().FirstOrDefault();

        // Pixels from the bottom-left of a 1920 x 1080 screen, whose centre is the camera's x and y.
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float unit = 2 * orthographicSize / 1080;
            Vector3 at = transform.position;
            return new Vector3(at.x + (point.x - 960) * unit, at.y + (point.y - 540) * unit, at.z + point.z);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        // Seconds, set by the host.
        public double length;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>
    /// Scenes are code that the host registers by name; a load replaces every object at the end of the frame.
    /// </summary>
    public static class SceneManager
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static string active, pending;

        public static void Register(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string name) => pending = name;

        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void Apply()
        {
            if (pending == null) return;
            active = pending;
            pending = null;
            objects.Clear();
            Engine.Reset();
            scenes[active]();
        }
    }
}
