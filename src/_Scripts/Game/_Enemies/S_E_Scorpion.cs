/*
 * Giant scorpion with a burrowing phase and a tail phase. Until its tail is hit, activation aims a
 * destination to the right and plays idle. While the sand-digging object is active, each update
 * schedules StartBurrowing, which drifts the digging object and pebble effects toward that
 * destination and later shifts the body distanceBurrow units right with its colliders re-enabled.
 * A player hit raises the tail sprite, disables the first tail collider and sets hitTail. The next
 * activation then plays smoke and, after scorpionReappearDelay, shows the full scorpion.
 * groundedPos, recorded on landing, supplies the destination height after a hit.
 */
using UnityEngine;

public class S_E_Scorpion : S_Enemy
{
    [SerializeField] private bool hitTail;
    [SerializeField] [Space(10)] private GameObject giantScorpionTail_sr, giantScorpion_sr;
    [SerializeField] private BoxCollider2D tailCollider1, bodyCollider;
    [SerializeField] private CapsuleCollider2D tailCollider2;
    [SerializeField] [Space(10)] private GameObject sandDigging;

    [SerializeField] [Space(10)] private float distanceBurrow = 10f;
    [SerializeField] private float burrowSpeed = 1.25f;
    [SerializeField] private float scorpionReappearDelay = 0.45f;
    [SerializeField] private float burrowDelay = 0.45f;
    private Vector3 destination;
    private bool movedToRight;

    [SerializeField] private ParticleSystem smokeAndPebbles, pebbles1, pebbles2;
    private Vector3 groundedPos;

    private void Awake()
    {
        // The particle systems are stopped on load so they only play when Burrow, OnActivateEnemy
        // or ScorpionBegin starts them.
        smokeAndPebbles.Stop(); pebbles1.Stop(); pebbles2.Stop();
    }

    private void Burrow()
    {
        sandDigging.SetActive(true);
        giantScorpionTail_sr.SetActive(false);
        pebbles1.Play(); pebbles2.Play();
    }

    private void MoveTowardsRight()
    {
        // The guard makes the shift happen once, even when several delayed calls from
        // StartBurrowing have been queued.
        if (!movedToRight)
        {
            movedToRight = true;
            isActivated = false;
            transform.position = new Vector3(transform.position.x + distanceBurrow, transform.position.y);
            bodyCollider.enabled = true;
            tailCollider2.enabled = true;
            sandDigging.SetActive(false);
        }
    }
    private void StartBurrowing()
    {
        // Using Time.deltaTime as the Lerp factor moves a fraction of the remaining gap each call,
        // so the digging object slows as it nears the destination.
        sandDigging.transform.position = Vector3.Lerp(sandDigging.transform.position, destination, Time.deltaTime);
        pebbles1.transform.position = Vector3.Lerp(sandDigging.transform.position, destination, Time.deltaTime);
        pebbles2.transform.position = Vector3.Lerp(sandDigging.transform.position, destination, Time.deltaTime);

        // Each call made while movedToRight is false queues another MoveTowardsRight one second
        // later; only the first one to run acts.
        if (!movedToRight)
        {
            Invoke("MoveTowardsRight", 1);
        }
    }
    private void ScorpionBegin()
    {
        giantScorpion_sr.SetActive(true);
        PlayDeathAnim();
        pebbles1.Stop(); pebbles2.Stop();
    }

    protected override void OnActivateEnemy()
    {
        if (!hitTail)
        {
            // The target x is distanceBurrow times burrowSpeed ahead; with the defaults, 10 × 1.25
            // = 12.5 units right of the digging object, at its own height.
            destination = new Vector3(sandDigging.transform.position.x + distanceBurrow * burrowSpeed, sandDigging.transform.position.y);
            PlayIdleAnim();
        }

        if (hitTail)
        {
            isGrounded = false;
            sandDigging.transform.position = transform.position;
            smokeAndPebbles.Play();
            // ScorpionBegin later reveals the full scorpion and stops the pebble effects.
            Invoke("ScorpionBegin", scorpionReappearDelay);
        }
    }
    protected override void OnAttackByPlayer()
    {
        PlayMoveAnim();
        hitTail = true;
        tailCollider1.enabled = false;
        giantScorpionTail_sr.transform.position += new Vector3(0.324f, 1.04f);
        // Uses the same x target as activation, but takes the height from groundedPos, the last
        // landing position, instead of the digging object.
        destination = new Vector3(sandDigging.transform.position.x + distanceBurrow * burrowSpeed, groundedPos.y);
    }
    protected override void OnDeActivateEnemy() { }
    protected override void OnAttack() { }

    protected override void OnEnemyUnitDestroyed() { }
    protected override void UponActivationUpdateCall()
    {
        if (sandDigging.activeSelf)
        {
            // Every call made while digging is active schedules StartBurrowing after burrowDelay,
            // so the movement lags by that delay.
            Invoke("StartBurrowing", burrowDelay);
        }
    }

    protected override void OnGrounded()
    {
        base.OnGrounded();
        // Stored for the burrow destination computed in OnAttackByPlayer.
        groundedPos = transform.position;
    }
}
