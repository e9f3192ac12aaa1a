using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using UnityEngine.Events;
using PelleVio;

//The class that handles level related stuffs
public class C_LevelManager : LevelManagers {

    //Idk how to clean this anymore this is just a level manager, extremely hard to clean in level managers
    [SerializeField]
    private S_PreEnemyBoss preLevel8Boss = null;

    [SerializeField]
    private WhichLevel activeUserMaxLevel;

    [SerializeField]
    private WhichLevel inactiveUserMaxLevel;

    [Header("READ ONLY")]
    [SerializeField]
    private LevelInfo thisLevelInfo = null; //Info container containing everything that this level should have

    [Header("READ ONLY END")]
    [Header("")]
    [SerializeField]
    private Vector3 platformStartingSpawnPointInViewport = new Vector3(0.0f, 0.5f, 0.0f); //Use viewport (0 - 1 ranges on both axis)
    [Space(10)]
    [SerializeField]
    private float platformZPos = 1.0f;

    #region Level Core Logic

    [SerializeField]
    private int spawnedNumberOfPlatform = 0;

    [SerializeField]
    private int spawnedNumberOfEnemies = 0;

    [SerializeField]
    private int spawnedNumberOfStarsClusters = 0;

    [SerializeField]
    private int enemiesToSpawnInPlatformSet = 0; //The amount of enemy to spawn IN a specific platform spawn cycle

    private int activatedNumberOfEnemies = 0;

    private Vector3 platformStartingSpawnPointInWorld;

    private int prevRandomizeSet = -1;
    private int currentRandomizeSet = -1;
    private float currentSpawnRate = 0.0f;

    private bool hadSpawnedBoss = false;
    private bool spawnedEndTile = false;

    [SerializeField]
    private int maxNumberOfPlatformSetPerInit = 2; //Max number of platform set per this launch

    #endregion

    protected override void Start()
    {
        // base.Start sets mainCamera and subscribes the score event to the UI, so it must run
        // before IncreaseScore below.
        base.Start();

        //Set Player movement, disable UI  etc
        horizontalMoveControlInst.SetShouldMove(false);
        // Movement and UI stay off until IELevelReady turns them on.
        levelUIManager.gameObject.SetActive(false);
        spawnedEndTile = false;
        hadSpawnedBoss = false;

        spawnedNumberOfPlatform = 0;
        spawnedNumberOfEnemies = 0;
        spawnedNumberOfStarsClusters = 0;

        levelUIManager.InitLevelUIManager(this);  //Even if it was inactive, we still want to initialize it on awake for score purposes
        // This carries the score over from the previous level. InitLevelUIManager must run first
        // because the score event updates its display.
        IncreaseScore(AccountManager.Instance.CachedLevelScore.currentScore);
    }

    //Conditions that decide whether the platform should stop spawning enemies or not
    public bool StopPlatformSpawn() 
    {
        // This counts spawned enemies, not platforms. Once the maximum is reached, the next tile
        // request spawns the ending platform instead.
        return spawnedNumberOfEnemies >= thisLevelInfo.maxEnemyCountInLevel;
    }

    //Conditions that decide whether the platform should stop spawning stars or not
    public bool StopSpawnStars() 
    {
        return spawnedNumberOfStarsClusters >= thisLevelInfo.maxStarsClustersCountInLevel;
    }

    //How many enemy should a platform set spawn?
    public int GetEnemySpawnRateInPlatformSet() 
    {
        return enemiesToSpawnInPlatformSet;
    }

    public int GetRemainderOfEnemies() 
    {
        return thisLevelInfo.maxEnemyCountInLevel - spawnedNumberOfEnemies;
    }

    public int GetStarsSpawnRatePerPlatform() 
    {
        return thisLevelInfo.starsSpawnRatePerPlatform;
    }

    public void AddEnemySpawnCounter(int value) 
    {
        spawnedNumberOfEnemies += value;
    }

    public void AddStarsSpawnCounter(int value) 
    {
        spawnedNumberOfStarsClusters += value;
    }

    #region Overrided Methods

    public override IEnumerator InitializeController()
    {
        InitLevelSettings();

        yield return null;
    }

    public override IEnumerator PostInitSetting()
    {
        yield return null;
    }

