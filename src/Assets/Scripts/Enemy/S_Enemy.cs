/*
 * A base enemy whose life is driven by trigger contacts with level objects. An activator trigger
 * makes it vulnerable, gives it a Rigidbody2D, and starts a per-frame loop and a repeating attack
 * loop. A deactivator makes it immune again and stops those loops after a delay. Player contact
 * trades body damage, and player bullets deal damage and give score once on a kill.
 * InitiliazeEnemy has to come first, because it sets the level manager and the stats these paths
 * read. On death the enemy drops a potion, gets flung and spun, and calls the subclass hook.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class S_Enemy : S_Unit
{
    #region Local Variables
    [Header("Debug")]
    [SerializeField] private bool debugMode;

    [Header("")]
    [SerializeField] private bool affectedByGravity;

    [Header("Death rotation stats")]
    [SerializeField] protected float flyOverSpeed = 10f;
    [SerializeField] protected float knockbackSpeed = 13.5f;
    [SerializeField] protected float rotationSpeeds = -1000f;

    /// <summary>
    /// When DeactivateEnemyLogic gets no delay, it waits this many seconds before stopping the
    /// loops.
    /// </summary>
    private const float delayDeactivate = 1f;

    [Header("Angle Adjust for Death")]
    [SerializeField] protected float minFlyThreshold = 0.85f;
    [SerializeField] protected float maxFlyThreshold = 1.55f;

    // ground checking
    private float k_GroundedRadius = .02f;
    /// <summary>
    /// The buffer holds at most 5 hits, but any hit at all counts as grounded.
    /// </summary>
    private Collider2D[] colliders = new Collider2D[5];
    private int collideCount;

    /// <summary>
    /// gaveScore keeps GiveScore from adding score more than once for the same enemy.
    /// </summary>
    protected bool gaveScore;
    protected bool deathSpinning;
    protected bool attackOnce;
    /// <summary>
    /// The per-frame loop checks isActivated on every pass, and IEAttack checks it each time it
    /// starts.
    /// </summary>
    protected bool isActivated;
    protected bool isGrounded;

    protected EnemiesInfos thisEnemyInfo;
    protected Rigidbody2D thisRigidbody2D;
    protected LevelManagers levelManagerInst;
    #endregion

    #region Abstract Functions
    protected abstract void OnActivateEnemy();
    protected abstract void OnDeActivateEnemy();
    protected abstract void OnEnemyUnitDestroyed();
    #endregion

    #region Protected Functions
    protected void SetGroundedRadius(float extraRadius)
    {
        k_GroundedRadius = extraRadius;
    }
    #endregion

    #region Monobehaviour
    void Start()
    {
        gaveScore = false;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // Destroyer and trap contacts are ignored here. A front offscreen destroyer removes the
        // enemy only if it is already dead.
        S_LevelObject levelObject = collision.GetComponent<S_LevelObject>();
        if (levelObject != null)
        {
            switch (levelObject.levelObjectType)
            {
                case LevelObjectType.PLATFORMDESTROYER:
                case LevelObjectType.DEACTIVATEDESTROYER:
                case LevelObjectType.FRONTALDESTROYER:
                case LevelObjectType.TRAPS:
                    break;
                case LevelObjectType.FRONTOFFSCREENDESTROYER:
                    DestroyEnemy();
                    break;
                case LevelObjectType.PLAYER:
                    // Objects typed as PLAYER or PLAYER_BULLET are cast directly to S_Player or
                    // S_Bullet.
                    HitPlayerLogic((S_Player)levelObject);
                    break;
                case LevelObjectType.PLAYER_BULLET:
                    OnHitByPlayerBullet((S_Bullet)levelObject);
                    break;
                case LevelObjectType.ENEMY_ACTIVATOR:
                    ActivateEnemyLogic();
                    break;
                case LevelObjectType.ENEMY_DEACTIVATOR:
                    StartCoroutine(DeactivateEnemyLogic());
                    break;
            }
        }
    }
    #endregion

    #region Public Functions
    public void InitiliazeEnemy(LevelManagers _inst, EnemiesInfos _enemyInfo, bool _debugMode = false)
    {
        levelManagerInst = _inst;
        thisEnemyInfo = _enemyInfo;
        // Enemies stay immune until ActivateEnemyLogic clears the flag.
        SetImmune(true);
        SetHealth(thisEnemyInfo.hp);
        SetBodyDamage(thisEnemyInfo.bodyDamage);
        SetShootDamage(thisEnemyInfo.shootDamage);
        SetAttackCoolDown(thisEnemyInfo.attackCoolDown);
        SetAttackDisabled(thisEnemyInfo.attackDisabledAtFirst);
        // The enemy info overrides the inspector's gravity setting.
        this.affectedByGravity = thisEnemyInfo.affectedByGravity;
        this.attackOnce = thisEnemyInfo.attackOnce;
        this.CanAttack = thisEnemyInfo.canAttack;
        debugMode = _debugMode;
    }
    #endregion

    #region Private Logic Functions
    IEnumerator IEUpdate()
    {
        while (isActivated)
        {
            // Grounding callbacks fire only when the state changes, so OnGrounded and OnExitGround
            // each run once per landing or takeoff.
            if (affectedByGravity && levelManagerInst != null)
            {
                // check if ground
                collideCount = Physics2D.OverlapCircleNonAlloc(transform.position, k_GroundedRadius, colliders, levelManagerInst.whatIsGroundLayer);

                if (collideCount > 0)
                {
                    if (!isGrounded)
                    {
                        OnGrounded();
                        isGrounded = true;
                    }
                }
                else
                {
                    if (isGrounded)
                    {
                        OnExitGround();
                        isGrounded = false;
                    }
                }
            }

            if (deathSpinning)
            {
                // At the default -1000 degrees per second, the enemy turns about 16.7 degrees per
                // frame at 60 fps, with the negative sign turning it clockwise.
                transform.RotateAround(transform.position, Vector3.forward, rotationSpeeds * Time.deltaTime);
            }

            // Subclasses get a hook that runs every frame while the enemy is active.
            UponActivationUpdateCall();

            yield return null;
        }
    }
    #endregion

    #region Protected Functions
    protected void PlayIdleAnim()
    {
        anim.Play("Idle");
    }

    protected void PlayMoveAnim()
    {
        anim.Play("Move");
    }

    protected void PlayAttackAnim()
    {
        anim.Play("Attack");
    }

    protected void PlayDeathAnim()
    {
        anim.SetTrigger("Die");
    }
    #endregion

    #region Public Functions
    public void GiveScore()
    {
        if (!gaveScore)
        {
            // The multiplier is raised before the score is added for this enemy type.
            levelManagerInst.levelScoreManagerInst.AddCurrentMultiplier();
            levelManagerInst.IncreaseScore(thisEnemyInfo.enemyType);
            gaveScore = true;
        }
    }
    #endregion

    #region Protected Virtural Functions
    protected virtual void OnHitPlayer(S_Player _player) { }

    protected virtual void OnExitGround()
    {
        thisRigidbody2D.gravityScale = 1f;
    }

    protected virtual void OnGrounded()
    {
        // Turning gravity off and clearing vertical velocity keeps a grounded enemy from sinking
        // or bouncing.
        thisRigidbody2D.gravityScale = 0f;
        Vector3 velocity = thisRigidbody2D.velocity;
        velocity.y = 0;
        thisRigidbody2D.velocity = velocity;
    }

    protected virtual void UponActivationUpdateCall() { }

    protected virtual void OnAttackByPlayer() { }
    #endregion

    #region Override
    protected override void OnUnitDestroyed()
    {
        // The potion drop is skipped when no level manager was set, but the death physics and the
        // subclass hook still run.
        if (levelManagerInst != null)
            levelManagerInst.DropPotion(transform);
        EnemyDeathLogic();
        OnEnemyUnitDestroyed();
    }

    protected void SetDeactivateEnemy()
    {
        // Passing 0 makes immunity and OnDeActivateEnemy happen at once. The loops then stop after
        // a zero-second wait.
        StartCoroutine(DeactivateEnemyLogic(0));
    }
    #endregion

    #region Private Functions
    void DestroyEnemy()
    {
        if (IsDead) Destroy(gameObject);
    }

    void OnHitByPlayerBullet(S_Bullet _bullet)
    {
        // Damage is applied first, so the checks that follow see the result. A surviving, active
        // enemy reacts to the hit, a kill on an active enemy gives score, and the slash effect
        // plays in every case.
        TakeDamage(_bullet.GetBulletDamage());
        if (!IsDead && isActivated) OnAttackByPlayer();
        if (IsDead && isActivated) GiveScore();
        levelManagerInst.currentCharacterLogicInst.PlayEnemySlashEffect(transform.position + Vector3.up);
    }

    void EnemyDeathLogic()
    {
        deathSpinning = true;
        // thisRigidbody2D is assigned in ActivateEnemyLogic. The upward impulse is applied, then
        // the velocity is scaled by 1.5, then the sideways push is added, and gravity is turned on
        // so the enemy falls away.
        thisRigidbody2D.AddForce(transform.up * Random.Range(flyOverSpeed * minFlyThreshold, flyOverSpeed * maxFlyThreshold), ForceMode2D.Impulse);
        thisRigidbody2D.velocity *= 1.5f;
        thisRigidbody2D.AddForce(transform.right * Random.Range(knockbackSpeed * minFlyThreshold, knockbackSpeed * maxFlyThreshold), ForceMode2D.Impulse);
        thisRigidbody2D.gravityScale = 1f;
    }

    void HitPlayerLogic(S_Player _player)
    {
        if (IsDead)
            return;
        // A normal hit either damages the player or uses up their shield, and in both cases the
        // enemy takes the player's BodyDamage. A super-invulnerable player instead kills the enemy
        // with 9999999 damage and gets the score.
        if (!_player.Immune && !_player.IsSuperInvulnerable)
        {
            if (!_player.IsShielded)
            {
                _player.TakeDamage(bodyDamage);
            }
            else
            {
                _player.OnDeactivateShield();
            }
            TakeDamage(_player.BodyDamage);
        }
        if (_player.IsSuperInvulnerable)
        {
            TakeDamage(9999999);
            GiveScore();
        }

        // OnHitPlayer runs on every contact that gets past the IsDead check, even when the player
        // was immune.
        OnHitPlayer(_player);
    }

    // Enemy will begin attacking and moving (if it can).
    void ActivateEnemyLogic()
    {
        // The guard makes activation happen only once, and never after death.
        if (!isActivated && !IsDead)
        {
            levelManagerInst.OnEnemyActivated();

            SetImmune(false);

            #region Assign Rigidbody
            // A Rigidbody2D is added if the enemy does not already have one, so the physics code
            // always has one to use.
            thisRigidbody2D = transform.GetComponent<Rigidbody2D>();
            if (thisRigidbody2D == null)
                thisRigidbody2D = gameObject.AddComponent<Rigidbody2D>();
            #endregion

            if (!affectedByGravity)
                thisRigidbody2D.gravityScale = 0;
            else
                thisRigidbody2D.gravityScale = 1;

            isActivated = true;
            // The two loops start before OnActivateEnemy, so subclass setup runs with isActivated
            // already true.
            StartCoroutine(IEUpdate());
            StartCoroutine(IEAttack());
            OnActivateEnemy();
        }
    }

    // Attack will be stopped, enemy will leave stage via moving if enemy has moving statements
    IEnumerator DeactivateEnemyLogic(float? _delay = null)
    {
        SetImmune(true);
        OnDeActivateEnemy();
        // The ENEMY_DEACTIVATOR trigger passes no delay, so it waits delayDeactivate (1 s).
        if (_delay != null)
            yield return new WaitForSeconds((float)_delay);
        else
            yield return new WaitForSeconds(delayDeactivate);
        // Clearing this flag ends IEUpdate at its next check and keeps IEAttack from continuing
        // after its current cycle.
        isActivated = false;
    }

    IEnumerator IEAttack()
    {
        // Each cycle calls Attack and waits until AttackReady is true. Unless attackOnce is set,
        // it then starts a fresh IEAttack, which checks the activation and CanAttack guard again.
        if (!isActivated || !CanAttack)
            yield break;

        Attack();
        while (!AttackReady)
            yield return null;

        if (!attackOnce) StartCoroutine(IEAttack());
    }
    #endregion
}
