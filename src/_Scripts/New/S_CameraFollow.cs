/*
 * On each physics step, this moves the object only vertically toward the target's position plus
 * offset. The x and z values stay where they are.
 */
using UnityEngine;

public class S_CameraFollow : MonoBehaviour
{
    public float smoothSpeed = 10f;
    public Transform target;
    public Vector3 offset;

    private Vector3 desiredPos;
    private Vector3 smoothedPosition;
    private Vector3 tempPos;

    private void FixedUpdate()
    {
        desiredPos = target.position + offset;
        // With smoothSpeed 10 and a 0.02 s fixed step, t is 0.2, so each step closes 20% of the
        // vertical gap. Lerp clamps t, so a product of 1 or more snaps straight to the target.
        smoothedPosition = Vector3.Lerp(transform.position, desiredPos, smoothSpeed * Time.deltaTime);
        tempPos = transform.position;
        tempPos.y = smoothedPosition.y;
        transform.position = tempPos;
    }
}
