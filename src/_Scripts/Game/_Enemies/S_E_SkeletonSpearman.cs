/*
 * Skeleton that breaks into a floating spirit orb when hit and later revives near the player; it
 * dies for good only if the orb itself is hit. A hit on the skeleton picks a random floating
 * destination, disables the colliders and plays the break animation. ActivateOrb swaps the
 * skeleton for the spirit and runs IESpiritFloatAway, which flies the orb there and then chains
 * into IESpiritRespawn. That coroutine moves toward a point beside the player before restoring the
 * skeleton and playing the revive animation. coSpiritMove holds the running coroutine so an orb
 * hit can stop it, drop a potion, award score and destroy the object once its particle finishes.
 */
using UnityEngine;
using System.Collections;

public class S_E_SkeletonSpearman : S_Enemy
{
    [Header("SkeletonSpirit")]
    [SerializeField] private GameObject skeleton;
    [SerializeField] private GameObject spirit;
    [SerializeField] private ParticleSystem spiritDestroyParticle;

    private bool spiritForm;
    private bool respawn;
    private bool willDie;
    [SerializeField] private BoxCollider2D thisBoxCollider2D;
    [SerializeField] private CapsuleCollider2D thisCapsuleCollider2D;

    private Vector3 floatingDestination, respawnPos;
    private bool spin;
    private float randomFly, timedelta;

    [Header("FloatingSettings")]
    [SerializeField] private float speed = 10f;
    [SerializeField] private float minOffset_x = 0.5f, maxOffset_x = 8f, minOffset_y = 2, maxOffset_y = 6;

    [Header("RespawnSetting")]
    [SerializeField] private float playerOffset = 2f, respawnDelay = 2f, respawnRandomFlyTime = 2f, randomFlyHeight = 20f, respawnHeight = 3f;

    int negativeValue = -1;
    Coroutine coSpiritMove;

    void Awake()
    {
        SetGroundedRadius(0.6f);
    }

    private void PlaySpearmanBreakAnim()
    {
        anim.Play("SpearmanBreak");
    }
    private void PlaySpearmanReviveAnim()
    {
        anim.Play("SpearmanRevive");
    }
    private void PlayOrbIdleAnim()
    {
        anim.Play("OrbIdle");
    }
    private void PlayOrbDestroyAnim()
    {
        anim.Play("OrbDestroy");
    }
    private Vector3 FloatingDestination()
    {
        // This is an offset from the current position, with x between 0.5 and 8 and y between 2
        // and 6 by default, so with the default ranges the orb floats right and up.
        return new Vector3(UnityEngine.Random.Range(minOffset_x, maxOffset_x), UnityEngine.Random.Range(minOffset_y, maxOffset_y));
    }

    private Vector3 RespawnLocation()
    {
        // The respawn point is playerOffset units (2 by default) to the right of the player's
        // current position.
        return levelManagerInst.GetPlayerCurrentTransform().position + (Vector3.right * playerOffset);
    }

    IEnumerator IESpiritFloatAway()
    {
        spiritForm = true;
        isGrounded = false;
        OnGrounded();
        anim.Play("OrbIdle");

        // The loop runs until the orb is within half a unit left of the target x or past it; a
        // target to the left of the start ends the loop at once.
        while (transform.position.x - floatingDestination.x < -0.5f)
        {
            transform.position = Vector3.MoveTowards(transform.position, floatingDestination, speed * Time.deltaTime);
            yield return null;
        }

        // Reassigned so an orb hit during the respawn stops the respawn coroutine rather than the
        // finished float.
        coSpiritMove = StartCoroutine(IESpiritRespawn());
    }

