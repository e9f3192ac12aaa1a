/*
 * Enemy that plays its idle animation on start and can spawn a child drake from the
 * miniFlyingDrake prefab. The child receives this enemy's level manager and enemy info.
 */
using UnityEngine;

public class S_E_MiniFlyingDrake : S_Enemy
{
    [SerializeField] private GameObject miniFlyingDrake;

    [SerializeField] private float speed = 1f;
    [SerializeField] private int summonTimes = 3;

    private void Start()
    {
        PlayIdleAnim();
    }

    private void SummonDrakes(float xOffset, float yOffset)
    {
        // The clone appears xOffset to the right of and yOffset below this enemy. For example,
        // offsets (2, 1) from position (0, 0) give (2, -1).
        GameObject clone = Instantiate(miniFlyingDrake, transform.position + (new Vector3(xOffset, 0) + new Vector3(0, -yOffset)), Quaternion.identity);
        clone.GetComponent<S_E_MiniFlyingDrakeChild>().InitiliazeEnemy(levelManagerInst, thisEnemyInfo, false);
    }

    protected override void OnActivateEnemy() { }
    protected override void OnDeActivateEnemy() { }
    protected override void UponActivationUpdateCall() { }
    protected override void OnAttack() { }
    protected override void OnEnemyUnitDestroyed() { }
}
