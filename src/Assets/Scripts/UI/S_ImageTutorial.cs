using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Horizontal swipe carousel of the children of imageParent, with one dot per image. On release it
/// eases to the image nearest centerPoint. dotList needs at least as many entries as imageParent
/// has children.
/// </summary>
public class S_ImageTutorial : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool isDragging;
    bool isSnapping;

    [SerializeField]
    Transform centerPoint;
    [SerializeField]
    GameObject imageParent;
    [SerializeField]
    float snapForce;

    //put all childs gameObject in this list
    List<GameObject> childList = new List<GameObject>();
    //put the local position of all childs in this list and find it
    List<Vector3> childPos = new List<Vector3>();
    [SerializeField]
    float opacity;
    [SerializeField]
    float maxRange;

    [SerializeField]
    List<Image> dotList;
    Color dot;
    [SerializeField]
    float swipeSensitivity = 2f;

    RectTransform imgRect;
    //to store signed distance of each image
    float[] childDist;
    //to store distance(float) of each image, only positive
    float[] childDistPositive;
    float lastPoint;
    float currentPoint;
    float length;
    float minDist;
    int target;
    Vector3 snapPos;

    public void OnPointerDown(PointerEventData eventData)
    {
        isDragging = true;
        isSnapping = false;
        lastPoint = eventData.position.x;
    }
    // Choose image when finger up
    public void OnPointerUp(PointerEventData eventData)
    {
        isDragging = false;
        isSnapping = true;
        // Distances are measured in world space from each child to centerPoint. On a tie the later
        // index wins, because target keeps being overwritten.
        for (int i = 0; i < childDist.Length; i++)
        {
            //calculate and find the shortest distance
            childDist[i] = childList[i].transform.position.x - centerPoint.transform.position.x;
            childDistPositive[i] = Mathf.Abs(childDist[i]);
        }

        minDist = Mathf.Min(childDistPositive);

        for (int i = 0; i < childDist.Length; i++)
        {
            //then set this image as a target
            if (minDist == Mathf.Abs(childDist[i]))
            {
                target = i;
                //set alpha there to 1f
                dot = dotList[i].color;
                dot.a = 1f;
                dotList[i].color = dot;
            }
            else
            {
                //set other alpha to opacity
                dot.a = opacity;
                dotList[i].color = dot;
            }
        }
    }
    // Use this for initialization
    void Awake()
    {
        imgRect = imageParent.GetComponent<RectTransform>();
        // Arrays are sized once from the child count here, so children added later are not
        // tracked.
        childDist = new float[imageParent.transform.childCount];
        childDistPositive = new float[imageParent.transform.childCount];

        //At runtime, the image magically changed to the way it was when it was released (deviating from the center), 
        //so add the image's current position to the childPos list first.
        for (int i = 0; i < imageParent.transform.childCount; i++)
        {
            childList.Add(imageParent.transform.GetChild(i).gameObject);
            // Stores the negated local position: placing the parent at -x puts that child at the
            // parent's origin. For example, a child at local x 800 gives a snap point of -800.
            childPos.Add(childList[i].transform.localPosition * -1);
        }
        //set first dot lighter
        dot = dotList[0].color;
        dot.a = 1f;
        dotList[0].color = dot;
    }

    private void OnEnable()
    {
        //reset dots and image position
        dot = dotList[target].color;
        dot.a = opacity;
        dotList[target].color = dot;
        target = 0;
        dot = dotList[0].color;
        dot.a = 1f;
        dotList[0].color = dot;
        snapPos = imgRect.anchoredPosition;
        snapPos.x = childPos[0].x;
        imgRect.anchoredPosition = snapPos;
    }

    void Update()
    {
        //if image in drag status
        if (isDragging && imgRect.anchoredPosition.x <= childPos[0].x + maxRange &&
            imgRect.anchoredPosition.x >= childPos[childPos.Count - 1].x - maxRange )
        {
            currentPoint = Input.mousePosition.x;
            //length between last position and position that is dragging
            length = currentPoint - lastPoint;
            // The delta is in screen pixels scaled by swipeSensitivity. A 10 px move with
            // sensitivity 2 shifts the images 20 units along this object's right axis.
            imageParent.transform.position += transform.right * (length * swipeSensitivity);
            lastPoint = currentPoint;
        }
        if (isSnapping)
        {
            CalDistance();
        }
    }
    // snap effect
    private void CalDistance()
    {
        snapPos = imgRect.anchoredPosition;
        //snap to closest image
        snapPos.x = Mathf.Lerp(snapPos.x, childPos[target].x, snapForce * Time.unscaledDeltaTime);
        imgRect.anchoredPosition = snapPos;

        //if difference between point and break point less than 2, stop lerp
        if (Mathf.Abs(Mathf.Abs(snapPos.x) - Mathf.Abs(childPos[target].x)) < 2)
        {
            isSnapping = false;
        }
    }

    //Call by onclick of close button
    public void OpenCloseButton(bool isOpen)
    {
        if (isOpen)
        {
            // Resume the game before hiding the tutorial.
            Time.timeScale = 1;
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }
}
