/*
 * Bomb that checks for ground every frame from Start, then freezes in place, waits explosionDelay
 * and plays the BombExplode animation. Touching a player deals damage unless the player is immune.
 * DestroyObject removes the bomb when called.
 */
using System.Collections;
using UnityEngine;

public class S_O_ShadowStalkerBullet1 : S_Traps
{
    [SerializeField]
    private Animator anim;

    [SerializeField]
    private float explosionDelay;

    [SerializeField]
    private LayerMask whatIsGround;

    [SerializeField]
    private Rigidbody2D thisRigidbody2D;

    private bool isGrounded;
    /// <summary>
    /// A smaller radius than the other hazards use, so the bomb must nearly touch ground before it
    /// counts as landed.
    /// </summary>
    private float k_GroundedRadius = 0.05f;
    private Collider2D[] colliders = new Collider2D[5];
    private int collideCount;
    public int damage;

    private void Start()
    {
        StartCoroutine(IECheckIfGrounded());
    }

    private IEnumerator IECheckIfGrounded()
    {
        // The check runs once per frame rather than per physics step. After it succeeds, the loop
        // still yields one more frame before the bomb freezes.
        while (!isGrounded) 
        {
            collideCount = Physics2D.OverlapCircleNonAlloc(transform.position, k_GroundedRadius, colliders, whatIsGround);
            if (collideCount > 0)
            {
                isGrounded = true;
            }
            yield return null;
        }
        thisRigidbody2D.velocity = Vector2.zero;
        thisRigidbody2D.gravityScale = 0f;
        StartCoroutine(IEExplodeBomb());
    }

    private IEnumerator IEExplodeBomb()
    {
        yield return new WaitForSeconds(explosionDelay);
        anim.Play("BombExplode");
    }

    private void DestroyObject()
    {
        Destroy(gameObject);
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        if (!_player.Immune) 
        {
            _player.TakeDamage(damage);
        }
    }
}
