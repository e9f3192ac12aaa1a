/*
 * Moves this object along its local x axis in LateUpdate whenever the shared controller allows it,
 * at the controller's speed factor times its max speed.
 */
using UnityEngine;

public class HorizontalMovement : MonoBehaviour
{
    [SerializeField]
    private C_HorizontalMovementController moveControlInst;

    public C_HorizontalMovementController GetHorizontalMoveController() { return moveControlInst; }

    private void Move()
    {
        // Scaled by deltaTime below, so the speed is in units per second.
        Vector3 moveVector = new Vector3(moveControlInst.GetHorizontalScrollSpeed() * moveControlInst.GetHorizontalScrollMaxSpeed(), 0f, 0f);
        moveVector *= Time.deltaTime;

        transform.Translate(moveVector);
    }
    private void LateUpdate()
    {
        if (moveControlInst.ShouldMove())
        {
            Move();
        }
    }
}
