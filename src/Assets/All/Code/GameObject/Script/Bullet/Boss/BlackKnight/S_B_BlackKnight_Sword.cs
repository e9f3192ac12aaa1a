/*
 * A falling sword bullet. Gravity is held at zero for one interval, and then the sword drops using
 * bulletSpeed as its gravity scale. It deactivates when it leaves the screen or after it damages a
 * unit.
 */
using UnityEngine;
using System.Collections;

public class S_B_BlackKnight_Sword : S_Bullet
{
    [SerializeField] float bulletSpeed = 2f;
    [SerializeField] private Rigidbody2D thisRigidBody2D;

    private void OnEnable()
    {
    }

    /// <summary>
    /// How to throw swords
    /// </summary>
    public IEnumerator IEStartToDropSword(float _dropInterval)
    {
        thisRigidBody2D.gravityScale = 0;

        yield return new WaitForSeconds(_dropInterval);

        // From this point bulletSpeed acts as a gravity multiplier, not as a velocity.
        thisRigidBody2D.gravityScale = bulletSpeed;

        yield return new WaitForSeconds(_dropInterval);
    }

    protected override void OnHitOffScreenDestroyer()
    {
        gameObject.SetActive(false);
    }

    protected override void OnHitByPlayerBullet(S_Bullet _bullet)
    {
        //Do nothing for now...
    }

    protected override void OnHitUnit(S_Unit _unit)
    {
        _unit.TakeDamage(shotDamage);
        gameObject.SetActive(false);
    }
}
