/*
 * Keeps an A* agent at a guard post and chases the player when the player is within radius. Update
 * issues a new destination only when no path is pending and the agent has arrived or has no path,
 * so each chase target is the player's position at that moment rather than a live track. Facing is
 * set when a destination is chosen and applied to the sprite each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Pathfinding;

public class Guard : MonoBehaviour
{
    public float radius = 5f;
    public GameObject player;
    public Transform guardPos;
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
                    GuardBehaviour();
                }
            }
        }
        _spriteRend.flipX = !_isFacingRight;
    }
    void GuardBehaviour()
    {
        ai.destination = guardPos.position;
        ai.SearchPath();
        _isFacingRight = guardPos.position.x > transform.position.x;
    }
    void ChaseBehaviour()
    {
        ai.destination = player.transform.position;
        ai.SearchPath();
        _isFacingRight = player.transform.position.x > transform.position.x;
    }
}
