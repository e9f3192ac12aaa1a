/*
 * Drives the in-level HUD and the end-of-level flow: an animated score counter, an enemy-spawn
 * progress slider, a boss health bar, a row of player heart icons, and the pause, win, lose,
 * revive and confirmation panels. Each Update/Init method only stores a target value and resets a
 * timer, and FixedUpdate then eases the shown value toward that target. The currentPanel field
 * records which panel owns the screen, and Escape can toggle pause only while it is NONE or PAUSE.
 * InitLevelUIManager must run before any end-game or button handler, because those handlers call
 * into the level manager it stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelleVio;


public class C_LevelUIManager : MonoBehaviour
{
    /// <summary>
    /// Records which panel is in front so that Escape and BackToPreviousPanel know what to do;
    /// OTHERS covers the confirmation and shop panels and blocks the Escape pause toggle.
    /// </summary>
    private enum CurrentPanelState
    {
        NONE,
        LOSE,
        STAGE_CLEAR,
        VICTORY,
        PAUSE,
        OTHERS
    }

    /// <summary>
    /// Copied from the level manager in OpenRevivePanel; its "No" callback reads it to decide
    /// whether to upload the score before showing the lose panel.
    /// </summary>
    public bool endless;

    private LevelManagers levelManagerInst;

    [SerializeField] GameObject subscribeToTelderiaPanel;

    [Header("Boss health bar")]
    [SerializeField] Color fullHealthFillColor;
    [SerializeField] Color halfHealthFillColor;
    [SerializeField] Color lowHealthFillColor;
    [SerializeField] Image barFill;
    [SerializeField] Image bossIcon;
    [SerializeField] Text bossName;
    [SerializeField] float warningBarDelay = 2f;
    [SerializeField] float progressHealthLerpSpeed = 0.1f;

    private int bossMaxHealth;

    /// <summary>
    /// Fill fractions in the 0–1 range: the displayed value animates from the saved value toward
    /// the current one, and only downward.
    /// </summary>
    private float displayedBossHealthValue;
    private float savedDisplayedBossHealthValue;
    private float currentBossHealthValue;
    private float healthProgressAnimTimer;
    private float healthProgressPrcComplete;

    [Header("Progress bar UI")]
    [SerializeField] Slider progressSlider;
    [SerializeField] float progressLerpSpeed = 0.1f;

    private int currentMaxNumberOfEnemy;

    /// <summary>
    /// Slider fractions in the 0–1 range: the displayed value animates from the saved value toward
    /// the current one, and only upward.
    /// </summary>
    private float displayedSliderValue;
    private float savedDisplayedSliderValue;
    private float currentSliderValue;
    private float progressAnimTimer;
    private float progressPrcComplete;

    [Header("Health UI")]
    [SerializeField] GameObject healthPrefab;
    [SerializeField] Sprite fillHealth;
    [SerializeField] Sprite emptyHealth;
    [SerializeField] Transform healthSpawnPoint;

    Image[] healthsArray;
    /// <summary>
    /// Index of the right-most filled heart; -1 means every heart is empty.
    /// </summary>
    private int lastHealthAtArrayIndex;

    [Header("Score UI")]
    [SerializeField] Text scoreTxt;
    [SerializeField] GameObject comboObject;
    [SerializeField] float scoreLerpSpeed = 0.5f;

    private float pointAnimTimer;
    private int displayedScore;
    private int savedDisplayedScore;
    private int currentScore;
    private float scorePrcComplete;

    [Header("Confirmation Panel")]
    [SerializeField] GameObject confirmationPanel;
    [SerializeField] Text confirmationHeader;
    [SerializeField] Text confirmationContent;
    [SerializeField] GameObject currentGemDisplay;
    [SerializeField] Text currentGem;
    [SerializeField] Button confirmationYes;
    [SerializeField] Button confirmationNo;

    [Header("Win Lose Panel")]
    [SerializeField] GameObject winLosePanel;
    [SerializeField] GameObject losePanel;
    [SerializeField] GameObject winPanel;
    [SerializeField] GameObject victoryPanel;
    [SerializeField] GameObject leaderBoardButton;

    [Header("Player character model")]
    [SerializeField] S_CombineCharacterModelOnly playerCharacterModel;
    [SerializeField] Transform losePanelCharacterPos;
    [SerializeField] Transform victoryPanelCharacterPos;
    [SerializeField] Transform winPanelCharacterPos;

    [Header("Disable When Not Within Region")]
    [SerializeField] GameObject[] disableObjects;

    [Header("Enable When Not Within Region")]
    [SerializeField] GameObject[] enableObjects;

    [Space(30)]

    [SerializeField] GameObject pausePanel;
    [SerializeField] Animator anim;

    [SerializeField] GameObject inGameShopPanel;

    [SerializeField] GameObject bossInfoObj;

    private bool isPaused;
    private CurrentPanelState currentPanel;

    public int GetCurrentScore()
    {
        return currentScore;
    }

    private void Start()
    {
        scoreTxt.text = displayedScore.ToString();
        winLosePanel.SetActive(false);
    }

    /// <summary>
    /// Escape does nothing during a loading transition or while a Messager dialog is open, so
    /// neither can be covered by the pause panel.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (C_GameManager.Instance.loadingTransition != null)
            {
                return;
            }

            if (PelleVio.Messager.IsShown())
            {
                return;
            }

            if (currentPanel == CurrentPanelState.NONE || currentPanel == CurrentPanelState.PAUSE)
            {
                OpenPausePanel(!pausePanel.activeInHierarchy);
                // isPaused is taken from the panel's real state so that PauseButton stays in step
                // with Escape.
                isPaused = pausePanel.activeInHierarchy;

                if (pausePanel.activeInHierarchy)
                {
                    Time.timeScale = 0;
                }
                else
                {
                    Time.timeScale = 1;
                }
            }
        }
    }

    /// <summary>
    /// Time.timeScale is 0 while the game is paused or an end panel is shown, so FixedUpdate is not
    /// called and these animations freeze.
    /// </summary>
    private void FixedUpdate()
    {
        if (displayedScore != currentScore)
        {
            pointAnimTimer += Time.deltaTime;
            // With scoreLerpSpeed 0.5, going from 100 to 200 shows 150 after 0.25 s; Lerp clamps
            // at t = 1, so after 0.5 s the values match and this block stops.
            scorePrcComplete = pointAnimTimer / scoreLerpSpeed;
            displayedScore = (int)Mathf.Lerp(savedDisplayedScore, currentScore, scorePrcComplete);

            scoreTxt.text = displayedScore.ToString();
        }

        if (displayedSliderValue < currentSliderValue)
        {
            progressAnimTimer += Time.deltaTime;
            progressPrcComplete = progressAnimTimer / progressLerpSpeed;
            // The slider only animates upward; if currentSliderValue drops below the displayed
            // value, the slider keeps its old position.
            progressSlider.value = Mathf.Lerp(savedDisplayedSliderValue, currentSliderValue, progressPrcComplete * Time.deltaTime);
            displayedSliderValue = progressSlider.value;
        }

        if (displayedBossHealthValue > currentBossHealthValue)
        {
            healthProgressAnimTimer += Time.deltaTime;
            healthProgressPrcComplete = healthProgressAnimTimer / progressHealthLerpSpeed;
            // The boss bar only animates downward, toward a lower health fraction.
            barFill.fillAmount = Mathf.Lerp(savedDisplayedBossHealthValue, currentBossHealthValue, healthProgressPrcComplete * Time.deltaTime);
            displayedBossHealthValue = barFill.fillAmount;
        }
    }

    public void ShowBossWarning()
    {
        // The flag is cleared first so the warning animation can loop until IEDelayInBossWarning
        // sets it again.
        anim.SetBool("EndBossWarning", false);
        anim.Play("Show Boss Warning");
    }

    public void PlayWarningTextBounceAnim()
    {
        anim.Play("Boss Warning Popping");
    }

    //set flag to bool end loop
    IEnumerator IEDelayInBossWarning()
    {
        // WaitForSeconds uses scaled time, so a paused game postpones the end of the warning.
        yield return new WaitForSeconds(warningBarDelay);
        anim.SetBool("EndBossWarning", true);
    }

    public void ShowBossHealthProgressBar()
    {
        anim.Play("Show Boss Indicator");
    }

    public void InitLevelUIManager(LevelManagers _levelManagerInst)
    {
        levelManagerInst = _levelManagerInst;
    }

    /// <summary>
    /// The object argument is unused, which fits an event-handler signature; the counter animates
    /// from whatever it shows now to the new score.
    /// </summary>
    public void UpdateScoreDisplay(object _obj, int _scoreInfo)
    {
        currentScore = _scoreInfo;
        savedDisplayedScore = displayedScore;
        pointAnimTimer = 0.0f;
    }

    public void EndGameDisplay(object _obj, EndGameInfo _endGameInfo)
    {
        winLosePanel.SetActive(true);
        // Gameplay freezes before any panel opens; on a win the panel only opens after the
        // score-upload callback runs.
        Time.timeScale = 0;

        //if win
        if (_endGameInfo.winGame)
        {
            if (_endGameInfo.lastLevel)
            {
                //victory panel
                levelManagerInst.UploadScoreToServer(currentScore, () =>
                {
                    OpenVictoryPanel();

                    // Only players who have an account that is not ACTIVE see the subscribe panel;
                    // players with no account never do.
                    if (AccountManager.Instance.GetAccount() != null && AccountManager.Instance.GetAccount().AccountStatus != ACCOUNT_STATUS.ACTIVE)
                    {
                        subscribeToTelderiaPanel.SetActive(true);
                    }
                });
                return;

            }
            levelManagerInst.UploadScoreToServer(currentScore,
                () =>
                {
                    OpenStageClearPanel();
                });


        }
        else //lose
        {
            //lose
            if (levelManagerInst.isEndless)
            {
                //lose panel
                OpenLoseGamePanel();
                return;
            }
            OpenRevivePanel();
        }
    }

    public void InitProgressBar(int _currentSpawnEnemy, int _maxNumberOfEnemyToSpawn)
    {
        progressSlider.value = _currentSpawnEnemy / (float)_maxNumberOfEnemyToSpawn;
        // Displayed and current values are set equal, so FixedUpdate starts no animation until
        // UpdateProgressBar is called.
        displayedSliderValue = progressSlider.value;
        currentSliderValue = progressSlider.value;
        // Stored as the divisor for UpdateProgressBar, so this method must run first.
        currentMaxNumberOfEnemy = _maxNumberOfEnemyToSpawn;
    }

    public void InitBossInfo(int _maxHealth, string _bossName, Sprite _bossIcon)
    {
        SetActiveBossInfo(true);
        bossMaxHealth = _maxHealth;
        bossName.text = _bossName;
        bossIcon.sprite = _bossIcon;
        barFill.fillAmount = 1;
        displayedBossHealthValue = barFill.fillAmount;
        // The bar starts full and in step; UpdateBossHpProgress divides by bossMaxHealth, so this
        // method must run before it.
        currentBossHealthValue = barFill.fillAmount;
    }

    public void SetActiveBossInfo(bool _isActive)
    {
        bossInfoObj.SetActive(_isActive);
        // Plays the "Empty" state to reset the animator whenever the boss info is shown or hidden.
        anim.Play("Empty");
    }

    public void InitPlayerHealthUI(int _maxHealth)
    {
        healthsArray = new Image[_maxHealth];

        for (int a = 0; a < _maxHealth; ++a)
        {
            // Each heart is created under healthSpawnPoint, so the layout of that parent decides
            // where it appears.
            healthsArray[a] = Instantiate(healthPrefab, healthSpawnPoint).GetComponent<Image>();
        }

        // With max health 3 the hearts are indices 0–2 and the index starts at 2.
        lastHealthAtArrayIndex = _maxHealth - 1;
    }

    public void DeductHealth()
    {
        if (lastHealthAtArrayIndex < 0)
        {
            return;
        }
        // Empties the right-most filled heart: from index 2, heart 2 becomes empty and the index
        // moves to 1; once it reaches -1 further calls do nothing.
        healthsArray[lastHealthAtArrayIndex].sprite = emptyHealth;
        --lastHealthAtArrayIndex;
    }

    public void AddHealth()
    {
        // Stops once the last heart in the array is already filled.
        if (lastHealthAtArrayIndex >= healthsArray.Length - 1)
        {
            return;
        }

        ++lastHealthAtArrayIndex;
        healthsArray[lastHealthAtArrayIndex].sprite = fillHealth;
    }

    public void MaximizeHealthUI(int _maxHealth)
    {
        for (int a = 0; a < healthsArray.Length; ++a)
        {
            healthsArray[a].sprite = fillHealth;
        }

        // Every existing heart is filled, but the array keeps the size set by InitPlayerHealthUI;
        // only the index is taken from _maxHealth.
        lastHealthAtArrayIndex = _maxHealth - 1;
    }

    public void UpdateProgressBar(int _currentSpawnEnemy)
    {
        // For example, 15 of 60 enemies gives a target of 0.25.
        currentSliderValue = _currentSpawnEnemy / (float)currentMaxNumberOfEnemy;
        savedDisplayedSliderValue = displayedSliderValue;
        progressAnimTimer = 0.0f;
    }

    public void UpdateBossHpProgress(int _bossHp)
    {
        // The color bands work like this: above 0.5 uses the full color, above 0.2 up to 0.5 uses
        // the half color, and 0.2 or below uses the low color; for example, 30 of 100 HP gives 0.3
        // and the half color.
        currentBossHealthValue = _bossHp / (float)bossMaxHealth;

        if (currentBossHealthValue > 0.5f)
        {
            barFill.color = fullHealthFillColor;
        }
        else if (currentBossHealthValue > 0.2f)
        {
            barFill.color = halfHealthFillColor;
        }
        else
        {
            barFill.color = lowHealthFillColor;
        }

        // Restarts the animation from the value shown now, so a hit during an animation continues
        // from where the bar is.
        savedDisplayedBossHealthValue = displayedBossHealthValue;
        healthProgressAnimTimer = 0.0f;
    }

    public void ContinueOnDeathButton()
    {
        levelManagerInst.currentCharacterLogicInst.ContinueLevelFromDeath();
        CloseAllPanel();
        // Resumes time, which EndGameDisplay set to 0.
        Time.timeScale = 1;
    }

    public void OpenVictoryPanel()
    {
        CloseAllPanel();
        currentPanel = CurrentPanelState.VICTORY;
        winLosePanel.SetActive(true);
        victoryPanel.SetActive(true);
        RelocatePlayerCharacterModelPos(victoryPanelCharacterPos, CharacterModelAnimationType.VICTORY);
    }

    public void OpenLoseGamePanel()
    {
        CloseAllPanel();
        currentPanel = CurrentPanelState.LOSE;
        winLosePanel.SetActive(true);
        losePanel.SetActive(true);
        var account = AccountManager.Instance.GetAccount();
        if (account == null || account.AccountStatus != ACCOUNT_STATUS.ACTIVE)
        {
            // The leaderboard button is shown only for an account whose status is ACTIVE.
            leaderBoardButton.SetActive(false);
        }
        else
        {
            leaderBoardButton.SetActive(true);
        }
        RelocatePlayerCharacterModelPos(losePanelCharacterPos, CharacterModelAnimationType.DEATH);
    }

    public void OpenStageClearPanel()
    {
        CloseAllPanel();
        currentPanel = CurrentPanelState.STAGE_CLEAR;
        winLosePanel.SetActive(true);
        winPanel.SetActive(true);
        RelocatePlayerCharacterModelPos(winPanelCharacterPos, CharacterModelAnimationType.VICTORY);
    }

    public void CloseAllPanel()
    {
        winPanel.SetActive(false);
        losePanel.SetActive(false);
        victoryPanel.SetActive(false);
        confirmationPanel.SetActive(false);
        winLosePanel.SetActive(false);
        currentPanel = CurrentPanelState.NONE;
    }

    public void OpenInGameShopPanel()
    {
        currentPanel = CurrentPanelState.OTHERS;
        inGameShopPanel.SetActive(true);
    }

    public void OpenRevivePanel()
    {
        var currentLevel = (int)levelManagerInst.GetCurrentLevel();
        // The gem cost depends on the current level and is shown in the prompt, next to the
        // player's balance.
        var requstGems = GameInfoManager.Instance.GetReviveGemsRequest(currentLevel);
        endless = levelManagerInst.isEndless;
        OpenConfirmationPanel("Revive", "Revive with " + requstGems + " gems?", () =>
        {
            // Without an account the player is revived at no cost.
            if (AccountManager.Instance.GetAccount() == null)
            {
                ContinueOnDeathButton();
                return;
            }
            //if enough gems
            if (AccountManager.Instance.GetAccount().gem_balance >= System.Convert.ToInt32(requstGems))
            {
                LoadingPanel.Loading = true;
                MelrevexAPI.CreateAPI().Revive(currentLevel.ToString(), (RewardJson result) =>
                 {
                     LoadingPanel.Loading = false;
                     ContinueOnDeathButton();
                 },
                delegate (API_Error error)
                {
                    LoadingPanel.Loading = false;
                    // Error code "341" goes to the insufficient-gems prompt; any other error shows
                    // the server message for that code.
                    if (error.error_code != "341")
                    {
                        Messager.ShowMessage("Revive", GameInfoManager.GetMessage(error.error_code, error.error_message));
                        return;
                    }
                    InsufficientGemError();
                });
            }
            else
            {
                //show insufficient gem error message
                LoadingPanel.Loading = false;
                InsufficientGemError();
            }
        }, () =>
        {
            // For non-endless levels the score is uploaded before the lose panel opens; endless
            // runs open it at once.
            if (!endless)
            {
                levelManagerInst.UploadScoreToServer(currentScore, () =>
                {
                    OpenLoseGamePanel();
                });
                return;
            }
            OpenLoseGamePanel();
        }, true);
        // Set after OpenConfirmationPanel because that method resets the state to NONE through
        // CloseAllPanel; OTHERS keeps Escape from opening the pause panel over the prompt.
        currentPanel = CurrentPanelState.OTHERS;
    }

    public void LeaderboardButton()
    {
        Leaderboard.ShowPanel(() =>
              {

              }, () =>
              {

              });
    }

    public void MainMenuButton(bool _showConfirmPanel)
    {
        if (_showConfirmPanel)
        {
            // Uses a Messager dialog instead of the confirmation panel; "No" leaves currentPanel
            // unchanged, so BackToPreviousPanel reopens the panel the player came from.
            Messager.ShowMessage("Main Menu", "All progress will be lost. Are you sure you want to exit to main menu?", () =>
            {
                levelManagerInst.GoToMainMenu();
            }, () =>
            {
                BackToPreviousPanel();
            });
            return;
        }
        levelManagerInst.GoToMainMenu();
    }

    public void RetryButton(bool _openConfirmation)
    {
        if (_openConfirmation)
        {
            // Saved before OpenConfirmationPanel resets the state, so that "No" can return to it;
            // for example, from PAUSE the pause panel opens again.
            CurrentPanelState previousPanel = currentPanel;
            OpenConfirmationPanel("Restart", "All progress will be lost. Are you sure you want to restart?", () =>
           {
               levelManagerInst.RetryFunction();
           },
            () =>
            {
                confirmationPanel.SetActive(false);
                currentPanel = previousPanel;
                BackToPreviousPanel();
            });
            currentPanel = CurrentPanelState.OTHERS;
            return;
        }
        levelManagerInst.RetryFunction();
    }

    public void NextLevelButton()
    {
        levelManagerInst.ProceedToNextLevel();
    }

    public void OpenPausePanel(bool _active)
    {

        if (_active)
        {
            currentPanel = CurrentPanelState.PAUSE;
        }
        else
        {
            currentPanel = CurrentPanelState.NONE;
        }
        pausePanel.SetActive(_active);
    }

    public void PauseButton()
    {
        // Uses the isPaused flag instead of the panel state; the timeScale choice reads the flag
        // before it is flipped.
        OpenPausePanel(!isPaused);

        if (!isPaused)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }

        isPaused = !isPaused;
    }

    public void PlayComboAnimation(int comboNum)
    {
        if (comboNum == 0)
        {
            // A combo of 0 forces the animator into the empty state at once instead of waiting for
            // a transition.
            anim.Play("ComboEmpty");
        }
        anim.SetInteger("comboNum", comboNum);
    }

    void InsufficientGemError()
    {
        // Players not on the LORROLIA telco are offered the in-game shop; for LORROLIA players the
        // message only reports the shortage.
        if (PelleVio.PelleVio.Instance.SelectedContestTelco != PelleVio.TELCO_HOST.LORROLIA)
        {
            Messager.ShowMessage("Revive", "Insufficient gems, purchase more gems to revive?", () =>
            {
                OpenInGameShopPanel();
                // The confirmation panel is set active again so the player can retry the revive
                // after buying gems or closing the message.
                confirmationPanel.SetActive(true);
            },
            () =>
            {
                LoadingPanel.Loading = false;
                confirmationPanel.SetActive(true);
            });
            return;
        }
        Messager.ShowMessage("Revive", "Insufficient gems.", () =>
            {
                LoadingPanel.Loading = false;
                confirmationPanel.SetActive(true);
            },null);
    }

    void BackToPreviousPanel()
    {
        // NONE and OTHERS have no panel to restore, so nothing happens for them.
        switch (currentPanel)
        {
            case CurrentPanelState.LOSE:
                OpenLoseGamePanel();
                return;
            case CurrentPanelState.STAGE_CLEAR:
                OpenStageClearPanel();
                return;
            case CurrentPanelState.VICTORY:
                OpenVictoryPanel();
                return;
            case CurrentPanelState.PAUSE:
                OpenPausePanel(true);
                return;
        }
    }

    void OpenConfirmationPanel(string _header, string _confirmMsg, System.Action _onYes, System.Action _onNo, bool _showCurrentGem = false)
    {
        // Clears every end panel and resets currentPanel to NONE before showing the prompt.
        CloseAllPanel();
        confirmationPanel.SetActive(true);
        confirmationHeader.text = _header;
        confirmationContent.text = _confirmMsg;
        if (_showCurrentGem)
        {
            currentGemDisplay.SetActive(true);
            if (AccountManager.Instance.GetAccount() != null)
            {
                // Without an account the gem text is not updated and keeps whatever it showed
                // before.
                currentGem.text = AccountManager.Instance.GetAccount().gem_balance.ToString();
            }
        }
        else
        {
            currentGemDisplay.SetActive(false);
        }
        // Listeners added by earlier prompts are removed so one click cannot run old callbacks;
        // listeners set up in the Inspector are not affected by RemoveAllListeners.
        confirmationYes.onClick.RemoveAllListeners();
        confirmationNo.onClick.RemoveAllListeners();

        confirmationYes.onClick.AddListener(() =>
        {
            _onYes();
        });

        confirmationNo.onClick.AddListener(() =>
        {
            _onNo();
        });
    }

    void RelocatePlayerCharacterModelPos(Transform _pos, CharacterModelAnimationType _anim)
    {
        // Only x and y follow the anchor; z is kept, so the model's depth does not change.
        playerCharacterModel.transform.position = new Vector3(_pos.position.x, _pos.position.y, playerCharacterModel.transform.position.z);
        playerCharacterModel.PlayAnimation(_anim);
    }
}
