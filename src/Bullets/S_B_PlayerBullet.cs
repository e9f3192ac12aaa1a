/*
 * Marks the object as a player bullet and turns its own box collider on each time it is enabled.
 * It turns the collider off when it hits a unit, which also spawns an impact, or another player
 * bullet. Reaching the off-screen destroyer has no effect here.
 */
using UnityEngine;

public class S_B_PlayerBullet : S_Bullet
{
    [SerializeField]
    private BoxCollider2D thisCol;
    protected override void Awake()
    {
        levelObjectType = LevelObjectType.PLAYER_BULLET;
    }

    private void OnEnable()
    {
        SetActiveCollider(true);
    }

    protected override void OnHitByPlayerBullet(S_Bullet _bullet)
    {
        SetActiveCollider(false);
        
    }

    protected override void OnHitUnit(S_Unit _unit)
    {
        SetActiveCollider(false);
        CreateImpact();
    }

    protected override void OnHitOffScreenDestroyer()
    {
        
    }

    private void SetActiveCollider(bool _value) 
    {
        thisCol.enabled = _value;
    }
}
