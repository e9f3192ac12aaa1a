/*
 * Chunk thrown by the fire slime. It flies under physics until a ground check in FixedUpdate
 * succeeds, then swaps its flying visual for a flame visual and freezes in place. In either form,
 * touching a non-immune player deals damage through the S_Traps hit path.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class S_O_SplittedFlamingSlime : S_Traps
{
    [SerializeField]
    private GameObject flyingChunk;
    [SerializeField]
    private GameObject fireFlame;

    public int damage;

    private Rigidbody2D _rb;

    [SerializeField]
    private LayerMask whatIsGround;

    private const float k_GroundedRadius = 0.2f;
    private Collider2D[] colliders = new Collider2D[5];
    private int collideCount;
    private bool grounded;

    protected override void OnActivateTrap()
    {

    }

    protected override void UponActivationUpdateCall()
    {
        
    }

    protected override void Awake()
    {
        base.Awake();
        _rb = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if (!grounded)
        {
            // Any whatIsGround collider within 0.2 units of the pivot counts as ground; grounded
            // then stays true, so the swap happens once.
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
        flyingChunk.SetActive(false);
        fireFlame.SetActive(true);

        _rb.velocity = Vector2.zero;
        // With velocity and gravity zeroed, the flame stays where it landed.
        _rb.gravityScale = 0;
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        if (!_player.Immune) 
        {
            _player.TakeDamage(damage);
        }
    }
}
