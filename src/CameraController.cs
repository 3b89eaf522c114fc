using UnityEngine;

/// <summary>
/// Holds a player reference but has no behaviour; Start and Update are empty.
/// </summary>
public class CameraController : MonoBehaviour
{
    public GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
