/*
 * Web spit by a spider that flies toward the bottom-right of the camera view, checks for ground
 * each physics step until it lands, and slows a non-immune player on contact. Start reads the
 * player through levelManagerInst, so Initialize must set the manager first. Awake caches the
 * Rigidbody2D that Start pushes with an impulse.
 */
using UnityEngine;

public class S_O_GiantSpiderWeb : S_Traps
{
    [SerializeField] private float speed = 1;
    [SerializeField] private float slowDownSpeed = 2;
    [SerializeField] private float slowDuration = 3;

    [SerializeField] private Animator anim;
    private Vector3 destination;

    private S_E_GiantSpider thisSpiderInst;

    private Rigidbody2D thisRigidbody2D;

    [SerializeField] private LayerMask whatIsGround;
    private Collider2D[] colliders = new Collider2D[5];
    const float k_GroundedRadius = 0.2f;
    private int collideCount;
    private bool grounded;

    private bool isGrounded;
    private float defaultPlayerSpeed;

    private GameObject player;
    private CharacterLogic charLogic;

    private GameObject horizontalMovementControllerObj;
    private C_HorizontalMovementController horizontalMovementController;

    [SerializeField] private BoxCollider2D thisBoxCollider2D;

    private Vector3 WebDestination()
    {
        // Viewport (1, 0) is the camera's bottom-right corner; it is computed once in Start, so
        // the target does not follow later camera motion.
        return Camera.main.ViewportToWorldPoint(new Vector3(1, 0, Camera.main.nearClipPlane));
    }

    private void OnTouchGround()
    {
        isGrounded = true;
        thisRigidbody2D.velocity = Vector2.zero;
        anim.SetBool("Landed", true);

        Debug.Log("On touch ground");

    }

    public void Initialize(LevelManagers _levelManagerInst, S_E_GiantSpider _spiderInst)
    {
        Initialize(_levelManagerInst);
        thisSpiderInst = _spiderInst;
    }

    void Start()
    {
        player = levelManagerInst.GetPlayerCurrentTransform().gameObject;
        charLogic = player.GetComponent<CharacterLogic>();
        destination = WebDestination();
        // The object two parents above the player's transform is the one expected to hold the
        // horizontal movement controller.
        horizontalMovementControllerObj = levelManagerInst.GetPlayerCurrentTransform().parent.parent.gameObject;
        horizontalMovementController = horizontalMovementControllerObj.GetComponent<C_HorizontalMovementController>();
        thisRigidbody2D.AddForce(Vector2.right * 5f, ForceMode2D.Impulse);     
        anim.Play("Spit");  
    }

    void FixedUpdate()
    {
        if (!isGrounded)
        {
            // Inside FixedUpdate, Time.deltaTime equals the fixed step; the web stops moving here
            // once it has landed.
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }

        if (!grounded)
        {
            // The overlap reuses the five-slot array and only the count matters; landing fires
            // once, since grounded stays true afterward.
            collideCount = Physics2D.OverlapCircleNonAlloc(transform.position, k_GroundedRadius, colliders, whatIsGround);
            if (collideCount > 0)
            {
                grounded = true;
                OnTouchGround();
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        thisRigidbody2D = GetComponent<Rigidbody2D>();
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        if (_player.Immune == true) return;

        levelManagerInst.currentCharacterLogicInst.SlowPlayerMovement(slowDuration);
    }

}
