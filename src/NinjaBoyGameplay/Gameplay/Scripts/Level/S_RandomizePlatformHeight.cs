/*
 * Shifts this object's height once in Awake with even odds, either up by a random amount between
 * the increment bounds or down by one between the decrement bounds; with the defaults it ends
 * between 2 below and 3 above its placed height.
 */
using UnityEngine;

public class S_RandomizePlatformHeight : MonoBehaviour
{
    [Header("Adjust Height Increment Boundary")]
    [SerializeField] private float minHeightIncrement = 1f;
    [Header("Adjust Height Increment Boundary")]
    [SerializeField] private float maxHeightIncrement = 3f;
    [Header("Adjust Height Decrement Boundary")]
    [SerializeField] private float minHeightDecrement = 1f;
    [Header("Adjust Height Decrement Boundary")]
    [SerializeField] private float maxHeightDecrement = 2f;
    private void Awake()
    {
        int randomNum = Random.Range(0, 2);

        // 0 is for increment 
        if(randomNum == 0)
        {
            float randomIncrement = Random.Range(minHeightIncrement, maxHeightIncrement);
            transform.position += new Vector3(0f, randomIncrement);

        }else // 1 is for Decrement
        {
            float randomDecrement = Random.Range(minHeightDecrement, maxHeightDecrement);
            transform.position -= new Vector3(0f, randomDecrement);
        }
    }
}
