/*
 * Loads the scene named by the first argument, or Intro when there is none. It then reads mouse
 * commands from standard input, hands each one to Input, runs engine frames, and prints a one-line
 * state summary after every command it accepts. Scenes must be registered before the first frame,
 * because that frame applies the pending load by running the registered builder.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// The host's part: loads a scene (Intro when none is named), then runs the mouse script read from
// standard input, one command a line, and prints what a player would see after each.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
SceneManager.LoadScene(args.Length > 0 ? args[0] : "Intro");
string line;
while ((line = Console.ReadLine()) != null)
{
    // A blank line leaves an empty array, so words[0] throws IndexOutOfRangeException and the line
    // is reported like any other unreadable one.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words[0])
        {
            // Each mouse command runs exactly one frame, because Input only exposes a press or
            // release in the frame after it is queued.
            case "press": Input.Press(float.Parse(words[1]), float.Parse(words[2])); Engine.Frame(); break;
            case "move": Input.Move(float.Parse(words[1]), float.Parse(words[2])); Engine.Frame(); break;
            case "release": Input.Release(); Engine.Frame(); break;
            // Runs seconds / 0.02 frames, rounded. For example, wait 1 runs 50 frames, while wait
            // 0.005 runs none but still prints the state.
            case "wait": Engine.Run(float.Parse(words[1])); break;
            default: throw new FormatException();
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.Error.WriteLine($"cannot read: {line}");
        continue;
    }
    Console.WriteLine(Describe());
}

static string On(bool on) => on ? "on" : "off";

// Reports the time and scene name for every scene; only Sandbox and Room_01 add object details,
// found by the names that Scenes gives them. Plug is looked up before the scene check, so it is
// null in Intro, where it is not read.
static string Describe()
{
    string scene = SceneManager.GetActiveScene().name;
    string seen = $"{Time.time:0.00} s {scene}";
    GameObject plug = GameObject.Find("Plug");
    if (scene == "Sandbox")
    {
        Light beat = GameObject.Find("Light").GetComponent<Light>();
        return $"{seen} | object {plug.transform.position} | light {beat.intensity:0.00} / {beat.spotAngle}";
    }
    if (scene != "Room_01") return seen;
    Transform bulb = GameObject.Find("Bulb").transform;
    Transform orquestator = GameObject.Find("Orquestator").transform;
    Transform credits = orquestator.Find("Credits");
    AudioSource cord = orquestator.GetComponent<AudioSource>();
    Light light = plug.transform.Find("light").GetComponent<Light>();
    Camera camera = Camera.main;
    return $"{seen} | plug {plug.transform.position} | cord {GameObject.Find("Cord").GetComponent<Text>().text}"
        + $" | pitch {cord.pitch:0.000} {On(cord.enabled)} | light {light.intensity:0.00} / {light.spotAngle}"
        + $" | camera {camera.transform.position} size {camera.orthographicSize:0.00}"
        + $" | failure {On(GameObject.Find("Failure").GetComponent<Text>().enabled)}"
        + $" | bulb light {On(bulb.Find("light").GetComponent<Light>().enabled)}"
        + $" | ending {On(orquestator.Find("Ending").GetComponent<AudioSource>().isPlaying)}"
        + $" | credits {On(credits.Find("canvasImageCredits").GetComponent<Canvas>().enabled)}"
        + $" / {On(credits.Find("canvasTextCredits").GetComponent<Canvas>().enabled)}";
}
