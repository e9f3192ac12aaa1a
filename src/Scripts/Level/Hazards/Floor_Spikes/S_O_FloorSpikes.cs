/*
 * Floor spikes that pop on every player contact and damage only a non-immune player.
 */
using UnityEngine;

public class S_O_FloorSpikes : S_Traps
{
    [SerializeField] private int damage;
    [SerializeField] private Animator anim;

    protected override void OnHitPlayer(S_Player _player)
    {
        anim.Play("Floor Trap Pop");

        if (_player.Immune == false)
            _player.TakeDamage(damage);
    }

}
