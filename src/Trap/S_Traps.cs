/*
 * Base for traps. It tags the object as a trap and routes trigger contacts by the other object's
 * level-object type. Player contacts pass invulnerability and shield checks before reaching
 * OnHitPlayer, and player bullets go to OnAttackByPlayer. An enemy activator starts a coroutine
 * that calls UponActivationUpdateCall every frame while isActivated. An enemy deactivator clears
 * that flag after deactivateDelay. The subclasses that override Awake call base.Awake so the type
 * stays TRAPS.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_Traps : S_LevelObject
{
    [SerializeField]
    private float deactivateDelay = 1f;

    protected LevelManagers levelManagerInst;

    protected bool isActivated;

    private void Start()
    {
        
    }
    #region virtual method
    protected virtual void Awake()
    {
        levelObjectType = LevelObjectType.TRAPS;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // Objects without an S_LevelObject, and types not listed below, are ignored.
        S_LevelObject lvlObject = collision.GetComponent<S_LevelObject>();
        if (lvlObject != null) 
        {
            switch (lvlObject.levelObjectType)
            {
                case LevelObjectType.PLAYER:
                    // The casts rely on each object's type tag matching its component class, e.g.
                    // PLAYER only on an S_Player.
                    HitPlayerLogic((S_Player)lvlObject);
                    break;
                case LevelObjectType.PLAYER_BULLET:
                    HitByPlayerBullet((S_B_PlayerBullet)lvlObject);
                    break;
                case LevelObjectType.ENEMY_ACTIVATOR:
                    ActivateTrapLogic();
                    break;
                case LevelObjectType.ENEMY_DEACTIVATOR:
                    StartCoroutine(IEDeactivateTrapLogic());
                    break;
            }
        }
    }

    protected virtual void OnHitPlayer(S_Player _player)
    {
        
    }

    protected virtual void OnAttackByPlayer(S_B_PlayerBullet _playerBullet)
    {

    }

    protected virtual void OnActivateTrap()
    {

    }

    protected virtual void OnDeActivateTrap()
    {

    }

    protected virtual void UponActivationUpdateCall()
    {

    }

    #endregion

    private IEnumerator IEUpdate()
    {
        // The flag is checked before each call, so no update hook runs after isActivated is
        // cleared.
        while (isActivated) 
        {
            UponActivationUpdateCall();
            yield return null;
        }
    }

    private IEnumerator IEDeactivateTrapLogic()
    {
        yield return new WaitForSeconds(deactivateDelay);
        // This runs even if the trap was reactivated during the delay, so a later activation can
        // still be switched off by an earlier deactivator.
        isActivated = false;
        OnDeActivateTrap();
    }

    private void ActivateTrapLogic()
    {
        // The guard stops repeat activations from starting a second update coroutine, but
        // OnActivateTrap still runs on every activation.
        if (!isActivated) 
        {
            isActivated = true;
            StartCoroutine(IEUpdate());
        }
        OnActivateTrap();
    }

    private void HitPlayerLogic(S_Player _player)
    {
        // Super-invulnerability ignores the hit entirely. A shield absorbs it and is removed.
        // OnHitPlayer runs only when neither applies.
        if (_player.IsSuperInvulnerable)
        {
            return;
        }
        if (_player.IsShielded)
        {
            _player.OnDeactivateShield();
            return;
        }
        OnHitPlayer(_player);
    }

    private void HitByPlayerBullet(S_B_PlayerBullet _bullet)
    {
        OnAttackByPlayer(_bullet);
    }

    public void Initialize(LevelManagers _levelManagerInst)
    {
        levelManagerInst = _levelManagerInst;
    }

    public void ActivateTraps()
    {
        ActivateTrapLogic();
    }
}
