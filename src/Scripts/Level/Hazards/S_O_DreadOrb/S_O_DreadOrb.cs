using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_O_DreadOrb : S_Traps
{
    // speed at which the orb will move from the top to the player
    [SerializeField] private float moveSpeed;

    // this is an extra bonus speed multiplier the orb gets when it is time 
    // for the orb to return to the boss after the player destroys it
    [SerializeField] private float deflectSpeed;

    // we need to offset the y position because if not the orb will move to the center 
    // mass of the player. which provides an unfair advantage for the player to never miss
    [SerializeField] private float orbExtraYPosToGo = 5;

    // the orb will need to be attacked 3 times to be fully destroyed 
    private int orbDestroyAttackTimes = 2;

    // orb needs animation, we change animation once player shoots the orb
    [SerializeField] private Animator anim;

    // reference to the boss
    private S_EBoss_Dreadnaught dreadNaughtInst;

    // when the orb spawn we save it's position and if we need to reset it at a later time 
    // we need this. 
    private Vector3 orbDefaultLocalPos;

    // position for our orb to go and hit
    private Vector3 posToGo;

    // how many times has the orb been attacked by the player 
    private int currentAttackTimes;

    // has the orb been destroyed
    private bool destroyed;

    // "should the orb move to player" coroutine
    private Coroutine coMoveOrb;

    // is the orb deflected towards the boss
    private bool deflect;

    private bool canBeAttacked = true;

    protected override void Awake()
    {
        base.Awake();
        orbDefaultLocalPos = transform.localPosition;
    }

    public void InitializeOrb(S_EBoss_Dreadnaught _dreadNaughtInst)
    {
        dreadNaughtInst = _dreadNaughtInst;
    }

    /// <summary>
    /// Resets per-attack state and restarts from the spawn position. Stopping the old coroutine
    /// first keeps two loops from moving the orb.
    /// </summary>
    public void ActivateOrbMovement()
    {
        destroyed = false;
        canBeAttacked = true;
        transform.localPosition = orbDefaultLocalPos;
        currentAttackTimes = 0;
        anim.Play("OrbLayer1");

        if(coMoveOrb != null)
        {
            StopCoroutine(coMoveOrb);
        }

        coMoveOrb = StartCoroutine(IEMoveToPlayer());
    }

    /// <summary>
    /// The target is read every frame, so the orb homes on the player, aimed orbExtraYPosToGo above
    /// them. The loop only ends when stopped by a hit or a deflection.
    /// </summary>
    private IEnumerator IEMoveToPlayer()
    {

        deflect = false;
        while(true)
        {
            // move the orb towards the player position + plus the extra we set from inspector

            transform.position = Vector3.MoveTowards
            (
                transform.position,
                dreadNaughtInst.GetCharacterTransform().position + (Vector3.up * orbExtraYPosToGo),
                moveSpeed * Time.deltaTime
            );

            yield return null;
        }
    }

    /// <summary>
    /// Speed is moveSpeed times deflectSpeed, e.g. 3 × 2 gives 6 units per second. Ends once the
    /// orb's x reaches the boss.
    /// </summary>
    private IEnumerator IEMoveToBoss()
    {
        deflect = true;
        while(transform.position.x < dreadNaughtInst.transform.position.x)
        {
            // move towards boss with eextra deflect speed we set in inspector

            transform.position = Vector3.MoveTowards
            (
                transform.position,
                dreadNaughtInst.transform.position + (Vector3.up * orbExtraYPosToGo),
                moveSpeed * Time.deltaTime * deflectSpeed
            );
            yield return null;
        }

        // Deactivating stops this object's coroutines only at the next yield, so
        // SetCanLaunchAttack3 below still runs.
        dreadNaughtInst.TakeDamage(dreadNaughtInst.ShootDamage);
        this.gameObject.SetActive(false);
        dreadNaughtInst.SetCanLaunchAttack3(true);
    }

    private IEnumerator IECanBeAttackDelay()
    {
        yield return new WaitForSeconds(0.5f);
        canBeAttacked = true;
    }


    /// <summary>
    /// Once deflected, touching the player does nothing. Immunity blocks both damage and shield
    /// loss; a shield absorbs the hit and is removed.
    /// </summary>
    protected override void OnHitPlayer(S_Player _player)
    {
        if(deflect == false)
        {
            StopCoroutine(coMoveOrb);

            if (_player.Immune == false)
            {
                if (_player.IsShielded == false)
                {
                    _player.TakeDamage(dreadNaughtInst.ShootDamage);
                }
                else
                {
                    _player.OnDeactivateShield();
                }
            }

            this.gameObject.SetActive(false);
            dreadNaughtInst.SetCanLaunchAttack3(true);
        }
    }

    protected override void OnAttackByPlayer(S_B_PlayerBullet _playerBullet)
    {
        Debug.Log("Attacked by plyaer ");
        // Hits during the 0.5 s cooldown are ignored. Hit one plays OrbLayer2, hit two OrbLayer3,
        // and any later hit sends the orb back to the boss, cooldown or not.
        if(currentAttackTimes < orbDestroyAttackTimes && canBeAttacked == true)
        {
            currentAttackTimes++;

            switch(currentAttackTimes)
            {
                case 1:
                    anim.Play("OrbLayer2");
                    break;
                case 2:
                    anim.Play("OrbLayer3");
                    break;
            }

            canBeAttacked = false;
            StartCoroutine(IECanBeAttackDelay());

        }else if(currentAttackTimes >= orbDestroyAttackTimes)
        {
            if(coMoveOrb != null)
            {
                StopCoroutine(coMoveOrb);
            }

            coMoveOrb = StartCoroutine(IEMoveToBoss());
            Debug.Log("orb deflect back to dreadNaught");
        }
    }
}
