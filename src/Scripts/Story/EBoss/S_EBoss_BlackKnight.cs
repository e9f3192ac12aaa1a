/*
 * Runs a boss that picks one of three attacks at random after a random cooldown, then loops back
 * to choose again. Appearance slides the boss to a target screen column and then calls Attack(),
 * which reaches IELaunchAttack through OnAttack. Attack 1 moves the knight to a high or low height
 * before a scythe throw. Attack 2 drops pooled swords from above the screen in shuffled columns.
 * Attack 3 makes the knight immune and fades it out into a soul that chases the player, then
 * rematerializes it and returns it to where the cycle began. Several coroutines hand off to each
 * other through the shared fields attackCheck, alpha_0/alpha_1, initialLocation and initialX, and
 * through animation clips played on anim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_EBoss_BlackKnight : S_EnemyBoss
{
    /// <summary>
    /// Viewport x columns that swords can fall in. The second set is the first shifted right by
    /// 0.075, so choosing a set per rain offsets every column.
    /// </summary>
    private float[] attackRangeSet1 = new float[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f };
    private float[] attackRangeSet2 = new float[] { 0.175f, 0.275f, 0.375f, 0.475f, 0.575f };

    [SerializeField] private float attack1ViewportTopYPos = 0.25f;
    [SerializeField] private float attack1ViewportBtmYPos = -0.1f;
    [SerializeField] private float delayBeforeFirstAttack = 0.5f;
    [SerializeField] private float attack1UpAndDownSpeed = 5f;

    [Header("Particles Ref")]
    [SerializeField] private GameObject[] fireParticles;
    [SerializeField] private GameObject warningIndicator;
    [SerializeField] private GameObject blackKnightArmorModelPrefab;
    [SerializeField] private Transform scytheSpawnPoint;
    [SerializeField] private S_B_BlackKnight_Scythe scythe;

    private Camera mainCam;

    private float randomWaitForSec;
    private float defaultYPos;
    /// <summary>
    /// Tolerance in world units that counts as arrived for the Attack1 height moves and the
    /// appearance slide.
    /// </summary>
    private float lerpPrecision = 0.1f;
    private float lerpTime = 1f;
    private int randomAttack;
    private int attack1Random;

    /// <summary>
    /// The scythe is initialized with this boss once, on its first throw only.
    /// </summary>
    private bool initializedSycthe;
    private float attack1WorldTopYPos;
    private float attack1WorldBtmYPos;

    private Coroutine coAttack;

    /// <summary>
    /// Fade values shared by several coroutines. Each fade resets its value before looping, so two
    /// fades that use the same field must not run at the same time.
    /// </summary>
    private float alpha_0 = 0f;
    private float alpha_1 = 1f;
    [SerializeField] private float soul_duration = 3f;
    [SerializeField] private SpriteRenderer soul;
    [SerializeField] private float chaseSpeed = 5f;
    [SerializeField] private float attack3Delay = 0.5f;
    /// <summary>
    /// Set when the soul chase ends. The next invisibility fade reads and clears it to decide
    /// whether to return the knight to its start.
    /// </summary>
    private bool attackCheck;

    /// <summary>
    /// Captured at the start of each attack cycle. The scythe return and attack 3 bring the knight
    /// back to this height.
    /// </summary>
    private Vector3 initialLocation;

    private GameObject _swordBullet;
    [SerializeField] private GameObject swords;
    [SerializeField] private GameObject swordBullet;
    private int swordPoolSize = 5;
    private List<S_B_BlackKnight_Sword> swordList = new List<S_B_BlackKnight_Sword>();
    [SerializeField] private int swordAmount = 5;
    [SerializeField] private float swordDropInterval = 1.2f;
    [SerializeField] private float attackRange;
    [SerializeField] private float minSwordAttackRange = 0.1f;
    [SerializeField] private float maxSwordAttackRange = 0.575f;
    [SerializeField] private SpriteRenderer backGlow;

    [Header("Black knight material for hurt feedback")]
    [SerializeField] private SkinnedMeshRenderer blackKnightMesh;
    [SerializeField] private SkinnedMeshRenderer blackKnightCape;
    [SerializeField] private Material blackKnightDefaultMat;
    [SerializeField] private Material blackKnightCapeDefaultMat;
    [SerializeField] private Material blackKnightHurtMat;
    [SerializeField] private Material blackKnightCapeHurtMat;
    [SerializeField] private Material attack3InvisibleBlackKnightMat;
    [SerializeField] private Material attack3InvisibleBlackKnightCapeMat;
    [SerializeField] private float hurtDelayAnim;
    private Coroutine coHurtFeedback;

    /// <summary>
    /// Stored in viewport space, so the end of attack 3 puts the knight back in the same screen
    /// column even if the camera has moved.
    /// </summary>
    private float initialX;
    /// <summary>
    /// Persists across rains, so two swords in a row never share a column. It starts at 0, so index
    /// 0 is never the first column picked.
    /// </summary>
    private int lastRangeIndex;

    private void Awake()
    {
        // The scythe is detached so it moves in world space on its own and does not follow the
        // knight.
        scythe.transform.parent = null;
        mainCam = Camera.main;

        // Only the y of the converted point is kept. It gives the world heights Attack1 moves
        // between.
        attack1WorldTopYPos = mainCam.ViewportToWorldPoint(new Vector3(transform.position.x, attack1ViewportTopYPos, transform.position.z)).y;
        attack1WorldBtmYPos = mainCam.ViewportToWorldPoint(new Vector3(transform.position.x, attack1ViewportBtmYPos, transform.position.z)).y;

        // Builds the fixed sword pool once, with every sword inactive until a rain uses it.
        for (int i = 0; i < swordPoolSize; i++)
        {
            _swordBullet = Instantiate(swordBullet, swords.transform, true);
            swordList.Add(_swordBullet.GetComponent<S_B_BlackKnight_Sword>());
            _swordBullet.SetActive(false);
        }
    }

    public Transform GetScytheSpawnPoint
    {
        get { return scytheSpawnPoint; }
    }

    public LevelManagers GetLevelManagerInst()
    {
        return levelManagerInst;
    }

    public Transform GetWarningIndicatorTransform()
    {
        return warningIndicator.transform;
    }

    public void SetWarningIndicatorPosition(Vector3 _indicatorPos)
    {
        warningIndicator.transform.position = _indicatorPos;
    }

    public void SetActiveWarningIndicator(bool _value)
    {
        warningIndicator.SetActive(_value);
    }

    public void SetAnimAttackFinished(bool _value)
    {
        anim.SetBool("AttackFinished", _value);
    }

    public override void OnTakeDamage()
    {
        // A hit during running feedback stops it and starts a new one, so the hurt material lasts
        // hurtDelayAnim from the latest hit.
        if (coHurtFeedback != null)
        {
            StopCoroutine(coHurtFeedback);
        }

        if (!IsDead)
        {
            coHurtFeedback = StartCoroutine(IEOnDisplayHitFeedback());
        }
    }

    /// <summary>
    /// Maps an attack index to its effect clip: 0–2 are the three attacks and 3 is death. Any other
    /// value plays "Empty2".
    /// </summary>
    void ActivateAttackEffect(int atkNum)
    {
        switch (atkNum)
        {
            case 0:
                anim.Play("Attack1Effect");
                break;
            case 1:
                anim.Play("Attack2Effect");
                break;
            case 2:
                anim.Play("Attack3Effect");
                break;
            case 3:
                anim.Play("DeathEffect");
                break;
            default:
                anim.Play("Empty2");
                break;
        }
    }

    IEnumerator IEOnDisplayHitFeedback()
    {
        blackKnightMesh.material = blackKnightHurtMat;
        blackKnightCape.material = blackKnightCapeHurtMat;

        yield return new WaitForSeconds(hurtDelayAnim);

        blackKnightMesh.material = blackKnightDefaultMat;
        blackKnightCape.material = blackKnightCapeDefaultMat;
    }

    /// <summary>
    /// Starts each attack cycle: it records the start position, waits a random cooldown from the
    /// boss info, and stops if the boss died during that wait.
    /// </summary>
    IEnumerator IELaunchAttack()
    {
        initialLocation = transform.position;

        initialX = Camera.main.WorldToViewportPoint(transform.position).x;

        randomWaitForSec = Random.Range(thisBossInfo.minRandomAtkCooldown, thisBossInfo.maxRandomAtkCooldown);

        yield return new WaitForSeconds(randomWaitForSec);

        if (IsDead)
        {
            yield break;
        }

        // The integer overload excludes its upper bound, so this yields 0, 1 or 2.
        randomAttack = Random.Range(0, 3);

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
    }

    void Attack1()
    {
        StartCoroutine(IELaunchAttack1());
    }

    void Attack2()
    {
        anim.Play("Second Charging Attack");
    }

    void Attack3()
    {
        // Immunity stays on until IEInitialPos clears it after the knight fades back in.
        SetImmune(true);
        anim.Play("Third Disappear Attack");
    }

    void SetActiveFireParticles(bool _value)
    {
        for (int i = 0; i < fireParticles.Length; i++)
        {
            fireParticles[i].SetActive(_value);
        }
    }

    /// <summary>
    /// A coin flip picks the top or bottom height. IECatchBackScytheLerp later reads the same
    /// attack1Random to go to the other one.
    /// </summary>
    IEnumerator IELaunchAttack1()
    {
        SetAnimAttackFinished(false);

        attack1Random = Random.Range(0, 2);

        if (attack1Random == 0)
        {
            yield return IEAttack1LerpTopYPos();
        }
        else
        {
            yield return IEAttack1LerpBottomYPos();
        }

        anim.Play("Attack1");

        yield return null;
    }

    IEnumerator IEAttack1LerpTopYPos()
    {
        // If the knight is already within lerpPrecision of the target, or past it, the loop does
        // not run and no move happens.
        while (transform.position.y <= attack1WorldTopYPos - lerpPrecision)
        {
            transform.position = Vector3.MoveTowards(transform.position,
            new Vector3(transform.position.x, attack1WorldTopYPos, transform.position.z), attack1UpAndDownSpeed * Time.deltaTime);

            yield return null;
        }
    }

    IEnumerator IEAttack1LerpBottomYPos()
    {
        while (transform.position.y >= attack1WorldBtmYPos + lerpPrecision)
        {
            transform.position = Vector3.MoveTowards(transform.position,
            new Vector3(transform.position.x, attack1WorldBtmYPos, transform.position.z), attack1UpAndDownSpeed * Time.deltaTime);

            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Moves to the height opposite the one taken before the throw, then catches the scythe. For
    /// example, after going to the top it goes to the bottom.
    /// </summary>
    IEnumerator IECatchBackScytheLerp()
    {
        if (attack1Random == 0)
        {
            yield return IEAttack1LerpBottomYPos();
        }
        else
        {
            yield return IEAttack1LerpTopYPos();
        }

        yield return CatchBackSycthe();
    }

    /// <summary>
    /// Places the scythe at the spawn point's x and y but keeps the scythe's own z. It waits for
    /// the outward flight before starting the catch-back move.
    /// </summary>
    IEnumerator ThrowScythe()
    {
        scythe.gameObject.SetActive(true);

        if (!initializedSycthe)
        {
            scythe.InitScytheBullet(this);
            initializedSycthe = true;
        }

        scythe.transform.position = new Vector3(scytheSpawnPoint.transform.position.x, scytheSpawnPoint.transform.position.y, scythe.transform.position.z);

        yield return scythe.IEFlyScytheAway();
        StartCoroutine(IECatchBackScytheLerp());
    }

    IEnumerator CatchBackSycthe()
    {
        // Realigns the scythe to the spawn point's height, since the knight has moved to the other
        // height while the scythe was away.
        scythe.transform.position = new Vector3(scythe.transform.position.x, scytheSpawnPoint.position.y, scythe.transform.position.z);

        yield return scythe.IEFlyScytheBack();
    }

    IEnumerator LerpToInitialPosition()
    {
        // MoveTowards returns the exact target once it is within one step, so this exact
        // comparison ends. The speed is 1 unit per second.
        while (transform.position.y != initialLocation.y)
        {
            transform.position = Vector3.MoveTowards(transform.position,
                new Vector3(transform.position.x, initialLocation.y, transform.position.z),
                Time.deltaTime);

            yield return null;
        }

        // Running IELaunchAttack again closes the loop, so the next random attack begins once the
        // knight is back at its height.
        yield return IELaunchAttack();
    }

    /// <summary>
    /// Drops swords one at a time. One of the two column sets is chosen for the whole rain, and
    /// columns are picked from it at random.
    /// </summary>
    IEnumerator IESwordRain()
    {
        int droppedSwordCount = 0;

        int j = 0;
        int rangeSetRandom = Random.Range(0, 2);
        float[] attackRangeSet = new float[5];

        if (rangeSetRandom == 0)
        {
            attackRangeSet = attackRangeSet1;
        }
        else
        {
            attackRangeSet = attackRangeSet2;
        }

        for (int i = 0; i < swordAmount; i++)
        {
            // If the pool slot is still active, this iteration drops nothing. The sword count then
            // falls short and the end clip is not played.
            if (!swordList[j].gameObject.activeInHierarchy)
            {
                int rangeIndex = Random.Range(0, 5);

                // Rerolls until the column differs from the last one. With five options this ends
                // quickly.
                while (rangeIndex == lastRangeIndex)
                {
                    rangeIndex = Random.Range(0, 5);
                }

                lastRangeIndex = rangeIndex;

                attackRange = attackRangeSet[rangeIndex];

                // A viewport y of 1.1 places the sword just above the top edge of the screen.
                swordList[j].transform.position = Camera.main.ViewportToWorldPoint(new Vector3(attackRange, 1.1f));
                swordList[j].transform.position = new Vector3(swordList[j].transform.position.x, swordList[j].transform.position.y, swordList[j].transform.position.z);
                swordList[j].gameObject.SetActive(true);

                // Waits for this sword's drop before starting the next one, so the drops are
                // sequential rather than overlapping.
                yield return swordList[j].IEStartToDropSword(swordDropInterval);

                // Cycles through the pool. With swordAmount 7 and a pool of 5, the slots used are
                // 0–4, then 0 and 1 again.
                if (++j == swordPoolSize)
                {
                    j = 0;
                }

                ++droppedSwordCount;
            }
        }

        // "Second Attack End" plays only when every requested sword dropped. For example, 5 of 5
        // plays it, but 4 of 5 leaves attack 2 without the end clip.
        if (droppedSwordCount == swordAmount)
        {
            anim.Play("Second Attack End");
        }

        yield return null;
    }

    /// <summary>
    /// Swaps to the invisible materials and fades their alpha from 1 to 0 over about one second. On
    /// the fade after a chase, it also hands off to IEInitialPos.
    /// </summary>
    IEnumerator IEBecomeInvisible()
    {
        blackKnightMesh.material = attack3InvisibleBlackKnightMat;
        blackKnightCape.material = attack3InvisibleBlackKnightCapeMat;

        alpha_1 = 1;
        while (alpha_1 >= 0)
        {
            alpha_1 -= Time.deltaTime;
            attack3InvisibleBlackKnightMat.color = new Color(1, 1, 1, alpha_1);
            attack3InvisibleBlackKnightCapeMat.color = new Color(1, 1, 1, alpha_1);

            backGlow.gameObject.SetActive(false);

            // attackCheck is true only after IEChasePlayer has finished, so the first fade of
            // attack 3 does not reposition the knight.
            if (alpha_1 <= 0 && attackCheck)
            {
                attackCheck = false;
                StartCoroutine(IEInitialPos());
            }

            yield return null;
        }
        SetActiveFireParticles(false);
    }

    /// <summary>
    /// Fades the soul in at half speed, which takes about two seconds.
    /// </summary>
    IEnumerator IESoulForm()
    {
        alpha_0 = 0;
        while (alpha_0 <= 1)
        {
            alpha_0 += (Time.deltaTime) * 0.5f;
            soul.color = new Color(1, 1, 1, alpha_0);
            backGlow.gameObject.SetActive(false);

            yield return null;
        }
    }
    /// <summary>
    /// Chases for soul_duration seconds on a local copy, so the serialized duration is not changed.
    /// </summary>
    IEnumerator IEChasePlayer()
    {

        float temp_soul_duration = soul_duration;
        while (temp_soul_duration >= 0)
        {
            temp_soul_duration -= Time.deltaTime;

            // Targets a point 3 units left of and 5 units below the player, not the player's own
            // position.
            transform.position = Vector3.MoveTowards(transform.position, levelManagerInst.GetPlayerCurrentTransform().position + Vector3.left * 3 + Vector3.down * 5, chaseSpeed * Time.deltaTime);

            // When the countdown expires, this starts rematerializing and sets attackCheck for the
            // following invisibility fade.
            if (temp_soul_duration <= 0)
            {
                StartCoroutine(IEMaterialize());

                if (!attackCheck)
                {
                    attackCheck = true;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Fades the soul out over about one second. At zero alpha it restores the normal materials and
    /// glow, waits attack3Delay, and plays "Third Attack".
    /// </summary>
    IEnumerator IEMaterialize()
    {
        alpha_1 = 1;

        while (alpha_1 >= 0)
        {
            alpha_1 -= Time.deltaTime;
            soul.color = new Color(1, 1, 1, alpha_1);

            if (alpha_1 <= 0)
            {
                blackKnightMesh.material = blackKnightDefaultMat;
                blackKnightCape.material = blackKnightCapeDefaultMat;
                backGlow.gameObject.SetActive(true);
                yield return new WaitForSeconds(attack3Delay);
                anim.Play("Third Attack");
            }

            yield return null;
        }
    }

    IEnumerator IEInitialPos()
    {
        // Moves the knight back to the recorded screen column at its recorded height while it is
        // still invisible.
        transform.position = new Vector3(Camera.main.ViewportToWorldPoint(new Vector3(initialX, 0)).x, initialLocation.y, transform.position.z);

        alpha_0 = 0;
        while (alpha_0 <= 1)
        {
            alpha_0 += Time.deltaTime;
            attack3InvisibleBlackKnightMat.color = new Color(1, 1, 1, alpha_0);
            attack3InvisibleBlackKnightCapeMat.color = new Color(1, 1, 1, alpha_0);
            // At full alpha the knight becomes damageable again and a new attack cycle starts.
            // Fire particles are turned back on after the loop exits.
            if (alpha_0 >= 1)
            {
                backGlow.gameObject.SetActive(true);
                SetImmune(false);
                anim.Play("Empty");
                StartCoroutine(IELaunchAttack());
            }
            yield return null;
        }
        SetActiveFireParticles(true);
    }

    /// <summary>
    /// Hides the knight's mesh and cape and spawns the armor model as a child in their place. The
    /// win sequence starts one second later.
    /// </summary>
    IEnumerator DropArmorOnDeathAnim()
    {
        blackKnightMesh.gameObject.SetActive(false);
        blackKnightCape.gameObject.SetActive(false);

        Instantiate(blackKnightArmorModelPrefab, transform);

        yield return new WaitForSeconds(1);

        RunToWinGame();
    }

    protected override void OnAttack()
    {
        StartCoroutine(IELaunchAttack());
    }

    protected override void OnHitByPlayer()
    {

    }

    protected override void OnUnitDestroyed()
    {
        base.OnUnitDestroyed();

        // Gives the player 8 seconds of immunity while the death plays.
        levelManagerInst.currentCharacterLogicInst.SetPlayerImmunityDuration(true, 8f);

        anim.Play("Death");
    }

    protected override IEnumerator PreOnBossAppear()
    {
        defaultYPos = transform.position.y;

        yield return null;
    }

    protected override IEnumerator PostOnBossAppear()
    {
        // distToGo is how far the knight is, in world x, right of the target column. For example,
        // world x 12 with a target of 8 gives 4, so a local x of 10 targets 6.
        var distToGo = transform.position.x - mainCam.ViewportToWorldPoint(new Vector3(thisBossInfo.finalViewportPosXToGo, 0)).x;
        float targetPos = transform.localPosition.x - distToGo;

        // Each frame covers about dt of the remaining gap, so the gap shrinks roughly as e^(-t).
        // Going from 4 to 0.1 takes about 3.7 seconds. The loop only handles a move to the left,
        // and a target to the right skips it.
        while (transform.localPosition.x >= targetPos + lerpPrecision)
        {
            transform.localPosition = new Vector3(Mathf.Lerp(transform.localPosition.x,
                                                            targetPos, lerpTime * Time.deltaTime), transform.localPosition.y, transform.localPosition.z);

            yield return null;
        }

        yield return new WaitForSeconds(delayBeforeFirstAttack);

        Attack();
    }
}
