/*
 * Builds each scene's objects in code and maps scene names to these builders, which run when a
 * load is applied. Make and Child create named objects and children under a parent, because the
 * scripts and tests find them by name. Room_01 also wires the plug, bulb, failure text, camera and
 * cord text into Orquestator, LightBulbController and CamaraFollow. All of this happens before
 * those scripts' Start runs in the next frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

/// <summary>
/// Builds the game's scenes in code, with the objects, names, tags and references that the scripts
/// look up, and registers them by name.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.Register("Intro", Intro);
        SceneManager.Register("Room_01", Room01);
        SceneManager.Register("Sandbox", Sandbox);
    }

    private static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        GameObject made = new GameObject(name);
        made.transform.position = new Vector3(x, y);
        // A null parent leaves the object at the root; Transform.Find only matches children whose
        // parent is this exact transform.
        made.transform.parent = parent?.transform;
        return made;
    }

    /// <summary>
    /// Children are placed at the origin, and their enabled flag is set at build time. Their names,
    /// such as light or bulbEmbeded, are the ones looked up through Transform.Find.
    /// </summary>
    private static T Child<T>(GameObject parent, string name, bool enabled) where T : Behaviour, new()
    {
        T component = Make(name, 0, 0, parent).AddComponent<T>();
        component.enabled = enabled;
        return component;
    }

    private static GameObject MakeCamera(float x, float y)
    {
        GameObject camera = Make("Main Camera");
        // A z of -10 puts the camera behind the scene. With the plug at the same x and y, Room_01
        // starts with the expected camera offset of (0, 0, -10).
        camera.transform.position = new Vector3(x, y, -10);
        // A size of 5 over a 1080-pixel-high screen gives 2 * 5 / 1080 world units per pixel, that
        // is 108 pixels per unit, which the tests use to turn offsets into mouse positions.
        camera.AddComponent<Camera>().orthographicSize = 5;
        return camera;
    }

    private static void Intro()
    {
        MakeCamera(0, 0);
        GameObject video = Make("Video");
        video.AddComponent<VideoPlayer>().length = 3.5;
        video.AddComponent<StartGame>();
    }

    private static void Room01()
    {
        // The camera and plug share (2, 2), so the screen centre (960, 540) lands on the plug.
        GameObject camera = MakeCamera(2, 2);
        GameObject plug = Make("Plug", 2, 2);
        // Only the Room_01 plug is tagged; the Sandbox plug keeps Untagged.
        plug.tag = "Plug";
        plug.AddComponent<Rigidbody2D>();
        plug.AddComponent<Collider2D>();
        Child<SpriteRenderer>(plug, "plug", true);
        Child<Light>(plug, "light", true);

        GameObject bulb = Make("Bulb", 40, 24);
        Collider2D trigger = bulb.AddComponent<Collider2D>();
        // With the plug collider's default radius of 0.5, contact begins when the two centres are
        // within 1.5 units. Because this collider is a trigger, both objects receive
        // OnTriggerEnter2D.
        trigger.radius = 1;
        trigger.isTrigger = true;
        Child<SpriteRenderer>(bulb, "bulb", true);
        // The embedded sprite and the light below start disabled; the ending test expects them on
        // once the level is completed.
        Child<SpriteRenderer>(bulb, "bulbEmbeded", false);
        Child<Light>(bulb, "light", false);

        GameObject failure = Make("Failure");
        failure.AddComponent<Text>().enabled = false;
        // The cord text starts empty until a script writes it.
        Text cord = Make("Cord").AddComponent<Text>();

        GameObject orquestatorObject = Make("Orquestator");
        orquestatorObject.AddComponent<AudioSource>();
        // Enabled but not playing; isPlaying only becomes true after Play is called.
        Child<AudioSource>(orquestatorObject, "Ending", true);
        GameObject credits = Make("Credits", 0, 0, orquestatorObject);
        Child<Canvas>(credits, "canvasImageCredits", false);
        Child<Canvas>(credits, "canvasTextCredits", false);
        Orquestator orquestator = orquestatorObject.AddComponent<Orquestator>();
        // References are set right after AddComponent and before the frame that sends Start, so
        // Start already sees them.
        orquestator._plug = plug;
        orquestator._bulb = bulb;
        orquestator._failure = failure;
        orquestator._camera = camera;
        orquestator._length = cord;

        LightBulbController bulbController = bulb.AddComponent<LightBulbController>();
        bulbController._orquestator = orquestatorObject;
        CamaraFollow follow = camera.AddComponent<CamaraFollow>();
        follow._plug = plug;
        follow._orquestator = orquestatorObject;
    }

    /// <summary>
    /// Sandbox has no collider, tag, bulb or Orquestator, only a movable plug and a light with its
    /// own heartbeat.
    /// </summary>
    private static void Sandbox()
    {
        MakeCamera(0, 0);
        GameObject plug = Make("Plug");
        plug.AddComponent<Rigidbody2D>();
        plug.AddComponent<PlugController>();
        GameObject light = Make("Light");
        light.AddComponent<Light>();
        light.AddComponent<LightHeartbeat>();
    }
}
