/*
 * Bear trap that plays its snap animation on every player contact, even when the player is immune,
 * but damages only a non-immune player.
 */
using UnityEngine;

public class S_O_BearTrap : S_Traps
{

    [SerializeField] private int damage = 1;
    [SerializeField] private Animator anim;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        anim.Play("BearTrap");

        if (_player.Immune == true) return;
        _player.TakeDamage(damage);
        
    }

    protected override void OnActivateTrap()
    {
    }
}
