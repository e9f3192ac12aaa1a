/*
 * Falling-missile animations that damage the player on contact, without checking immunity.
 */
using UnityEngine;

public class S_O_MagicMissiles : S_Traps
{
    [SerializeField] private int damage = 1;

    [SerializeField] private Animator[] anims;
    
    private void OnEnable()
    {
        // Starting each animator at a random normalized time puts the missiles out of step each
        // time the object is enabled.
        for (int i = 0; i < anims.Length; i++)
        {
            anims[i].Play("MissileDrop", 0, Random.value);
        }
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        _player.TakeDamage(damage);
    }
}
