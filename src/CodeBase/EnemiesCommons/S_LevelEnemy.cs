/*
 * Level object that also carries which enemy type it is.
 */
using UnityEngine;
public class S_LevelEnemy : S_LevelObject
{
    public EnemyType enemyType;
}
