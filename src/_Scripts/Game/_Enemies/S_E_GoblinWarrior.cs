/// <summary>
/// Stationary enemy whose only behaviour is playing its idle animation on activation; every other
/// hook it overrides is empty.
/// </summary>
public class S_E_GoblinWarrior : S_Enemy
{
    protected override void OnActivateEnemy()
    {
        PlayIdleAnim();
    }
    protected override void OnDeActivateEnemy() { }


    protected override void OnAttack() { }

    protected override void OnEnemyUnitDestroyed() { }
    protected override void UponActivationUpdateCall() { }
}
