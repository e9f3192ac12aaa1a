/*
 * Abstract base for a level controller, plus serializable records that tell subclasses what to
 * spawn at which platform transform. The base owns the shared state for player, camera, score,
 * potions and end of game, and leaves level-specific reactions to the abstract hooks that the
 * public On…/Spawn… wrappers forward to. Start resets time, places the off-screen colliders and
 * subscribes the UI manager to the score and end-game events. IELevelReady later spawns the
 * player, applies potion upgrades and starts movement; it relies on mainCamera, which Start
 * assigns. Leaving the scene caches health, score or level in AccountManager before SwitchScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using PelleVio;
using UnityEngine.Events;

/// <summary>
/// One candidate enemy for a spawn location, with its probability; how the value is used is up to
/// the EnemySpawnOnPlatform override.
/// </summary>
[System.Serializable]
public class EnemiesToSpawnWithProbability 
{
    public float spawnProbability;
    public EnemiesId enemyId;
}

/// <summary>
/// A spawn point plus its candidate enemies; lists of these go through SpawnEnemyOnPlatform to the
/// subclass hook.
/// </summary>
[System.Serializable]
public class EnemiesToSpawnInfo
{
    public Transform enemySpawnLocation;
    public EnemiesToSpawnWithProbability[] enemyToSpawn;
}

[System.Serializable]
public class TrapsToSpawnInfo
{
    public Transform trapSpawnLocation;
    public TrapsId trapToSpawn;
}

[System.Serializable]
public class StarsToSpawnInfo
{
    public Transform starsSpawnLocation;
    public StarsType starType;
}

public abstract class LevelManagers : C_GameController
{
    public C_HorizontalMovementController horizontalMoveControlInst;
    public float allEnemyZPos = 1f;
    /// <summary>
    /// Assigned in InitCharacter, so it is null until IELevelReady has run; ProceedToNextLevel and
    /// GoToMainMenu dereference it.
    /// </summary>
    [HideInInspector]
    public CharacterLogic currentCharacterLogicInst;
    public LayerMask whatIsGroundLayer;
    public S_LevelScoreManager levelScoreManagerInst;
    public C_LevelUIManager levelUIManager;

    [SerializeField]
    protected WhichLevel currentLevel;
    [Header("Boss Score")]
    [SerializeField]
    private int bossScore = 5000;
    [SerializeField]
    private bool infiniteHealth = false;

    [Header("Stars Score")]
    [SerializeField]
    private int starsScore;

    [Header("Follow Camera Transform ref")]
    [SerializeField]
    private Transform followCamSpawnPoint;
    [Header("Potions stats")]

    [SerializeField]
    private int shieldWithstandHit = 1;
    [SerializeField]
    private float redPotSpeedBoostDuration = 5f;
    /// <summary>
    /// Doubled to 10 by InitPotionsExtraUpgrade when the spear potion level is above 0.
    /// </summary>
    private float greenPotionDuration = 5f;
    private bool healthPotAddSpeed = false;

    [Header("Enemy on death potion drop")]
    [SerializeField]
    private GameObject potionPrefab;
    [SerializeField]
    private GameObject rainbowPotionPrefab;
    /// <summary>
    /// Chance of a rainbow potion given that a potion drops at all; each rainbow potion level adds
    /// 0.01, so level 3 gives 0.05.
    /// </summary>
    private float rainbowDropProbability = 0.02f;

    private float potionDropProbability = 0.2f;

    // Touch Input.
    [Header("")]
    [SerializeField]
    private C_TouchInputController touchInputController = null;

    // Player character.
    [SerializeField]
    private Vector3 characterStartingSpawnPointInViewport = new Vector3(0.2f, 0.2f, 0f);
    private Vector3 characterStartingSpawnPointInWorld;
    /// <summary>
    /// Viewport points at mid height on the left and right screen edges, where
    /// InitOffScreenColliderPos puts the destroyer colliders.
    /// </summary>
    private Vector3 mostLeftOfViewport = new Vector3(0f, 0.5f);
    private Vector3 mostRightOfViewport = new Vector3(1f, 0.5f);

    // Level BG related.
    [Space(10f)]
    [SerializeField]
    private float bgParallaxSpeedIncrement;
    [SerializeField]

    private float bgParallaxSpeedDecrement;
    [SerializeField]
    private GameObject playerCharacterPrefab;

    [SerializeField]
    private GameObject offScreenBackCollider;
    [SerializeField]
    private GameObject offScreenFrontCollider;
    [SerializeField]
    private Transform playerHero;
    [SerializeField]
    private float characterZPos;

    /// <summary>
    /// Fixed levels returned by the getters below only when isDebug is set.
    /// </summary>
    private int playerHorseLevel = 1;
    private int playerWeaponLevel = 1;
    private int playerHorseRiderLevel = 3;

    private bool gameEnd;

    //Custom properties.
    protected Transform playerCharacterTransform;
    protected Camera mainCamera;
    protected S_Platform playerCurrentPlatform; 
    protected S_FinalPlatform playerCurrentFinalPlatform;
    protected S_Platform currentPlatform;
    protected S_FinalPlatform currentEndPlatform;
    protected S_LevelBG thisLevelBGInst;
    private EndGameInfo endGameInfo;

    /// <summary>
    /// Both events are subscribed only to levelUIManager, in Start.
    /// </summary>
    private event EventHandler<int> OnScoreValueChanged;
    private event EventHandler<EndGameInfo> OnEndGame;

    private bool endless = false;

    protected abstract void OnRetryLevel();
    protected abstract void EndGameLogic(EndGameInfo _endGameInfo);
    protected abstract void EndingPlatformEnterScreen(S_LevelObject _lvlObj);
    protected abstract void PlatformDestroyed();
    protected abstract void StarsSpawnOnPlatform(List<StarsToSpawnInfo> _starsSpawnList);
    protected abstract void EnemySpawnOnPlatform(List<EnemiesToSpawnInfo> _enemySpawnList);
    protected abstract void EnemyActivated();
    protected abstract void DefeatedBoss();

    #region Properties.

    public WhichLevel GetCurrentLevel()
    {
        return currentLevel;
    }

    public bool isEndless { get => endless; set => endless = value; }

    /// <summary>
    /// isDebug chooses the fixed field over the account value; the same pattern is used for rider
    /// and weapon level.
    /// </summary>
    public int GetPlayerHorseLevel()
    {
        if (isDebug)
			return playerHorseLevel;

        return AccountManager.Instance.GetHorseLevel();
    }

    public int GetPlayerHorseRiderLevel()
    {
        if (isDebug)
            return playerHorseRiderLevel;

        return AccountManager.Instance.GetRiderLevel();
    }

    public int GetPlayerWeaponLevel()
    {
        if (isDebug)
            return playerWeaponLevel;

        return AccountManager.Instance.GetWeaponLevel();
    }

    public int GetBossScore() { return bossScore; }
    public int GetStarsScore() { return starsScore; }
    public float GetRedPotSpeedBoostDuration() { return redPotSpeedBoostDuration; }
    public float GetGreenPotionDuration() { return greenPotionDuration; }
    public bool HealthPotAddSpeed() { return healthPotAddSpeed; }
    public bool IsGameEnd() { return gameEnd; }
    public int GetShieldWithstandHit() { return shieldWithstandHit; }
    public Transform GetPlayerCurrentTransform() { return playerCharacterTransform; }
    public Transform FollowCamSpawnPoint() { return followCamSpawnPoint; }
    public Transform GetBackColliderTransform() { return offScreenBackCollider.transform; }

    /// <summary>
    /// The final platform wins once one has been recorded; otherwise the regular platform is used,
    /// so one of the two must have been set beforehand.
    /// </summary>
    public Transform GetPlatformPlayerSpawnCheckpoint 
    { 
        get
        {
            if(playerCurrentFinalPlatform != null)
                return playerCurrentFinalPlatform.GetPlayerSpawnCheckpoint;

            return playerCurrentPlatform.GetPlayerSpawnCheckpoint;
        }                
    }
    #endregion
    protected virtual void Start()
    {
        // Forced back to 1 in case an earlier scene left time scaled or paused.
        Time.timeScale = 1f;
        mainCamera = Camera.main;
        InitOffScreenColliderPos();
        gameEnd = false;

        // levelUIManager must be assigned in the inspector, or these subscriptions throw.
        OnScoreValueChanged += levelUIManager.UpdateScoreDisplay;
        OnEndGame += levelUIManager.EndGameDisplay;

        // Created once and reused by every EndGame call, so fields that EndGameLogic sets on it
        // carry over between calls.
        endGameInfo = new EndGameInfo();

        }

    #region Non-virtual logic
    public void SpawnStarsOnPlatform(List<StarsToSpawnInfo> _starSpawnInfo) => StarsSpawnOnPlatform(_starSpawnInfo);

    public void SpawnEnemyOnPlatform(List<EnemiesToSpawnInfo> _enemySpawnInfo) => EnemySpawnOnPlatform(_enemySpawnInfo);

    /// <summary>
    /// Carries health and score into AccountManager's cache and advances the cached level, then
    /// reloads the game scene; InitCharacter reads the cached health back to rebuild the health UI.
    /// </summary>
    public void ProceedToNextLevel()
    {
        currentCharacterLogicInst.gameObject.SetActive(false);

        Time.timeScale = 1f;
        AccountManager.Instance.CachedGameHealth = currentCharacterLogicInst.Health;
        AccountManager.Instance.CachedLevelScore.currentScore = levelScoreManagerInst.GetCurrentScore();
        AccountManager.Instance.CachedGameLevel += 1;
        C_GameManager.Instance.SwitchScene("Game Scene", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f));
    }

    public void RetryFunction()
    {
        OnRetryLevel();
    }

    public void ReactivateCharacter()
    {
        // Deactivate and activate player to refresh view (fix rendering problem)
        playerCharacterTransform.gameObject.SetActive(false);
        playerCharacterTransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Copies the platform the subclass is tracking in currentPlatform as the player's respawn
    /// platform.
    /// </summary>
    public void SetPlayerAtCurrentPlatform()
    {
        playerCurrentPlatform = currentPlatform;
    }

    public void SetPlayerAtCurrentFinalPlatform()
    {
        playerCurrentFinalPlatform = currentEndPlatform;
    }

    /// <summary>
    /// Sets the modifier to the configured value rather than adding to it, so repeated calls do not
    /// stack; NormalizeBGParallaxSpeed restores 1. Does nothing before SpawnLevelBG has run.
    /// </summary>
    public void IncreaseBGParallaxSpeed()
    {
        if (thisLevelBGInst != null)
        {
            thisLevelBGInst.parallaxSpeedMod = bgParallaxSpeedIncrement;
        }
    }

    public void DecreaseBGParallaxSpeed()
    {
        if (thisLevelBGInst != null)
        {
            thisLevelBGInst.parallaxSpeedMod = bgParallaxSpeedDecrement;
        }
    }

    public void NormalizeBGParallaxSpeed()
    {
        if (thisLevelBGInst != null)
        {
            thisLevelBGInst.parallaxSpeedMod = 1f;
        }
    }

    public void SetGameEnd(bool _value)
    {
        gameEnd = _value;
    }
    #endregion

    #region Score logic

    /// <summary>
    /// Normal enemy score before multiplier.
    /// </summary>
    /// <param name="_enemyType"></param>
    public void IncreaseScore(EnemyType _enemyType)
    {
        // The score manager multiplies the enemy's base score by the current multiplier; the event
        // then sends the new total to the UI.
        levelScoreManagerInst.AddScore(_enemyType);

        OnScoreValueChanged?.Invoke(this, levelScoreManagerInst.GetCurrentScore());

    }

    /// <summary>
    /// Bonus score after multiplier.
    /// </summary>
    /// <param name="_amount"></param>
    public void IncreaseScore(int _amount)
    {
        // Added without the multiplier.
        levelScoreManagerInst.AddScore(_amount);

        OnScoreValueChanged?.Invoke(this, levelScoreManagerInst.GetCurrentScore());
    }

    #endregion

    #region EndGame & Retry

    /// <summary>
    /// Order: movement stops first, the subclass fills endGameInfo with winGame already set, the
    /// multiplier resets (which also plays the combo animation with 0), and only then does the UI
    /// get the same info object.
    /// </summary>
    public void EndGame(bool _winGame)
    {
        horizontalMoveControlInst.SetShouldMove(false);
        endGameInfo.winGame = _winGame;
        EndGameLogic(endGameInfo);
        levelScoreManagerInst.ResetCurrentMultiplier();

        OnEndGame?.Invoke(this, endGameInfo);
    }

    #endregion

    #region Drop Potion

    /// <summary>
    /// Two independent rolls: rate decides whether anything drops, and rainbow picks the kind. With
    /// defaults a rainbow potion drops with chance 0.2 × 0.02 = 0.004 and a normal one with 0.196.
    /// The potion is parented under followCamSpawnPoint, then moved to the death position in world
    /// space.
    /// </summary>
    public void DropPotion(Transform _deathPos)
    {
        var rate = UnityEngine.Random.Range(0f, 1f);
        var rainbow = UnityEngine.Random.Range(0f, 1f);

        if (rate <= potionDropProbability)
        {            
            if (rainbow <= rainbowDropProbability)
            {
                var go = Instantiate(rainbowPotionPrefab, followCamSpawnPoint);
                go.transform.position = _deathPos.position;
            }
            else
            {
                var go = Instantiate(potionPrefab, followCamSpawnPoint);
                go.transform.position = _deathPos.position;
            }
        }
    }

    #endregion

    #region API

    /// <summary>
    /// The end score is logged before any upload, and the loading panel stays up until a callback
    /// finishes. The request uses the account's horse, rider and weapon levels, not the debug
    /// values.
    /// </summary>
    public void UploadScoreToServer(int _currentScore, Action _onSuccess)
    {
        Singleton<MelrevexLogManager>.Instance.LogEndScore(_currentScore);

        LoadingPanel.Loading = true;

        // When uploading is turned off, the score is not stored locally and _onSuccess is called
        // directly, so it must not be null here.
        if (!toUploadScore)
        {
            _onSuccess();
            LoadingPanel.Loading = false;
            return;
        }

        MelrevexAPI.CreateAPI().UploadScore<List<MelrevexLogManager.LogScoreObject>>
            (_currentScore.ToString(), (int)GetCurrentLevel(),
                AccountManager.Instance.GetHorseLevel(),
                AccountManager.Instance.GetRiderLevel(),
                AccountManager.Instance.GetWeaponLevel(),
                Singleton<MelrevexLogManager>.Instance.GetThisLevelScoreLog(),
                success =>
                {
                    Debug.Log("success upload");

                    SetScoreLocally(_currentScore);

                    if (_onSuccess != null)
                    {
                        _onSuccess();                        
                    }

                    LoadingPanel.Loading = false;
                },
                fail => 
                {
                    Debug.Log("fail upload " + fail.error_code + " " + fail.error_message);
                    
                    // Code "370" stores nothing; confirming the message goes to the main menu.
                    if (fail.error_code == "370")
                    {
                        Messager.ShowMessage("Error upload score",
                        GameInfoManager.GetMessage(fail.error_code, "Invalid Key"),
                        () =>
                        {
                            GoToMainMenu();
                        },
                        null);
                    }
                    else if (fail.error_code == "340")
                    {
                        SetScoreLocally(_currentScore);
                        if (_onSuccess != null)
                        {
                            _onSuccess();
                        }
                    }
                    else
                    {
                        // Any other code offers a retry, which re-enters this method and raises
                        // the loading panel again, or a return to the main menu.
                        Messager.ShowMessage("Error upload score",
                        GameInfoManager.GetMessage(fail.error_code, "Upload failed, try again?"),
                        () =>
                        {
                            UploadScoreToServer(_currentScore, _onSuccess);
                        },
                        () =>
                        {
                            GoToMainMenu();
                        });
                    }                    

                    // Runs before the user answers the message, so the panel is already hidden
                    // while the dialog is shown.
                    LoadingPanel.Loading = false;
                });
    }

    /// <summary>
    /// Empty hook; only subclasses decide how a score is kept locally.
    /// </summary>
    protected virtual void SetScoreLocally(int _scoreToSet)
    {
    }

    #endregion

    public void GoToMainMenu()
    {
        currentCharacterLogicInst.gameObject.SetActive(false);

        Time.timeScale = 1f;
        C_GameManager.Instance.SwitchScene("Menu Scene", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f));
    }

    /// <summary>
    /// Coroutine whose single yield comes after all the work, so everything runs in its first step.
    /// The hook and the player setup finish before the UI is shown and horizontal movement starts.
    /// </summary>
    public IEnumerator IELevelReady()
    {
        Debug.Log("Level ready");

        OnLevelReady();
        InitCharacter();
        InitPotionsExtraUpgrade();
        InitShowTutorial();      

        levelUIManager.gameObject.SetActive(true);        
        horizontalMoveControlInst.SetShouldMove(true);

        yield return null;
    }
    
    public void OnEndingPlatformEnterScreen(S_LevelObject _levelObj) => EndingPlatformEnterScreen(_levelObj);


    public void OnPlatformDestroyed() => PlatformDestroyed();

    public void OnEnemyActivated() => EnemyActivated();

    public void OnBossDefeated() => DefeatedBoss();

    #region Initialization

    private void InitShowTutorial()
    {
        // The flag is cleared as soon as the panel opens, not when it closes, so the tutorial
        // shows once.
        if (AccountManager.Instance.NeedShowTutorial)
        {
            AbstractShareUIPanel<MelrevexShareUi>.ShowPanel(() =>
            {

            }, null);
            AccountManager.Instance.NeedShowTutorial = false;
        }
    }

    private void InitOffScreenColliderPos()
    {
        offScreenBackCollider.transform.position = mainCamera.ViewportToWorldPoint(mostLeftOfViewport);
        offScreenFrontCollider.transform.position = mainCamera.ViewportToWorldPoint(mostRightOfViewport);
    }

    private void InitCharacter()
    {
        // The viewport point gives x and y; the z it produces is replaced below in local space by
        // characterZPos.
        characterStartingSpawnPointInWorld = mainCamera.ViewportToWorldPoint(characterStartingSpawnPointInViewport);

        var ppInst = Instantiate(playerCharacterPrefab, playerHero.transform);
        playerCharacterTransform = ppInst.transform;
        var cl = ppInst.GetComponent<CharacterLogic>();
        currentCharacterLogicInst = cl;
        cl.InitializePlayer(this, touchInputController, infiniteHealth);
        cl.transform.position = characterStartingSpawnPointInWorld;

        levelUIManager.InitPlayerHealthUI(cl.PlayerMaxHealth);

        // The health UI starts full and loses one point per missing health: max 5 with cached 3
        // deducts 2. A cached value at or above max skips the loop.
        var dmgAmt = cl.PlayerMaxHealth - AccountManager.Instance.CachedGameHealth;

        for (int i = 0; i < dmgAmt; i++)
        {
            levelUIManager.DeductHealth();
        }

        ppInst.GetComponent<S_CombineCharacterParts>().CombinePlayerCharacterModel();


        Vector3 characterPos = ppInst.transform.localPosition;

        characterPos.z = characterZPos;

        ppInst.transform.localPosition = characterPos;
    }

    protected virtual void OnLevelReady()
    {

    }

    #endregion

    /// <summary>
    /// The prefab must carry S_LevelBG; assigning thisLevelBGInst is what enables the parallax
    /// speed methods.
    /// </summary>
    protected void SpawnLevelBG(GameObject _levelBg)
    {
        var levelBGInst = Instantiate(_levelBg).GetComponent<S_LevelBG>();
        levelBGInst.Initialization(horizontalMoveControlInst);
        thisLevelBGInst = levelBGInst;
    }

    /// <summary>
    /// Green duration and rainbow chance change relative to their current values, so each extra
    /// call doubles and adds again.
    /// </summary>
    protected void InitPotionsExtraUpgrade()
    {
        if (AccountManager.Instance.GetPotionLevel(PlayerItemType.SHIELD_POTION) <= 0)
        {
            shieldWithstandHit = 1;
        }
        else
        {
            shieldWithstandHit = 2;
        }

        if (AccountManager.Instance.GetPotionLevel(PlayerItemType.SPEAR_POTION) > 0)
        {
            greenPotionDuration *= 2;
        }

        if (AccountManager.Instance.GetPotionLevel(PlayerItemType.HEALTH_POTION) > 0)
        {
            healthPotAddSpeed = true;
        }

        rainbowDropProbability += 0.01f * AccountManager.Instance.GetPotionLevel(PlayerItemType.RAINBOW_POTION);
    }
}
