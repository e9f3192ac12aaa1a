/*
 * Flying enemy that, on activation, picks one of two flight patterns at random and teleports to a
 * start point on the right side of the main camera's view. It then flies straight toward a
 * destination while bobbing up and down. Pattern one picks one of three dive targets according to
 * which band of the view the player stands in. Pattern two crosses from the lower right to the
 * middle of the left edge. Horizontal travel stops once the skull is no longer right of its
 * destination, and all movement stops while deathSpinning is set.
 */
using UnityEngine;

public class S_E_FlyingSkull : S_Enemy
{
    [SerializeField]
    private float flyingSpeed = 4f;

    [SerializeField]
    private float floatingSpeed = 2f;

    private int mode;
    private Vector2 destination;
    /// <summary>
    /// Seconds spent in the current bob direction; the direction flips and this resets after 0.3 s.
    /// </summary>
    private float moveCount;
    private bool flyUp;

    private Camera mainCam;

    private void MovePattern1()
    {
        // The bands are player X left of 20% of the view width, left of 50%, or beyond. A player
        // at 30% falls in the middle band, so the skull dives from (1, 0.8) toward (0.3, -0.5),
        // below the screen.
        if (levelManagerInst.GetPlayerCurrentTransform().position.x < mainCam.ViewportToWorldPoint(new Vector3(0.2f, 0, -1f)).x)
        {
            transform.position = mainCam.ViewportToWorldPoint(new Vector3(1, .8f, -1f));
            destination = mainCam.ViewportToWorldPoint(new Vector3(-0.1f, -.3f, -1f));
        }
        else if (levelManagerInst.GetPlayerCurrentTransform().position.x < mainCam.ViewportToWorldPoint(new Vector3(0.5f, 0, -1f)).x)
        {
            transform.position = mainCam.ViewportToWorldPoint(new Vector3(1, .8f, -1f));
            destination = mainCam.ViewportToWorldPoint(new Vector3(.3f, -.5f, -1f));
        }
        else
        {
            transform.position = mainCam.ViewportToWorldPoint(new Vector3(1, .8f, -1f));
            destination = mainCam.ViewportToWorldPoint(new Vector3(.75f, -1, -1f));
        }
    }

    private void MovePattern2()
    {
        transform.position = mainCam.ViewportToWorldPoint(new Vector3(1, .05f, -1f));
        destination = mainCam.ViewportToWorldPoint(new Vector3(0, .5f, -1f));
    }

    private void FlyingUp()
    {
        transform.Translate(Vector2.up * Time.deltaTime * floatingSpeed);
    }

    private void FlyingDown()
    {
        transform.Translate(Vector2.down * Time.deltaTime * floatingSpeed);
    }

    protected override void OnActivateEnemy()
    {
        PlayMoveAnim();
        mainCam = Camera.main;
        // Random.Range with int bounds excludes the upper bound, so mode is 0 or 1 and the switch
        // covers both.
        mode = Random.Range(0, 2);
        switch (mode)
        {
            case 0:
                MovePattern1();
                break;
            case 1:
                MovePattern2();
                break;
        }
    }

    protected override void OnDeActivateEnemy()
    {
        
    }

    protected override void OnAttack()
    {
        
    }

    protected override void OnUnitDestroyed()
    {
        base.OnUnitDestroyed();
    }

    protected override void OnEnemyUnitDestroyed()
    {
        
    }

    protected override void UponActivationUpdateCall()
    {
        // MoveTowards moves straight along the line to the destination. Only X is tested, so the
        // approach ends once X reaches the target, even if Y has not.
        if (transform.position.x > destination.x && !deathSpinning)
        {
            transform.position = Vector2.MoveTowards(transform.position, destination, Time.deltaTime * flyingSpeed);
        }

        if (!deathSpinning)
        {
            moveCount += Time.deltaTime;
        }

        if (flyUp && !deathSpinning) 
        {
            FlyingUp();
            if (moveCount >= 0.3f)
            {
                flyUp = false;
                moveCount = 0;
            }
        }

        // When the up branch clears flyUp, this branch also runs in the same frame. moveCount was
        // just reset, so it does not flip again.
        if (!flyUp && !deathSpinning) 
        {
            FlyingDown();
            if (moveCount >= 0.3f)
            {
                flyUp = true;
                moveCount = 0;
            }
        }
    }
}
