/*
 * Snowball enemy that rolls left until hit. Each player hit shrinks the ball and its collider,
 * lowers it slightly and starts a knockback hop to the right, whose impulse grows a little each
 * time; the body gets extra mass once the drop timer fires. When health is 1 or below and the ball
 * is not moving right, it plays the snowball effect and marks the yeti as spawned, which stops
 * further knockback. SpawnYeti swaps the circle collider and ball for the box collider and yeti
 * body.
 */
using UnityEngine;

public class S_E_Yeti : S_Enemy
{
    [SerializeField] private GameObject snowBall, yeti, smoke;
    [SerializeField] private BoxCollider2D thisBoxCollider2D;
    [SerializeField] private CircleCollider2D thisCircleCollider2D;

    [SerializeField] private float speed = 3f, knockbackForce = 8f, bouncingForce = 3.5f, stableTime = 1;
    private float fallMass = 1.75f, normalMass = 1.35f, knockbackIncrement = 0.1f, dropTime = 0.2f;
    [SerializeField] private float delayForStable = 0.27f;
    bool hit, knockback, onGround, drop;

    private float initialKnockbackForce;

    bool isYetiSpawned;

    void Awake()
    {
        isYetiSpawned = false;
        // The starting force is saved so the growing knockback force can be reset once knockback
        // ends.
        initialKnockbackForce = knockbackForce;
    }

    private void RollTowardsLeft()
    {
        transform.Translate(Vector2.left * speed * Time.deltaTime);
    }

    private void StableBack()
    {
        // Ends the knockback; clearing velocity and the flags lets rolling resume on the next
        // update.
        thisRigidbody2D.velocity = Vector2.zero;
        onGround = true;
        hit = false;
        knockback = false;
    }

    private void DropDown()
    {
        drop = true;
    }
    private void SpawnYeti()
    {
        thisCircleCollider2D.enabled = false;
        thisBoxCollider2D.enabled = true;
        snowBall.SetActive(false);
        yeti.SetActive(true);
        transform.position += new Vector3(0, 1f);
    }
    protected override void OnActivateEnemy()
    {
        thisRigidbody2D.mass = normalMass;
    }
    protected override void OnDeActivateEnemy() { }

    protected override void UponActivationUpdateCall()
    {
        // Rolling only happens when the yeti is not hit and Health is above 1, and each roll step
        // is delayed by delayForStable through Invoke.
        if (!hit && Health > 1)
        {
            Invoke("RollTowardsLeft", delayForStable);
            anim.Play("Level 4_Yeti RollingSnowBallLeft");
        }

        if (knockback && !isYetiSpawned)
        {
            // onGround limits the impulse to once per landing; OnGrounded or StableBack sets it
            // again.
            if (onGround)
            {
                anim.Play("Level 4_Yeti RollingSnowBallRight");
                onGround = false;
                thisRigidbody2D.velocity = Vector2.zero;
                // The force grows by 0.1 per hop within one knockback: by default the first hop
                // uses 8.1, the next 8.2.
                knockbackForce += knockbackIncrement;
                thisRigidbody2D.AddForce(Vector2.right * knockbackForce, ForceMode2D.Impulse);
                // After dropTime (0.2 s), drop is set, which switches the mass to fallMass (1.75)
                // until landing clears it.
                Invoke("DropDown", dropTime);
            }

            if (drop)
            {
                thisRigidbody2D.mass = fallMass;
            }
            else
            {
                thisRigidbody2D.mass = normalMass;
            }

            // StableBack ends the knockback after stableTime, and is cancelled whenever knockback
            // is false.
            Invoke("StableBack", stableTime);
        }

        if (!knockback)
        {
            knockbackForce = initialKnockbackForce;
            CancelInvoke("StableBack");
        }

        // Triggers once, when Health is at or below 1 and there is no rightward velocity; the mass
        // is then set to 1.
        if (Health <= 1 && thisRigidbody2D.velocity.x <= 0f && !isYetiSpawned)
        {
            anim.Play("Level 4_Yeti SnowBallEffect");
            thisRigidbody2D.mass = 1f;
            isYetiSpawned = true;
        }
    }

    protected override void OnEnemyUnitDestroyed() { }

    protected override void OnAttackByPlayer()
    {
        // Each hit lowers the ball by 0.35, shrinks the collider radius by 0.2 and shrinks the
        // ball's x and y scale by 0.1; for example, a radius of 1 becomes 0.8 after one hit.
        transform.position -= new Vector3(0, 0.35f);
        thisCircleCollider2D.radius -= 0.2f;
        snowBall.transform.localScale -= new Vector3(0.1f, 0.1f, 0);
        hit = true;
        knockback = true;
    }

    protected override void OnAttack() { }

    protected override void OnGrounded()
    {
        base.OnGrounded();
        onGround = true;
        // Clearing drop on landing returns the mass to normalMass on the next knockback update.
        drop = false;
    }
}