    private void InitLevelSettings() 
    {
        if(!isDebug)
        {
            // In debug mode the inspector value of currentLevel is used as is.
            currentLevel = (WhichLevel)AccountManager.Instance.CachedGameLevel;
        }

        thisLevelInfo = G_StaticDatas.Instance.GetLevelInfo(currentLevel);
        enemiesToSpawnInPlatformSet = thisLevelInfo.startEnemyToSpawnPerPlatformSet;  
        // This is a float accumulator. InstantiatePlatform floors it for each set and then raises
        // it.
        currentSpawnRate = enemiesToSpawnInPlatformSet;
        levelUIManager.InitProgressBar(spawnedNumberOfEnemies, thisLevelInfo.maxEnemyCountInLevel);

        if(thisLevelInfo.levelBackground != null) 
        {
            //Level background always spawned first
            SpawnLevelBG(thisLevelInfo.levelBackground);
        }

        //Init new logs for this level
        MelrevexLogManager.Instance.InitNewScoreLog(thisLevelInfo.level);
    }

    // Do not spawn any platform before this level is ready
    private void InitPlatforms()
    {
        //Spawn Starting platform and set player to be able to move when reaching this
        platformStartingSpawnPointInWorld = mainCamera.ViewportToWorldPoint(platformStartingSpawnPointInViewport);

        // InstantiatePlatform replaces currentPlatform, so the player must be pinned to the
        // starting platform before more tiles spawn.
        InstantiatePlatform(thisLevelInfo.startingPlatform, platformStartingSpawnPointInWorld, true);
        SetPlayerAtCurrentPlatform();

        // The starting platform counts as one set, so the default of 2 adds one more tile.
        SpawnNewRandomizeTiles(maxNumberOfPlatformSetPerInit - 1);
    }

    private void SpawnNewRandomizeTiles(int numberOfTilesToSpawn) 
    {
        //Before spawning, check whether enemy count has exceeded max amount of level spawn
        if(StopPlatformSpawn()) 
        {
            //Spawn End platform
            if(thisLevelInfo.endingPlatform != null && !spawnedEndTile) 
            {
                // The ending platform attaches to the last spawned platform.
                S_FinalPlatform endPlatform = Instantiate(thisLevelInfo.endingPlatform, currentPlatform.GetPlatformAttachPoint.position, Quaternion.identity).GetComponent<S_FinalPlatform>();
                endPlatform.InitializeFinalPlatform(this);
                currentEndPlatform = endPlatform;
            }

            // This flag is set even without an ending prefab, so every later tile request returns
            // here and spawns nothing.
            spawnedEndTile = true;
            return;
        }

        if(thisLevelInfo.randomizePlatforms.Length == 0) 
        {
            Debug.LogWarning("Does not have any platform to randomize...spawn default tiles...");

            for (int i = 0; i < numberOfTilesToSpawn; i++) 
            {
                InstantiatePlatform(thisLevelInfo.startingPlatform, currentPlatform.GetPlatformAttachPoint.position, true);
            }
            return;
        }
            
        // The integer upper bound is exclusive, so any index in the array can be picked.
        currentRandomizeSet = Random.Range(0, thisLevelInfo.randomizePlatforms.Length);

        // With three or more sets, the same set is never picked twice in a row. With one or two
        // sets it can repeat, and prevRandomizeSet is not updated.
        if (thisLevelInfo.randomizePlatforms.Length > 2) 
        {
            // The coroutine runs synchronously until its first yield. If the first pick differs
            // from the last one, tiles spawn right away; otherwise each reroll costs one frame.
            StartCoroutine(IERerandomizePlatform(numberOfTilesToSpawn));
        }
        else 
        {
            //This case is usually for 1 or 2 tiles in root...
            for (int i = 0; i < numberOfTilesToSpawn; i++) 
            {
                InstantiatePlatform(thisLevelInfo.randomizePlatforms[currentRandomizeSet], currentPlatform.GetPlatformAttachPoint.position, true);
            }
        }
    }

    //For endless mode
    private void InstantiateEndPlatform() 
    {
        Debug.Log("Current end platform = " + currentEndPlatform);
        // This requires currentEndPlatform to be set. The new end platform chains onto its attach
        // point and becomes the current one.
        S_FinalPlatform endPlatform = Instantiate(thisLevelInfo.endingPlatform, currentEndPlatform.GetAttachPoint().position, Quaternion.identity).GetComponent<S_FinalPlatform>();
        endPlatform.InitializeFinalPlatform(this);
        currentEndPlatform = endPlatform;              
    }

