/*
 * Runs one round of the plug-and-bulb level: it turns mouse drags into plug velocity, spends cable
 * length as the plug travels, and drives the plug light's pulse, the cord sound's pitch and the
 * win or lose ending. Update only sets the following and playing flags, and FixedUpdate does all
 * the movement and light work from those flags. The compleated flag is the shared switch:
 * LightBulbController sets it when the plug touches the bulb, and CamaraFollow stops tracking once
 * it is true. Running out of cable clears playing without setting compleated, which leads to the
 * failure text and a scene reload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Orquestator : MonoBehaviour
{
    public GameObject _plug;
    public GameObject _bulb;
    public GameObject _failure;
    public GameObject _camera;

    public Text _length;
    public float _minSpeed = 1f;
    public float _maxSpeed = 5f;
    public float _maxDistanceSpeed = 10; //speed directly depends on mouse distance, preventing stops
    public float _minDistanceSpeed = 0.6f;
    public float _clickOffset = 10.02f;
    public float _initialPitch = 1f;
    public float _maxPitch = 1.2f;
    public float _maxLength = 20f;
    /// <summary>
    /// Travelled world distance is divided by this to get cable used, so with 5, moving 50 units
    /// uses 10 m of cable.
    /// </summary>
    public float _distanceLengthRatio = 5f;//ratio distance(m) / length(m) [meters recorridos vs metros de cable]

    /// <summary>
    /// Plug position at the previous physics step, used to add up the travelled distance step by
    /// step.
    /// </summary>
    private Vector2 _currentPlugPosition;

    public bool compleated;
    public bool zoomed;
    public bool offedfinished;
    public bool creditsLaunch;
    public bool retryLaunched;
    private bool following;
    private bool playing;
    /// <summary>
    /// Running total of plug travel since Start, not a per-frame value; cable use and light fading
    /// both read it.
    /// </summary>
    private float distance; //distance from last frame to current
    
    /// <summary>
    /// Separations above this are clamped, so beyond it the pulse is at its slowest.
    /// </summary>
    public float _maxSeparationAnimation = 30f;
    /// <summary>
    /// The light scale factor goes from this value with no cable used down to _minIntensityPS with
    /// all cable used.
    /// </summary>
    public float _maxIntensityPS = 1f;
    public float _minIntensityPS = 0.1f;

    public int _minSpotAngleLimit = 110;
    public float _minIntensityLimit = 2.5f;
    public int _maxSpotAngleLimit = 150;
    public float _maxIntensityLimit = 4.15f;
    private int _maxStepsLimit = 100;
    public int _minSpotAngle;
    public float _minIntensity;
    public int _maxSpotAngle;
    public float _maxIntensity;
    private int _maxSteps = 100;
    /// <summary>
    /// The pulse half-cycle ranges from _minSteps physics steps when the plug is at the bulb up to
    /// _maxStepsLimit at _maxSeparationAnimation or farther.
    /// </summary>
    private int _minSteps = 30;
    private int _step;
    private bool _glowing; // true: increasing intensity  -- false: decreasing intensity
    private AudioSource _cordSound;
    /// <summary>
    /// Plug-to-bulb distance, refreshed each physics step and clamped before it sets the pulse
    /// speed.
    /// </summary>
    private float separation;
    private float targetOrtho;

    // Start is called before the first frame update
    void Start()
    {
        _currentPlugPosition = _plug.transform.position;

        _length.text = string.Format("{0} m", _maxLength.ToString("0.0"));
        playing = true;
        following = false;
        distance = 0;
        // Starting separation; FixedUpdate recomputes it before it is used.
        separation = Vector2.Distance(_plug.transform.position, _bulb.transform.position);
        compleated = false;
        zoomed = false;
        offedfinished = false;

        _cordSound = this.GetComponent<AudioSource>();
        _cordSound.pitch = _initialPitch;

        //HeartBeat parameters
        _maxSteps = _maxStepsLimit;
        _glowing = true;
        _step = 0;
        //Default values
        Light lightComp = _plug.transform.Find("light").gameObject.GetComponent<Light>();
        lightComp.intensity = _minIntensity;
        lightComp.spotAngle = _minSpotAngle;
        // The real pulse ranges are recomputed each physics step from these limits and the cable
        // already used.
        _minSpotAngle = _minSpotAngleLimit;
        _minIntensity = _minIntensityLimit;
        _maxSpotAngle = _maxSpotAngleLimit;
        _maxIntensity = _maxIntensityLimit;
        targetOrtho = Camera.main.orthographicSize; 
    }

    // Update is called once per frame
    void Update()
    {
        // Once the bulb is reached, playing stays false, so no new drag can start.
        if (compleated)//se bloquea para todo movimiento
        {
            playing = false;
        }
        if (playing)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A drag starts only when the press lands within _clickOffset world units of the
                // plug.
                if ((Camera.main.ScreenToWorldPoint(Input.mousePosition) - _plug.transform.position).magnitude <= _clickOffset) // distancia del click a _plug

                {
                    following = true;
                }
            }
            // Releasing the button stops the drag; FixedUpdate then sets the plug velocity to
            // zero.
            if (Input.GetMouseButtonUp(0))
            {
                following = false;
                return;
            }
        }
        else
        {
            following = false;
        }
    }

    private void FixedUpdate() //used to change GO physical properties
    {
        // A stopped round is a win if compleated is set, otherwise the cable ran out.
        if (!playing)
        {
            if (compleated)
            {
                if (!offedfinished)
                {
                    // These one-time win steps freeze the plug, swap the plug sprite and light for
                    // the lit bulb sprite and light, and play the ending sound, guarded by
                    // offedfinished so they run once.
                    _plug.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition;
                    _plug.transform.Find("plug").gameObject.GetComponent<SpriteRenderer>().enabled = false;
                    _plug.transform.Find("light").gameObject.GetComponent<Light>().enabled = false;

                    _bulb.transform.Find("bulb").gameObject.GetComponent<SpriteRenderer>().enabled = false;
                    _bulb.transform.Find("bulbEmbeded").gameObject.GetComponent<SpriteRenderer>().enabled = true;
                    _bulb.transform.Find("light").gameObject.GetComponent<Light>().enabled = true;

                    transform.Find("Ending").gameObject.GetComponent<AudioSource>().Play();
                    offedfinished = true;
                }

                if (!zoomed)
                {
                    // The camera size is moved toward its current value plus 1, clamped to 1..17,
                    // at 3 units per second, while the camera slides toward a fixed point.
                    targetOrtho = Camera.main.orthographicSize;
                    targetOrtho -= -1;
                    targetOrtho = Mathf.Clamp(targetOrtho, 1f, 17f);
                    Camera.main.orthographicSize =
                    Mathf.MoveTowards(Camera.main.orthographicSize, targetOrtho, 3f * Time.deltaTime);

                    _camera.transform.position = Vector3.MoveTowards(_camera.transform.position,
                    new Vector3(23, 14, -10), 6 * Time.deltaTime);
                }

                // The creditsLaunch and retryLaunched guards keep each coroutine from starting
                // again on every physics step.
                if (!creditsLaunch)
                {
                    StartCoroutine(CreditsWait());
                    creditsLaunch = true;
                }
            }
            else
            {
                _failure.GetComponent<Text>().enabled = true;
                if (!retryLaunched)
                {
                    StartCoroutine(Reload());
                    retryLaunched = true;
                }
            }
            _cordSound.enabled = false;
        }
        if (following)
        {
            // Offset from the plug to the mouse in world units; each axis gets its own speed.
            float inputX = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - _plug.transform.position).x;
            float inputY = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - _plug.transform.position).y;

            float speedX = 0f;
            // With the defaults, an offset of 4 gives 4*5/10 = 2, an offset of 1 gives 0.5, which
            // is raised to 1 with its sign kept, and 0.6 or less gives 0, so the plug halts near
            // the cursor instead of jittering.
            if (System.Math.Abs(inputX) > _minDistanceSpeed)
            {
                speedX = inputX * _maxSpeed / _maxDistanceSpeed;

                if (System.Math.Abs(speedX) < _minSpeed)
                {
                    speedX = _minSpeed * (speedX < 0 ? -1 : 1);
                }
            }
            float speedY = 0f;
            if (System.Math.Abs(inputY) > _minDistanceSpeed)
            {
                speedY = inputY * _maxSpeed / _maxDistanceSpeed;

                if (System.Math.Abs(speedY) < _minSpeed)
                {
                    speedY = _minSpeed * (speedY < 0 ? -1 : 1);
                }
            }
            _plug.GetComponent<Rigidbody2D>().velocity = new Vector2(speedX, speedY);
            // The step from the previous position is added to the total, so only travel made while
            // dragging is counted.
            distance += Vector2.Distance(_plug.transform.position, _currentPlugPosition);
            _currentPlugPosition = _plug.transform.position;

            // With the defaults, 50 units travelled leave 20 - 50/5 = 10 m; at 0 the round stops
            // on the next physics step.
            float remainingLength = _maxLength - distance / _distanceLengthRatio;
            if (remainingLength < 0) remainingLength = 0;
            if (remainingLength == 0)
            {
                playing = false;
            }
            // Pitch rises as cable runs out: the sine of 180 degrees is 0 at full cable and of 90
            // degrees is 1 at none; with 10 of 20 m left the angle is 135, sine cubed about 0.354,
            // pitch about 1 + 0.354*0.2 = 1.07.
            float pitch = _initialPitch + (float)System.Math.Pow(System.Math.Sin((90 + (remainingLength / _maxLength) * 90) * (System.Math.PI / 180)), 3) * (_maxPitch - _initialPitch);
            _cordSound.pitch = pitch;
            _length.text = string.Format("{0} m", (_maxLength - distance / _distanceLengthRatio).ToString("0.0"));
        }
        else
        {
            _plug.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
        }

        // The plug light pulses only until the bulb is reached.
        if (!compleated)
        {
            _step++; //step is the inner variable that controls the frequency of the beat
            separation = Vector2.Distance(_plug.transform.position, _bulb.transform.position);
            if (separation > _maxSeparationAnimation) separation = _maxSeparationAnimation;

            //Calculamos todo si no se termina
            _maxSteps = _minSteps + (int)((_maxStepsLimit - _minSteps) * (separation / _maxSeparationAnimation));
            // All four ranges are scaled by 1 - 0.9 times the cable fraction used; with half the
            // cable used the factor is 0.55 and max intensity is 4.15*0.55, about 2.28.
            _maxIntensity = _maxIntensityLimit * (_maxIntensityPS - (_maxIntensityPS - _minIntensityPS) * (distance / _distanceLengthRatio / _maxLength));
            _minIntensity = _minIntensityLimit * (_maxIntensityPS - (_maxIntensityPS - _minIntensityPS) * (distance / _distanceLengthRatio / _maxLength));
            _maxSpotAngle = (int)(_maxSpotAngleLimit * (_maxIntensityPS - (_maxIntensityPS - _minIntensityPS) * (distance / _distanceLengthRatio / _maxLength)));
            _minSpotAngle = (int)(_minSpotAngleLimit * (_maxIntensityPS - (_maxIntensityPS - _minIntensityPS) * (distance / _distanceLengthRatio / _maxLength)));

            float maxMinDistanceIntensity = (_maxIntensity - _minIntensity) / _maxSteps * _step;
            float maxMinDistanceSpotAngle = (_maxSpotAngle - _minSpotAngle) / (float)_maxSteps * _step;
            float intensity = 0;
            int spotAngle = 0;
            if (_glowing)
            {
                intensity = _minIntensity + maxMinDistanceIntensity;
                spotAngle = _minSpotAngle + (int)maxMinDistanceSpotAngle;
            }
            else
            {
                intensity = _maxIntensity - maxMinDistanceIntensity;
                spotAngle = _maxSpotAngle - (int)maxMinDistanceSpotAngle;
            }
            // Checked with >= because _maxSteps can shrink below _step between steps; the
            // direction flips and the ramp restarts from the other end.
            if (_step >= _maxSteps)
            {
                _step = 0;
                _glowing = !_glowing;
            }
            Light lightComp = _plug.transform.Find("light").gameObject.GetComponent<Light>();
            lightComp.intensity = intensity;
            lightComp.spotAngle = spotAngle;
        }
    }

    /// <summary>
    /// Shows both credits canvases five seconds after the win.
    /// </summary>
    IEnumerator CreditsWait()
    {
        yield return new WaitForSeconds(5);
        GameObject credits = this.transform.Find("Credits").gameObject;
        credits.transform.Find("canvasImageCredits").gameObject.GetComponent<Canvas>().enabled = true;
        credits.transform.Find("canvasTextCredits").gameObject.GetComponent<Canvas>().enabled = true;
    }

    /// <summary>
    /// Reloads the active scene by name five seconds after the cable runs out, which restarts the
    /// round from Start.
    /// </summary>
    IEnumerator Reload()
    {
        yield return new WaitForSeconds(5);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);


    }
}
