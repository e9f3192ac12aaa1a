/*
 * Archer enemy that ambushes from behind. Once the player is offsetX ahead, it snaps to the left
 * screen edge, becomes visible and sprints toward the right edge at ground height. After it passes
 * passingPlayerDistance beyond its start point, it plays its shadow attack. ShootFirstArrow fires
 * an arrow and schedules a jump that carries the stalker off the right of the screen, where it
 * re-enables its collider and shifts reappearDistance further right. A later activation after the
 * first shot disables gravity and plays the arrow attack; the second arrow gets a link back to
 * this enemy so ScoreGive can award score.
 */
using UnityEngine;
using System.Collections;

public class S_E_ShadowStalker : S_Enemy
{
    [Header("Distance and Conditions")]
    [SerializeField] private float leftDistanceBesidePlayer = -1f, offsetX = 5f, passingPlayerDistance = 17f, sprintSpeed = 0.3f;
    private Vector3 initialPosition;

    private bool shotFirstArrow, ambush;
    [SerializeField] private GameObject spriteRendererObj;
    [SerializeField] private GameObject firstArrow, secondArrow;

    [SerializeField] private float arrowInitialX = -0.5f, arrowInitialY = 0.5f;

    private Vector2 groundedPosition;
    [SerializeField] private BoxCollider2D thisBoxCollider2D;

    [SerializeField] private float reappearDistance = 20f, jumpDelay = 2f;
    private bool jump;
    private float increment = 1;
    [SerializeField] private float jumpSpeed = 1;
    bool alreadyJumped;
    void Awake()
    {
        thisBoxCollider2D = GetComponent<BoxCollider2D>();
        // The sprite stays hidden until the ambush starts.
        spriteRendererObj.SetActive(false);
    }
    private void ShootFirstArrow()
    {
        Invoke("Jump", jumpDelay);
        Instantiate(firstArrow, transform.position + new Vector3(arrowInitialX, arrowInitialY), transform.rotation);
    }

    private void ShootSecondArrow()
    {
        S_B_ShadowStalkerBullet2 clone = Instantiate(secondArrow, transform.position + new Vector3(arrowInitialX, arrowInitialY), transform.rotation).GetComponent<S_B_ShadowStalkerBullet2>();
        clone.InitializeBullet(shootDamage);
        clone.InitializeArrow(this, levelManagerInst);
    }

    IEnumerator IEAttack2()
    {
        anim.Play("ArrowAttack");
        yield return null;
    }

    private void Jump()
    {
        jump = true;
    }

    public void ScoreGive()
    {
        GiveScore();
    }

    protected override void OnActivateEnemy()
    {
        if (!shotFirstArrow)
        {
            // The collider stays off through the sprint and is only re-enabled once the jump
            // passes the right screen edge.
            thisBoxCollider2D.enabled = false;
            // The start reference is the player's x plus leftDistanceBesidePlayer (-1 by default),
            // at the stored ground height; the first-attack check measures from here.
            initialPosition = new Vector3(levelManagerInst.GetPlayerCurrentTransform().position.x + leftDistanceBesidePlayer, groundedPosition.y);
        }
        else
        {
            // With gravity off, the stalker does not fall while it plays the second attack.
            thisRigidbody2D.gravityScale = 0;
            StartCoroutine(IEAttack2());
        }
    }

    protected override void OnDeActivateEnemy() { }

    protected override void UponActivationUpdateCall()
    {
        // This triggers once. For example, a player at x 10 and a stalker at x 4 give 6 ≥ 5 with
        // the default offsetX.
        if (levelManagerInst.GetPlayerCurrentTransform().position.x - transform.position.x >= offsetX && !shotFirstArrow && !ambush)
        {
            ambush = true;
            // Viewport x 0.010 sits just inside the camera's left edge; the z of 1 is the depth
            // used for the world conversion.
            transform.position = new Vector3(Camera.main.ViewportToWorldPoint(new Vector3(0.010f, 0.5f, 1)).x, groundedPosition.y);
        }

        if (ambush)
        {
            anim.Play("Run");
            spriteRendererObj.SetActive(true);
            // The target is the right screen edge at the grounded height converted to viewport y,
            // so it follows the camera. With sprintSpeed 0.3, each call covers 0.3 × deltaTime of
            // the remaining gap.
            transform.position = Vector3.Lerp(transform.position, Camera.main.ViewportToWorldPoint(new Vector3(1, Camera.main.WorldToViewportPoint(groundedPosition).y, 1)), sprintSpeed * Time.deltaTime);
        }

        // With the defaults, the start x is the player's x minus 1, so the attack starts 16 units
        // right of where the player stood at activation.
        if (transform.position.x >= initialPosition.x + passingPlayerDistance && !shotFirstArrow && ambush)
        {
            anim.Play("ShadowAttack");
            shotFirstArrow = true;
        }

        if (jump)
        {
            // Ending the ambush stops the sprint Lerp, so only the jump moves the stalker.
            ambush = false;
            // The step target is increment units right and up, but each step is capped at
            // jumpSpeed × deltaTime; increment then grows by 0.1 per call.
            transform.position = Vector3.MoveTowards(transform.position, transform.position + new Vector3((Vector3.right * increment).x, (Vector3.up * increment).y), jumpSpeed * Time.deltaTime);
            increment += 0.1f;
            // Past 99% of the viewport width, the jump ends and the stalker moves ahead by
            // reappearDistance.
            if (transform.position.x >= Camera.main.ViewportToWorldPoint(new Vector3(0.99f, 1)).x)
            {
                thisBoxCollider2D.enabled = true;
                transform.Translate(new Vector3(reappearDistance, 0));
                jump = false;
                alreadyJumped = true;
            }
        }
    }

    protected override void OnEnemyUnitDestroyed() { }

    protected override void OnAttack() { }

    protected override void OnGrounded()
    {
        base.OnGrounded();
        groundedPosition = transform.position;
        // Landing after both the first shot and the jump clears isActivated.
        if (shotFirstArrow && alreadyJumped)
        {
            isActivated = false;
        }
    }
}
