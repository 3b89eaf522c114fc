/*
 * Drives the player: reads axis input each frame, sets the Rigidbody2D velocity in FixedUpdate,
 * and tracks health and evolution points shown on the health and evolution bars. Enemy-tagged
 * collisions cost health, and eating an Enemy-tagged trigger target restores health, adds
 * evolution points and calls that target's DeathUpdate.OnDeath. Evolution thresholds raise run
 * speed and maximum health once per tier. Start must run before the bars are used, since it sets
 * both maxima.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterController : MonoBehaviour
{
    private Rigidbody2D _rb;
    private float _horizontal;
    private float _vertical;

    private float _runSpeed = 3f;
    private int _health;
    private int _maxHealth;

    private int _evolutionPoints;
    private int _maxEvolutionPoints;

    private bool _hit;
    private float _contactTime;

    bool _tier2;
    bool _tier3;

    public GameObject healthBar;
    public GameObject evolutionBar;
    // Start is called before the first frame update
    SpriteRenderer _spriteRenderer;

    void Start()
    {
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        _maxHealth = 100;
        _health = _maxHealth;
        _maxEvolutionPoints = 100;
        _rb = GetComponent<Rigidbody2D>();
        healthBar.GetComponent<HealthBar>().SetMaxHealth(_maxHealth);
        evolutionBar.GetComponent<EvolutionBar>().SetMaxEvolution(_maxEvolutionPoints);
    }

    // Update is called once per frame
    void Update()
    {
        // The flags make each tier fire once; with +5 per meal, tier 2 triggers at 35 points and
        // tier 3 at 70. Because of the else-if, both cannot trigger in one frame, so a jump past
        // 66 reaches tier 3 one frame after tier 2.
        if (_evolutionPoints >= 33 && !_tier2 && !_tier3)
        {
            _tier2 = true;
            _runSpeed++;
            _maxHealth += 50;
            healthBar.GetComponent<HealthBar>().SetMaxHealth(_maxHealth);
        }
        else if (_evolutionPoints >= 66 && !_tier3)
        {
            _tier3 = true;
            _runSpeed++;
            _maxHealth += 50;
            healthBar.GetComponent<HealthBar>().SetMaxHealth(_maxHealth);
        }


        _horizontal = Input.GetAxisRaw("Horizontal");
        _vertical = Input.GetAxisRaw("Vertical");
        healthBar.GetComponent<HealthBar>().SetHealth(_health);
        evolutionBar.GetComponent<EvolutionBar>().SetEvolution(_evolutionPoints);

        // Mirrors the sprite by the sign of the local x scale; zero input keeps the last facing.
        if (_horizontal < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (_horizontal > 0)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }

        // After the hit on entry, each further full second of enemy contact costs another 10
        // health.
        if (_hit)
        {
            _contactTime += Time.deltaTime;
            if (_contactTime >= 1)
            {
                TakeDamage(10);
                _contactTime = 0f;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(0);
        }
    }

    private void FixedUpdate()
    {
        // Above _runSpeed the velocity is rescaled to exactly _runSpeed in its current direction;
        // otherwise it is rebuilt from raw input, so diagonal input at speed 3 gives a magnitude
        // of about 4.24.
        if (_rb.velocity.magnitude > _runSpeed)
        {
            _rb.velocity = _rb.velocity.normalized;
            _rb.velocity *= _runSpeed;
        }
        else
        {
            _rb.velocity = new Vector2(_horizontal * _runSpeed, _vertical * _runSpeed);
        }

        if (Input.GetMouseButton(0))
        {
            Eat();
        }
    }

    public void TakeDamage(int damage)
    {
        _health -= damage;
        if (_health < 0)
        {
            _health = 0;
        }
    }

    public void Eat()
    {
        // Healing adds 20 and clamps, e.g. 90 of 100 becomes 100; evolution adds 5 up to its
        // maximum.
        if (_target != null)
        {
            if (_health < _maxHealth)
            {
                _health += 20;
                if (_health > _maxHealth)
                {
                    _health = _maxHealth;
                }
            }

            if (_evolutionPoints < _maxEvolutionPoints)
            {
                _evolutionPoints += 5;
                if (_evolutionPoints > _maxEvolutionPoints)
                {
                    _evolutionPoints = _maxEvolutionPoints;
                }
            }
            _target.GetComponent<DeathUpdate>().OnDeath();
            // Clearing the target makes another meal wait for a new OnTriggerStay2D with an
            // Enemy-tagged object.
            _target = null;
        }
        
    }

    GameObject _target;

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            _target = collision.gameObject;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        
        if (collision.gameObject.tag == "Enemy")
        {
            TakeDamage(10);
            _hit = true;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            _hit = false;
        }
    }
}
