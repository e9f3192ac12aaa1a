/*
 * Runs an endless mode as a chain of platforms, where each new platform is placed at the attach
 * point of the last one spawned, which then becomes currentPlatform. A level is drawn at random
 * from one of two level lists, and once the score reaches a moving threshold an ending platform is
 * placed instead of more tiles. When an ending platform enters the screen on a boss level, it
 * starts a boss fight, and ending platforms keep being chained during the fight. Otherwise it
 * regenerates a new random level whose starting platform attaches to the last ending platform.
 * Defeating the boss raises the score threshold, picks a new level and resumes platform spawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelleVio;

public class C_EndlessLevelManager : LevelManagers
{
    [Header("READ ONLY END")]
    [Header("")]
    [SerializeField] private Vector3 platformStartingSpawnPointInViewport = new Vector3(0f, 0.5f, 0f);

    [Header("Endless Settings")]
    [SerializeField] private int numOfLevelPerBossSpawn = 5;

    /// <summary>
    /// Counts every platform made through InstantiatePlatform and is reset to zero in Start.
    /// </summary>
    [SerializeField] private int spawnedNumberOfPlatform;
    [SerializeField] private int spawnedNumberOfEnemies;
    [SerializeField] private int spawnedNumberOfStarsClusters;
    /// <summary>
    /// Starting score threshold, copied into currentScoreToChangeLevel in Start; after that only
    /// the copy grows.
    /// </summary>
    [SerializeField] private float scoredReqToChangeLevel = 10000;
    [Range(0f, 1f)][SerializeField] private float starsSpawnProbability = 0.5f;
    [Range(0f, 1f)][SerializeField] private float enemySpawnProbability = 0.5f;
    /// <summary>
    /// Percentage of the current threshold added on each level change, so 5 means 5 percent.
    /// </summary>
    [Tooltip("Value in percentage")][SerializeField] private float scoreIncrementPerChange = 5;

    /// <summary>
    /// Levels are drawn from this list when the account is ACTIVE or when there is no account;
    /// inactiveUserMaxLevel is used for any other account status.
    /// </summary>
    [SerializeField] private WhichLevel[] activeUserMaxLevel;
    [SerializeField] private WhichLevel[] inactiveUserMaxLevel;

    [Header("READ ONLY")]
    [SerializeField] private LevelInfo thisLevelInfo;

    [SerializeField] private int enemiesToSpawnInPlatformSet;
    private int activatedNumberOfEnemies;

    [Space(10f)]
    [SerializeField] private float platformZPos = 1;

    private Vector3 platformStartingSpawnPointInWorld;

    private int currentRandomizeSet;
    /// <summary>
    /// Starts at -1 so the first comparison in IERerandomizePlatform never matches a valid index.
    /// </summary>
    private int prevRandomizeSet = -1;

    private float currentSpawnRate;

    private bool hadSpawnedBoss;
	private bool spawnedEndTile;
    private bool continueFromEndPlatform;
    private bool regenerateNewLevels;
    private bool bossDied;

    /// <summary>
    /// The starting platform counts as one of these, so each init adds this value minus one
    /// randomized tiles.
    /// </summary>
    [SerializeField] private int maxNumberOfPlatformSetPerInit = 2;
    private S_EnemyBoss currentEnemyBoss;

    private S_LevelBG currentLevelBGRef;
    private S_LevelBG prevLevelBGRef;

    private Coroutine coChangeBackground;

    private float currentScoreToChangeLevel;
    private WhichLevel prevLevel = WhichLevel.NONE;

	protected override void Start () {
        base.Start();

        isEndless = true;

		horizontalMoveControlInst.SetShouldMove(false);

		levelUIManager.gameObject.SetActive(false);

		spawnedEndTile = false;
		hadSpawnedBoss = false;

		spawnedNumberOfPlatform = 0;
		spawnedNumberOfEnemies = 0;
		spawnedNumberOfStarsClusters = 0;

		currentScoreToChangeLevel = scoredReqToChangeLevel;

		levelUIManager.InitLevelUIManager(this);

		// Starts the run from the score held in the account cache; OnRetryLevel replaces that
		// cache with a new LevelScoreInfo before reloading.
		IncreaseScore(AccountManager.Instance.CachedLevelScore.currentScore);
    }

    public bool StopPlatformSpawn()
    {
        // Once this is true, SpawnNewRandomizeTiles places the ending platform instead of more
        // tiles.
        return levelScoreManagerInst.GetCurrentScore() >= currentScoreToChangeLevel;
    }

    private void InitLevelSettings()
    {
        int randomizeLevelFromLevelList = 0;
        
        // With no account, the active list is used as well.
        if (AccountManager.Instance.GetAccount() != null)
        {
            if (AccountManager.Instance.GetAccount().AccountStatus == ACCOUNT_STATUS.ACTIVE)
            {
                randomizeLevelFromLevelList = Random.Range(0, activeUserMaxLevel.Length);
                currentLevel = activeUserMaxLevel[randomizeLevelFromLevelList];
            }
            else
            {
                randomizeLevelFromLevelList = Random.Range(0, inactiveUserMaxLevel.Length);
                currentLevel = inactiveUserMaxLevel[randomizeLevelFromLevelList];
            }
        }
        else
        {
            randomizeLevelFromLevelList = Random.Range(0, activeUserMaxLevel.Length);
            currentLevel = activeUserMaxLevel[randomizeLevelFromLevelList];
        }

        thisLevelInfo = Singleton<G_StaticDatas>.Instance.GetLevelInfo(currentLevel);

        // Without a background, the previous one stays and no swap or destroy is scheduled.
        if (thisLevelInfo.levelBackground == null)
        {
            return;
        }

        SpawnLevelBG(thisLevelInfo.levelBackground);

        // The old current background becomes the previous one so IEDestroyPrevBG can remove it,
        // and thisLevelBGInst is taken as the new background after SpawnLevelBG.
        prevLevelBGRef = currentLevelBGRef;
        currentLevelBGRef = thisLevelBGInst;

        // Only one destroy delay runs at a time; a new level change restarts the one-second wait.
        if (coChangeBackground != null)
        {
            StopCoroutine(coChangeBackground);
        }

        coChangeBackground = StartCoroutine(IEDestroyPrevBG());
    }

    private IEnumerator IEDestroyPrevBG()
    {
        // The delay leaves the old background in place for a second while the new one is already
        // there.
        yield return new WaitForSeconds(1f);

        if (prevLevelBGRef != null)
        {
            Destroy(prevLevelBGRef.gameObject);
        }
    }

    public override IEnumerator InitializeController()
    {
        InitLevelSettings();

        yield return null;
    }

    public override IEnumerator PostInitSetting()
    {
        yield return null;
    }

    private void InitPlatforms()
    {
        // The default viewport point (0, 0.5) is the left edge at mid height, which the camera
        // converts to world space.
        platformStartingSpawnPointInWorld = mainCamera.ViewportToWorldPoint(platformStartingSpawnPointInViewport);

        InstantiatePlatform(thisLevelInfo.startingPlatform, platformStartingSpawnPointInWorld, true);

        SetPlayerAtCurrentPlatform();

        // With the default of 2, one randomized tile follows the starting platform.
        SpawnNewRandomizeTiles(maxNumberOfPlatformSetPerInit - 1);
    }

    private void SpawnNewGeneratedLevelPlatforms(Vector3 _spawnPos)
    {
        // Works like InitPlatforms but is anchored to a given point, the last ending platform's
        // attach point, when a new level continues the chain.
        InstantiatePlatform(thisLevelInfo.startingPlatform, _spawnPos, true);

        SetPlayerAtCurrentPlatform();

        SpawnNewRandomizeTiles(maxNumberOfPlatformSetPerInit - 1);
    }

    private void SpawnNewRandomizeTiles(int numberOfTilesToSpawn)
    {
        // The spawnedEndTile guard limits the ending platform to one placement per level until
        // RegenerateNewLevels or DefeatedBoss clears it.
        if (StopPlatformSpawn())
        {
            Debug.Log("Stop platform ~ spawn new randomize tiles...");

            if (spawnedEndTile)
            {
                return;
            }

            if (thisLevelInfo.endingPlatform != null)
            {
                GameObject endingPlatformObj = Instantiate(thisLevelInfo.endingPlatform, currentPlatform.GetPlatformAttachPoint.position, Quaternion.identity);
                S_FinalPlatform finalData = endingPlatformObj.GetComponent<S_FinalPlatform>();
                finalData.InitializeFinalPlatform(this);

                currentEndPlatform = finalData;
            }

            // Set even when the level has no ending platform, so later calls return without
            // spawning anything.
            spawnedEndTile = true;

            return;
        }

        if (thisLevelInfo.randomizePlatforms.Length == 0)
        {
            Debug.LogWarning("Does not have any platform to randomize...spawn default tiles...");

            // Each copy attaches to the platform just made, because InstantiatePlatform updates
            // currentPlatform.
            for (int i = 0; i < numberOfTilesToSpawn; i++)
            {
                InstantiatePlatform(thisLevelInfo.startingPlatform, currentPlatform.GetPlatformAttachPoint.position, true);
            }

            return;
        }

        currentRandomizeSet = Random.Range(0, thisLevelInfo.randomizePlatforms.Length);

        // With three or more sets, the pick is rerolled until it differs from the last set; with
        // one or two sets the first pick is used directly and prevRandomizeSet is left unchanged.
        if (thisLevelInfo.randomizePlatforms.Length > 2)
        {
            StartCoroutine(IERerandomizePlatform(numberOfTilesToSpawn));
        }
        else
        {
            for (int i = 0; i < numberOfTilesToSpawn; i++)
            {
                InstantiatePlatform(thisLevelInfo.randomizePlatforms[currentRandomizeSet], currentPlatform.GetPlatformAttachPoint.position, true);
            }
        }
    }

    private void InstantiateEndPlatform()
    {
        Debug.Log($"Current end platform = {currentEndPlatform}");

        // Chains a new ending platform onto the attach point of the current one, then makes it
        // current.
        GameObject endingPlatformObj = Instantiate(thisLevelInfo.endingPlatform, currentEndPlatform.GetAttachPoint().position, Quaternion.identity);
        S_FinalPlatform finalData = endingPlatformObj.GetComponent<S_FinalPlatform>();
        finalData.InitializeFinalPlatform(this);

        currentEndPlatform = finalData;
    }

    private IEnumerator IERerandomizeLevel()
    {
        // Waits frame by frame until currentLevel differs from prevLevel, then records it.
        while (currentLevel == prevLevel)
        {
            yield return null;
        }

        prevLevel = currentLevel;
    }

    private IEnumerator IERerandomizePlatform(int _numberOfTilesToSpawn)
    {
        // Rerolls once per frame, and the tiles are placed in the frame where the drawn set
        // differs from the previous one.
        while (currentRandomizeSet == prevRandomizeSet)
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

    private void SpawnLevelBoss()
    {
        if (thisLevelInfo.isBossLevel)
        {
            Debug.Log("Spawn boss!");

            levelUIManager.ShowBossWarning();

            EnemyBossInfo bossInfo = Singleton<G_StaticDatas>.Instance.GetBossInfo(thisLevelInfo.level);

            // The warning is shown before this check, so it still appears when no boss info
            // exists.
            if (Singleton<G_StaticDatas>.Instance.GetBossInfo(thisLevelInfo.level) == null)
            {
                return;
            }

            Vector3 spawnPos = mainCamera.ViewportToWorldPoint(new Vector2(bossInfo.viewportSpawnPointX, bossInfo.viewportSpawnPointY));

            StartCoroutine(AudioManager.Instance.BossHere());
            levelUIManager.InitBossInfo(bossInfo.health, bossInfo.bossName, bossInfo.bossIcon);

            // The boss is parented to the camera-following spawn point, then moved to the
            // viewport-derived position with z set to 0.
            GameObject enemyBossObj = Instantiate(Singleton<G_StaticDatas>.Instance.GetEnemyBossPrefab(bossInfo.bossPrefabName), FollowCamSpawnPoint());

            S_EnemyBoss enemyBossInstance = enemyBossObj.GetComponent<S_EnemyBoss>();

            enemyBossInstance.transform.position = spawnPos;

            enemyBossInstance.InitializeBoss(this, bossInfo);

            currentEnemyBoss = enemyBossInstance;

            Vector3 normalizedBossZpos = currentEnemyBoss.transform.position;

            normalizedBossZpos.z = 0;

            currentEnemyBoss.transform.position = normalizedBossZpos;
        }
    }

    private void InstantiatePlatform(GameObject _objToInstan, Vector3 _posToInstan, bool _spawnStars)
    {
        GameObject platformObj = Instantiate(_objToInstan, _posToInstan, Quaternion.identity);
        S_Platform platform = platformObj.GetComponent<S_Platform>();

        spawnedNumberOfPlatform++;

        platform.Initialize(this, _spawnStars);

        // Becoming currentPlatform is what lets the next spawn attach to this one.
        currentPlatform = platform;

        Vector3 normalizedZpos = platform.transform.position;

        // All platforms share platformZPos, whatever the z of the spawn point.
        normalizedZpos.z = platformZPos;

        platform.transform.position = normalizedZpos;
    }

    private EnemiesInfos GetRandomizeEnemyToSpawn(EnemiesToSpawnInfo _enemies)
    {
        float randomVal = 0;
        float totalChance = 0;

        // One more slot than enemies, so entries i and i+1 bound enemy i's share of the 0 to 1
        // range.
        float[] enemySpawnRate = new float[_enemies.enemyToSpawn.Length + 1];

        for (int i = 0; i < _enemies.enemyToSpawn.Length; i++)
        {
            totalChance += _enemies.enemyToSpawn[i].spawnProbability;
        }

        enemySpawnRate[0] = 0;

        for (int i = 0; i < _enemies.enemyToSpawn.Length; i++)
        {
            // Weights 1 and 3 give a total of 4 and edges 0, 0.25 and 1; a roll of 0.6 falls
            // between 0.25 and 1 and picks the second enemy.
            enemySpawnRate[i + 1] = (_enemies.enemyToSpawn[i].spawnProbability / totalChance);
            enemySpawnRate[i + 1] += enemySpawnRate[i];
        }

        randomVal = Random.Range(0f, 1f);

        for (int i = 0; i < _enemies.enemyToSpawn.Length; i++)
        {
            // The comparisons are strict, so a roll landing exactly on an edge, including 0 or 1,
            // matches nothing and null is returned.
            if (randomVal > enemySpawnRate[i] && randomVal < enemySpawnRate[i + 1])
            {
                return Singleton<G_StaticDatas>.Instance.GetEnemyInfo(_enemies.enemyToSpawn[i].enemyId);
            }
        }

        // EnemySpawnOnPlatform skips the spawn point when this is null.
        return null;
    }

	#region Abstract Methods

	protected override void DefeatedBoss()
	{
		currentEnemyBoss.UnattachBossAndDelayDestroy();

		levelUIManager.SetActiveBossInfo(false);

		RegenerateNewLevels();

		// The new level's starting platform attaches to the last ending platform.
		SpawnNewGeneratedLevelPlatforms(currentEndPlatform.GetAttachPoint().position);

		// bossDied is set after RegenerateNewLevels cleared it, so an ending platform entering the
		// screen does not start another boss until PlatformDestroyed resets the flag.
		spawnedEndTile = false;
		bossDied = true;
		hadSpawnedBoss = false;
	}

	protected override void EnemyActivated()
	{
		activatedNumberOfEnemies++;

		// The progress bar shows how many enemies have been activated so far.
		levelUIManager.UpdateProgressBar(activatedNumberOfEnemies);
	}

	protected override void PlatformDestroyed()
	{
		// While a boss level is in its end phase, each destroyed platform is replaced by another
		// ending platform, so the ending chain keeps growing until DefeatedBoss.
		if (spawnedEndTile == true && thisLevelInfo.isBossLevel == true)
		{
			playerCurrentFinalPlatform = currentEndPlatform;

			InstantiateEndPlatform();

			return;
		}
		else
		{
			SpawnNewRandomizeTiles(1);

			// A normal tile spawn also clears the regeneration and boss-death flags, so the next
			// ending platform is handled from a clean state.
			regenerateNewLevels = false;
			bossDied = false;
		}
	}

	protected override void EndingPlatformEnterScreen(S_LevelObject _lvlObj)
	{
		// The boss spawns only once per fight, but every ending platform that enters the screen
		// adds another one after it.
		if (thisLevelInfo.isBossLevel == true && bossDied == false)
		{
			if (hadSpawnedBoss == false)
			{
				SpawnLevelBoss();
				hadSpawnedBoss = true;
			}

			InstantiateEndPlatform();

			return;
		}
		else
		{
			// regenerateNewLevels stops one ending phase from regenerating twice;
			// PlatformDestroyed clears it again.
			if (regenerateNewLevels == false)
			{
				RegenerateNewLevels();
				SpawnNewGeneratedLevelPlatforms(currentEndPlatform.GetAttachPoint().position);
			}
		}
	}

	protected override void EnemySpawnOnPlatform(List<EnemiesToSpawnInfo> _enemySpawnList)
    {
		for (int i = 0; i < _enemySpawnList.Count; i++)
		{
			// Each spawn point rolls on its own, so with 0.5 about half of them get an enemy.
			if (Random.Range(0f, 1f) <= enemySpawnProbability)
			{
				EnemiesInfos currentEnemy = GetRandomizeEnemyToSpawn(_enemySpawnList[i]);

				if (currentEnemy == null)
				{
					continue;
				}

				GameObject enemyObj = Instantiate(currentEnemy.enemyPrefab, _enemySpawnList[i].enemySpawnLocation.position, Quaternion.identity);
				S_Enemy enemyInstance = enemyObj.GetComponent<S_Enemy>();

				enemyInstance.InitiliazeEnemy(this, currentEnemy, false);

				Vector3 normalizedZpos = enemyInstance.transform.position;

				// allEnemyZPos comes from the base class and replaces the z of the spawn location.
				normalizedZpos.z = allEnemyZPos;

				enemyInstance.transform.position = normalizedZpos;
			}
		}
	}

	protected override void StarsSpawnOnPlatform(List<StarsToSpawnInfo> _setLocationWithStars)
	{
		for (int i = 0; i < _setLocationWithStars.Count; i++)
		{
			if (Random.Range(0f, 1f) <= starsSpawnProbability)
			{
				StarsInfo starInfo = Singleton<G_StaticDatas>.Instance.GetStarsInfo(_setLocationWithStars[i].starType);

				if (starInfo != null)
				{
					// Stars are parented to their spawn location, so they follow that transform.
					Instantiate(starInfo.starPrefab, _setLocationWithStars[i].starsSpawnLocation);
				}
			}
		}
	}

	protected override void OnLevelReady()
	{
		// Platforms are built before the base ready logic runs.
		InitPlatforms();
		base.OnLevelReady();
	}

	protected override void EndGameLogic(EndGameInfo _endGameInfo)
	{

	}

	protected override void OnRetryLevel()
	{
		currentCharacterLogicInst.gameObject.SetActive(false);

		// Restores normal time in case the game was paused or slowed before the reload.
		Time.timeScale = 1;

		// Resets the cached level, health and score so the reloaded scene starts a fresh run;
		// Start reads the score back.
		AccountManager.Instance.CachedGameLevel =  C_GameManager.Instance.GetGameStartingLevel();
		AccountManager.Instance.CachedGameHealth = Singleton<G_StaticDatas>.Instance.GetHorseRiderModelInfo(AccountManager.Instance.GetRiderLevel()).maxHealth;
		AccountManager.Instance.CachedLevelScore = new LevelScoreInfo();

		C_GameManager.Instance.SwitchScene("EndlessScene", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), new IEnumerator[] { C_GameManager.Instance.FakeLoad(0, 0.5f, 1) });
	}

	#endregion

	private void IncreaseScoreReqToChangeLevel()
	{
		// With a threshold of 10000 and 5 percent, 500 is added plus the current score; at a score
		// of 10200 the threshold becomes 20700, so the next change needs 10500 more points.
		float persentageIncrease = currentScoreToChangeLevel * scoreIncrementPerChange / 100f;

		currentScoreToChangeLevel += persentageIncrease + levelScoreManagerInst.GetCurrentScore();
	}

	private void RegenerateNewLevels()
	{
		// The threshold is raised before a new level is picked, so StopPlatformSpawn turns false
		// again and tiles resume.
		IncreaseScoreReqToChangeLevel();
		InitLevelSettings();

		spawnedEndTile = false;
		bossDied = false;
		regenerateNewLevels =  true;
	}
}
