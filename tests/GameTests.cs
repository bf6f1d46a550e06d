/*
 * Drives the Room_01, Intro and Sandbox scenes through the engine's frame loop using queued mouse
 * input, and checks positions, texts, lights, sounds and scene changes. Load registers and applies
 * a scene, Drag presses on the plug and moves the cursor, and RunUntil steps frames up to a cap.
 * Each test starts with a load, which clears the previous scene's objects, coroutines and
 * contacts; time, however, keeps counting, so the tests only measure durations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private static GameObject Plug => GameObject.Find("Plug");
    private static Orquestator Orquestator => GameObject.Find("Orquestator").GetComponent<Orquestator>();
    private static string CordText => GameObject.Find("Cord").GetComponent<Text>().text;

    /// <summary>
    /// Registering again just overwrites the same entries; the frame applies the load and sends
    /// Start to the new behaviours.
    /// </summary>
    private static void Load(string scene)
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    // Presses at the screen's centre, on the plug, then holds the cursor dx, dy world units from it.
    private static void Drag(float dx, float dy)
    {
        // The screen centre maps to the camera's x and y, which in Room_01 is the plug's position.
        // At 108 pixels per unit, Drag(4, 0) moves the cursor to x = 960 + 432 = 1392.
        Input.Press(960, 540);
        Engine.Frame();
        Input.Move(960 + dx * 108, 540 + dy * 108);
        Engine.Frame();
    }

    private static void RunUntil(Func<bool> done)
    {
        // The cap of 5000 frames is 100 s of game time; the assertion afterwards turns a timeout
        // into a failure.
        for (int frame = 0; frame < 5000 && !done(); frame++) Engine.Frame();
        Assert.True(done());
    }

    private static bool On<T>(Transform parent, string child) where T : Behaviour =>
        parent.Find(child).GetComponent<T>().enabled;

    [Fact]
    public void IntroLoadsTheRoomOnceTheVideoAndASecondHavePassed()
    {
        Load("Intro");
        // The load frame plus 195 frames is 3.92 s, and 10 more frames reach 4.12 s. The switch to
        // Room_01 must happen within those last ten frames.
        Engine.Run(3.9f);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("Room_01", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PlugFollowsADragAndStopsOnRelease()
    {
        Load("Room_01");
        Drag(4, 0);
        Engine.Run(1);
        Assert.InRange(Plug.transform.position.x, 3.9f, 4.1f);
        Assert.Equal(2, Plug.transform.position.y);
        Input.Release();
        // Two frames let the release be seen before the resting position is recorded.
        Engine.Run(0.04f);
        Vector3 stopped = Plug.transform.position;
        Engine.Run(1);
        Assert.Equal(stopped, Plug.transform.position);
    }

    [Fact]
    public void PressOutOfReachStartsNothingAndSmallOffsetsKeepTheDeadZoneAndMinimumSpeed()
    {
        Load("Room_01");
        // Pressing 3 units right of the plug must move nothing for a whole second.
        Input.Press(960 + 3 * 108, 540);
        Engine.Run(1);
        Assert.Equal(new Vector3(2, 2), Plug.transform.position);
        Drag(0.5f, 1);
        // The 0.5-unit x offset must give no x speed, and the 1-unit y offset a speed of exactly
        // 1.
        Assert.Equal(new Vector2(0, 1), Plug.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void CordCountsDownByTheDistanceOverFiveAndThePitchRises()
    {
        Load("Room_01");
        AudioSource cordSound = Orquestator.GetComponent<AudioSource>();
        Drag(-8, 0);
        Engine.Run(5);
        // Each 5 units the plug moves left from x = 2 use one unit of the 20; for example, a plug
        // at x = -18 leaves 16.
        double remaining = 20 - (2 - Plug.transform.position.x) / 5;
        Assert.Equal(remaining, double.Parse(CordText.Split(' ')[0], CultureInfo.InvariantCulture), 0.06);
        // sin^3 of 90 to 180 degrees takes the pitch from 1 at a full cord to 1.2 at an empty one.
        float pitch = cordSound.pitch;
        // For example, 10 remaining gives sin 135° ≈ 0.7071, cubed ≈ 0.3536, so the pitch is about
        // 1.0707.
        Assert.Equal(1 + 0.2 * Math.Pow(Math.Sin((90 + remaining / 20 * 90) * Math.PI / 180), 3), pitch, 0.001);
        Engine.Run(10);
        Assert.InRange(cordSound.pitch, pitch + 0.05f, 1.2f);
    }

    [Fact]
    public void PlugLightPulsesWithinItsLimitsAndItsPeakFallsAsCordIsUsed()
    {
        Load("Room_01");
        Light light = Plug.transform.Find("light").GetComponent<Light>();
        List<(float intensity, float spotAngle)> full = Beat(light);
        Assert.InRange(full.Min(s => s.intensity), 2.5f, 2.55f);
        Assert.InRange(full.Max(s => s.intensity), 4.1f, 4.1501f);
        Assert.InRange(full.Min(s => s.spotAngle), 110, 111);
        Assert.Equal(150, full.Max(s => s.spotAngle));
        Drag(-8, 0);
        Engine.Run(5);
        Input.Release();
        // After the plug has moved far left, the peak intensity of a whole beat must stay below
        // 3.5.
        Assert.True(Beat(light).Max(s => s.intensity) < 3.5f);
    }

    // One whole beat while the plug is farther than 30 units from the bulb: 100 steps up, 100 down.
    private static List<(float intensity, float spotAngle)> Beat(Light light)
    {
        List<(float, float)> samples = new List<(float, float)>();
        for (int step = 0; step < 200; step++)
        {
            Engine.Frame();
            samples.Add((light.intensity, light.spotAngle));
        }
        return samples;
    }

    [Fact]
    public void ReachingTheBulbLightsItAndEndsTheLevelWithCredits()
    {
        Load("Room_01");
        // The offset 3.8 : 2.2 equals 38 : 22, pointing from the plug at (2, 2) toward the bulb at
        // (40, 24).
        Drag(3.8f, 2.2f);
        RunUntil(() => Orquestator.compleated);
        // One more frame lets the completion's effects show before they are checked.
        Engine.Frame();
        Transform plug = Plug.transform, bulb = GameObject.Find("Bulb").transform;
        Transform orquestator = Orquestator.transform, credits = orquestator.Find("Credits");
        Assert.Equal(RigidbodyConstraints2D.FreezePosition, Plug.GetComponent<Rigidbody2D>().constraints);
        Assert.False(On<SpriteRenderer>(plug, "plug") || On<Light>(plug, "light") || On<SpriteRenderer>(bulb, "bulb"));
        Assert.True(On<SpriteRenderer>(bulb, "bulbEmbeded") && On<Light>(bulb, "light"));
        Assert.True(orquestator.Find("Ending").GetComponent<AudioSource>().isPlaying);
        Camera camera = Camera.main;
        float away = Vector2.Distance(camera.transform.position, new Vector2(23, 14));
        Engine.Run(1);
        Assert.True(camera.orthographicSize > 7);
        Assert.True(Vector2.Distance(camera.transform.position, new Vector2(23, 14)) < away - 5);
        // The credits must still be hidden 4.8 s after this point and shown by 5.2 s.
        Engine.Run(3.8f);
        Assert.False(On<Canvas>(credits, "canvasImageCredits") || On<Canvas>(credits, "canvasTextCredits"));
        Engine.Run(0.4f);
        Assert.True(On<Canvas>(credits, "canvasImageCredits") && On<Canvas>(credits, "canvasTextCredits"));
    }

    [Fact]
    public void RunningOutOfCordFailsAndReloadsTheRoom()
    {
        Load("Room_01");
        Drag(-40, 0);
        Text failure = GameObject.Find("Failure").GetComponent<Text>();
        // Play ends only because the used cord is clamped at 0.
        RunUntil(() => failure.enabled);
        Assert.False(Orquestator.GetComponent<AudioSource>().enabled);
        Engine.Run(4.8f);
        // After 4.8 s the room has not been rebuilt, so the same Failure text is found; 0.4 s
        // later a fresh room has been built, with the plug back at (2, 2) and the full cord.
        Assert.Same(failure, GameObject.Find("Failure").GetComponent<Text>());
        Engine.Run(0.4f);
        Assert.False(GameObject.Find("Failure").GetComponent<Text>().enabled);
        Assert.Equal(new Vector3(2, 2), Plug.transform.position);
        Assert.Equal("20.0 m", CordText);
    }

    [Fact]
    public void CameraKeepsItsOffsetFromThePlug()
    {
        Load("Room_01");
        Drag(3, -2);
        for (int frame = 0; frame < 50; frame++)
        {
            Engine.Frame();
            // The offset is checked every frame, not only at the end, so the camera must never lag
            // behind the plug.
            Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position - Plug.transform.position);
        }
    }

    [Fact]
    public void LightHeartbeatRisesAndFallsOverAHundredStepsEachWay()
    {
        Load("Sandbox");
        Light light = GameObject.Find("Light").GetComponent<Light>();
        // The load frame plus 99 frames is 100 frames, the top of the beat at (42, 160). Each 50
        // frames then lower intensity by 11 and the angle by 40, that is 0.22 and 0.8 per frame.
        Engine.Run(1.98f);
        Assert.Equal((42f, 160f), (light.intensity, light.spotAngle));
        Engine.Run(1);
        Assert.Equal((31f, 120f), (light.intensity, light.spotAngle));
        Engine.Run(1);
        Assert.Equal((20f, 80f), (light.intensity, light.spotAngle));
    }

    [Fact]
    public void SandboxObjectFollowsADragAndStopsNearTheCursor()
    {
        Load("Sandbox");
        Drag(3, 0);
        Engine.Run(3);
        // The object must stop up to 0.6 units short of the cursor at x = 3, with its velocity set
        // back to zero.
        Assert.InRange(Plug.transform.position.x, 2.4f, 3);
        Assert.Equal(0, Plug.transform.position.y);
        Assert.Equal(new Vector2(0, 0), Plug.GetComponent<Rigidbody2D>().velocity);
    }
}
