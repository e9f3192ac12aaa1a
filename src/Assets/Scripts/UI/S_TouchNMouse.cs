/*
 * Turns vertical pointer drags into rotation of a WheelMenuV2. While the pointer is held, each
 * frame's change in mouse y is passed to RotateMenu. Releasing the pointer hands control back to
 * the wheel's own rotation and asks it to find a target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class S_TouchNMouse : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public WheelMenuV2 buttonHolder;
    float currentPoint;
    float lastPoint;
    float length;
    bool isDragging;

    /// <summary>
    /// lastPoint is updated every frame, so RotateMenu gets the change since the previous frame,
    /// not since the press began.
    /// </summary>
    void Update()
    {
        if (isDragging)
        {
            currentPoint = Input.mousePosition.y;
            length = currentPoint - lastPoint;
            lastPoint = currentPoint;

            buttonHolder.RotateMenu(length);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // lastPoint is set only if no drag is already running, so a second press during a drag
        // does not reset the reference point.
        if (!isDragging)
        {
            lastPoint = eventData.position.y;
        }
        PointerDown();
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        PointerUp();
    }

    public void PointerDown()
    {
        isDragging = true;
        buttonHolder.rotating = false;
    }

    /// <summary>
    /// length is cleared here so that the last frame's delta does not carry into the next drag.
    /// </summary>
    public void PointerUp()
    {
        isDragging = false;
        buttonHolder.rotating = true;
        buttonHolder.FindTarget();
        length = 0;
    }
}
