/*
 * Player unit built on S_Unit. It reads maximum health and speed from static data for the current
 * rider and horse levels, takes its starting health from the account cache or a large fixed value,
 * and applies collectable pickups. Timed potion effects run as coroutines whose handles are kept,
 * so a repeat pickup stops the running timer and starts a fresh one. The virtual hooks are empty
 * here for subclasses to override, and the Play helpers drive the shared Animator. Damage and
 * immunity come from S_Unit, whose immunity start triggers the blinking routine here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_Player : S_Unit
{
    [SerializeField]
    protected float m_MaxSpeed = 7f;
    public LevelManagers levelManagerInst;

    [Space(20)]
    [SerializeField]
    private GameObject playerModelObj;
    [SerializeField]
    private int maxHealth;

    /// <summary>
    /// Set only while the invulnerable-potion timer runs. It is separate from S_Unit's immunity
    /// flag, and TakeDamage does not check it.
    /// </summary>
    private bool isSuperInvulnerable;

    private Coroutine coSuperInvulnerable;
    private Coroutine coExpandSpear;
    
    protected bool isShielded;
    protected C_TouchInputController touchInputInst;
    /// <summary>
    /// Cached once so the blink loop does not allocate a new wait each phase; each off or on phase
    /// lasts 0.05 s, so one blink takes 0.1 s.
    /// </summary>
    readonly WaitForSeconds immuneSetActiveDelay = new WaitForSeconds(0.05f);

    public bool IsShielded { get { return isShielded; } }
    public int PlayerMaxHealth { get{ return maxHealth; } }
    public bool IsSuperInvulnerable { get { return isSuperInvulnerable; } }

    /// <summary>
    /// Uses &gt;= rather than ==, so health above the maximum, such as the infinite-health value,
    /// also counts as full.
    /// </summary>
    public bool IsCurrentHealthMax()
    {
        if(Health >= maxHealth)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Must run before pickups, since they dereference levelManagerInst. Maximum health comes from
    /// the rider level and speed from the horse level; the starting health is not clamped to that
    /// maximum.
    /// </summary>
    public void InitializePlayer(LevelManagers _levelManagerInst, C_TouchInputController _inputControllerInst, bool _infiniteHealth = false)
    {
        levelManagerInst = _levelManagerInst;
        touchInputInst = _inputControllerInst;

        maxHealth = Singleton<G_StaticDatas>.Instance.GetHorseRiderModelInfo(levelManagerInst.GetPlayerHorseRiderLevel()).maxHealth;
        m_MaxSpeed = Singleton<G_StaticDatas>.Instance.GetHorseModelInfo(levelManagerInst.GetPlayerHorseLevel()).horseSpeed;
        if (_infiniteHealth )
        {
            SetHealth(9999999);
        }else{
            SetHealth(Singleton<PelleVio.AccountManager>.Instance.CachedGameHealth);
        }
        
        
    }

    public void InitPlayerStats()
    {

    }

    /// <summary>
    /// Ignored once the unit is dead, and types not listed do nothing.
    /// </summary>
    public void PickUpCollectables(LevelCollectablesType _collectableType)
    {
        if (IsDead)
            return;

        switch (_collectableType)
        {
            case LevelCollectablesType.HEALTH_POTION:
                // The gain display and optional speed boost happen before the health check, so
                // they still occur when health is already full.
                levelManagerInst.currentCharacterLogicInst.DisplayPotionGained(LevelCollectablesType.HEALTH_POTION);
                if(levelManagerInst.HealthPotAddSpeed()) 
                    levelManagerInst.currentCharacterLogicInst.IncreasePlayerMovement(levelManagerInst.GetRedPotSpeedBoostDuration());
                // Health rises by one only up to maxHealth. With maxHealth 3 and Health 3,
                // tempHealth becomes 4 and the method returns, so neither SetHealth nor
                // OnAddHealth runs.
                int tempHealth = Health;
                tempHealth += 1;
                if (tempHealth > maxHealth)
                    return;

                SetHealth(tempHealth);
                OnAddHealth();
                
                
                break;
            case LevelCollectablesType.SHIELD_POTION:
                OnActivateShield();
                break;
            case LevelCollectablesType.SPEAR_POTION:
                // Stopping the old timer skips its EndExpandSpearRange call, and the new timer
                // runs the full duration again.
                if (coExpandSpear != null)
                    StopCoroutine(coExpandSpear);
                coExpandSpear = StartCoroutine(IEActivateSpearRange(levelManagerInst.GetGreenPotionDuration()));
                break;
            case LevelCollectablesType.INVULNERABLE_POTION:
                // Same restart rule as the spear timer. The effect lasts 5 seconds from the latest
                // pickup, and a stopped timer never calls OnEndSuperInvulnerable.
                if (coSuperInvulnerable != null)
                    StopCoroutine(coSuperInvulnerable);
                coSuperInvulnerable = StartCoroutine(IEActivateSuperInvulnerable(5));
                break;
            case LevelCollectablesType.STARS:
                levelManagerInst.IncreaseScore( levelManagerInst.GetStarsScore() );
                Singleton< MelrevexLogManager >.Instance.LogScore< LevelCollectablesType >( LevelCollectablesType.STARS , 0 );
                break;
            default:
                break;
        }
        
    }

    public virtual void OnAddHealth()
    {

    }


    public virtual void OnDeactivateShield()
    {
        
    }

    public virtual void OnActivateShield()
    {

    }

    public virtual void OnExpandSpearRange()
    {

    }

    public virtual void EndExpandSpearRange()
    {

    }

    public virtual void OnSuperInvulnerable()
    {

    }

    public virtual void OnEndSuperInvulnerable()
    {

    }

    /// <summary>
    /// Starts the blink loop when S_Unit begins an immunity window. The loop stops by itself once
    /// Immune turns false, so OnImmuneEnd has nothing to do.
    /// </summary>
    public override void OnImmuneStart()
    {
        StartCoroutine(IEImmunityAnim());
    }

    public override void OnImmuneEnd()
    {
    }

    /// <summary>
    /// Trades body damage both ways: the player takes the enemy's BodyDamage and the enemy takes
    /// this unit's bodyDamage. Skipped once the level has ended.
    /// </summary>
    private void OnHitEnemyUnit(S_Enemy _enemy)
    {
        if (levelManagerInst.IsGameEnd())
            return;

        TakeDamage(_enemy.BodyDamage);
        _enemy.TakeDamage(bodyDamage);
    }


    /// <summary>
    /// Toggles the model off and on until immunity ends. The check comes after the model is shown
    /// again, so the loop always finishes with the model visible. Does nothing if the unit is
    /// already dead when it starts.
    /// </summary>
    private IEnumerator IEImmunityAnim()
    {
        if (IsDead)
            yield break;

        while (Immune)
        {
            playerModelObj.SetActive(false);
            yield return immuneSetActiveDelay;
            playerModelObj.SetActive(true);
            yield return immuneSetActiveDelay;
        }
    }

    private IEnumerator IEActivateSuperInvulnerable( float invulnerableDuration )
    {
        isSuperInvulnerable = true;
        OnSuperInvulnerable();
        yield return new WaitForSeconds(invulnerableDuration);
        isSuperInvulnerable = false;
        OnEndSuperInvulnerable();
    }

    private IEnumerator IEActivateSpearRange( float _duration )
    {
        OnExpandSpearRange();

        yield return new WaitForSeconds(_duration);

        EndExpandSpearRange();
       
    }

    /// <summary>
    /// These helpers call Animator.Play with state names and SetBool with parameter names, and each
    /// name must match the controller assigned to anim.
    /// </summary>
    protected void PlayDeathAnim()
    {
        anim.Play("Death");
    }

    protected void PlayVictoryAnim()
    {
        anim.Play("Victory");
    }

    protected void PlayAttackAnim()
    {
        anim.Play("Stab");
    }

    protected void PlayGallopAnim()
    {
        anim.Play("Galloping");
    }

    protected void PlayChargeAnim()
    {
        anim.Play("Charge");
    }

    protected void PlayJumpUpAnim()
    {
        anim.Play("Jump Up");
    }

    protected void PlayJumpDownAnim()
    {
        anim.Play("Jump Down");
    }

    protected void PlayLandFromJumpAnim(bool _value)
    {
        anim.SetBool("LandFromJump", _value);
    }

    protected void PlayOnHitAnim(bool _value)
    {
        anim.SetBool("PlayerInvulnerable", _value);
    }

    protected void EndDeathAnim(bool _value)
    {
        anim.SetBool("RetryFromDeath", _value);
    }
    protected override void OnAttack()
    {
        
    }

    protected override void OnUnitDestroyed()
    {
        
    }
}
