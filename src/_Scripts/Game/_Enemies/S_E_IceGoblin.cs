/*
 * Enemy that only plays its idle animation on activation; its other overridden hooks do nothing.
 */
using UnityEngine;

public class S_E_IceGoblin : S_Enemy
{
    protected override void OnActivateEnemy()
    {
        PlayIdleAnim();
    }
    protected override void OnAttack() { }
    protected override void OnDeActivateEnemy() { }
    protected override void OnEnemyUnitDestroyed() { }



}
