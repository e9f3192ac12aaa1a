/*
 * Dust devil that spins from Start and, on each activation update, drifts left toward a target
 * moved one unit further left per call. Once it passes maxDistance of the viewport width, it
 * lowers its gravity scale every update and sets a small velocity. Damage applies only to a
 * non-immune player.
 */
using UnityEngine;

public class S_O_DustDevils : S_Traps
{
    [SerializeField] private int damage;
    [SerializeField] private Animator anim;


    [Header("When will fly")]
    [Range(0.5f, 1f)]
    [SerializeField] private float maxDistance = 0.7f;
    [Header("Random Range of Fly Power")]
    [SerializeField] private float minGravity = 0.25f;
    [SerializeField] private float maxGravity = 1f;

    [Space(10)]
    [Header("Movement Speed")]
    [SerializeField] private float speed;

    [Space(10)]
    [SerializeField] private float upPower = 0.01f;
    [SerializeField] private float leftPower = -0.02f;



    private float gravityScale;
    Vector2 fly;
    Vector2 movement;

    private Rigidbody2D thisRigidbody2D;

    bool enable;

    void Start()
    {
        anim.Play("Spin");
    }

    protected override void Awake()
    {
        base.Awake();
        thisRigidbody2D = GetComponent<Rigidbody2D>();
        RandomGravityScale();
        movement = transform.position;
    }

    protected override void UponActivationUpdateCall()
    {
        movement += Vector2.left;
        transform.position = Vector2.MoveTowards(transform.position, movement, Time.deltaTime * speed);

        if(transform.position.x <= Camera.main.ViewportToWorldPoint(new Vector3(maxDistance, 0.1f)).x)
        {
            // This repeats on every update past the threshold: with gravityScale 0.5, a scale of 1
            // goes 0.5, 0, -0.5 and so on, turning the pull upward.
            thisRigidbody2D.gravityScale -= gravityScale;
            thisRigidbody2D.velocity = new Vector2(leftPower * Time.deltaTime, upPower * Time.deltaTime);
        }
    }

    protected override void OnHitPlayer(S_Player _player)
    {
        if (_player.Immune == true) return;

        _player.TakeDamage(damage);
    }

    private void RandomGravityScale()
    {
        gravityScale = Random.Range(minGravity, maxGravity);
    }

}
