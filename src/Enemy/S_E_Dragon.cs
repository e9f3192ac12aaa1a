/*
 * Drives a flying enemy that, once activated, reparents itself to the level's spawn transform and
 * glides left until it reaches a set viewport X, then bobs up and down around that spot. On
 * arrival it starts a coroutine that plays the attack animation up to fireCount times, spread
 * across stayingTime. It also schedules FlyAway for the end of stayingTime, which speeds up the
 * bob, sends the dragon climbing and destroys it five seconds later. Player hits tint the sprite
 * briefly. Deactivation or destruction sets death, which stops further attack animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_E_Dragon : S_Enemy
{
    #region
    [Header("Flying Up and Down")]
    [SerializeField]
    private float viewportXPos = 0.85f;
    [SerializeField]
    private float floatingSpeed = 1f;
    [SerializeField]
    private float offsetY = 0.6f;
    [SerializeField]
    private Color onHitColor;
    [SerializeField]
    private float hitFeedbackDuration = 0.1f;
    [SerializeField]
    private SpriteRenderer dragonImg;
    [SerializeField]
    private GameObject fireBall;
    [SerializeField]
    private Transform fireBallSpawnPos;
    [SerializeField]
    private int fireCount = 3;
    [SerializeField]
    private bool flyUp;
    [SerializeField]
    private float comeInSpeed = 3f;

    /// <summary>
    /// World position captured when the entry glide finishes; the bob in UponActivationUpdateCall
    /// measures its ±offsetY bounds from here.
    /// </summary>
    private Vector3 initialPosition;
    /// <summary>
    /// Set by FlyAway. Once true, the top bound no longer turns the dragon back down, so after its
    /// next turn upward it keeps climbing, and no further attack animations start.
    /// </summary>
    private bool timePassed;
    private float flyAwaySpeedMultiplier = 2.5f;
    [SerializeField]
    private float stayingTime;
    private bool death;

    /// <summary>
    /// Stop tolerance for the entry glide: the loop ends once local X is within 0.5 of the target,
    /// not exactly on it.
    /// </summary>
    private float lerpPrecision = 0.5f;
    private Color defaultColor;
    #endregion
    private void Awake()
    {
        defaultColor = dragonImg.color;
    }
    public Transform GetFireBallSpawnPoint()
    {
        return fireBallSpawnPos;
    }

    private void FireFlamingBall()
    {
        // Spawns the fire ball with no rotation and passes it the shared shootDamage, the level
        // manager and this dragon as owner.
        S_B_DragonFireBallBullet dragonFireBallBulletRef = Instantiate(fireBall, fireBallSpawnPos.position, Quaternion.Euler(new Vector3(0, 0, 0))).GetComponent<S_B_DragonFireBallBullet>();
        dragonFireBallBulletRef.InitializeBullet(shootDamage);
        dragonFireBallBulletRef.Initialize(levelManagerInst, this);
    }

    private void FlyingUp()
    {
        transform.Translate(Vector2.up * Time.deltaTime * floatingSpeed);
    }

    private void FlyingDown()
    {
        transform.Translate(Vector2.down * Time.deltaTime * floatingSpeed);
    }

    private void FlyAway()
    {
        timePassed = true;
        // Multiplies the bob speed at the moment of leaving, e.g. 1 becomes 2.5, so the exit climb
        // is faster than the hover.
        floatingSpeed *= flyAwaySpeedMultiplier;
        StartCoroutine(IEDecayDestroy());
    }

    private IEnumerator Firing()
    {
        if (!death) 
        {
            for (int i = 0; i < fireCount; i++)
            {
                // Spacing of stayingTime / (fireCount + 1) spreads the attacks evenly before
                // FlyAway fires: with stayingTime 6 and fireCount 3 they land at 1.5, 3 and 4.5
                // seconds.
                yield return new WaitForSeconds(stayingTime / (fireCount + 1));
                if (!timePassed && !death)
                {
                    PlayAttackAnim();
                }
            }
        }
        yield return null;
    }

    private IEnumerator IEDecayDestroy()
    {
        yield return new WaitForSeconds(5f);
        Destroy(gameObject);
    }

    private IEnumerator InitStartPos()
    {
        // Passing true keeps the world position, so the glide below works in the parent's local
        // space and moves along with that transform.
        transform.SetParent(levelManagerInst.FollowCamSpawnPoint(), true);
        // World X distance from the dragon to the viewport target; subtracting it from local X
        // gives the local target. For example, world X 12 and a target of 8 give length 4, so a
        // local X of 3 becomes -1.
        float length = transform.position.x - Camera.main.ViewportToWorldPoint(new Vector3(viewportXPos, 0, 0)).x;
        float moveToPos = transform.localPosition.x - length;
        // MoveTowards steps left at comeInSpeed units per second until within lerpPrecision of the
        // target.
        while (transform.localPosition.x >= moveToPos + lerpPrecision)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(moveToPos, transform.localPosition.y, transform.localPosition.z), comeInSpeed * Time.deltaTime);
            yield return null;
        }
        initialPosition = transform.position;
        StartCoroutine(Firing());
        // FlyAway is invoked by name stayingTime seconds after arrival, not after activation.
        Invoke("FlyAway", stayingTime);
    }

    private IEnumerator IEOnHitFeedback()
    {
        dragonImg.color = onHitColor;
        yield return new WaitForSeconds(hitFeedbackDuration);
        dragonImg.color = defaultColor;
    }

    #region override
    protected override void OnAttackByPlayer()
    {
        StartCoroutine(IEOnHitFeedback());
    }

    protected override void OnActivateEnemy()
    {
        PlayIdleAnim();
        StartCoroutine(InitStartPos());
    }

    protected override void OnDeActivateEnemy()
    {
        death = true;
    }

    protected override void OnAttack()
    {
        
    }

    protected override void OnEnemyUnitDestroyed()
    {
        Debug.Log("Destroy enemy");
        death = true;
    }

    protected override void UponActivationUpdateCall()
    {
        if (flyUp)
        {
            FlyingUp();
            if (transform.position.y - initialPosition.y >= offsetY && !timePassed)
            {
                flyUp = false;
            }
        }
        if (!flyUp)
        {
            FlyingDown();
            if (transform.position.y - initialPosition.y <= -offsetY)
            {
                flyUp = true;
            }
        }
    }
    #endregion
}
