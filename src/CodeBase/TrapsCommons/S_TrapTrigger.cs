/*
 * Base for traps sitting on a platform, with empty hooks for subclasses. Entering a Ground-layer
 * collider marks the trap as on its platform. Leaving ground after that calls
 * SwitchControllingPlatform. While a LineOfSight-layer collider stays in the trigger,
 * OnCollidePlayer receives the CharacterLogic found two parents above it. Start caches the box
 * collider's width.
 */
using UnityEngine;
public class S_TrapTrigger : S_LevelObject
{
    [SerializeField]
    protected LayerMask whatIsGround;
    [SerializeField]
    protected Transform trapObjectTransform;
    [SerializeField]
    protected float interval;
    [SerializeField]
    protected LayerMask playerLayerMask;
    [SerializeField]
    protected float delayBeforeSwitch;

    protected float colliderWidth;

    [HideInInspector]
    public S_Platform currentControllingPlatform; // Set by the parent platform.
    [HideInInspector]
    public float controllingPlatformSize;

    public bool isStillOnCurrentPlatform = false;

    private void Awake()
    {
        levelObjectType = LevelObjectType.NONE;
    }

    protected virtual void OnCollidePlayer(CharacterLogic player) { }

    protected virtual void SwitchControllingPlatform() { }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
            isStillOnCurrentPlatform = true;        
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.gameObject.layer == LayerMask.NameToLayer("LineOfSight"))
        {
            // The LineOfSight collider is expected two levels below the object holding
            // CharacterLogic; a null parent throws here.
            OnCollidePlayer(collision.transform.parent.parent.GetComponent<CharacterLogic>());
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Ground") && isStillOnCurrentPlatform)
        {
            SwitchControllingPlatform();
        }
    }

    protected void Start()
    {
        colliderWidth = GetComponent<BoxCollider2D>().size.x;
    }
}