    IEnumerator IESpiritRespawn()
    {
        SetActiveColliders(false);
        isGrounded = false;
        OnGrounded();
        // The respawn height is fixed once, respawnHeight above where floating ended, while x and
        // z are re-read from the player every frame.
        respawnPos.y = transform.position.y + respawnHeight;
        timedelta = 0f;
        // The orb moves for about one second of accumulated frame time at up to speed units per
        // second, so it may stop short of the target.
        while (timedelta < 1f)
        {
            timedelta += Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(RespawnLocation().x, respawnPos.y, RespawnLocation().z), speed * Time.deltaTime);
            yield return null;
        }

        spiritForm = false;
        transform.rotation = Quaternion.identity;
        // Swaps the orb back for the skeleton before the colliders return, so later hits go
        // through the skeleton branch again.
        DeactivateOrb();

        SetActiveColliders(true);
        isGrounded = true;

        PlaySpearmanReviveAnim();
    }

    IEnumerator IEDestroyAfterParticleFinish()
    {
        // Waiting for the particle keeps Destroy from cutting the effect off.
        while (spiritDestroyParticle.isPlaying)
        {
            yield return null;
        }
        Destroy(gameObject);
    }

    private void SetActiveColliders(bool _value)
    {
        thisBoxCollider2D.enabled = _value;
        thisCapsuleCollider2D.enabled = _value;
    }
    private void ActivateOrb()
    {
        spirit.SetActive(true);
        skeleton.SetActive(false);
        coSpiritMove = StartCoroutine(IESpiritFloatAway());
    }
    private void DeactivateOrb()
    {
        spirit.SetActive(false);
        skeleton.SetActive(true);
    }
    private void PlayDestroyAnim()
    {
        anim.Play("OrbDestroy");
    }
    protected override void OnActivateEnemy()
    {
        PlayIdleAnim();
        SetImmune(true);
        spiritForm = false;
    }
    protected override void OnDeActivateEnemy() { }
    protected override void OnAttack() { }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // In spirit form, only player and player-bullet contacts count, and they bypass the base
        // handling. Otherwise, the base class handles the collision.
        S_LevelObject levelObj = collision.GetComponent<S_LevelObject>();
        if (spiritForm)
        {
            if (levelObj.levelObjectType == LevelObjectType.PLAYER_BULLET || levelObj.levelObjectType == LevelObjectType.PLAYER)
            {
                OnAttackByPlayer();
            }
        }
        else
        {
            base.OnTriggerEnter2D(collision);
        }
    }

    protected override void OnAttackByPlayer()
    {
        if (spiritForm)
        {
            // For an orb hit, the colliders go off, the orb is hidden, the particle is placed at
            // the orb and started, and the running float or respawn coroutine is stopped before
            // this class's OnUnitDestroyed finishes the death.
            SetActiveColliders(false);
            spirit.SetActive(false);
            spiritDestroyParticle.transform.position = spirit.transform.position;
            spiritDestroyParticle.Play();
            if (coSpiritMove != null)
            {
                StopCoroutine(coSpiritMove);
            }
            OnUnitDestroyed();
        }
        else
        {
            // For a skeleton hit, the float target is chosen relative to the current position
            // before the break animation plays.
            floatingDestination = transform.position + FloatingDestination();
            SetActiveColliders(false);
            PlaySpearmanBreakAnim();
        }
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        // Only a super-invulnerable player destroys the spearman on contact. That path calls the
        // base destruction rather than the orb-particle path, then awards score.
        if (_player.IsSuperInvulnerable)
        {
            base.OnUnitDestroyed();
            GiveScore();
        }
    }

    protected override void OnUnitDestroyed()
    {
        // The potion drops at the spirit's position, and is skipped when no level manager is set.
        if (levelManagerInst != null)
            levelManagerInst.DropPotion(spirit.transform);

        GiveScore();
        // Destroy is deferred to the coroutine so the spirit particle can finish.
        StartCoroutine(IEDestroyAfterParticleFinish());
    }

    protected override void OnEnemyUnitDestroyed() { }
    protected override void UponActivationUpdateCall() { }

    protected override void OnGrounded()
    {
        base.OnGrounded();
    }
}
