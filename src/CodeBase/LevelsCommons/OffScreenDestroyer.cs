/*
 * Trigger at a screen edge that clears objects passing off screen. Colliders tagged "DontDestroy"
 * are ignored. The player touching any destroyer other than the front one ends the game as a loss.
 * Any other collider whose layer matches an entry of maskToDestroy is destroyed after
 * delayBeforeDestroy, using one WaitForSeconds cached in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OffScreenDestroyer : S_LevelObject
{
    [SerializeField]
    private LevelManagers levelManager;
    [SerializeField]
    private float delayBeforeDestroy;
    [SerializeField]
    private LayerMask[] maskToDestroy;
    private WaitForSeconds waitDelay;

    private void Start()
    {
        waitDelay = new WaitForSeconds(delayBeforeDestroy);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "DontDestroy")
            return;

        if (collision.tag == "Player")
        {
            if (levelObjectType != LevelObjectType.FRONTOFFSCREENDESTROYER)
            {
                levelManager.EndGame(false);
            }
            return;
        }

        for (int i = 0; i < maskToDestroy.Length; i++)
        {
            // Compares the layer's single bit with the whole mask, so only masks holding exactly
            // one layer can match: layer 8 gives 256.
            if (1 << collision.gameObject.layer == maskToDestroy[i])
            {
                StartCoroutine(IEDestroyObjectWithDelay(collision.gameObject));
                return;
            }
        }
    }

    private IEnumerator IEDestroyObjectWithDelay(GameObject _objToDestroy)
    {
        yield return waitDelay;
        Destroy(_objToDestroy);
    }
}
