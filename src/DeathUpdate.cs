/*
 * Puts an enemy into a dead state and brings it back later: OnDeath disables its pathfinding and
 * circle collider and shows deathSprite, and Update counts down _respawnCD seconds (15) while dead
 * before calling Respawn. Respawn re-enables both, requests a fresh path and restores liveSprite.
 */
using UnityEngine;

public class DeathUpdate : MonoBehaviour
{
    CircleCollider2D _col;
    Pathfinding.AIPath _aiPath;
    // Start is called before the first frame update

    bool _dead;
    float _timeLeft;

    float _respawnCD = 15f;

    public Sprite liveSprite;
    public Sprite deathSprite;
    void Start()
    {
        _aiPath = GetComponent<Pathfinding.AIPath>();
        _col = GetComponent<CircleCollider2D>();
        _timeLeft = _respawnCD;
    }

    // Update is called once per frame
    void Update()
    {
        if (_dead)
        {
            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0)
            {
                // Resetting the timer before respawning gives the next death a full countdown.
                _timeLeft = _respawnCD;
                Respawn();
            }
        }
    }

    public void OnDeath()
    {
        _dead = true;
        _aiPath.enabled = false;
        _col.enabled = false;
        GetComponentInChildren<SpriteRenderer>().sprite = deathSprite;
    }

    void Respawn()
    {
        _dead = false;
        _aiPath.enabled = true;
        _aiPath.SearchPath();
        _col.enabled = true;
        GetComponentInChildren<SpriteRenderer>().sprite = liveSprite;
    }
}
