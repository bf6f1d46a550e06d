using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class StartGame : MonoBehaviour
{
    private bool startLaunched;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The flag makes sure the scene-change coroutine starts only once.
        if (!startLaunched)
        {
            StartCoroutine(StartGameAfterVideo());
            startLaunched = true;
        }
    }
    IEnumerator StartGameAfterVideo()
    {
        // Waits for the video's whole length in seconds plus one second before loading Room_01, so
        // the video can finish first.
        yield return new WaitForSeconds((int)GetComponent<VideoPlayer>().length + 1);
        SceneManager.LoadScene("Room_01");
    }
}
