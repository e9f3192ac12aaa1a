/*
 * Trap that, on activation, waits delayBeforeActivate seconds and then sets the animator's Stop
 * integer to 1; on contact it strips a shield if the player has one, otherwise it damages a
 * non-immune player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_O_LogTrap : S_Traps
{
    public int damage;

    public int delayBeforeActivate = 1;

    public Animator anim;

    private int stopHash = Animator.StringToHash("Stop");

    protected override void OnActivateTrap()
    {
        Debug.Log("On activate trap!!");
        StartCoroutine(IEActivateTrapsWithDelay());
    }

    protected override void UponActivationUpdateCall()
    {

    }

    protected override void OnHitPlayer(S_Player _player)
    {
        // A shielded player loses only the shield and takes no damage this hit.
        if (_player.IsShielded == true)
        {
            _player.OnDeactivateShield();
        }else
        {
            if (_player.Immune == false)
                _player.TakeDamage(damage);
        }
    }

    private IEnumerator IEActivateTrapsWithDelay()
    {
        yield return new WaitForSeconds(delayBeforeActivate);

        anim.SetInteger(stopHash, 1);
    }
}
