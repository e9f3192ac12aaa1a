/*
 * Falling spike that checks for ground within a small circle each physics step. Once grounded it
 * freezes its rigidbody, slides left moveLeftDistance in local space and then destroys itself.
 * Touching a player deals the serialized damage through the S_Traps hit path.
 */
using System.Collections;
using UnityEngine;

public class S_O_RoyalPainSpike : S_Traps
{
    [SerializeField]
    private Rigidbody2D thisRigidbody2D;
    [SerializeField]
    private float moveLeftDistance = 5f;
    [SerializeField]
    private float moveLeftSpeed = 2f;

    [SerializeField]
    private int damage;

    [SerializeField]
    private LayerMask whatIsGround;

    private const float k_GroundedRadius = 0.2f;
    private Collider2D[] colliders = new Collider2D[5];
    private int collideCount;
    private bool grounded;

    private void FixedUpdate()
    {
        if (!grounded)
        {
            // Once any ground collider is found, grounded stays true, so OnTouchGround and its
            // move coroutine start only once.
            collideCount = Physics2D.OverlapCircleNonAlloc(transform.position, k_GroundedRadius, colliders, whatIsGround);
            if (collideCount > 0)
            {
                grounded = true;
                OnTouchGround();
            }
        }
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        _player.TakeDamage(damage);
    }

    private IEnumerator IEMove()
    {
        // The target is relative to the landing point: local X 2 with the default 5 gives -3,
        // reached in 2.5 s at speed 2.
        float posToMoveX = transform.localPosition.x - moveLeftDistance;
        while (transform.localPosition.x > posToMoveX)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(posToMoveX, transform.localPosition.y, transform.localPosition.z), moveLeftSpeed * Time.deltaTime);
            yield return null;
        }
        Destroy(gameObject);
    }

    private void OnTouchGround()
    {
        thisRigidbody2D.velocity = Vector2.zero;
        thisRigidbody2D.gravityScale = 0;
        StartCoroutine(IEMove());
    }
}
