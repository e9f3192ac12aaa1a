using System.Collections;
using UnityEngine;

/// <summary>
/// Scythe of the BlackKnight. after the attack, it must returns back to the blackknight.
/// </summary>
public class S_B_BlackKnight_Scythe : S_Bullet
{
    [SerializeField] private float travelDistance = 30f;
    [SerializeField] private float travelSpeed = 10f;
    private float lerpPrecision = 0.1f;
    private bool initialized = false;


    [SerializeField] private float rotationSpeed = 5;
    private S_EBoss_BlackKnight blackKnightInst;



    private void FixedUpdate()
    {
        if (gameObject.activeSelf)//Look naturally...
            transform.RotateAround(transform.position, Vector3.forward + Vector3.left / 2, rotationSpeed);
    }

    /// <summary>
    /// Get info from sources...
    /// </summary>
    public void InitScytheBullet(S_EBoss_BlackKnight _blackKnight)
    {
        // Only the first call counts; damage is copied once, so later ShootDamage changes are not
        // seen.
        if (!initialized)
        {
            blackKnightInst = _blackKnight;
            shotDamage = _blackKnight.ShootDamage;
            initialized = true;
        }
    }

    /// <summary>
    /// How scythe moves front
    /// </summary>
    public IEnumerator IEFlyScytheAway()
    {
        // Target x lies travelDistance to the left of the start; from x = 12 with 30 it is -18,
        // and the loop stops once x drops below -17.9.
        float distanceToTravel = transform.position.x - travelDistance;

        //Use Vector3, to catch Vector3.X for travel distance...
        while (transform.position.x >= distanceToTravel + lerpPrecision)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(distanceToTravel, transform.position.y, transform.position.z), travelSpeed * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// How Scythe moves back
    /// </summary>
    public IEnumerator IEFlyScytheBack()
    {
        //Display warning indicator...
        blackKnightInst.SetActiveWarningIndicator(true);
        blackKnightInst.SetWarningIndicatorPosition(new Vector3(blackKnightInst.GetLevelManagerInst().GetBackColliderTransform().position.x, transform.position.y, transform.position.z - 10));

        // The spawn point is read each frame, so the scythe homes on where it is now; the loop
        // ends within lerpPrecision to its left.
        while (transform.position.x <= blackKnightInst.GetScytheSpawnPoint.position.x -lerpPrecision)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(blackKnightInst.GetScytheSpawnPoint.position.x, transform.position.y, transform.position.z), travelSpeed * Time.deltaTime);
            yield return null;
        }

        //Returns back to the original position, attack is finished
        blackKnightInst.SetAnimAttackFinished(true);
        gameObject.SetActive(false);

        //Hide the warning indicator
        blackKnightInst.SetActiveWarningIndicator(false);
    }


    protected override void OnHitUnit(S_Unit _unit)
    {
        _unit.TakeDamage(shotDamage);
    }

    /// <summary>
    /// Does nothing, so leaving the screen does not disable the scythe before it flies back.
    /// </summary>
    protected override void OnHitOffScreenDestroyer()
    {
    }
}
