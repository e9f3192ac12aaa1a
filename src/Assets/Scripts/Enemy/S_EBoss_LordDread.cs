/*
 * A boss that slides left to a camera-relative spot and then picks one of three attack animations
 * at random after a random cooldown. Two flags make Attack1 and Attack3 fall back to "Attack2"
 * while the spike demon or the sword volley is still running. The summon methods bring out the
 * spike demon, a fire beam that stays on for beamDuration, or magic swords fired one after
 * another. A hit swaps the body and weapon materials for a short time. Death stops the pending
 * attack, hides the swords and the beam, and plays "Death".
 */
using UnityEngine;
using System.Collections;

public class S_EBoss_LordDread : S_EnemyBoss
{
    #region Local Variables

    [Header("Rolling spike demon")]
    [SerializeField] private S_O_RollingSpikeDemon spikeDemon;

    [Header("Laser Beam")]
    [SerializeField] private GameObject fireBeam;
    [SerializeField] private float beamDuration;

    [Header("Magic Swords")]
    [SerializeField] private S_O_MagicSwords[] magicSwords;
    [SerializeField] private float minRandomShootTime;
    [SerializeField] private float maxRandomShootTime;
    [SerializeField] private Transform swordsDeflectCatchPoint;
    /// <summary>
    /// Set after the first RepositionMagicSwords, so each sword's Initialize runs only once.
    /// </summary>
    private bool initSwords;

    [Header("On Hit Feedback")]
    [SerializeField] private SkinnedMeshRenderer lordDreadMesh;
    [SerializeField] private SkinnedMeshRenderer lordDreadWeapon;
    [SerializeField] private Material defaultLordDreadMat;
    [SerializeField] private Material defaultLordDreadWeaponMat;
    [SerializeField] private Material hurtLordDreadMat;
    [SerializeField] private Material hurtLordDreadWeaponMat;
    [SerializeField] private float hurtDelayAnim = 0.1f;

    /// <summary>
    /// SummonRollingSpikesDemon clears this flag; nothing in this class sets it back to true, so it
    /// only returns through the public SetCanLaunchAttack1.
    /// </summary>
    private bool canLaunchAttack1 = true;
    /// <summary>
    /// Stays false from the start of SpawnMagicSwords until the last sword has been launched.
    /// </summary>
    private bool canLaunchAttack3 = true;
    private int randomAttack;
    /// <summary>
    /// The slide-in stops once the boss is within this many units of its target x.
    /// </summary>
    private float lerpPrecision = 0.1f;
    private float lerpTime = 1f;
    private float randomWaitForSec;
    private Vector3 defaultSpikeDemonPos;
    private Coroutine coAttack;
    private Coroutine coHurtFeedback;
    private Coroutine coChannelAttack;
    private float randomSwordShootTime;

    #endregion

    #region Monobehaviour
    private void Awake()
    {
        // Each summon puts the demon back at this local position, so repeat summons start from the
        // same place.
        defaultSpikeDemonPos = spikeDemon.transform.localPosition;
    }

    public Transform GetDeflectCatchPoint()
    {
        return swordsDeflectCatchPoint;
    }

    public void SetCanLaunchAttack1(bool _value)
    {
        canLaunchAttack1 = _value;
    }

    public void SetCanLaunchAttack3(bool _value)
    {
        canLaunchAttack3 = _value;
    }
    #endregion

    #region Public Functions
    public override void OnTakeDamage()
    {
        // Stopping the earlier flash first means a new hit restarts the hurt timer instead of
        // letting the old coroutine restore the materials early.
        if (coHurtFeedback != null)
            StopCoroutine(coHurtFeedback);
        if (!IsDead)
            coHurtFeedback = StartCoroutine(IEOnDisplayHitFeedback());
    }
    #endregion

    #region Animation Event
    void PlayDeathEffectAnim()
    {
        anim.Play("DeathEffect");
    }
    #endregion

    #region Private Functions
    void Attack1()
    {
        if (canLaunchAttack1)
            anim.Play("Attack1");
        else
            anim.Play("Attack2");
    }

    void Attack2()
    {
        anim.Play("Attack2");
    }

    void Attack3()
    {
        if (canLaunchAttack3)
            anim.Play("Attack3");
        else
            anim.Play("Attack2");
    }

