/*
 * Sets up one level platform when the level manager calls Initialize. Enemies and optional stars
 * are spawned through the manager, one random child per tile parent is switched on, listed
 * sub-platforms are raised by a random height, and each listed trap spawns with even odds. When a
 * collider carrying a PLATFORMDESTROYER level object enters its trigger, it notifies the manager
 * and destroys itself, so Initialize must run before that trigger fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class S_Platform : S_LevelObject
{
    [SerializeField] private Transform playerSpawnCheckpoint;
    [SerializeField] private GameObject [] setOfPlatformsToRandomizeHeight;
    [SerializeField] private List<GameObject> setOfRandomizeTilesParent;
    [SerializeField] private List<EnemiesToSpawnInfo> setLocationWithEnemies;
    [SerializeField] private List<TrapsToSpawnInfo> setLocationWithTraps;
    [SerializeField] private List<StarsToSpawnInfo> setLocationWithStars;
    [SerializeField] private Transform attachPoint;

    [SerializeField] private float randomMinPlatformHeight;
    [SerializeField] private float randomMaxPlatformHeight = 4f;
    private LevelManagers levelManagerInst;

    void OnTriggerEnter2D(Collider2D collision)
    {
        S_LevelObject levelObjInst = collision.GetComponent<S_LevelObject>();
        if(levelObjInst != null)
        {
            if(levelObjInst.levelObjectType == LevelObjectType.PLATFORMDESTROYER)
            {
                levelManagerInst.SetPlayerAtCurrentPlatform();
                levelManagerInst.OnPlatformDestroyed();
                // Destroy takes effect after the current frame, so the manager calls above still
                // see this platform.
                Destroy(this.gameObject);
            }
        }
    }

    public Transform GetPlayerSpawnCheckpoint
    {
        get
        {
            return playerSpawnCheckpoint;
        }
    }   

    public Transform GetPlatformAttachPoint
    {
        get
        {
            return attachPoint;
        }
    }

    public void Initialize(LevelManagers _levelManagerInst, bool _spawnStars)
    {
        levelManagerInst = _levelManagerInst;
        SpawnEnemyAtRandomizeLocation();
        InitRandomizeTileSet();
        InitPlatformHeightRandomization();
        InitTrapToSpawn();

        if(_spawnStars == true) InitStarsToSpawn();
    }

    private void InitStarsToSpawn()
    {
        
        levelManagerInst.SpawnStarsOnPlatform(setLocationWithStars);
    }

    private void InitTrapToSpawn()
    {  

        for(int i = 0; i < setLocationWithTraps.Count; i++)
        {
            TrapsInfos trapInfos = Singleton<G_StaticDatas>.Instance.GetTrapInfo(setLocationWithTraps[i].trapToSpawn);
            
            // Integer Range excludes its upper bound, so randomNum is 0 or 1 and each trap spawns
            // half the time.
            int randomNum = UnityEngine.Random.Range(0, 2);

            if (randomNum == 0)
            {
                GameObject trap = GameObject.Instantiate(trapInfos.trapPrefab, setLocationWithTraps[i].trapSpawnLocation);
                trap.GetComponent<S_Traps>().Initialize(levelManagerInst);
            }
        }
    }

    private void InitPlatformHeightRandomization()
    {
        for (int i = 0; i < setOfPlatformsToRandomizeHeight.Length; i++)
        {
            float random = UnityEngine.Random.Range
            (
                randomMinPlatformHeight,
                randomMaxPlatformHeight
            );

            Vector3 pos = setOfPlatformsToRandomizeHeight[i].transform.position;
            // The offset is added to the current height, so with min 0 and max 4 a sub-platform at
            // y = 1 ends between 1 and 5.
            pos.y += random;
            setOfPlatformsToRandomizeHeight[i].transform.position = pos;

        }
    }

    private void InitRandomizeTileSet()
    {
        for (int i = 0; i < setOfRandomizeTilesParent.Count; i++)
        {
            // Null entries are skipped and childless parents are left alone; only the chosen child
            // is switched on, while the other children keep their current active state.
            if (setOfRandomizeTilesParent[i] == null)
                continue;

            if (setOfRandomizeTilesParent[i].transform.childCount > 0)
            {
                int index = Random.Range(0, setOfRandomizeTilesParent[i].transform.childCount);
                setOfRandomizeTilesParent[i].transform.GetChild(index).gameObject.SetActive(true);
            }
        }
    }

    private void SpawnEnemyAtRandomizeLocation()
    {
        levelManagerInst.SpawnEnemyOnPlatform(setLocationWithEnemies);
    }

}
