/*
 * Enemy that waits delay seconds after activation, then plays its attack animation and hides its
 * left hand unless it has been hit. TossBomb spawns a bomb bullet carrying shootDamage and pushes
 * it upward and slightly backward. A player hit sets the death flag, which stops a throw that has
 * not started yet.
 */
using UnityEngine;

public class S_E_SandDwellerBomber : S_Enemy
{
    [SerializeField] private GameObject bomb, leftHand;
    [SerializeField] private float throwingForce = 650f, delay = 3f;
    bool death;

    private void ThrowBomb()
    {
        // The flag is checked when the delayed call fires, so a hit during the delay suppresses
        // the attack.
        if (!death)
        {
            PlayAttackAnim();
            leftHand.SetActive(false);
        }
    }

    private void TossBomb()
    {
        // The spawn point is half a unit against transform.right and two units along transform.up
        // from the enemy.
        S_Bullet clone = Instantiate(bomb, transform.position - transform.right / 2 + transform.up * 2, transform.rotation).GetComponent<S_Bullet>();
        clone.InitializeBullet(shootDamage);
        // The force direction is up plus a quarter of minus right, scaled by throwingForce (650 by
        // default).
        clone.GetComponent<Rigidbody2D>().AddForce((transform.up + (-transform.right / 4)) * throwingForce);
    }

    protected override void OnAttackByPlayer()
    {
        death = true;
    }
    protected override void OnActivateEnemy()
    {
        // Invoke looks the method up by its name string, so renaming ThrowBomb would stop this
        // call from finding it.
        Invoke("ThrowBomb", delay);
    }
    protected override void OnDeActivateEnemy() { }



    protected override void OnAttack() { }
    protected override void OnEnemyUnitDestroyed() { }
    protected override void UponActivationUpdateCall() { }
}
