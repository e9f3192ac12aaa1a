/*
 * A stationary enemy that idles while active. When its unit is destroyed, it plays its death
 * animation, turns off its circle collider and throws two flaming chunks. One chunk starts from
 * minPressure and the other from maxPressure, each randomly jittered.
 */
using UnityEngine;

/// <summary>
/// Logic that make enemy staying on platform until it is killed
/// It will split into flaming chunks that damage the player
/// </summary>
public class S_E_FireSlime : S_Enemy
{
    [SerializeField]
    private float minPressure = 8f;
    [SerializeField]
    private float maxPressure = 14f;
    [SerializeField]
    private float minMultiplier = 0.95f;
    [SerializeField]
    private float maxMultiplier = 1.05f;
    [SerializeField]
    private float splitSpeedIncrement = 1.5f;

    [SerializeField]
    private CircleCollider2D circleCollider2D;

    [SerializeField]
    private GameObject fireSlimeImg;

    [SerializeField]
    private GameObject flameSlime;

    private void SplitFlamingSlime(float splitPressure)
    {
        // Each chunk spawns one unit along the slime's local up axis and must carry a Rigidbody2D.
        Rigidbody2D splitChunk = Instantiate(flameSlime, transform.position + transform.up, transform.rotation).GetComponent<Rigidbody2D>();

        // The defaults vary the pressure by up to ±5%: a pressure of 8 becomes somewhere from 7.6
        // to 8.4.
        splitPressure = Random.Range(splitPressure * minMultiplier, splitPressure * maxMultiplier);

        // The same pressure drives both the upward and the rightward impulse, so a stronger chunk
        // goes both higher and farther right.
        splitChunk.AddForce(Vector2.up * splitPressure, ForceMode2D.Impulse);
        splitChunk.velocity = splitChunk.velocity * splitSpeedIncrement;

        splitChunk.AddForce(Vector2.right * splitPressure, ForceMode2D.Impulse);
    }

    protected override void OnActivateEnemy()
    {
        PlayIdleAnim();
    }

    protected override void OnDeActivateEnemy()
    {
        
    }

    protected override void OnAttack()
    {
        
    }

    protected override void OnUnitDestroyed()
    {
        PlayDeathAnim();
        circleCollider2D.enabled = false;
        // The two calls give two chunks on different arcs, a weak one and a strong one.
        SplitFlamingSlime(minPressure);
        SplitFlamingSlime(maxPressure);
    }

    protected override void OnEnemyUnitDestroyed()
    {
        
    }

    protected override void UponActivationUpdateCall()
    {
    }
}
