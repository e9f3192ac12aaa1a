/*
 * Final platform of a level that holds the respawn checkpoint and attach point and reports screen
 * events to the level manager. InitializeFinalPlatform must supply the manager before any trigger
 * fires. Hitting the platform destroyer records it as the player's final platform and destroys it;
 * entering through the front destroyer tells the manager that the ending platform is on screen. On
 * Start it shows a random subset of its decoration children.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All level final platform scripts attached.
/// Contains the Player spawn checkpoints & Both sides attach points.
/// Different levels final platform script should extend this.
/// </summary>
public class S_FinalPlatform : S_LevelObject
{
    [SerializeField]
    private Transform playerSpawnCheckpoint;
    [SerializeField]
    private Transform attachPoint;

    [SerializeField]
    private GameObject decoParentToRandomizeAppearance;
    [Header("Min amount of decoration to appear")]
    [SerializeField]
    private int minDecoSpawn = 1;
    [Header("Max amount of decoration to appear. Not inclusive this amount")]
    [SerializeField]
    private int maxDecoSpawn;

    private LevelManagers levelManagerInst;
    [SerializeField]
    private Transform endPoint;

    #region Getters
    public Transform GetPlayerSpawnCheckpoint
    {
        get
        {
            if (playerSpawnCheckpoint == null)
                return null;

            return playerSpawnCheckpoint;
        }
    }
    public Transform GetAttachPoint() { return attachPoint; }

    #endregion

    /// <summary>
    /// Colliders without S_LevelObject, or with any other type, are ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        S_LevelObject lvlObj = collision.GetComponent<S_LevelObject>();

        if (lvlObj != null)
        {
            switch (lvlObj.levelObjectType)
            {
                case LevelObjectType.PLATFORMDESTROYER:
                    levelManagerInst.SetPlayerAtCurrentFinalPlatform();
                    Destroy(this.gameObject);
                    break;

                case LevelObjectType.FRONTOFFSCREENDESTROYER:
                    levelManagerInst.OnEndingPlatformEnterScreen(lvlObj);
                    break;
            }          
        }
    }

    private void Start()
    {
        RandomizeDecorationAppear();
    }

    public void InitializeFinalPlatform(LevelManagers _levelManInst)
    {
        levelManagerInst = _levelManInst;
    }

    #region Other

    /// <summary>
    /// Bounds are fixed up first, then every decoration is hidden and a random number of distinct
    /// ones is shown again.
    /// </summary>
    private void RandomizeDecorationAppear()
    {
        var randomAmt = 0;

        if (decoParentToRandomizeAppearance == null || decoParentToRandomizeAppearance.transform.childCount <= 0)
            return;

        List<GameObject> copyChildList = new List<GameObject>();

        for (int i = 0; i < decoParentToRandomizeAppearance.transform.childCount; i++)
        {
            copyChildList.Add(decoParentToRandomizeAppearance.transform.GetChild(i).gameObject);
        }

        // If max is not above min, exactly min decorations appear, because Random.Range with equal
        // int bounds returns min.
        if (maxDecoSpawn <= minDecoSpawn)
        {
            maxDecoSpawn = minDecoSpawn;
        }

        // Both bounds are capped at the child count: with 5 children, min 1 and max 3, one or two
        // appear, since the int max is exclusive.
        if (minDecoSpawn >= copyChildList.Count)
        {
            minDecoSpawn = copyChildList.Count;
        }

        if (maxDecoSpawn >= copyChildList.Count)
        {
            maxDecoSpawn = copyChildList.Count;
        }

        for (int i = 0; i < decoParentToRandomizeAppearance.transform.childCount; i++)
        {
            decoParentToRandomizeAppearance.transform.GetChild(i).gameObject.SetActive(false);
        }

        randomAmt = UnityEngine.Random.Range(minDecoSpawn, maxDecoSpawn);
        Debug.LogWarning(randomAmt);
        for (int i = 0; i < randomAmt; i++)
        {
            // Matches by name, and each pick is removed from the copy list, so the same entry is
            // not picked twice.
            var randomIndex = UnityEngine.Random.Range(0, copyChildList.Count);

            for (int j = 0; j < decoParentToRandomizeAppearance.transform.childCount; j++)
            {
                if (copyChildList[randomIndex].name == decoParentToRandomizeAppearance.transform.GetChild(j).name)
                {
                    decoParentToRandomizeAppearance.transform.GetChild(j).gameObject.SetActive(true);
                    copyChildList.Remove(copyChildList[randomIndex]);
                    break;
                }
            }
        }
    }

    #endregion
}
