/*
 * Boss fire spell that damages the player on contact and ignores player bullets.
 */
using UnityEngine;

public class S_O_LordDreadFireSpell : S_Traps
{
    [SerializeField] private int fireSpellDmg = 1;

    protected override void OnHitPlayer(S_Player _player)
    {
        _player.TakeDamage(fireSpellDmg);
    }

    protected override void OnAttackByPlayer(S_B_PlayerBullet _bullet)
    {
    }
}
