/*
 * Laser that damages the player on contact, regardless of immunity or shield.
 */
using UnityEngine;

public class S_O_DreadnaughtLaser : S_Traps
{
    [SerializeField] private int damage = 1;

    protected override void OnHitPlayer(S_Player _player)
    {
        _player.TakeDamage(damage);
    }

}