    //Spawn boss on level
    private void SpawnLevelBoss() 
    {
        if(thisLevelInfo.isBossLevel) 
        {
            // The warning is shown before the boss info lookup, so it appears even when no info
            // exists.
            levelUIManager.ShowBossWarning();
            EnemyBossInfo bossLevelInfo = G_StaticDatas.Instance.GetBossInfo(thisLevelInfo.level);

            if(bossLevelInfo == null) 
            {
                return;
            }
            
            //0 to 1 ranges viewpoint
            Vector3 thisBossSpawnPoint = mainCamera.ViewportToWorldPoint(new Vector2(bossLevelInfo.viewportSpawnPointX, bossLevelInfo.viewportSpawnPointY));

            //The actual spawning logic
            StartCoroutine(AudioManager.Instance.BossHere());
            // Level 8 plays a cutscene first. The boss UI and the real boss appear only when the
            // cutscene calls back.
            if(currentLevel == WhichLevel.LEVEL_8) 
            {
                //A pre battle cutscene
                S_PreEnemyBoss preLevel8Battle = Instantiate(preLevel8Boss, FollowCamSpawnPoint());
                preLevel8Battle.transform.position = thisBossSpawnPoint;
                // The callback runs after the cutscene, so the spawn point inside it is recomputed
                // from the camera at that time.
                preLevel8Battle.InitializePreEnemyBoss(delegate 
                {
                    //Init Level Boss UI info
                    levelUIManager.InitBossInfo(bossLevelInfo.health, bossLevelInfo.bossName, bossLevelInfo.bossIcon);
                    
                    //Actual Boss
                    thisBossSpawnPoint = mainCamera.ViewportToWorldPoint(new Vector2(bossLevelInfo.viewportSpawnPointX, bossLevelInfo.viewportSpawnPointY));
                    // The boss is parented to the follow-camera anchor, then moved to the spawn
                    // point in world space.
                    S_EnemyBoss newBoss = Instantiate(G_StaticDatas.Instance.GetEnemyBossPrefab(bossLevelInfo.bossPrefabName), FollowCamSpawnPoint()).GetComponent<S_EnemyBoss>();
                    newBoss.transform.position = thisBossSpawnPoint;
                    newBoss.InitializeBoss(this, bossLevelInfo);

                    // ViewportToWorldPoint with viewport z 0 returns the camera's own depth, so z
                    // is reset to 0.
                    Vector3 fixedPos = newBoss.transform.position;
                    fixedPos.z = 0;
                    newBoss.transform.position = fixedPos;
                });
            
                // This applies the same depth reset to the cutscene object.
                Vector3 fixedPreBossPos = preLevel8Battle.transform.position;
                fixedPreBossPos.z = 0;
                preLevel8Battle.transform.position = fixedPreBossPos;
            }
            else 
            {
                levelUIManager.InitBossInfo(bossLevelInfo.health, bossLevelInfo.bossName, bossLevelInfo.bossIcon);
                
                S_EnemyBoss newBoss = Instantiate(G_StaticDatas.Instance.GetEnemyBossPrefab(bossLevelInfo.bossPrefabName), FollowCamSpawnPoint()).GetComponent<S_EnemyBoss>();
                newBoss.transform.position = thisBossSpawnPoint;
                newBoss.InitializeBoss(this, bossLevelInfo);

                Vector3 fixedPos = newBoss.transform.position;
                fixedPos.z = 0;
                newBoss.transform.position = fixedPos;
            }
        }
    }

