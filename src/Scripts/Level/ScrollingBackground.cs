/*
 * Treats this object's children as looping background tiles. Update shifts the whole group left at
 * parallax speed, scaled and gated by the level background's movement controller when one is set,
 * and then recycles tiles. When the camera comes within viewZone of the leftmost tile, the
 * rightmost tile jumps in front of it; near the rightmost tile, the leftmost jumps past it.
 * leftIndex and rightIndex mark the edge tiles in the children array, used as a ring.
 */
using UnityEngine;

public class ScrollingBackground : MonoBehaviour
{
    public float parallaxSpeed;
    [SerializeField] private S_LevelBG levelBgInst;

    private Transform[] layers;
    private Transform cameraTransform;
    private float backgroundSize;
    private float viewZone = 10;
    private const float parallaxConst = 0.5f;
    private float lastCameraX;
    private float deltaX;

    int leftIndex;
    int rightIndex;

    private Vector3 movement;

    private void Start()
    {
        layers = new Transform[transform.childCount];
        for(int i = 0; i < transform.childCount; i++)
        {
            layers[i] = transform.GetChild(i);
        }

        if(layers.Length >= 2)
        {
            // Tile width is the x gap between the first two children, so those must be neighbours;
            // with fewer than two children, backgroundSize stays 0 and a recycled tile lands on
            // the edge tile's x.
            backgroundSize = Mathf.Abs(layers[0].transform.position.x - layers[1].transform.position.x);
        }else
        {
            Debug.LogWarning("Scrolling background might not work properly with 2 or less background layers");
        }


        cameraTransform = Camera.main.transform;
        lastCameraX = cameraTransform.position.x;

        leftIndex = 0;

        rightIndex = layers.Length - 1;

    }

    private void Update()
    {
        if(levelBgInst == null)
        {
            transform.position += Vector3.left * parallaxSpeed * parallaxConst * 1f * Time.deltaTime;
        }else
        {
            if (levelBgInst.horizontalMoveControllerInst.ShouldMove())
            {
                transform.position += Vector3.left * parallaxSpeed * parallaxConst * levelBgInst.parallaxSpeedMod * Time.deltaTime;
            }else if (levelBgInst.horizontalMoveControllerInst.ShouldBGMove())
            {
                // Subtracting Vector3.right is the same as adding Vector3.left, so this branch
                // also moves left and then adds the controller's scroll step.
                transform.position -= Vector3.right * parallaxSpeed * parallaxConst * levelBgInst.parallaxSpeedMod * Time.deltaTime;
                MoveBackground();
            }
        }

        

        if (cameraTransform.position.x < layers[leftIndex].transform.position.x + viewZone)
        {
            ScrollLeft();
        }

        if (cameraTransform.position.x > layers[rightIndex].transform.position.x - viewZone)
        {
            ScrollRight();
        }
    }

    private void MoveBackground()
    {
        movement = new Vector3(levelBgInst.horizontalMoveControllerInst.GetHorizontalScrollSpeed() * levelBgInst.horizontalMoveControllerInst.GetHorizontalScrollMaxSpeed() * -1.0f, 0, 0);

        movement *= Time.deltaTime;
        transform.Translate(movement);
    }

    private void ScrollLeft()
    {
        if(layers.Length != 0)
        {
            // With tiles at x 0, 20 and 40, leftIndex 0 and rightIndex 2, the tile at 40 moves to
            // -20 and leftIndex becomes 2; rightIndex becomes 1, the tile at 20, wrapping to the
            // last index below 0.
            layers[rightIndex].position = new Vector3(layers[leftIndex].position.x - backgroundSize, layers[rightIndex].position.y, layers[rightIndex].position.z);

            leftIndex = rightIndex;

            rightIndex--;

            if(rightIndex < 0)
            {
                rightIndex  = layers.Length - 1;
            }
        }
    }

    private void ScrollRight()
    {
        if (layers.Length != 0)
        {
            layers[leftIndex].position = new Vector3(layers[rightIndex].position.x + backgroundSize, layers[leftIndex].position.y, layers[leftIndex].position.z);

            rightIndex = leftIndex;
            leftIndex ++;

            if(leftIndex == layers.Length)
            {
                leftIndex = 0;
            }
        }

    }

}
