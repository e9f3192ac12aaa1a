/*
 * An enemy that attacks with projectiles. LionAttack fires one fireball from a point beside the
 * body. SnakeAttack lobs two poison bullets, one at the low pressure value and one at the high. On
 * activation it sets the animator's "state" integer to a random value.
 */
using UnityEngine;

public class S_E_Chimera : S_Enemy
{
    [Header("Bullet Preb")]
    [SerializeField]
    private GameObject fireballBulletPreb;
    [SerializeField]
    private GameObject poisonBulletPreb;
    [SerializeField]
    private GameObject poisonBulletSpawnPoint;

    [Header("Poison Bullet Setting")]
    [SerializeField]
    private float minPressure = 8f;
    [SerializeField]
    private float maxPressure = 14f;
    [SerializeField]
    private float minMultiplier = 0.95f;
    [SerializeField]
    private float maxMultiplier = 1.05f;
    [SerializeField]
    private float splitSpeedIncrement = 1.5f;

    protected override void UponActivationUpdateCall()
    {


    }

    protected override void OnAttack()
    {

    }
    protected override void OnEnemyUnitDestroyed()
    {
      
    }

    protected override void OnActivateEnemy()
    {
        // The integer Random.Range excludes its upper bound, so the state is 0 or 1.
        anim.SetInteger("state", Random.Range(0, 2));
    }

    protected override void OnDeActivateEnemy()
    {

    }

    protected override void OnAttackByPlayer()
    {

    }

    private void FireBallBullet()
    {
        // The fireball spawns 1.5 units opposite transform.right and 0.8 units along transform.up.
        var bullet = Instantiate(fireballBulletPreb,
            transform.position - (transform.right * 1.5f) + (transform.up * .8f),
            transform.rotation).GetComponent<S_B_ChimeraFireBall>();

        // The fireball receives the enemy's shoot damage, then the level manager and this enemy as
        // its owner.
        bullet.InitializeBullet(shootDamage);
        bullet.Initialize(levelManagerInst, this);
    }

    private void PoisonBullet(float splitPressure)
    {
        var bullet = Instantiate(poisonBulletPreb,
            poisonBulletSpawnPoint.transform.position,
            transform.rotation).GetComponent<Rigidbody2D>();

        // Varies the pressure by the multipliers. With the defaults, a pressure of 8 becomes a
        // value between 7.6 and 8.4.
        splitPressure = Random.Range(splitPressure * minMultiplier, splitPressure * maxMultiplier);

        // The upward impulse is half the pressure and the sideways impulse is the full pressure,
        // both along world axes whatever way the chimera faces.
        bullet.AddForce((Vector2.up * splitPressure) / 2, ForceMode2D.Impulse);
        bullet.velocity *= splitSpeedIncrement;
        bullet.AddForce(Vector2.right * splitPressure, ForceMode2D.Impulse);
    }

    private void SnakeAttack()
    {
        // Two bullets with different pressures land at different distances.
        PoisonBullet(minPressure);
        PoisonBullet(maxPressure);
    }

    private void LionAttack()
    {
        FireBallBullet();
    }

}
