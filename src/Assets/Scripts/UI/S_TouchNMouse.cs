using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class S_TouchNMouse : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public WheelMenuV2 buttonHolder;
    float startPoint;
    float endPoint;
    float length;
    bool isDragging;

    void Update()
    {
        if (isDragging)
        {
            startPoint = Input.mousePosition.y;
            length = startPoint - endPoint;
            endPoint = startPoint;

            buttonHolder.RotateMenu(length);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isDragging)
        {
            endPoint = eventData.position.y;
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

    public void PointerUp()
    {
        isDragging = false;
        buttonHolder.rotating = true;
        buttonHolder.FindTarget();
        length = 0;
    }
}
