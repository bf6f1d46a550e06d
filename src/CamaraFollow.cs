using UnityEngine;

/// <summary>
/// Keeps the camera at its starting offset from the plug, and stops following once the level is
/// completed so the ending zoom can move it.
/// </summary>
public class CamaraFollow : MonoBehaviour
{
    public GameObject _orquestator;
    public GameObject _plug;
    private Vector3 offset;

    void Start()
    {
        offset = transform.position - _plug.transform.position;

    }
    // Update is called once per frame
    void LateUpdate() // no procesadores antes de que se haya procesado el movimiento de los GO
    {
        if (!_orquestator.GetComponent<Orquestator>().compleated)
        {
            transform.position = _plug.transform.position + offset;
        }
    }
}
