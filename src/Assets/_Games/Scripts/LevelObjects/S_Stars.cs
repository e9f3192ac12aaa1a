/*
 * A star collectable that is deactivated rather than destroyed when picked up, so the object stays
 * in the scene.
 */
using UnityEngine;

public class S_Stars : S_LevelCollectables
{
    private void Awake()
    {
        collectableType = LevelCollectablesType.STARS;
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        _player.PickUpCollectables(collectableType);
        gameObject.SetActive(false);
    }
}