    //Instantiate Platform
    private void InstantiatePlatform(GameObject _objToInstan, Vector3 _posToInstan, bool _spawnStars) 
    {
        //Change enemy to spawn per each set of platform once it initializes
        enemiesToSpawnInPlatformSet = Mathf.FloorToInt(currentSpawnRate);

        // Each set takes the floored rate before it is raised. For example, a start of 2 with an
        // increase of 0.5 gives sets of 2, 2, 3, 3, 4.
        currentSpawnRate += thisLevelInfo.increaseInSpawnRate;

        //If enemies to be spawned == last set..just spawn the last digit
        if(enemiesToSpawnInPlatformSet > GetRemainderOfEnemies()) 
        {
            // For example, a max of 10 with 8 spawned and a set of 4 gives 2, so the total never
            // passes the level maximum.
            enemiesToSpawnInPlatformSet = GetRemainderOfEnemies();
        }

        // The set count is settled before Initialize below, so a read during Initialize sees this
        // set's size.
        S_Platform instaPlatform = Instantiate(_objToInstan, _posToInstan, Quaternion.identity).GetComponent<S_Platform>();
        spawnedNumberOfPlatform += 1;

        instaPlatform.Initialize(this, _spawnStars);
        // Each new platform becomes the attach anchor for the next one.
        currentPlatform = instaPlatform;

        // Z is forced to platformZPos after Initialize.
        Vector3 platformSetFixedZ = instaPlatform.transform.position;
        platformSetFixedZ.z = platformZPos;
        instaPlatform.transform.position = platformSetFixedZ;
    }

    #endregion

    #region Coroutines

    private IEnumerator IERerandomizePlatform(int _numberOfTilesToSpawn)
    {
        // prevRandomizeSet starts at -1, so the first pick is always accepted. Later picks reroll
        // once per frame until they differ.
        while(currentRandomizeSet == prevRandomizeSet)
        {
            currentRandomizeSet = Random.Range(0, thisLevelInfo.randomizePlatforms.Length);
            yield return null;
        }

        prevRandomizeSet = currentRandomizeSet;

        for (int i = 0; i < _numberOfTilesToSpawn; i++)
        {
            InstantiatePlatform(thisLevelInfo.randomizePlatforms[currentRandomizeSet], currentPlatform.GetPlatformAttachPoint.position, true);
        }
    }

    //Called when player reaches a specific X-Position near end of screen
    IEnumerator IEStopCameraMovePlayer()
    {
        currentCharacterLogicInst.PlayCharacterVictoryAnim();

        // Scrolling stops before the automatic walk to the finish.
        horizontalMoveControlInst.SetShouldMove(false);

        currentCharacterLogicInst.AutoMoveTowardsFinishLine(0.5f);

        yield return null;
    }

    #endregion

    #region Simple Helpers

    StarsToSpawnInfo GetRandomizeStarsSpawnLocation(List<StarsToSpawnInfo> _setLocationWithStars)
    {
        // This returns null when no slots are left; the caller removes the slots it uses.
        if(_setLocationWithStars.Count <= 0) 
        {
            Debug.LogWarning("This platform does not have any more spawn location for stars");
            return null;
        }

        int randomizeIndex = Random.Range(0, _setLocationWithStars.Count);
        return _setLocationWithStars[randomizeIndex];
    }

    //Only enemies that has probability spawn chances will spawn, they must add up to 1
    EnemiesInfos GetRandomizeEnemyToSpawn(EnemiesToSpawnInfo _enemies)
    {
        float randomVal = 0.0f;
        float probabilityChancesTotal = 0.0f;

        // Slot 0 holds 0, and slot i+1 holds the cumulative share up to enemy i.
        float[] probabilitySpawnChances = new float[_enemies.enemyToSpawn.Length + 1];

        for (int i = 0; i < _enemies.enemyToSpawn.Length; i++)
        {
            probabilityChancesTotal += _enemies.enemyToSpawn[i].spawnProbability;
        }

        // The Normalisariton
        probabilitySpawnChances[0] = 0;        

        for (int i = 0; i < _enemies.enemyToSpawn.Length; i++)
        {
            // Weights are divided by their total, so they need not sum to 1. For example, weights
            // 1 and 3 give bounds 0, 0.25 and 1.
            probabilitySpawnChances[i + 1] = _enemies.enemyToSpawn[i].spawnProbability / probabilityChancesTotal;
            probabilitySpawnChances[i + 1] += probabilitySpawnChances[i];      // Creates the collective or cumulative probability
        }

        // The float overload includes both ends.
        randomVal = Random.Range(0.0f, 1.0f);

        for (int i = 0; i < _enemies.enemyToSpawn.Length; i++)
        {
            // The bounds are strict, so a value exactly on a boundary, including 0 or 1, picks
            // nothing. A zero weight total makes the bounds NaN, which also picks nothing.
            if (randomVal > probabilitySpawnChances[i] &&
                   randomVal < probabilitySpawnChances[i + 1])
            {
                //Return that enemy..
                return G_StaticDatas.Instance.GetEnemyInfo(_enemies.enemyToSpawn[i].enemyId);
            }
        }

        // This is also reached when the enemy list is empty.
        return null;
    }

