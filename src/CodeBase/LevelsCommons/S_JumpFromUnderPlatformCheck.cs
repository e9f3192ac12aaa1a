/*
 * Lets the player pass up through a platform: SetActiveTrigger makes the ground collider a
 * trigger, and it turns solid again when the player leaves this check's trigger.
 */
using UnityEngine;

public class S_JumpFromUnderPlatformCheck : S_LevelObject
{
    [SerializeField]
    private BoxCollider2D groundCollider;

    private void Awake()
    {
        levelObjectType = LevelObjectType.NONE;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            groundCollider.isTrigger = false;
        }
    }

    public void SetActiveTrigger()
    {
        groundCollider.isTrigger = true;
    }
}
