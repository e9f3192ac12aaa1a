/*
 * Base collectable: when its trigger touches a level object typed PLAYER, it gives that player
 * collectableType and destroys itself. Subclasses set the type and may override the hit handling.
 */
using UnityEngine;

public class S_LevelCollectables : S_LevelObject
{
    protected LevelCollectablesType collectableType;

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        S_LevelObject other_LevelObject = other.GetComponent<S_LevelObject>();
        if (other_LevelObject != null)
        {
            switch (other_LevelObject.levelObjectType)
            {
                case LevelObjectType.PLAYER:
                    {
                        OnHitPlayer((S_Player)other_LevelObject);
                        break;
                    }
                default: break;
            }
        }
    }

    protected virtual void OnHitPlayer(S_Player _player)
    {
        _player.PickUpCollectables(collectableType);
        Destroy(gameObject);
    }

}