    EnemiesToSpawnInfo GetRandomizeEnemySpawnLocation(List<EnemiesToSpawnInfo> _setLocationWithEnemies)
    {
        if(_setLocationWithEnemies.Count <= 0) 
        {
            Debug.LogWarning("This platform does not have any more spawn location...");
            return null;
        }

        //Return Random location to spawn, caller function will be responsible for removing the recorded location
        int randomizeIndex = Random.Range(0, _setLocationWithEnemies.Count);
        return _setLocationWithEnemies[randomizeIndex];
    }


    #endregion

    #region Platform System Callbacks

    protected override void DefeatedBoss()
    {
        // The game is marked ended and the player made immune before the victory walk starts.
        SetGameEnd(true);
        currentCharacterLogicInst.SetPlayerImmunity(true);
        StartCoroutine(IEStopCameraMovePlayer());
    }

    protected override void EnemyActivated()
    {
        activatedNumberOfEnemies += 1;
        // The bar follows activated enemies, while spawning stops on spawned ones.
        levelUIManager.UpdateProgressBar(activatedNumberOfEnemies);
    }

    protected override void PlatformDestroyed()
    {
        //Mostly for endless mode
        if(spawnedEndTile && thisLevelInfo.isBossLevel) 
        {
            // This must be taken before InstantiateEndPlatform replaces currentEndPlatform.
            playerCurrentFinalPlatform = currentEndPlatform;
            InstantiateEndPlatform();
            return;
        }

        SpawnNewRandomizeTiles(1);  //When any platform get destroyed, immediately goes to spawn platform set "from" that spawn point
    }

    protected override void EndingPlatformEnterScreen(S_LevelObject _lvlObj)
    {
        if(thisLevelInfo.isBossLevel) 
        {
            // The boss spawns once, but end platforms keep chaining every time this fires.
            if(!hadSpawnedBoss) 
            {
                SpawnLevelBoss();
                hadSpawnedBoss = true;
            }

            InstantiateEndPlatform();
        }
        else 
        {
            StartCoroutine(IEStopCameraMovePlayer());
        }
    }

    protected override void SetScoreLocally(int _scoreToSet)
    {
        //Will only be set when it exceeds highscore
        if(_scoreToSet > AccountManager.Instance.GetHighScore()) 
        {
            AccountManager.Instance.SetHighScore(_scoreToSet);
        }
    }

    protected override void EnemySpawnOnPlatform(List<EnemiesToSpawnInfo> _enemySpawnList)
    {
        // The bound is re-read on each pass from the latest platform set's count.
        for (int i = 0; i < GetEnemySpawnRateInPlatformSet(); i++)
        {
            // This returns null once every slot is used, and the remaining passes then spawn
            // nothing.
            EnemiesToSpawnInfo randomizeEnemyLocation = GetRandomizeEnemySpawnLocation(_enemySpawnList);

            if (randomizeEnemyLocation != null)
            {
                //Randomize Probability
                EnemiesInfos realEnemyInfo = GetRandomizeEnemyToSpawn(randomizeEnemyLocation);

                if(realEnemyInfo == null) 
                {
                    // This leaves the whole method, so no further enemies spawn on this platform.
                    return;
                }

                S_Enemy enemyToSpawn = Instantiate(realEnemyInfo.enemyPrefab, randomizeEnemyLocation.enemySpawnLocation.position, Quaternion.identity).GetComponent<S_Enemy>();
                enemyToSpawn.InitiliazeEnemy(this, realEnemyInfo, false);

                Vector3 fixedEnemyPos = enemyToSpawn.transform.position;
                fixedEnemyPos.z = allEnemyZPos;
                enemyToSpawn.transform.position = fixedEnemyPos;

                // This count feeds StopPlatformSpawn and the remainder cap. Removing the slot
                // below keeps two enemies off one slot.
                AddEnemySpawnCounter(1);

                //Remove any used spawn slots
                _enemySpawnList.Remove(randomizeEnemyLocation);      
            }   
        }
    }

