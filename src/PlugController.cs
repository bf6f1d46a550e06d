/*
 * Moves its own GameObject toward the mouse while the left button is held after a press near it,
 * using the same per-axis speed rule as Orquestator. Update only starts or stops following on
 * press and release, and FixedUpdate sets the Rigidbody2D velocity from the mouse offset and adds
 * up the distance travelled.
 */
using UnityEngine;

public class PlugController : MonoBehaviour
{
    public float _minSpeed = 1f;
    public float _maxSpeed = 5f;
    public float _maxDistanceSpeed = 10; //speed directly depends on mouse distance, preventing stops
    public float _minDistanceSpeed = 0.6f;
    public float offset = 10.02f;
    Vector2 _currentPosition;

    bool following;
    float distance; //distance from last frame to current
    
    // Start is called before the first frame update
    void Start()
    {
        _currentPosition = GetComponent<Transform>().position;
        following = false;
        distance = 0;
    }
    
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The press counts only when it lands within offset world units of this object.
            if ((Camera.main.ScreenToWorldPoint(Input.mousePosition) - GetComponent<Transform>().position).magnitude <= offset) // distancia del click a _plug

            {
                following = true;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            following = false;
        }
    }

    void FixedUpdate()
    {
        if (following)
        {
            float inputX = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - GetComponent<Transform>().position).x;
            float inputY = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - GetComponent<Transform>().position).y;

            float speedX = 0f;
            // Each axis is handled alone: offsets up to _minDistanceSpeed give no speed, larger
            // ones scale by _maxSpeed/_maxDistanceSpeed and are raised to at least _minSpeed; an
            // offset of 1 gives 0.5, raised to 1.
            if (System.Math.Abs(inputX) > _minDistanceSpeed)
            {
                speedX = inputX * _maxSpeed / _maxDistanceSpeed;

                if(System.Math.Abs(speedX) < _minSpeed)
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
            GetComponent<Rigidbody2D>().velocity = new Vector2(speedX, speedY);
            // The step since the last physics update is added, so distance is the total path
            // travelled while dragging.
            distance += Vector2.Distance(GetComponent<Transform>().position, _currentPosition);
            _currentPosition = GetComponent<Transform>().position;
        }
        else
        {
            // Zeroing velocity when not following keeps the plug from drifting after release.
            GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
        }
    }

}
