using UnityEngine;

/// <summary>
/// Pulses the attached Light between min and max intensity and spot angle, taking _maxSteps fixed
/// steps for each rise or fall.
/// </summary>
public class LightHeartbeat : MonoBehaviour
{
    public int _minSpotAngle = 80;
    public float _minIntensity = 20;
    public int _maxSpotAngle = 160;
    public float _maxIntensity = 42;
    private int _maxSteps = 100;
    private int _step;
    private bool _glowing; // true: increasing intensity  -- false: decreasing intensity

    // Start is called before the first frame update
    void Start()
    {
        _glowing = true;
        _step = 0;
        // Default values
        Light lightComp = this.GetComponent<Light>();
        lightComp.intensity = _minIntensity;
        lightComp.spotAngle = _minSpotAngle;


    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void FixedUpdate() //used to change GO physical properties
    {
        _step++; //step is the inner variable that controls the frequency of the beat
        // Intensity is float, so no cast is needed here; the spot-angle line casts to float to
        // avoid integer division, e.g. 80/100 would be 0.
        float maxMinDistanceIntensity = (_maxIntensity - _minIntensity) / _maxSteps * _step;
        float maxMinDistanceSpotAngle = (_maxSpotAngle - _minSpotAngle) / (float)_maxSteps * _step;
        float intensity = 0;
        int spotAngle = 0;
        if (_glowing)
        {
            intensity = _minIntensity + maxMinDistanceIntensity;
            // The angle offset is truncated to int because Light.spotAngle is set from an int
            // here.
            spotAngle = _minSpotAngle + (int)maxMinDistanceSpotAngle;
        }
        else
        {
            intensity = _maxIntensity - maxMinDistanceIntensity;
            spotAngle = _maxSpotAngle - (int)maxMinDistanceSpotAngle;
        }
        // After the final step of a half-beat the direction flips and the ramp restarts from the
        // opposite end, e.g. 20 up to 42, then 42 down to 20.
        if (_step >= _maxSteps)
        {
            _step = 0;
            _glowing = !_glowing;
        }
        Light lightComp = this.GetComponent<Light>();
        lightComp.intensity = intensity;
        lightComp.spotAngle = spotAngle;
    }

}
