using UnityEngine;

public class LightBulbController : MonoBehaviour
{
    public GameObject _orquestator;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Marks the level completed when the plug's trigger enters the bulb; Orquestator then stops
    /// input and runs the ending.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Plug")
        {
            _orquestator.GetComponent<Orquestator>().compleated = true;
        }
    }

}
