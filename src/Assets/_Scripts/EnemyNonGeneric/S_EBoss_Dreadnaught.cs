/*
 * Runs a boss that slides in and then, after a random cooldown, plays one of three attack
 * animations. Hits make it flash by swapping materials on three meshes for a short delay. The
 * missile attack picks one of two screen columns, shows a warning at the top, then enables the
 * missile object for a fixed time and sets the AttackFinished animator flag. The orb attack is
 * blocked after use until SetCanLaunchAttack3(true), and Attack2's animation plays in its place.
 * Player contact has no effect, since OnHitByPlayer is empty.
 */
using UnityEngine;
using System.Collections;

public class S_EBoss_Dreadnaught : S_EnemyBoss
{
    [Header("Attack 2")]
    [SerializeField]
    GameObject warningIndicator;
    [SerializeField]
    GameObject DeathEffect = null;

    // For attack 2
    [SerializeField]
    GameObject missiles;
    [SerializeField]
    float firstHalfOfXViewport = 0.25f;
    [SerializeField]
    float secondHalfOfXViewport = 0.65f;
    [SerializeField]
    float highestTopOfYViewport = 0.95f;
    [SerializeField]
    float attack2DelayAfterIndication = 2f;
    [SerializeField]
    float missilesComeDownDuration = 4f;
    /// <summary>
    /// World y of the top of the screen, computed once in Awake from highestTopOfYViewport; only
    /// the y of that conversion is used.
    /// </summary>
    float attack2WorldHighestYPos;
    float currentAttackXPos;


    [Header("Attack 3")]
    // For attack 3
    [SerializeField]
    S_O_DreadOrb dreadOrb;

    [Header("On Hit Feedback")]
    // for hit feedback
    [SerializeField]
    SkinnedMeshRenderer dreadnaughtMesh;
    [SerializeField]
    SkinnedMeshRenderer dreadnaughtOuterBall;
    [SerializeField]
    SkinnedMeshRenderer dreadnaughtInnerBall;
    [SerializeField]
    Material defaultDreadnaughtMat;
    [SerializeField]
    Material defaultDreadnaughtOuterBallMat;
    [SerializeField]
    Material defaultDreadnaughtInnerBallMat;
    [SerializeField]
    Material hurtDreadnaughtMat;
    [SerializeField]
    Material hurtDreadnaughtOuterBallMat;
    [SerializeField]
    Material hurtDreadnaughtInnerBallMat;
    [SerializeField]
    float hurtDelayAnim = 0.1f;


    float lerpPrecision = 0.1f;
    float lerpTime = 1f;

    // Attacks
    int randomAttack;
    float randomWaitForSec;
    /// <summary>
    /// Starts true; SpawnAttack3Orb clears it, so the orb attack can be used once until it is
    /// re-enabled.
    /// </summary>
    bool canLaunchAttack3 = true;
    /// <summary>
    /// Makes sure InitializeOrb runs only on the first orb spawn.
    /// </summary>
    bool initializedAttack3;
    Vector3 defaultSpikeDemonPos;

    Coroutine coAttack;
    Coroutine coHurtFeedback;
    Coroutine coChannelAttack;

    Camera mainCam;
    float randomSwordShootTime;

    void Awake()
    {
        mainCam = Camera.main;
        attack2WorldHighestYPos = mainCam.ViewportToWorldPoint(new Vector3
            (transform.position.x, highestTopOfYViewport, transform.position.z)).y;
    }

    void Start()
    {
        StartCoroutine(IEShowBossHealthBar());
    }

    /// <summary>
    /// Waits one second after Start before showing the boss health bar.
    /// </summary>
    IEnumerator IEShowBossHealthBar()
    {
        yield return new WaitForSeconds(1f);
        levelManagerInst.levelUIManager.ShowBossHealthProgressBar();
    }

    public void SetCanLaunchAttack3(bool _value)
    {
        canLaunchAttack3 = _value;
    }

    /// <summary>
    /// Stopping the earlier flash keeps its delayed restore from ending a new flash early.
    /// </summary>
    public override void OnTakeDamage()
    {
        if (coHurtFeedback != null)
            StopCoroutine(coHurtFeedback);

        if (!IsDead)
            coHurtFeedback = StartCoroutine(IEOnDisplayHitFeedback());
    }

    public Transform GetCharacterTransform()
    {
        return levelManagerInst.GetPlayerCurrentTransform();
    }

    /// <summary>
    /// Only 4 plays a clip; 0–3 do nothing, and any other value plays "Empty2".
    /// </summary>
    public void AttackEffect(int atkNum)
    {
        switch (atkNum)
        {
            case 0:
                break;

            case 1:
                break;

            case 2:
                break;

            case 3:
                break;

            case 4:
                anim.Play("DeathEffect");
                break;

            default:
                anim.Play("Empty2");
                break;
        }
    }

    void Attack1()
    {
        anim.Play("Attack1");
    }

    void Attack2()
    {
        anim.Play("Attack2");
    }

    /// <summary>
    /// Falls back to Attack2's animation while the orb attack is blocked.
    /// </summary>
    void Attack3()
    {
        if (canLaunchAttack3)
            anim.Play("Attack3");
        else
            anim.Play("Attack2");
    }

