/// <summary>
/// A mini drake summoned by S_E_MiniFlyingDrake.
/// </summary>
public class S_E_MiniFlyingDrakeChild : S_Enemy
{
    /// <summary>
    /// Every hook is empty, so this enemy adds nothing to S_Enemy.
    /// </summary>
    protected override void OnActivateEnemy() { }
    protected override void OnDeActivateEnemy() { }
    protected override void OnAttack() { }
    protected override void OnEnemyUnitDestroyed() { }
    protected override void UponActivationUpdateCall() { }
}