    protected override void StarsSpawnOnPlatform(List<StarsToSpawnInfo> _setLocationWithStars)
    {
        for (int i = 0; i < GetStarsSpawnRatePerPlatform(); i++)
        {
            // These checks run on each pass, so a platform can stop partway through.
            if (_setLocationWithStars.Count <= 0)
            {
                Debug.LogWarning("No stars location to spawn");
                return;
            }

            //Don't Spawn more stars
            if (StopSpawnStars())
            {
                Debug.LogWarning("Exceed the maximum amount of stars to spawn in level");
                return;
            }

            //Get Star pos
            StarsToSpawnInfo randomizeStarLocation = GetRandomizeStarsSpawnLocation(_setLocationWithStars);

            if (randomizeStarLocation != null)
            {
                //Get Star that is assigned to this location
                StarsInfo starInfo = G_StaticDatas.Instance.GetStarsInfo(randomizeStarLocation.starType);

                // Without star info, the slot is neither removed nor counted, so it can be picked
                // again on the next pass.
                if (starInfo != null)
                {
                    Instantiate(starInfo.starPrefab, randomizeStarLocation.starsSpawnLocation);
                    AddStarsSpawnCounter(1);

                    //Remove any used spawn slots
                    _setLocationWithStars.Remove(randomizeStarLocation);
                }
            }
            else
            {
                Debug.LogWarning("No more stars to spawn location");
                return;
            }
        }
    }

    protected override void OnLevelReady()
    {
        // Platforms spawn before the base hook runs and before IELevelReady creates the character.
        InitPlatforms();
        base.OnLevelReady();
    }

    protected override void EndGameLogic(EndGameInfo _endGameInfo)
    {
        MelrevexLogManager.Instance.LogAction("End game level:" + thisLevelInfo.level + " win?= " + _endGameInfo.winGame);

        //Check whether it is the last level
        if(AccountManager.Instance.GetAccount() != null) 
        {
            //Check whether its within range of active level
            if(AccountManager.Instance.GetAccount().AccountStatus == ACCOUNT_STATUS.ACTIVE) 
            {
                // WhichLevel values compare by their underlying numbers.
                if(currentLevel >= activeUserMaxLevel) 
                {
                    // endGameInfo is one instance created in Start, and lastLevel is only ever set
                    // to true here, so it stays set. Any other account status leaves it untouched.
                    _endGameInfo.lastLevel = true;
                    return;
                }
            }
            //The one that hasnt opened tutorial will always have Active Status
            else if(AccountManager.Instance.GetAccount().AccountStatus == ACCOUNT_STATUS.INACTIVE ||
                AccountManager.Instance.GetAccount().AccountStatus == ACCOUNT_STATUS.NOT_ACTIVE) 
            {
                if(currentLevel >= inactiveUserMaxLevel) 
                {
                    _endGameInfo.lastLevel = true;
                    return;
                }
            }
        }
        else 
        {
            // With no account, the inactive cap applies.
            if(currentLevel >= inactiveUserMaxLevel) 
            {
                _endGameInfo.lastLevel = true;
            }
        }
    }

    protected override void OnRetryLevel()
    {
        //Always make current character gameobject deactivated except when this is not the last level, then load the next level..
        currentCharacterLogicInst.gameObject.SetActive(false);
        // Time scale is global, so it is restored before leaving the scene.
        Time.timeScale = 1;

        //Cache game starting level                
        AccountManager.Instance.CachedGameLevel = C_GameManager.Instance.GetGameStartingLevel();

        //Fetch settings of level and get ready to load to that
        AccountManager.Instance.CachedGameHealth = G_StaticDatas.Instance.GetHorseRiderModelInfo(AccountManager.Instance.GetRiderLevel()).maxHealth;
        // A retry restarts from the starting level with full rider health and a fresh score.
        AccountManager.Instance.CachedLevelScore = new LevelScoreInfo();

        //Note:: this level will have its own intantited "health", decided by playerInfo

        //Switch to the game scene
        C_GameManager.Instance.SwitchScene("Game Scene", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1.0f),
                C_GameManager.Instance.FakeLoad(0.0f, 0.5f, 1.0f));
    }

    #endregion
}