    /// <summary>
    /// Picks a single attack per call after one random cooldown; it does not loop.
    /// </summary>
    IEnumerator IELaunchAttack()
    {
        Debug.Log("Launch Attack");
        // will launch an attack randomly each time after a random cooldown
        randomWaitForSec = UnityEngine.Random.Range(thisBossInfo.minRandomAtkCooldown, thisBossInfo.maxRandomAtkCooldown);

        yield return new WaitForSeconds(randomWaitForSec);

        randomAttack = UnityEngine.Random.Range(0, 3);

        switch (randomAttack)
        {
            case 0:
                Attack1();
                break;

            case 1:
                Attack2();
                break;

            case 2:
                Attack3();
                break;

            default:
                Debug.Log("Default");
                break;
        }
    }

    void SetAttackFinishAnim(bool _value) => anim.SetBool("AttackFinished", _value);

    IEnumerator IEOnDisplayHitFeedback()
    {
        dreadnaughtMesh.material = hurtDreadnaughtMat;
        dreadnaughtInnerBall.material = hurtDreadnaughtInnerBallMat;
        dreadnaughtOuterBall.material = hurtDreadnaughtOuterBallMat;
        yield return new WaitForSeconds(hurtDelayAnim);
        dreadnaughtMesh.material = defaultDreadnaughtMat;
        dreadnaughtInnerBall.material = defaultDreadnaughtInnerBallMat;
        dreadnaughtOuterBall.material = defaultDreadnaughtOuterBallMat;

        yield return null;
    }

    void SetWarningIndicatorPosition(Vector3 _indicatorPos)
    {
        warningIndicator.transform.position = _indicatorPos;
    }

    /// <summary>
    /// Range(0, 2) returns 0 or 1, so each column has even odds: 0.25 or 0.65 of the screen width
    /// by default. The warning is shown at that x along the top edge, and the missiles come after
    /// attack2DelayAfterIndication seconds.
    /// </summary>
    IEnumerator LaunchAttack2()
    {
        if (UnityEngine.Random.Range(0, 2) <= 0)
        {
            currentAttackXPos = mainCam.ViewportToWorldPoint(new Vector3
                (firstHalfOfXViewport, transform.position.y, transform.position.z)).x;
        }
        else
        {
            currentAttackXPos = mainCam.ViewportToWorldPoint(new Vector3
                (secondHalfOfXViewport, transform.position.y, transform.position.z)).x;
        }

        // set the indicator position
        SetWarningIndicatorPosition(new Vector3(currentAttackXPos, attack2WorldHighestYPos, transform.position.z));
        // activate the warning indicator
        warningIndicator.SetActive(true);

        yield return new WaitForSeconds(attack2DelayAfterIndication);

        StartCoroutine(IEMissileDown());

        yield return null;
    }

    /// <summary>
    /// Moves the missiles to the warning's x and y, keeping their own depth, and hides the warning.
    /// After missilesComeDownDuration it disables them and sets AttackFinished.
    /// </summary>
    IEnumerator IEMissileDown()
    {
        missiles.SetActive(true);
        missiles.transform.position = new Vector3(warningIndicator.transform.position.x, warningIndicator.transform.position.y, missiles.transform.position.z);
        warningIndicator.SetActive(false);

        yield return new WaitForSeconds(missilesComeDownDuration);

        missiles.SetActive(false);

        SetAttackFinishAnim(true);

        yield return null;
    }

    /// <summary>
    /// Blocks further orb attacks, enables the orb, initializes it once, and starts its movement.
    /// </summary>
    void SpawnAttack3Orb()
    {
        SetCanLaunchAttack3(false);

        dreadOrb.gameObject.SetActive(true);

        if (!initializedAttack3)
        {
            dreadOrb.InitializeOrb(this);
            initializedAttack3 = true;
        }
        
        dreadOrb.ActivateOrbMovement();
    }

    protected override void OnAttack()
    {
        coAttack = StartCoroutine(IELaunchAttack());
    }

    protected override void OnHitByPlayer()
    {
        // No attack of this boss inflict damage to player, leaving it blank
    }

    /// <summary>
    /// Stops any pending attack and makes the player immune for 8 seconds while the death plays.
    /// </summary>
    protected override void OnUnitDestroyed()
    {
        base.OnUnitDestroyed();

        if (coAttack != null)
            StopCoroutine(coAttack);

        levelManagerInst.currentCharacterLogicInst.SetPlayerImmunityDuration(true, 8f);
        anim.Play("Death");
    }

    /// <summary>
    /// Slides the boss left until it reaches the target viewport x, stopping within 0.1, then
    /// attacks with no extra delay.
    /// </summary>
    protected override IEnumerator PostOnBossAppear()
    {
        float moveStopPos_x = transform.position.x - Camera.main.ViewportToWorldPoint(new Vector3(thisBossInfo.finalViewportPosXToGo, 0f)).x;
        float lerpToPos = transform.localPosition.x - moveStopPos_x;

        while (transform.localPosition.x >= lerpToPos + lerpPrecision)
        {
            transform.localPosition = new Vector3(Mathf.Lerp(transform.localPosition.x, 
                lerpToPos, lerpTime * Time.deltaTime), transform.localPosition.y, transform.localPosition.z);

            yield return null;
        }

        Attack();
    }

    protected override IEnumerator PreOnBossAppear()
    {
        yield return null;
    }
}
