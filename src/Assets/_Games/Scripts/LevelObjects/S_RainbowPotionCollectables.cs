/*
 * A collectable fixed to the invulnerable potion type. On Start it moves up and right by offSetX
 * and offSetY at popUpSpeed, then drifts left by moveLeftDistance at moveLeftSpeed and destroys
 * itself. No collider is toggled here, so nothing in this class blocks pickup during either
 * movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_RainbowPotionCollectables : S_LevelCollectables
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
    private float lerpPrecision = 0.2f;

    // Start is called before the first frame update
    private void Start()
    {
        collectableType = LevelCollectablesType.INVULNERABLE_POTION;
        StartCoroutine(IEPopOutLerpEffect());
    }

    private IEnumerator IEMove()
    {
        float posToMoveX = transform.localPosition.x - moveLeftDistance;
        // Stops within lerpPrecision of the target x. Starting at x=0 with the defaults, the loop
        // ends once x drops below -19.8.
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
        while (transform.localPosition.x <= posToMoveX - lerpPrecision || transform.localPosition.y <= posToMoveY - lerpPrecision)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(posToMoveX, posToMoveY, transform.localPosition.z), popUpSpeed * Time.deltaTime);
            yield return null;
        }
        // The drift starts only after the pop-out loop has finished.
        StartCoroutine(IEMove());
    }
}
