/*
 * A collectable that pops out diagonally, then drifts left while switching its type and sprite
 * through the configured list every delayPerCycle seconds, and destroys itself at the end of the
 * drift. Start picks a random first entry and runs the pop-out; when that ends it starts both the
 * cycling and the drift. The collider stays disabled until the drift begins, so the item cannot be
 * picked up while popping out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_CycleCollectables : S_LevelCollectables
{
    [SerializeField]
    private float offSetX = 5f;
    [SerializeField]
    private float offSetY = 3f;
    [SerializeField]
    private float moveLeftDistance = 20f;
    [SerializeField]
    private float popUpSpeed = 10f;
    [SerializeField]
    private float moveLeftSpeed = 2f;
    [SerializeField]
    private float delayPerCycle = 2f;
    [SerializeField]
    private LevelCollectablesType[] levelCollectablesInCycle;
    [SerializeField]
    private SpriteRenderer potionImg;
    [SerializeField]
    private CircleCollider2D circleCollider;
    /// <summary>
    /// A loop ends once the position is within this distance of its target.
    /// </summary>
    private float lerpPrecision = 0.2f;

    private CollectablesInfo[] collectablesInfo;
    private WaitForSeconds waitForDelayPerCycle;
    private int currentCollectable;

    // Start is called before the first frame update
    private void Start()
    {
        circleCollider.enabled = false;
        // Created once so every cycle reuses the same wait.
        waitForDelayPerCycle = new WaitForSeconds(delayPerCycle);
        collectablesInfo = new CollectablesInfo[levelCollectablesInCycle.Length];

        for(int i = 0; i < levelCollectablesInCycle.Length; i++)
        {
            collectablesInfo[i] = G_StaticDatas.Instance.GetCollectablesInfo(levelCollectablesInCycle[i]);
        }

        // The integer Random.Range excludes its max, so the index is always valid for a non-empty
        // list. An empty list gives 0, and the lookup throws.
        int random = Random.Range(0, collectablesInfo.Length);
        currentCollectable = random;
        collectableType = collectablesInfo[random].collectablesType;
        potionImg.sprite = collectablesInfo[random].collectablesSprite;

        StartCoroutine(IEPopOutLerpEffect());
    }

    private IEnumerator IEChangeCycle()
    {
        while(true)
        {
            yield return waitForDelayPerCycle;
            ChangeCollectables();
        }
    }

    private IEnumerator IEMove()
    {
        circleCollider.enabled = true;
        float posToMoveX = transform.localPosition.x - moveLeftDistance;
        // With the defaults, 20 units at 2 per second takes about 10 seconds. Destroying the
        // object also stops the cycling coroutine.
        while (transform.localPosition.x >= posToMoveX + lerpPrecision)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(posToMoveX, transform.localPosition.y, transform.localPosition.z), moveLeftSpeed * Time.deltaTime);
            yield return null;
        }
        Destroy(gameObject);
    }

    private IEnumerator IEPopOutLerpEffect()
    {
        float posToMoveX = transform.localPosition.x + offSetX;
        float posToMoveY = transform.localPosition.y + offSetY;
        // Keeps going while either axis is more than lerpPrecision short. MoveTowards follows a
        // straight line, so both axes arrive together.
        while (transform.localPosition.x <= posToMoveX - lerpPrecision || transform.localPosition.y <= posToMoveY - lerpPrecision)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(posToMoveX, posToMoveY, transform.localPosition.z), popUpSpeed * Time.deltaTime);
            yield return null;
        }
        StartCoroutine(IEChangeCycle());
        StartCoroutine(IEMove());
    }

    private void ChangeCollectables()
    {
        currentCollectable++;
        // Wraps around. With 3 entries the index goes 1, 2, 0, 1.
        if (currentCollectable >= levelCollectablesInCycle.Length)
        {
            currentCollectable = 0;
        } 
        collectableType = collectablesInfo[currentCollectable].collectablesType;
        potionImg.sprite = collectablesInfo[currentCollectable].collectablesSprite;
    }
}
