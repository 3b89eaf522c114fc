/*
 * Moves an A* agent through patrolWaypoints in order and switches to chasing the player inside
 * radius, with a new destination chosen only when no path is pending and the agent has arrived or
 * has no path. Facing follows the chosen destination and is applied through flipX each frame.
 */
using UnityEngine;
using Pathfinding;

public class Patrol : MonoBehaviour
{
    public float radius = 10f;
    public GameObject player;
    public Transform[] patrolWaypoints;
    int _destPoint = 0;
    bool _isFacingRight;
    SpriteRenderer _spriteRend;
    IAstarAI ai;

    // Start is called before the first frame update
    void Start()
    {
        ai = GetComponent<IAstarAI>();
        _spriteRend = GetComponentInChildren<SpriteRenderer>();

    }

    // Update is called once per frame
    void Update()
    {
        if (Vector3.Distance(player.transform.position, transform.position) <= radius)
        {
            if (!ai.pathPending && (ai.reachedEndOfPath || !ai.hasPath))
            {
                ChaseBehaviour();
            }
        }
        else
        {
            if (!ai.pathPending)
            {
                if (ai.reachedEndOfPath || !ai.hasPath)
                {
                    PatrolBehaviour();
                }
            }
        }
        _spriteRend.flipX = !_isFacingRight;
    }
    void PatrolBehaviour()
    {
        if (patrolWaypoints.Length == 0)
            return;

        ai.destination = patrolWaypoints[_destPoint].position;
        ai.SearchPath();
        _isFacingRight = patrolWaypoints[_destPoint].position.x > transform.position.x;
        // The index advances after the destination is set and wraps to zero after the last
        // waypoint, e.g. with three points the order is 0, 1, 2, 0; an empty array leaves the
        // agent without a patrol destination.
        if (_destPoint >= patrolWaypoints.Length - 1)
            _destPoint = 0;
        else
            _destPoint++;
    }
    void ChaseBehaviour()
    {
        ai.destination = player.transform.position;
        ai.SearchPath();
        _isFacingRight = player.transform.position.x > transform.position.x;
    }
}
