/*
 * A boss that slides left to a camera-relative x, waits delayBeforeFirstAttack, and then starts
 * attacking. Each attack waits a random cooldown and plays one of three animations. Attack 1 drops
 * ice spikes from random points along the top of the screen, and attack 3 fires them from near the
 * right edge at random heights. Both attacks reuse bullets from a pool that grows when every
 * bullet is in use. Attack 2 raises an ice-spike object at a random ground point, with fog and a
 * snow burst around it. The channel coroutines raise the animator's AttackFinished flag when they
 * end, and IELaunchAttack lowers it before the next cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_EBoss_WinterWitch : S_EnemyBoss
{
    #region Local Variables

    [Header("Winter Witch materials for on hit feedback")]
    [SerializeField] private SkinnedMeshRenderer witchRender;
    [SerializeField] private Material[] defaultMat;
    [SerializeField] private Material[] hurtMat;
    [SerializeField] private float hurtDelayAnim = 1.5f;
    private Coroutine coHurtFeedback;

    [Space(20)]
    [SerializeField] private GameObject iceSpikeBulletPrefab;

    [Header("First Attack")]
    [SerializeField] private float firstAttackSpikeAngle = -45f;
    [SerializeField] private int totalNumberOfIceToShoot1 = 10;
    [SerializeField] private float delayPerInst1 = 0.5f;
    [SerializeField] private float minRandViewportXSpawn = 0.2f;
    [SerializeField] private float maxRandViewportXSpawn = 0.8f;
    /// <summary>
    /// A viewport y of 1 is the top edge of the camera view, so attack 1 spikes enter from above.
    /// </summary>
    private float viewportYSpawn1 = 1f;

    [Header("Second Attack")]
    [SerializeField] private float minRandSpikeViewport_x = 0.2f;
    [SerializeField] private float maxRandSpikeViewport_x = 0.5f;
    /// <summary>
    /// Attack 2 spikes are placed at this viewport height, near the bottom of the view.
    /// </summary>
    private float viewport_Ground = 0.1f;
    [SerializeField] private float delayPerInst2 = 0.6f;

    [Header("Third Attack")]
    [SerializeField] private float thirdAttackSpikeAngle = -90f;
    [SerializeField] private int totalNumberOfIceToShoot3 = 10;
    [SerializeField] private float delayPerInst3 = 0.5f;
    [SerializeField] private float minRandViewportYSpawn = 0.2f;
    [SerializeField] private float maxRandViewportYSpawn = 0.8f;
    /// <summary>
    /// A viewport x of 0.85 is near the right edge, where attack 3 spikes appear.
    /// </summary>
    private float viewportXSpawn3 = 0.85f;

    [SerializeField] private int startingBulletPool = 8;
    [SerializeField] private float delayBeforeFirstAttack = 2f;
    /// <summary>
    /// After spawning, each bullet's local z is forced to this value relative to the witch, which
    /// is its parent.
    /// </summary>
    private float bulletZLocalPos = -5f;
    private float lerpPrecision = 0.1f;
    private float lerpTime = 1f;

    /// <summary>
    /// The pool starts with startingBulletPool bullets and gains one each time SpawnBulletsFromPool
    /// finds none inactive.
    /// </summary>
    private List<S_B_WinterWitchIceSpike> iceBulletsPool = new List<S_B_WinterWitchIceSpike>();
    private float randomWaitForSec;
    private int randomAttack;
    private Coroutine coChannelAttack;
    private Camera mainCam;
    private float randSpikeViewport_x;
    [SerializeField] private GameObject iceSpikes;
    private Animator iceSpikesAnim;
    /// <summary>
    /// These colliders are turned off while the ice spikes are being placed and turned back on when
    /// they shoot up.
    /// </summary>
    [SerializeField] private CapsuleCollider2D[] thisCapsuleCollider2D;
    [SerializeField] private ParticleSystem freezingFog;
    [SerializeField] private ParticleSystem snowBurst;
    /// <summary>
    /// These are instantiated copies of the serialized particle systems, parented to the witch in
    /// Awake.
    /// </summary>
    private ParticleSystem _freezingFog;
    private ParticleSystem _snowBurst;
    #endregion

    #region Monobehaviours
    void Awake()
    {
        // The spikes stay hidden until PreAttack2 has positioned them.
        iceSpikes.SetActive(false);
        iceSpikesAnim = iceSpikes.GetComponent<Animator>();
        _freezingFog = Instantiate(freezingFog);
        _snowBurst = Instantiate(snowBurst);
        _freezingFog.transform.parent = transform;
        _snowBurst.transform.parent = transform;
    }

    void Start()
    {
        mainCam = Camera.main;
        // The bullet pool is filled in Start, using startingBulletPool (8 by default) bullets made
        // with the current shootDamage.
        InitBulletPool();
    }
    #endregion

    #region Public Functions
    public override void OnTakeDamage()
    {
        // The coroutine runs up to its first yield before this assignment happens, so inside it
        // coHurtFeedback still refers to the previous flash. That lets it stop the previous flash
        // before starting a new one.
        coHurtFeedback = StartCoroutine(IEOnDisplayHitFeedback());
    }
    #endregion

    #region Animation Event

    public void AttackEffect(int atkNum)
    {
        // Codes 0 to 4 map to the four effect states and the death effect; any other value plays
        // "Empty2".
        switch (atkNum)
        {
            case 0:
                anim.Play("AtkEffect1");
                break;
            case 1:
                anim.Play("AtkEffect2");
                break;
            case 2:
                anim.Play("AtkEffect2_2");
                break;
            case 3:
                anim.Play("AtkEffect3");
                break;
            case 4:
                anim.Play("DeathEffect");
                break;
            default:
                anim.Play("Empty2");
                break;
        }
    }
    #endregion

    #region Private Functions
    void Attack1()
    {
        anim.Play("Attack1");
    }

    void Attack2()
    {
        anim.Play("Attack2");
    }

    void Attack3()
    {
        anim.Play("Attack3");
    }

    IEnumerator IELaunchAttack()
    {
        // The flag is cleared before the cooldown, so the animator waits until the chosen attack's
        // channel coroutine sets it again.
        SetAnimAttackFinished(false);
        randomWaitForSec = Random.Range(thisBossInfo.minRandomAtkCooldown, thisBossInfo.maxRandomAtkCooldown);
        yield return new WaitForSeconds(randomWaitForSec);

        // If the witch died during the cooldown, no attack is started.
        if (IsDead) yield break;

        // The integer overload excludes 3, so this gives 0, 1 or 2.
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
        }
    }

    // 1.
    IEnumerator IEChannelingAttack1()
    {
        // With the defaults, 10 spikes are spawned 0.5 s apart, so the volley lasts about 5 s
        // before AttackFinished is set.
        int currentIceSpawned = 0;
        float randomViewportXSpawn = 0;
        Vector3 spawnPos = new Vector3();

        while (currentIceSpawned < totalNumberOfIceToShoot1)
        {
            randomViewportXSpawn = Random.Range(minRandViewportXSpawn, maxRandViewportXSpawn);
            // The viewport x falls between 0.2 and 0.8 with a depth of 0. The z this produces is
            // later replaced by bulletZLocalPos in SpawnBulletsFromPool.
            spawnPos = mainCam.ViewportToWorldPoint(new Vector3(randomViewportXSpawn, viewportYSpawn1));
            SpawnBulletsFromPool(spawnPos, firstAttackSpikeAngle);
            currentIceSpawned++;
            yield return new WaitForSeconds(delayPerInst1);
        }
        SetAnimAttackFinished(true);
    }

    IEnumerator IEOnDisplayHitFeedback()
    {
        if (coHurtFeedback != null)
            StopCoroutine(coHurtFeedback);
        witchRender.materials = hurtMat;
        yield return new WaitForSeconds(hurtDelayAnim);
        witchRender.materials = defaultMat;
    }

    // 2. (prep)
    IEnumerator PreAttack2()
    {
        // The ground x is picked between viewport 0.2 and 0.5, so with the defaults the spikes
        // rise in the left half of the view.
        randSpikeViewport_x = Random.Range(minRandSpikeViewport_x, maxRandSpikeViewport_x);
        #region anim
        foreach (var item in thisCapsuleCollider2D)
            item.enabled = false;
        // The spike position uses a camera depth of 0.8, and then its world z is forced to 0.
        iceSpikes.transform.position = new Vector3(mainCam.ViewportToWorldPoint(new Vector3(randSpikeViewport_x, viewport_Ground, 0.8f)).x,
                                          mainCam.ViewportToWorldPoint(new Vector3(randSpikeViewport_x, viewport_Ground, 0.8f)).y, 0);
        // The fog is placed 3 units below the spikes and 3 units nearer on z.
        _freezingFog.transform.position = new Vector3(iceSpikes.transform.position.x, iceSpikes.transform.position.y - 3, iceSpikes.transform.position.z - 3);
        _freezingFog.Play();
        // The snow burst is only positioned here, one unit above the spikes; it plays when
        // IEChannelingAttack2 starts.
        _snowBurst.transform.position = iceSpikes.transform.position + Vector3.up;
        // After this 0.45 s delay the spikes appear and shake, before they shoot up.
        yield return new WaitForSeconds(0.45f);
        iceSpikes.SetActive(true);
        iceSpikesAnim.Play("IceSpikesShaking");
        #endregion
        yield return null;
    }

    void ChannelAttack1()
    {
        // Only the most recent channel coroutine is kept, and OnUnitDestroyed stops it on death.
        coChannelAttack = StartCoroutine(IEChannelingAttack1());
    }

    void ChannelAttack2()
    {
        coChannelAttack = StartCoroutine(IEChannelingAttack2());
    }

    void ChannelAttack3()
    {
        coChannelAttack = StartCoroutine(IEChannelingAttack3());
    }

    // 2.
    IEnumerator IEChannelingAttack2()
    {
        iceSpikesAnim.Play("IceSpikesShootUp");
        _snowBurst.Play();
        // The colliders come back on at the same moment the spikes shoot up.
        foreach (var item in thisCapsuleCollider2D)
            item.enabled = true;
        // The spikes stay up for delayPerInst2 (0.6 s by default). They are reset to their default
        // state, then hidden 0.01 s later.
        yield return new WaitForSeconds(delayPerInst2);
        iceSpikesAnim.Play("IceSpikesDefault");
        yield return new WaitForSeconds(0.01f);
        iceSpikes.SetActive(false);
        SetAnimAttackFinished(true);
    }

    // 3.
    IEnumerator IEChannelingAttack3()
    {
        // This mirrors attack 1 but spawns at a fixed viewport x of 0.85 and a random y between
        // 0.2 and 0.8, with a -90 degree rotation.
        int currentIceSpawned = 0;
        float randomViewportYSpawn = 0;
        Vector3 spawnPos = new Vector3();

        while (currentIceSpawned < totalNumberOfIceToShoot3)
        {
            randomViewportYSpawn = Random.Range(minRandViewportYSpawn, maxRandViewportYSpawn);
            spawnPos = mainCam.ViewportToWorldPoint(new Vector3(viewportXSpawn3, randomViewportYSpawn));
            SpawnBulletsFromPool(spawnPos, thirdAttackSpikeAngle);
            currentIceSpawned++;
            yield return new WaitForSeconds(delayPerInst3);
        }
        SetAnimAttackFinished(true);
    }

    void SpawnBulletsFromPool(Vector3 _spawnPos, float _zRotation)
    {
        // The first inactive bullet is reused. It is moved, given the new z rotation while keeping
        // its x and y rotation, has its local z set, and is then activated.
        for (int i = 0; i < iceBulletsPool.Count; i++)
            if (!iceBulletsPool[i].gameObject.activeInHierarchy)
            {
                // reposition
                iceBulletsPool[i].transform.position = _spawnPos;
                iceBulletsPool[i].transform.rotation = Quaternion.Euler(iceBulletsPool[i].transform.eulerAngles.x, iceBulletsPool[i].transform.eulerAngles.y, _zRotation);
                Vector3 locPos = iceBulletsPool[i].transform.localPosition;
                locPos.z = bulletZLocalPos;
                iceBulletsPool[i].transform.localPosition = locPos;

                iceBulletsPool[i].gameObject.SetActive(true);
                return;
            }
        // If every pooled bullet is active, one more is created inactive and the call repeats, and
        // the repeat finds it. For example, with 8 bullets all in flight, a ninth is added and
        // used at index 8.
        InstantiateBulletInPool();
        SpawnBulletsFromPool(_spawnPos, _zRotation);
    }

    void InitBulletPool()
    {
        for (int i = 0; i < startingBulletPool; i++)
            InstantiateBulletInPool();
    }

    void InstantiateBulletInPool()
    {
        // The bullet is parented to the witch, so the local z set in SpawnBulletsFromPool is
        // relative to her.
        GameObject newBullet = Instantiate(iceSpikeBulletPrefab, transform);
        S_B_WinterWitchIceSpike iceSpike = newBullet.GetComponent<S_B_WinterWitchIceSpike>();
        // The damage value is copied into the bullet when it is created.
        iceSpike.InitializeBullet(shootDamage);
        iceSpike.gameObject.SetActive(false);
        iceBulletsPool.Add(iceSpike);
    }

    void SetAnimAttackFinished(bool _value)
    {
        anim.SetBool("AttackFinished", _value);
    }
    #endregion

    #region Virtual Functions
    protected override void OnAttack()
    {
        // This coroutine is not stored, so OnUnitDestroyed cannot stop a cooldown that is still
        // pending; IELaunchAttack checks IsDead itself instead.
        StartCoroutine(IELaunchAttack());
    }

    protected override void OnHitByPlayer()
    {

    }

    protected override void OnUnitDestroyed()
    {
        base.OnUnitDestroyed();
        if (coChannelAttack != null)
            StopCoroutine(coChannelAttack);
        // The player gets immunity with a duration argument of 8f during the death animation.
        levelManagerInst.currentCharacterLogicInst.SetPlayerImmunityDuration(true, 8f);
        anim.Play("Death");
    }

    protected override IEnumerator PostOnBossAppear()
    {
        // This runs after PreOnBossAppear's slide, and the first attack is delayed by this value
        // (2 s by default).
        yield return new WaitForSeconds(delayBeforeFirstAttack);
        Attack();
    }

    // slowly go to a pos
    protected override IEnumerator PreOnBossAppear()
    {
        // The target local x is the current local x minus the world gap to viewport x
        // finalViewportPosXToGo. The loop eases left toward it by lerpTime * deltaTime of the
        // remaining gap each frame, and stops within lerpPrecision.
        float camDistance = transform.position.x - Camera.main.ViewportToWorldPoint(new Vector3(thisBossInfo.finalViewportPosXToGo, 0f)).x;
        float lerpToPos = transform.localPosition.x - camDistance;
        while (transform.localPosition.x >= lerpToPos + lerpPrecision)
        {
            transform.localPosition = new Vector3(Mathf.Lerp(transform.localPosition.x, lerpToPos, lerpTime * Time.deltaTime),
                  transform.localPosition.y, transform.localPosition.z);
            yield return null;
        }
    }
    #endregion
}
