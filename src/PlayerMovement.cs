using UnityEngine;

/// <summary>
/// Sets velocity straight from raw input at a fixed 2.5 speed each physics step.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    private float _runSpeed = 2.5f;
    private Rigidbody2D _rb;
    private float _horizontal;
    private float _vertical;

    // Start is called before the first frame update
    void Start()
    {
        _rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        _horizontal = Input.GetAxisRaw("Horizontal");
        _vertical = Input.GetAxisRaw("Vertical");
    }

    private void FixedUpdate()
    {
        _rb.velocity = new Vector2((_horizontal * _runSpeed), (_vertical * _runSpeed));

    }
}
