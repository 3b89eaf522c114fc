using UnityEngine;

/// <summary>
/// Follows the player, keeping the offset the camera starts at.
/// </summary>
public class CameraController : MonoBehaviour
{
    public GameObject player;
    Vector3 _offset;
    // Start is called before the first frame update
    void Start()
    {
        _offset = transform.position - player.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = player.transform.position + _offset;
    }
}
