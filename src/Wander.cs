using UnityEngine;
using Pathfinding;

/// <summary>
/// Picks a random point within the radius whenever the current path ends; the player is not
/// tracked.
/// </summary>
public class Wander : MonoBehaviour
{
    public float radius = 20f;
    public GameObject player;

    bool _isFacingRight;
    Transform _startTransform;
    SpriteRenderer _spriteRend;

    // Start is called before the first frame update

    IAstarAI ai;
    void Start()
    {
        ai = GetComponent<IAstarAI>();
        _spriteRend = GetComponentInChildren<SpriteRenderer>();

    }

    Vector3 WanderBehaviour()
    {
        Vector3 randomDirection = Random.insideUnitSphere * radius;
        // Zeroing z keeps the point on the XY floor of this 2D scene, within the radius.
        randomDirection.z = 0;
        randomDirection += ai.position;

        _isFacingRight = randomDirection.x > transform.position.x;

        return randomDirection;
    }


    // Update is called once per frame
    void Update()
    {
        if (!ai.pathPending)
        {
            if (ai.reachedEndOfPath || !ai.hasPath)
            {
                ai.destination = WanderBehaviour();
                ai.SearchPath();
            }
        }
        // Unlike Guard and Patrol, this flips when facing right without negation, so the sprite is
        // expected to face the other way.
        _spriteRend.flipX = _isFacingRight;
    }

}
