/*
 * Base for units with health, damage values, an attack cooldown and an immunity window. Subclasses
 * supply OnAttack and OnUnitDestroyed and may override the empty hooks. TakeDamage and Attack
 * start coroutines that clear the immune and attack-disabled flags when their timers end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class S_Unit : S_LevelObject 
{
    [SerializeField]
    protected Animator anim;
    [Header("Unit Stats (Read Only)")]
    [SerializeField]
    protected int bodyDamage;
    [SerializeField]
    protected int shootDamage;
    [SerializeField]
    protected float attackCoolDown;
    [SerializeField]
    private bool attackDisabled;
    [SerializeField]
    private bool immune;
    [SerializeField]
    private float immuneCooldown;

    [SerializeField]
    private int health;
    
    private bool isDead;
    
    /// <summary>
    /// False by default, so Attack does nothing until CanAttack is set.
    /// </summary>
    private bool canAttack;

    public bool Immune { get { return immune; } }
    public bool CanAttack { get { return canAttack; } set { canAttack = value; } }
    public bool AttackReady { get { return !attackDisabled && !isDead; } }
    public int Health { get { return health; } }
    public int ShootDamage { get { return shootDamage; } }
    public int BodyDamage { get { return bodyDamage; } }
    public bool IsAttackDisabled { get { return attackDisabled; } }
    public bool IsDead { get { return isDead; } }
    
    protected void SetBodyDamage(int _value)
    {
        bodyDamage = _value;
    }

    protected void SetShootDamage(int _value)
    {
        shootDamage = _value;
    }

    protected void SetAttackCoolDown (float _value)
    {
        attackCoolDown = _value;
    }

    protected void SetHealth(int _value)
    {
        health = _value;
        OnHealthValueChanged();
    }

    protected void SetAttackDisabled (bool _value)
    {
        attackDisabled = _value;
    }

    protected float GetImmuneCooldown()
    {
        return immuneCooldown;
    }

    protected void SetImmuneCooldown(float _value)
    {
        immuneCooldown = _value;
    }
    protected void SetImmune (bool value)
    {
        immune = value;
    }

    protected void SetIsDead (bool _value)
    {
        isDead = _value;
    }

    /// <summary>
    /// Ignored while immune or dead. With health 3, immuneCooldown 1 and damage 1, health becomes 2
    /// and further hits are ignored for 1 second. Reaching 0 or below marks the unit dead and fires
    /// OnUnitDestroyed once. Zero damage leaves health unchanged but still fires
    /// OnHealthValueChanged.
    /// </summary>
    public void TakeDamage(int _damage)
    {
        if (immune || isDead)
        {
            return;
        } 
        SetHealth(health - _damage);
        if(_damage > 0)
        {
            OnTakeDamage();
        }
        
        if(health <= 0)
        {
            isDead = true;
            OnUnitDestroyed();
        }
        
        // No immunity for fatal or zero hits, or when the cooldown is 0.
        if (immuneCooldown > 0 && _damage > 0 && health > 0)
        {
            immune = true;
            StartCoroutine(StartImmuneCoolDown());
        }
    }

    /// <summary>
    /// Needs both CanAttack and AttackReady. After OnAttack, attacks stay disabled for
    /// attackCoolDown seconds.
    /// </summary>
    public void Attack()
    {
        if (!canAttack)
            return;
        if (AttackReady)
            OnAttack();
        else
            return;

        attackDisabled = true;
        StartCoroutine(StartAttackCoolDown());
    }

    private IEnumerator StartAttackCoolDown()
    {
        yield return new WaitForSeconds(attackCoolDown);
        attackDisabled = false;
        OnAttackCooldownComplete();
    }

    /// <summary>
    /// OnImmuneStart runs before the wait, and OnImmuneEnd runs after immune is cleared.
    /// </summary>
    protected IEnumerator StartImmuneCoolDown()
    {
        OnImmuneStart();
        yield return new WaitForSeconds(immuneCooldown);
        immune = false;
        OnImmuneEnd();
    }

    public virtual void OnHealthValueChanged()
    {
        
    }

    public virtual void OnAttackCooldownComplete()
    {

    }

    public virtual void OnImmuneStart()
    {

    }

    public virtual void OnImmuneEnd()
    {

    }

    public virtual void OnTakeDamage()
    {

    }

    protected abstract void OnAttack();

    protected abstract void OnUnitDestroyed();
}
