using UnityEngine;

/// <summary>
/// A mini drake summoned by S_E_MiniFlyingDrake: flies left across the screen, bobbing up and down.
/// </summary>
public class S_E_MiniFlyingDrakeChild : S_Enemy
{
    [SerializeField] private float flyingSpeed = 3f;
    [SerializeField] private float floatingSpeed = 1.5f;
    [SerializeField] private float floatingPeriod = 0.4f;

    private float moveCount;
    private bool flyUp;

    protected override void OnActivateEnemy()
    {
        PlayMoveAnim();
    }

    protected override void OnDeActivateEnemy() { }

    protected override void OnAttack()
    {
        PlayAttackAnim();
    }

    protected override void OnEnemyUnitDestroyed()
    {
        PlayDeathAnim();
    }

    protected override void UponActivationUpdateCall()
    {
        if (deathSpinning)
        {
            return;
        }
        transform.Translate(Vector2.left * flyingSpeed * Time.deltaTime);
        transform.Translate((flyUp ? Vector2.up : Vector2.down) * floatingSpeed * Time.deltaTime);
        moveCount += Time.deltaTime;
        if (moveCount >= floatingPeriod)
        {
            flyUp = !flyUp;
            moveCount = 0;
        }
    }
}
