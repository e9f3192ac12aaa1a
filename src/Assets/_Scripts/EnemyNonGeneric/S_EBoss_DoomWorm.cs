/*
 * Runs a worm boss that slides in, waits a random cooldown, then plays one of three attack
 * animations: a ground shake, a rock throw served from a reusable pool, and a multi-pass dive that
 * alternately rises from under the player and drops onto them. coAttack holds the pending cooldown
 * coroutine, so a stun can cancel it and restart the cycle with the stun time added first. The
 * dive shares groundYPos, cachedGoUpPos, attack3CurrentCount and the particle and indicator
 * objects built in PreOnBossAppear, so those objects must exist before any dust, smoke or shadow
 * method runs. After the last dive pass, IEBossReAppearAfterAtt3 brings the boss back on screen
 * and starts the next cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class S_EBoss_DoomWorm : S_EnemyBoss
{

    // for hit feedback
    [Header("Worm materials for on hit feedback")]
    [SerializeField]
    SkinnedMeshRenderer wormHeadRender;
    [SerializeField]
    SkinnedMeshRenderer wormBodyRender;
    [SerializeField]
    Material defaultWormHeadMat;
    [SerializeField]
    Material defaultWormBodyMat;
    [SerializeField]
    Material hurtWormHeadMat;
    [SerializeField]
    Material hurtWormBodyMat;
    [SerializeField]
    float hurtDelayAnim = 0f;
    Coroutine coHurtFeedback;

    [SerializeField]
    Transform tailBonePosition;
    [SerializeField]
    Transform headBonePosition;
    [SerializeField]
    LayerMask whatIsGround;
    const float k_HeadHitGroundRadius = 0.2f;
    /// <summary>
    /// Buffer for the ground overlap checks; only the returned count is read, so three slots are
    /// enough to detect contact.
    /// </summary>
    readonly Collider2D[] colliders = new Collider2D[3];
    int collideCount;
    /// <summary>
    /// Added to the y of the ground collider the head touches, giving the height where dust and the
    /// drop shadow are placed.
    /// </summary>
    float groundYOffset = 1f;


    // attack 1 -> shake ground
    [Space(30)]
    [SerializeField]
    CameraShake camShake = null;


    // for attack 2
    int numberOfObjectPoolingToInit = 2;
    [SerializeField]
    GameObject rockPrefab;
    [SerializeField]
    Transform rockSpawnPos;
    /// <summary>
    /// Extra wait placed before the next attack's cooldown. StunBoss sets it, and IELaunchAttack
    /// zeroes it once an attack has been chosen.
    /// </summary>
    float currentStunDuration = 0f;
    /// <summary>
    /// Rock pool; inactive entries are reused and the list grows by one whenever every rock is in
    /// flight.
    /// </summary>
    List<S_B_DoomWormRock> cachedRock = new List<S_B_DoomWormRock>();
    int randomAttack;
    float randomWaitForSec;
    /// <summary>
    /// Only while this is set does a player hit stun the boss.
    /// </summary>
    bool canBeStun = false;
    /// <summary>
    /// Handle to the running IELaunchAttack, kept so StunBoss can stop it.
    /// </summary>
    Coroutine coAttack;


    // for attack 3
    [SerializeField]
    GameObject shadow = null;
    /// <summary>
    /// Set to zero in Awake, so the drop shadow starts hidden and grows from nothing each time it
    /// is reset.
    /// </summary>
    Vector3 defaultShadowSize;

    [SerializeField]
    ParticleSystem sandBurstPsPrefab = null;
    [SerializeField]
    ParticleSystem fadeSandBurstPsPrefab = null;
    [SerializeField]
    ParticleSystem smokePsPrefab = null;
    [SerializeField]
    GameObject particleSystemParentPrefab = null;
    [SerializeField]
    float attack3TravelDistance = 60f;

    ParticleSystem sandBurstPs;
    ParticleSystem fadeSandBurstPs;
    ParticleSystem smokePs;
    GameObject particleSystemParent;

    /// <summary>
    /// Counts dive passes, up and down alike, against numberOfTimesToAttack3.
    /// </summary>
    int attack3CurrentCount;
    /// <summary>
    /// Animator int parameter: Attack3 sets it to 0, and OnContinueAttack3 sets it to 1 once the
    /// passes are used up.
    /// </summary>
    int _return = Animator.StringToHash("Return");
    GameObject dropIndicator;
    /// <summary>
    /// Becomes true once groundYPos is captured; nothing in this class clears it, so the ground
    /// height is measured only once.
    /// </summary>
    bool launchAttack3FirstDive;
    [SerializeField]
    float attack3ZPos = 2f;
    float defaultPosition_z;
    float groundYPos;
    /// <summary>
    /// Position stored by RiseUp; its y is the start height of every rising pass.
    /// </summary>
    Vector3 cachedGoUpPos;

    /// <summary>
    /// Lerp only approaches its target, so the dive loops stop once within this distance of it.
    /// </summary>
    float attack3LerpPrecision = 0.5f;
    float lerpPrecision = 0.1f;

    float shadowLerpPrecision = 0.2f;
    float lerpTime = 1f;

    Camera mainCam;


    void Awake()
    {
        mainCam = Camera.main;
        defaultShadowSize = Vector3.zero;
    }

    void Start()
    {
        // Pre-builds inactive rocks so the first throws do not instantiate.
        for (int i = 0; i < numberOfObjectPoolingToInit; i++)
            SpawnRocks(false);

        canBeStun = false;
    }

    /// <summary>
    /// Activates the first inactive rock at the spawn point. If all are active, SpawnRocks(true)
    /// adds an already active one. Example: with the two pre-built rocks both in flight, a third is
    /// created and the pool becomes three.
    /// </summary>
    public void ShootRock()
    {
        for (int i = 0; i < cachedRock.Count; i++)
        {
            if (!cachedRock[i].gameObject.activeInHierarchy)
            {
                // set at the position (here the boss object position)
                cachedRock[i].transform.position = rockSpawnPos.position;
                cachedRock[i].gameObject.SetActive(true);
                return;
            }
        }

        SpawnRocks(true);
    }

    public override void OnAttackCooldownComplete() { } // Do not use, because this worm use random cooldown between attacks (into the corotuine)

    public void SetCanBeStunned()
    {
        canBeStun = true;
    }

    public void DisableCanBeStun()
    {
        canBeStun = false;
    }

    /// <summary>
    /// Clears the stored handle, then calls Attack to begin a new cooldown and attack cycle.
    /// </summary>
    public void LaunchNextAttack()
    {
        OnAttackFinish();
        Attack();
    }

    /// <summary>
    /// Stops any pending attack, plays the dizzy state and restarts the cycle with stunDuration
    /// waited first. Example: with stunDuration 4 and a cooldown range of 2–5, the next attack
    /// comes 6–9 seconds later.
    /// </summary>
    public void StunBoss()
    {
        if (coAttack != null)
        {
            SetImmune(false);   // To prevent being stunned while being immune

            StopCoroutine(coAttack);
        }

        SetIsDizzyAnim(true);
        anim.Play("Dizzy");
        currentStunDuration = stunDuration;

        coAttack = StartCoroutine(IELaunchAttack());
    }

    /// <summary>
    /// Stopping the previous flash first keeps its delayed restore from cutting a new flash short.
    /// </summary>
    public override void OnTakeDamage()
    {
        if (coHurtFeedback != null)
            StopCoroutine(coHurtFeedback);

        if (!IsDead)
            coHurtFeedback = StartCoroutine(IEOnDisplayHitFeedback());
    }


    protected override void OnAttack()
    {
        coAttack = StartCoroutine(IELaunchAttack());
    }

    protected override void OnUnitDestroyed()
    {
        base.OnUnitDestroyed();

        // Player is made immune for 15 seconds while the death plays.
        levelManagerInst.currentCharacterLogicInst.SetPlayerImmunityDuration(true, 15f);
        anim.Play("Death");
    }

    protected override void OnHitByPlayer()
    {
        if (canBeStun)
            StunBoss();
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
    /// Resets the pass counter and sets the Return parameter to 0 so the dive sequence starts
    /// fresh.
    /// </summary>
    void Attack3()
    {
        SetImmune(true);    // To prevent being stunned while launching attack 3

        attack3CurrentCount = 0;
        anim.Play("Attack3");
        anim.SetInteger(_return, 0);
    }

    /// <summary>
    /// Captures the ground height from the head bone, but only if no height has been recorded yet.
    /// </summary>
    void GetGroundPosition()
    {
        if (!launchAttack3FirstDive)
        {
            groundYPos = headBonePosition.position.y;
            launchAttack3FirstDive = true;
        }
    }

    /// <summary>
    /// Polls the head bone each frame until it overlaps ground, then starts the dust at the head.
    /// If no ground height is recorded yet, it stores the touched collider's y plus groundYOffset.
    /// Example: a collider at y -4 gives groundYPos -3.
    /// </summary>
    IEnumerator FirstDivePositionSandDust()
    {
        while (true)
        {
            //Detect if head is hit or near ground
            collideCount = Physics2D.OverlapCircleNonAlloc(headBonePosition.transform.position, k_HeadHitGroundRadius, colliders, whatIsGround);

            if (collideCount > 0)
            {
                StartDust();
                particleSystemParent.transform.position = new Vector3(headBonePosition.position.x, headBonePosition.position.y, particleSystemParent.transform.position.z);
                
                if (!launchAttack3FirstDive)
                {
                    var _collideObj = Physics2D.OverlapCircle(headBonePosition.transform.position, k_HeadHitGroundRadius, whatIsGround).gameObject;

                    if (_collideObj != null)
                    {
                        groundYPos = _collideObj.transform.position.y + groundYOffset;
                        launchAttack3FirstDive = true;
                    }
                }
                
                break;
            }
            else
                yield return null;
        }
    }

    /// <summary>
    /// Runs in two phases. Once the head touches ground, it hides the indicator and starts dust at
    /// groundYPos. It then waits for the tail to touch ground and stops the dust and resets the
    /// indicator.
    /// </summary>
    IEnumerator PositionSandDust(float _offSetY = 0f)
    {
        bool headHitGround = false;
        bool tailHitGround = false;

        while (!headHitGround)
        {
            //Detect if head is hit or near ground
            collideCount = Physics2D.OverlapCircleNonAlloc(headBonePosition.transform.position, k_HeadHitGroundRadius, colliders, whatIsGround);

            if (collideCount > 0)
            {
                dropIndicator.SetActive(false);
                StartDust();
                particleSystemParent.transform.position = new Vector3(headBonePosition.position.x, groundYPos, particleSystemParent.transform.position.z);
                headHitGround = true;
            }

            // Yielding after the head contact means the tail check starts on the next frame.
            yield return null;
        }

        //Detect if tail is hit or near ground
        while (!tailHitGround)
        {
            collideCount = Physics2D.OverlapCircleNonAlloc(tailBonePosition.transform.position, k_HeadHitGroundRadius, colliders, whatIsGround);

            if (collideCount > 0)
            {
                StopParticleSysAndShadow();
                tailHitGround = true;
            }

            yield return null;
        }
    }

    void StartPosSandDust1()
    {
        StartCoroutine(PositionSandDust(0f));
    }

    void StartDust()
    {
        sandBurstPs.Play();
    }

    void StartAlphaDust()
    {
        fadeSandBurstPs.Play();
    }

    void StopDust()
    {
        sandBurstPs.Stop();
    }

    void StopAlphaDust()
    {
        fadeSandBurstPs.Stop();
    }

    void StartSmoke()
    {
        smokePs.Play();
    }

    void StopSmoke()
    {
        smokePs.Stop();
    }

    void OnContinueAttack3(bool _up)
    {
        // With the default 3 and starting from RiseUp, the passes run up, down, up, then the boss
        // returns.
        if (attack3CurrentCount >= numberOfTimesToAttack3)
        {
            anim.SetInteger(_return, 1);
            StartCoroutine(IEBossReAppearAfterAtt3());
            return;
        }

        if (_up)
            StartCoroutine(StartAttack3Up());
        else
            StartCoroutine(StartAttack3Down());
    }

    /// <summary>
    /// Turns the worm to 270 degrees and records where it stands as the base height for rising
    /// passes.
    /// </summary>
    void RiseUp()
    {
        transform.rotation = Quaternion.Euler(0, 0, 270);
        cachedGoUpPos = transform.position;
        StartCoroutine(StartAttack3Up());
    }

    /// <summary>
    /// Counts a pass and waits, then shows smoke on the ground under the player's current x. It
    /// teleports the boss to that x at the cached low height, waits the warning delay, and lerps it
    /// up by attack3TravelDistance. Example: a start y of -20 with distance 60 targets y 40, and
    /// the loop ends above y 39.5.
    /// </summary>
    IEnumerator StartAttack3Up()
    {
        attack3CurrentCount++;

        yield return new WaitForSeconds(attack3DelayPerInst);

        transform.rotation = Quaternion.Euler(0, 0, 270);
        particleSystemParent.transform.position = new Vector3(levelManagerInst.GetPlayerCurrentTransform().position.x, groundYPos, particleSystemParent.transform.position.z);
        StartSmoke();
        transform.position = new Vector3(particleSystemParent.transform.position.x, cachedGoUpPos.y, attack3ZPos);
        
        float upwards = transform.position.y + attack3TravelDistance;
        
        yield return new WaitForSeconds(indicatorBeforeAttackDelay);

        StopSmoke();
        StartPosSandDust1();

        // Each frame moves a fraction attack3RiseSpeed * deltaTime of the remaining gap, about 2%
        // at 60 fps with 1.2, so the climb slows as it nears the top.
        while (transform.position.y <= upwards - attack3LerpPrecision)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3
                (transform.position.x, upwards, transform.position.z), attack3RiseSpeed * Time.deltaTime);

            yield return null;
        }

        OnContinueAttack3(false);
    }

    /// <summary>
    /// Counts a pass, then fixes the drop x at the player's position and grows the shadow there. It
    /// then places the boss at y 10 and lerps it down to 10 - attack3TravelDistance, which is -50
    /// by default.
    /// </summary>
    IEnumerator StartAttack3Down()
    {
        attack3CurrentCount++;

        yield return new WaitForSeconds(attack3DelayPerInst);

        transform.rotation = Quaternion.Euler(0, 0, 90);
        
        // Move the drop indicator to where the boss will go drop
        dropIndicator.transform.position = new Vector3(levelManagerInst.GetPlayerCurrentTransform().position.x, groundYPos, dropIndicator.transform.position.z);

        // shadow inidcator then boss launch
        yield return IEAttack3DropShadow();

        // x comes from the indicator, which was placed before the shadow grew, so player movement
        // during the warning does not move the drop.
        transform.position = new Vector3(dropIndicator.transform.position.x, 10f, attack3ZPos);
        StartPosSandDust1();

        float downwards = transform.position.y - attack3TravelDistance;

        while (transform.position.y >= downwards + attack3LerpPrecision)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3
                (transform.position.x, downwards, transform.position.z), attack3RiseSpeed * Time.deltaTime);

            yield return null;
        }

        OnContinueAttack3(true);
    }

    /// <summary>
    /// Returns the indicator to the default scale so the next shadow grows from it again.
    /// </summary>
    void StopParticleSysAndShadow()
    {
        StopDust();
        StopAlphaDust();
        
        dropIndicator.transform.localScale = defaultShadowSize;
        dropIndicator.SetActive(false);
    }

    /// <summary>
    /// Lerps x, then y, toward the maximum shadow size by deltaTime / indicatorBeforeAttackDelay
    /// per frame. The loop ends once either axis is within 0.2 of its maximum. From zero scale, y
    /// reaches 0.4 of 0.6 first, after roughly 1.1 × indicatorBeforeAttackDelay, about 3.3 seconds
    /// with the default 3.
    /// </summary>
    IEnumerator IEAttack3DropShadow()
    {
        dropIndicator.SetActive(true);

        float speedViaDelay = 0f;

        while (dropIndicator.transform.localScale.x < maxXShadowSize - shadowLerpPrecision && dropIndicator.transform.localScale.y < maxYShadowSize - shadowLerpPrecision)
        {
            speedViaDelay = Time.deltaTime / indicatorBeforeAttackDelay;

            dropIndicator.transform.localScale = Vector3.Lerp(dropIndicator.transform.localScale, new Vector3
                (maxXShadowSize, dropIndicator.transform.localScale.y), speedViaDelay);

            dropIndicator.transform.localScale = Vector3.Lerp(dropIndicator.transform.localScale, new Vector3
                (dropIndicator.transform.localScale.x, maxYShadowSize), speedViaDelay);

            yield return null;
        }
    }

    void SetIsDizzyAnim(bool _value) => anim.SetBool("IsDizzy", _value);

    /// <summary>
    /// Instantiates a rock at the spawn point, gives it the shoot damage and references to this
    /// boss and the level manager, and adds it to the pool.
    /// </summary>
    void SpawnRocks(bool _setActive)
    {
        var _rockClone = Instantiate(rockPrefab, rockSpawnPos.position, Quaternion.identity).GetComponent<S_B_DoomWormRock>();
        _rockClone.InitializeBullet(shootDamage);
        _rockClone.InitializeRock(this, levelManagerInst);

        _rockClone.gameObject.SetActive(_setActive);
        cachedRock.Add(_rockClone);
    }

    /// <summary>
    /// Clears immunity and rolls the cooldown. It then waits any stun time, clears the dizzy flag,
    /// waits the cooldown and, unless the boss is dead, starts one attack.
    /// </summary>
    IEnumerator IELaunchAttack()
    {
        SetImmune(false);   // To prevent being stunned while being immune

        randomWaitForSec = UnityEngine.Random.Range(thisBossInfo.minRandomAtkCooldown, thisBossInfo.maxRandomAtkCooldown);

        yield return new WaitForSeconds(currentStunDuration);

        SetIsDizzyAnim(false);  // back to default...

        yield return new WaitForSeconds(randomWaitForSec);

        if (IsDead) yield break;

        // will launch one of the three attacks randomly each time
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
                Debug.LogWarning("No attack of this type....");
                break;
        }

        currentStunDuration = 0f;
    }

    void OnAttackFinish()
    {
        coAttack = null;
    }

    /// <summary>
    /// Shows the hurt materials for hurtDelayAnim seconds, then restores the defaults.
    /// </summary>
    IEnumerator IEOnDisplayHitFeedback()
    {
        wormHeadRender.material = hurtWormHeadMat;
        wormBodyRender.material = hurtWormBodyMat;
        yield return new WaitForSeconds(hurtDelayAnim);
        wormHeadRender.material = defaultWormHeadMat;
        wormBodyRender.material = defaultWormBodyMat;
    }

    void ActivateCamShake()
    {
        camShake.enabled = true;
    }

    /// <summary>
    /// Builds the particle parent and its three systems, plus the drop indicator, under the follow
    /// camera spawn point. The indicator starts at the default size.
    /// </summary>
    protected override IEnumerator PreOnBossAppear()
    {
        particleSystemParent = Instantiate(particleSystemParentPrefab, levelManagerInst.FollowCamSpawnPoint());
        sandBurstPs = Instantiate(sandBurstPsPrefab, particleSystemParent.transform);
        fadeSandBurstPs = Instantiate(fadeSandBurstPsPrefab, particleSystemParent.transform);
        smokePs = Instantiate(smokePsPrefab, particleSystemParent.transform);
        dropIndicator = Instantiate(shadow, levelManagerInst.FollowCamSpawnPoint());
        dropIndicator.transform.localScale = defaultShadowSize;

        yield return null;
    }

    /// <summary>
    /// Records the depth to restore after dives. It measures how far the boss stands right of the
    /// target viewport x and lerps local x left by that amount, then waits and starts attacking.
    /// Example: world x 12 with a target of 8 gives an offset of 4; a local x of 5 targets 1 and
    /// the loop stops below 1.1.
    /// </summary>
    protected override IEnumerator PostOnBossAppear()
    {
        defaultPosition_z = transform.localPosition.z;

        float moveStopPos_x = transform.position.x - mainCam.ViewportToWorldPoint(new Vector3(thisBossInfo.finalViewportPosXToGo, 0f)).x;
        float lerpToPos = transform.localPosition.x - moveStopPos_x;

        while (transform.localPosition.x >= lerpToPos + lerpPrecision)
        {
            transform.localPosition = new Vector3(Mathf.Lerp
                (transform.localPosition.x, lerpToPos, lerpTime * Time.deltaTime), transform.localPosition.y, transform.localPosition.z);

            yield return null;
        }

        yield return new WaitForSeconds(delayBeforeFirstAttack);

        Attack();
    }

    /// <summary>
    /// Clears dive immunity and turns the boss upright. It moves it to the configured viewport
    /// spawn point, restores its depth, and slides it in as on first appearance before attacking
    /// again.
    /// </summary>
    IEnumerator IEBossReAppearAfterAtt3()
    {
        SetImmune(false);   // Getting back to normal after it's immune by attack3

        transform.rotation = Quaternion.Euler(0, 0, 0);
        transform.position = mainCam.ViewportToWorldPoint(new Vector3(thisBossInfo.viewportSpawnPointX, thisBossInfo.viewportSpawnPointY));
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, defaultPosition_z);

        float moveStopPos_x = transform.position.x - mainCam.ViewportToWorldPoint(new Vector3(thisBossInfo.finalViewportPosXToGo, 0f)).x;
        float lerpToPos = transform.localPosition.x - moveStopPos_x;

        while (transform.localPosition.x >= lerpToPos + lerpPrecision)
        {
            transform.localPosition = new Vector3(Mathf.Lerp
                (transform.localPosition.x, lerpToPos, lerpTime * Time.deltaTime), transform.localPosition.y, transform.localPosition.z);

            yield return null;
        }

        yield return new WaitForSeconds(delayBeforeFirstAttack);

        Attack();
    }

    [Header("Editable By Non Programmer")]
    [SerializeField]
    float delayBeforeFirstAttack = 2f;

    [SerializeField]
    float stunDuration = 4f; //How long will the boss remain down to the ground and let player hit him

    [SerializeField]
    float maxXShadowSize = 1.7f;

    [SerializeField]
    float maxYShadowSize = 0.6f; //Scal of shadow while attack #3

    [SerializeField]
    float attack3RiseSpeed = 1.2f;

    [SerializeField]
    float indicatorBeforeAttackDelay = 3f;

    [SerializeField]
    float attack3DelayPerInst = 2f;

    [SerializeField]
    int numberOfTimesToAttack3 = 3;
}
