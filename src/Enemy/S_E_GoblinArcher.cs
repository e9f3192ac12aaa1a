/*
 * Ground enemy that moves along X by enemySpeed every frame while activated and plays its attack
 * animation when the base asks it to attack. LaunchAttackAfterAnim spawns the arrow and passes it
 * the shared shootDamage, the level manager and this archer. ScoreGive awards score at most once
 * through the gaveScore flag.
 */
using UnityEngine;

public class S_E_GoblinArcher : S_Enemy
{
    [SerializeField]
    private float enemySpeed = 1f;

    [SerializeField]
    public Transform arrowSpawnPos;

    [SerializeField]
    public GameObject arrowBulletPrefab;

    private Vector3 tempPos;

    public void ScoreGive()
    {
        if (!gaveScore)
        {
            GiveScore();
            gaveScore = true;
        }
    }

    public void LaunchAttackAfterAnim()
    {
        S_B_GoblinArcherBullet goblinArcherBulletRef = Instantiate(arrowBulletPrefab, arrowSpawnPos.position, Quaternion.identity).GetComponent<S_B_GoblinArcherBullet>();
        goblinArcherBulletRef.InitializeBullet(shootDamage);
        goblinArcherBulletRef.Initialize(levelManagerInst, this);
    }

    private void MoveEnemy()
    {
        tempPos = transform.position;
        // A positive enemySpeed moves right in world space; 1 unit/s at 60 fps adds about 0.0167
        // per frame.
        tempPos.x += enemySpeed * Time.deltaTime;
        transform.position = tempPos;
    }

    protected override void OnActivateEnemy()
    {
        PlayMoveAnim();
    }

    protected override void OnDeActivateEnemy()
    {
        
    }

    protected override void UponActivationUpdateCall()
    {
        MoveEnemy();
    }

    protected override void OnAttack()
    {
        PlayAttackAnim();
    }

    protected override void OnEnemyUnitDestroyed()
    {
        
    }
}
