/*
 * A poison projectile that falls until it reaches ground, then stops, stays in place and plays its
 * landing animation. It damages the player on contact unless the player is immune. Before landing,
 * each FixedUpdate checks a circle of radius 0.2 against the ground layers. The first overlap sets
 * grounded, so the stop runs only once.
 */
using UnityEngine;

public class S_B_ChimeraPoisonBullet : S_Traps
{
    [SerializeField]
    private int damage = 1;

    [SerializeField, Space(10)]
    private Animator anim;

    [SerializeField]
    private LayerMask whatIsGround;
    /// <summary>
    /// A reusable buffer for the overlap check. Only the returned count is used.
    /// </summary>
    private Collider2D[] colliders = new Collider2D[5];
    const float k_GroundedRadius = .2f;

    private int collideCount = 0;
    private bool grounded = false;
    private Rigidbody2D thisRigidbody2D;

    void Start()
    {
        thisRigidbody2D = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
    
    }

    private void FixedUpdate()
    {
        if (!grounded)
        {
            collideCount = Physics2D.OverlapCircleNonAlloc(transform.position, k_GroundedRadius, colliders, whatIsGround);
            if (collideCount > 0)
            {
                grounded = true;
                OnTouchGround();
            }
        }
    }

    private void OnTouchGround()
    {
        thisRigidbody2D.velocity = Vector2.zero;
        // Gravity is zeroed as well as velocity, so the bullet stays where it landed instead of
        // falling again.
        thisRigidbody2D.gravityScale = 0;

        anim.SetTrigger("isGrounded");
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        if (!_player.Immune)
        {
            _player.TakeDamage(damage);
        }
    }
}
