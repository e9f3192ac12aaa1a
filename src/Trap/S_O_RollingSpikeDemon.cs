/*
 * Boss-spawned hazard that falls under gravity and checks for ground each physics step. Once
 * grounded it stops its physics and rolls left moveLeftDistance in local space, then disables
 * itself. It has health: player bullets flash the sprite and subtract damage, and at zero health
 * it also disables itself. In both cases it calls SetCanLaunchAttack1(true) on its
 * S_EBoss_LordDread, whose ShootDamage is what it deals to the player. OnEnable resets colour,
 * health, gravity and grounded, so a disabled instance can be enabled again and repeat the fall.
 */
using System.Collections;
using UnityEngine;

public class S_O_RollingSpikeDemon : S_Traps
{
    [Header("On hit Feedback")]
    [SerializeField]
    private float feedbackDelay = 0.1f;

    [Header("Setting")]
    [SerializeField]
    private float Speed = 10f;
    [Space(10f)]
    [SerializeField]
    private Rigidbody2D thisRigidbody2D;
    [SerializeField]
    private float moveLeftDistance = 20f;
    [SerializeField]
    private float moveLeftSpeed = 2f;

    [SerializeField]
    private LayerMask whatIsGround;

    [SerializeField]
    private Color defaultColor;

    [SerializeField]
    private Color onHitColor;

    [SerializeField]
    private SpriteRenderer rollingSprite;

    private Coroutine coOnHit;

    [SerializeField]
    private int maxHealth;

    private S_EBoss_LordDread lordDreadInst;

    private const float k_GroundedRadius = 0.2f;
    /// <summary>
    /// Buffer for the non-allocating overlap query; only the returned count is read.
    /// </summary>
    private Collider2D[] colliders = new Collider2D[5];
    private int collideCount;
    private bool grounded;
    float lerpPrecision = 0.2f;
    private int currentHealth;

    private void OnEnable()
    {
        rollingSprite.color = defaultColor;
        currentHealth = maxHealth;
        thisRigidbody2D.gravityScale = 1f;
        grounded = false;
    }
    protected override void Awake()
    {
        base.Awake();
        // Replaces the serialized reference with the Rigidbody2D on this same object.
        thisRigidbody2D = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if (!grounded) 
        {
            // Any collider on whatIsGround within 0.2 units of the pivot counts as ground.
            // grounded then stays true, so OnTouchGround runs once per enable.
            collideCount = Physics2D.OverlapCircleNonAlloc(transform.position, k_GroundedRadius, colliders, whatIsGround);
            if (collideCount > 0)
            {
                grounded = true;
                OnTouchGround();
            }
        }
    }

    private IEnumerator IEOnHitFeedback()
    {
        rollingSprite.color = onHitColor;
        yield return new WaitForSeconds(feedbackDelay);
        rollingSprite.color = defaultColor;
    }

    public void Initialize(S_EBoss_LordDread _lordDreadInst)
    {
        // Only the first call takes effect; later calls keep the original boss.
        if (lordDreadInst == null) 
        {
            lordDreadInst = _lordDreadInst;
        }
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        _player.TakeDamage(lordDreadInst.ShootDamage);
    }

    protected override void OnAttackByPlayer(S_B_PlayerBullet _bullet)
    {
        // Stops the earlier flash so it cannot restore defaultColor partway through the new one.
        if (coOnHit != null) 
        {
            StopCoroutine(coOnHit);
        }
        coOnHit = StartCoroutine(IEOnHitFeedback());
        currentHealth -= _bullet.GetBulletDamage();

        // With maxHealth 5 and 2-damage bullets, health goes 5 → 3 → 1 → -1, so the third hit
        // disables it.
        if (currentHealth <= 0) 
        {
            lordDreadInst.SetCanLaunchAttack1(true);
            gameObject.SetActive(false);
        }
    }

    private IEnumerator IEMove()
    {
        float posToMoveX = transform.localPosition.x - moveLeftDistance;
        // MoveTowards never overshoots, so the loop ends exactly on the target. Local X 4 with the
        // default 20 ends at -16, which takes 10 s at speed 2.
        while (transform.localPosition.x > posToMoveX)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(posToMoveX, transform.localPosition.y, transform.localPosition.z), moveLeftSpeed * Time.deltaTime);
            yield return null;
        }
        lordDreadInst.SetCanLaunchAttack1(true);
        gameObject.SetActive(false);
    }

    private void OnTouchGround()
    {
        StartCoroutine(IEMove());
        // Zeroing velocity and gravity leaves the scripted roll as the only motion.
        thisRigidbody2D.velocity = Vector2.zero;
        thisRigidbody2D.gravityScale = 0;
    }
}
