/*
 * Arrow fired for a shadow stalker. On start it gets a push left and up, and each frame its
 * rotation follows the angle from a destination point near its spawn to itself. A player bullet
 * hit switches it to return mode. It then faces an aim point near the player, moves back to its
 * spawn, damages the stalker, awards score if that killed it, and destroys itself. InitializeArrow
 * must run before Start, which reads the level manager.
 */
using UnityEngine;

public class S_B_ShadowStalkerBullet2 : S_Bullet{

    [SerializeField] private float pointingTowardsLeft   = -15f;
    [SerializeField] private float pointingDownwards     = -1f;
    [SerializeField] private float speed                 = 2f;
    [SerializeField] private float shootingForce         = 2f;

    private S_E_ShadowStalker shadowStalkerInst;
    private LevelManagers levelManagerInst;

    [SerializeField] private Rigidbody2D thisRigidbody2D;

    private Vector3 positionToGo;
    private Vector3 initialPos;

    [SerializeField] private float upwardsFriction;
    private bool _return = false;
    private float step;
    private Vector3 destination;

    private void Start()
    {
        // After 0.2 s, ArrowDir resets the destination; with the default values its vertical
        // offset goes from -1 to 0.5.
        Invoke("ArrowDir", 0.2f);
        destination = transform.position + new Vector3(pointingTowardsLeft, pointingDownwards);
        this.positionToGo = levelManagerInst.GetPlayerCurrentTransform().position;
        // Offset (-5, 1) from the player; this point is used only for aiming while returning.
        positionToGo = positionToGo + new Vector3(-5f, 1f, 0);
        thisRigidbody2D.AddForce((Vector2.left + Vector2.up * upwardsFriction) * Time.deltaTime * shootingForce, ForceMode2D.Force);

        initialPos = this.transform.position;
    }
    // Update is called once per frame
    void Update()
    {
        step = speed * Time.deltaTime;
        if (_return)
        {
            thisRigidbody2D.transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(positionToGo.y - this.gameObject.transform.position.y,
                                                                                    positionToGo.x - this.gameObject.transform.position.x) * Mathf.Rad2Deg);
            // MoveTowards lands exactly on initialPos once close enough, so the equality check
            // below can succeed.
            this.transform.position = Vector3.MoveTowards(transform.position, initialPos, step); 
        }
        else
        {
            thisRigidbody2D.transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(transform.position.y - destination.y, 
                                                                                    transform.position.x - destination.x) * Mathf.Rad2Deg);
        }

        if (_return && transform.position == initialPos)
        {
            // Applies this arrow's own shotDamage to the stalker that fired it.
            shadowStalkerInst.TakeDamage(shotDamage);
            if (shadowStalkerInst.IsDead)
            {
                shadowStalkerInst.ScoreGive();
            }
            Destroy(this.gameObject);
        }
    }

    public void InitializeArrow(S_E_ShadowStalker _shadowStalkerInst, LevelManagers _levelManagerInst)
    {
        shadowStalkerInst = _shadowStalkerInst;
        levelManagerInst = _levelManagerInst;
    }
    
    private void ArrowDir()
    {
        destination = transform.position + new Vector3(pointingTowardsLeft, -pointingDownwards / 2);
    }

    protected override void OnHitByPlayerBullet(S_Bullet _bullet)
    {
        // Only sets the mode; movement, damage and destruction happen in Update.
        _return = true;
    }

}
