/*
 * Once activated, the goblin rider slides left along the x axis at enemySpeed world units per
 * second and shows its particle and trail objects. When the unit is destroyed, it hides both
 * objects again.
 */
using UnityEngine;

public class S_E_GoblinRider : S_Enemy
{
    [SerializeField] private float enemySpeed = 1f;
    [SerializeField] [Space(20)] private GameObject particleSys, trailRender;
    private Vector3 tempPos;

    private void MoveEnemy()
    {
        // A single component of transform.position cannot be assigned directly because it is a
        // struct property, so the position is copied, edited and written back.
        tempPos = transform.position;
        // With enemySpeed 1 and a 0.02 s frame, each call moves the rider 0.02 units left.
        tempPos.x -= enemySpeed * Time.deltaTime;
        transform.position = tempPos;
    }

    protected override void UponActivationUpdateCall()
    {
        MoveEnemy();
    }

    protected override void OnActivateEnemy()
    {
        particleSys.SetActive(true);
        trailRender.SetActive(true);
        PlayMoveAnim();
    }
    protected override void OnDeActivateEnemy() { }


    protected override void OnEnemyUnitDestroyed()
    {
        particleSys.SetActive(false);
        trailRender.SetActive(false);
    }

    protected override void OnAttack() { }
}