    IEnumerator IELaunchAttack()
    {
        // Float Random.Range, so any value between the two cooldown bounds from the boss info can
        // come out.
        randomWaitForSec = Random.Range(thisBossInfo.minRandomAtkCooldown, thisBossInfo.maxRandomAtkCooldown);
        yield return new WaitForSeconds(randomWaitForSec);

        // The integer overload excludes the upper bound, so this gives 0, 1 or 2, one per attack.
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

    void SetAttackFinishAnim(bool _value)
    {
        anim.SetBool("AttackFinished", _value);
    }

    void SummonRollingSpikesDemon()
    {
        // don't allow if spike demon attack
        SetCanLaunchAttack1(false);
        spikeDemon.transform.localPosition = defaultSpikeDemonPos;
        spikeDemon.gameObject.SetActive(true);
        spikeDemon.Initialize(this);
    }

    void SummonLaserBeam()
    {
        // Clearing AttackFinished holds the animator until IEChannelingBeam sets it again after
        // beamDuration.
        SetAttackFinishAnim(false);
        fireBeam.SetActive(true);
        StartCoroutine(IEChannelingBeam());
    }

    IEnumerator IEChannelingBeam()
    {
        yield return new WaitForSeconds(beamDuration);
        SetAttackFinishAnim(true);
        fireBeam.SetActive(false);
    }

    IEnumerator SpawnMagicSwords()
    {
        // don't allow if swords attack
        SetCanLaunchAttack3(false);
        // The swords are shown and placed before the loop, so all of them are visible before the
        // first one fires.
        RepositionMagicSwords();
        for (int i = 0; i < magicSwords.Length; i++)
        {
            randomSwordShootTime = Random.Range(minRandomShootTime, maxRandomShootTime);
            yield return new WaitForSeconds(randomSwordShootTime);
            // This yields whatever AimAndLaunchSwordToPlayer returns before the next sword's
            // random delay starts.
            yield return magicSwords[i].AimAndLaunchSwordToPlayer();
        }
        SetCanLaunchAttack3(true);
    }

    void RepositionMagicSwords()
    {
        for (int i = 0; i < magicSwords.Length; i++)
        {
            if (!initSwords)
                magicSwords[i].Initialize(this, levelManagerInst);
            magicSwords[i].gameObject.SetActive(true);
            magicSwords[i].RepositionSword();
        }
        if (!initSwords)
            initSwords = true;
    }

    IEnumerator IEOnDisplayHitFeedback()
    {
        lordDreadMesh.material = hurtLordDreadMat;
        lordDreadWeapon.material = hurtLordDreadWeaponMat;
        // hurtDelayAnim defaults to 0.1 s of hurt materials before the defaults come back.
        yield return new WaitForSeconds(hurtDelayAnim);
        lordDreadMesh.material = defaultLordDreadMat;
        lordDreadWeapon.material = defaultLordDreadWeaponMat;
        yield return null;
    }
    #endregion

    #region Virtual Functions
    protected override void OnAttack()
    {
        // The coroutine is kept so OnUnitDestroyed can stop a cooldown that has not yet picked an
        // attack.
        coAttack = StartCoroutine(IELaunchAttack());
    }

    protected override void OnHitByPlayer()
    {

    }

    protected override void OnUnitDestroyed()
    {
        base.OnUnitDestroyed();
        if (coAttack != null)
            StopCoroutine(coAttack);
        for (int i = 0; i < magicSwords.Length; i++)
            magicSwords[i].gameObject.SetActive(false);
        fireBeam.SetActive(false);
        // The player gets immunity with a duration argument of 8f while the death plays.
        levelManagerInst.currentCharacterLogicInst.SetPlayerImmunityDuration(true, 8f);
        anim.Play("Death");
    }

    protected override IEnumerator PostOnBossAppear()
    {
        // camDistance is the world x gap between the boss and the viewport x
        // finalViewportPosXToGo. For example, with the boss at world x 20, that point at x 15 and
        // the boss's local x at 10, the gap is 5 and the target local x is 5.
        float camDistance = transform.position.x - Camera.main.ViewportToWorldPoint(new Vector3(thisBossInfo.finalViewportPosXToGo, 0f)).x;
        float lerpToPos = transform.localPosition.x - camDistance;
        // Each frame moves lerpTime * deltaTime of the remaining gap, about 1.7% at 60 fps, so the
        // approach slows near the end. If the boss already starts left of the target, the loop
        // never runs.
        while (transform.localPosition.x >= lerpToPos + lerpPrecision)
        {
            transform.localPosition = new Vector3(Mathf.Lerp(transform.localPosition.x, lerpToPos, lerpTime * Time.deltaTime),
                  transform.localPosition.y, transform.localPosition.z);
            yield return null;
        }
        // Attack starts only after the boss reaches its spot.
        Attack();
    }

    protected override IEnumerator PreOnBossAppear()
    {
        yield return null;
    }
    #endregion
}
