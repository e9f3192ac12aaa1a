/*
 * Runs the main menu. It fills the name, high score and gem labels from the account singleton. It
 * shows or hides the subscribe, unsubscribe and lucky-chest controls after an asynchronous
 * contest-telco check, and it runs a free-gem countdown coroutine. Buttons call the public Toggle
 * methods, and most of them first check isAccountLocked and send locked accounts to the subscribe
 * panel instead. Before each scene change through C_GameManager.SwitchScene, the starting health
 * and a new score record are cached in AccountManager. The lucky chest flow sends the chosen chest
 * to the server, updates gems and downloads the prize image; only then do the open animation and
 * result panel play.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using PelleVio;
using System;
using Facebook.Unity;

public class MenuManager : MonoBehaviour {
    #region Free gem
    [Header("Free gem")]
    [SerializeField] private Text freeGemClaimTimestamp = null;
    [SerializeField] private Button freeGemClaimButton = null;
    [SerializeField] private Text freeGemAmount = null;
    /// <summary>
    /// Handle of the running countdown, kept so UpdatePlayerDetails can stop it before it starts a
    /// new one.
    /// </summary>
    private Coroutine coClaimFreeGem = null;
    #endregion

    #region Player Details
    [Header("Player Details")]
    [SerializeField] private Text PlayerName = null;
    [SerializeField] private Text PlayerHighScore = null;
    [SerializeField] private Text PlayerGemCount = null;
    #endregion

    #region Settings
    [Header("Settings")]
    [SerializeField] private GameObject SettingsPanel = null;
    #endregion

    #region Subscribe 
    [Header("Subscirbe")]
    [SerializeField] private GameObject SubscribeButton = null;
    [SerializeField] private Image SettingSubscribeImage = null;
    [SerializeField] private Button SettingSubscribeButton = null;
    [SerializeField] private GameObject unSubImg = null;
    #endregion

    #region ChestPanel
    [Header("Chest Panel")]
    [SerializeField] private GameObject luckyChestButton = null;
    [SerializeField] private GameObject chestPanel = null;
    [SerializeField] private GameObject resultPanel = null;
    [SerializeField] private Image resultImage = null;
    [SerializeField] private Text resultName = null;
    [SerializeField] private Text resultCongratulation = null;
    [SerializeField] private Animator chestAnim = null;

    #endregion

    #region Mechanics
    [Header("Disable When Not Within Region")]
    [SerializeField] private GameObject[] disableObjects = null;

    [Header("Enable When Not Within Region")]
    [SerializeField] private GameObject[] enableObjects = null;
    #endregion

    /// <summary>
    /// Details are filled only for a logged-in account, because UpdatePlayerDetails reads
    /// GetAccount() directly.
    /// </summary>
    private void Start() {
        if(Singleton<PelleVio.AccountManager>.Instance.IsLogined()) {
            UpdatePlayerDetails();
        }

    }

    private void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            // The quit prompt appears only while no loading transition is running, so Escape
            // pressed during a scene switch is ignored.
            if(C_GameManager.Instance.loadingTransition == null) {
                Messager.ShowMessage("Menu", "Are you sure you want quit?", () => { Singleton<PelleVio.PelleVio>.Instance.QuitGame(); }, () => { Messager.CloseMessage(); });
            }
        }
    }

    /// <summary>
    /// Refreshes the labels, the subscription controls and the free-gem countdown; ToggleSubscribe
    /// calls it again after a subscription succeeds.
    /// </summary>
    private void UpdatePlayerDetails() {
        //Text
        PlayerName.text = Singleton<PelleVio.AccountManager>.Instance.GetAccount().name;
        PlayerHighScore.text = Singleton<PelleVio.AccountManager>.Instance.GetHighScore().ToString();
        PlayerGemCount.text = Singleton<PelleVio.AccountManager>.Instance.GetGem().ToString();

        //Toggles
        Singleton<PelleVio.PelleVio>.Instance.IsContestTelco((isContestTelco) => {
            // Active subscribers lose the subscribe button and see the unsubscribe image.
            // Non-active users outside the target territory get neither subscribe button. Everyone
            // else sees the subscribe and lucky chest buttons. When the check reports false,
            // nothing here changes.
            if (isContestTelco) {

                if (Singleton<PelleVio.AccountManager>.Instance.GetAccount().AccountStatus == ACCOUNT_STATUS.ACTIVE) {
                    SubscribeButton.SetActive(false);
                    unSubImg.SetActive(true);
                    SettingSubscribeButton.onClick.AddListener(delegate {
                    });
                    return;
                }
                SettingSubscribeButton.onClick.AddListener(delegate {
                });

                if (!Singleton<PelleVio.PelleVio>.Instance.IsTargetUserTerritory) {
                    SubscribeButton.SetActive(false);
                    SettingSubscribeButton.gameObject.SetActive(false);
                    return;
                }
                SubscribeButton.SetActive(true);
                unSubImg.SetActive(false);
                luckyChestButton.SetActive(true);
                return;
            }
        });
        #region Unsubscribe Button

        SettingSubscribeButton.onClick.RemoveAllListeners();
        #endregion

        #region Free Gem

        // Stopping the previous countdown first leaves only one routine writing to the timer
        // label.
        if (coClaimFreeGem != null) { StopCoroutine(coClaimFreeGem); }
        coClaimFreeGem = StartCoroutine(FreeGemClaimCountdownRoutine());
        #endregion
    }

    public void ToggleTutorial() {
        AbstractShareUIPanel<MelrevexShareUi>.ShowPanel(delegate {

        });
    }

    public void ShowAccountLocked() {
        ToggleSubscribe(false);
    }

    #region Shop
    /// <summary>
    /// _directToGem is stored on AccountManager before ShopScene loads, so the shop can tell
    /// whether it was entered from the gem counter.
    /// </summary>
    public void ToggleShop(bool _directToGem) {
        if (AccountManager.Instance.isAccountLocked) {
            ShowAccountLocked();
            return;
        }
        AccountManager.Instance.enterShopFromGemClick = _directToGem;
        C_GameManager.Instance.SwitchScene("ShopScene",
            new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, duration: 1f),
            C_GameManager.Instance.FakeLoad(0.0f, 0.5f, 1.0f));
    }
    #endregion

    /// <summary>
    /// Locked accounts and non-active accounts both end at the subscribe panel; only ACTIVE
    /// accounts reach the chest panel.
    /// </summary>
    public void ToggleLuckyDraw() {
        if (AccountManager.Instance.isAccountLocked) {
            ShowAccountLocked();
            return;
        }
            if (Singleton<PelleVio.AccountManager>.Instance.GetAccount().AccountStatus == ACCOUNT_STATUS.ACTIVE) {
            OpenCloseChestPanel(false);
            return;
        }
        ToggleSubscribe(false);
    }

    /// <summary>
    /// With false, it resets the chest animator to its Default state and shows the panel; with
    /// true, it only hides the panel.
    /// </summary>
    public void OpenCloseChestPanel(bool isOpen) {
        if (isOpen) {
            chestPanel.SetActive(false);
            return;
        }
        chestAnim.Play("Default");
        chestPanel.SetActive(true);
    }

    /// <summary>
    /// Position tells the animator which chest was picked, and CloseResultPanel sets it back to 0.
    /// </summary>
    public void OpenChest(int chestID) {
        chestAnim.SetInteger("Position", chestID);
        Debug.Log("Position: " + chestID);
        ChestAnimation(chestID);
    }

    /// <summary>
    /// The result panel appears only after the prize image has finished downloading into
    /// resultImage. int.Parse throws if gem_balance is not an integer string, and then the gem
    /// label and result are not updated.
    /// </summary>
    private void ChestAnimation(int chestID) {
        MelrevexAPI.CreateAPI().OpenLuckyDraw(chestID,
            result => {
                AccountManager.Instance.SetGem(int.Parse(result.data.gem_balance));
                PlayerGemCount.text = AccountManager.Instance.GetAccount().gem_balance.ToString();
                StartCoroutine(LANRAREX_Utility.Download_img(result.data.image, resultImage, delegate {
                    StartCoroutine(ShowResult(result, chestID));
                }));

            }, error => {
                // A failure still plays the open animation before it shows the server's error
                // message.
                StartCoroutine(ErrorResult(error));
                Debug.Log(error);
            });
    }

    #region Free Gem
    /// <summary>
    /// Remaining seconds are the account's login_gem_timer minus the time since the app started.
    /// For example, 3700 and 100 give 3600, which appears after the first elapsed second as 1 : 00
    /// : 00. Each pass of the inner loop uses up one second, so a frame that stalled for several
    /// seconds catches up with several decrements. If the start value is already zero or less, the
    /// loop is skipped and the button is enabled at once.
    /// </summary>
    private IEnumerator FreeGemClaimCountdownRoutine() {
        double FreeClaimTimeLeft = (AccountManager.Instance.GetAccount().login_gem_timer);
        float RealTimestamp = Time.realtimeSinceStartup;
        FreeClaimTimeLeft -= RealTimestamp;

        while (FreeClaimTimeLeft > 0) {
            while (Time.realtimeSinceStartup - RealTimestamp > 1) {
                RealTimestamp += 1;
                // Hours and minutes come from TimeSpan, and the seconds field is the raw remaining
                // value modulo 60.
                freeGemClaimTimestamp.text = System.TimeSpan.FromSeconds(FreeClaimTimeLeft).Hours.ToString("0") + " : " + (System.TimeSpan.FromSeconds(FreeClaimTimeLeft).Minutes % 60).ToString("00") + " : " + (FreeClaimTimeLeft % 60 % 60).ToString("00");
                FreeClaimTimeLeft -= 1;
            }
            yield return null;
        }
        freeGemClaimButton.interactable = true;
        freeGemClaimTimestamp.text = "FREE GEMS";
    }


    public void RedeemFreeGem()
    {
        if (AccountManager.Instance.isAccountLocked) {
            ShowAccountLocked();
            return;
        }
        // The gain is the new balance minus this balance read before the request; for example, 50
        // before and 60 returned shows +10.
        int beforeGemAmount = AccountManager.Instance.GetGem();
        MelrevexAPI.CreateAPI().GetLoginReward(delegate (RewardJson result) {
            LoadingPanel.Loading = false;
            switch (result.status) {
                case "200":
                    AccountManager.Instance.SetGem(result.data.gem_balance);
                    PlayerGemCount.text = AccountManager.Instance.GetGem().ToString();
                    freeGemAmount.text = "+" + (AccountManager.Instance.GetGem() - beforeGemAmount).ToString();
                    freeGemAmount.gameObject.SetActive(true);
                    // Fetches the account again so the countdown restarts from the server's new
                    // timer.
                    UpdateFreeGemTimestamp();
                    break;
                // Any status other than 200 only prints, so the labels and the button stay
                // unchanged.
                default:
                    print("Show error");
                    break;
            }
        },
        (error) => {
            Messager.ShowMessage("Claim Reward", "Something went wrong, please try again later. Sorry for any inconveniences caused.", () => { Messager.CloseMessage(); });
        });
    }
    /// <summary>
    /// Disables the claim button and shows Processing until new account data arrives. On success,
    /// the countdown restarts from the updated login_gem_timer. Both failure paths offer a retry
    /// that calls this method again.
    /// </summary>
    private void UpdateFreeGemTimestamp() {
        freeGemClaimTimestamp.text = "Processing";
        freeGemClaimButton.interactable = false;
        LoadingPanel.Loading = true;
        MelrevexAPI.CreateAPI().GetAccountDetail((accountDetail) => {
            LoadingPanel.Loading = false;
            switch (accountDetail.status) {
                case "200":
                    Singleton<PelleVio.AccountManager>.Instance.SetAccount(accountDetail.data);
                    StartCoroutine(FreeGemClaimCountdownRoutine());
                    break;
                default:
                    Messager.ShowMessage("Login Reward", "Fail to retrieve reward.Retry?", () => { UpdateFreeGemTimestamp(); }, () => { Messager.CloseMessage(); });
                    break;
            }
        }, (error) => {
            LoadingPanel.Loading = false;
            Messager.ShowMessage("Login Reward", "Something went wrong, please try again later. Sorry for any inconveniences caused.\nRetry?", () => { UpdateFreeGemTimestamp(); }, () => { Messager.CloseMessage(); });
        });
    }
    #endregion

    /// <summary>
    /// Opens the chest before the error dialog; confirming the dialog closes the result panel and
    /// resets the chest position.
    /// </summary>
    private IEnumerator ErrorResult(API_Error error) {
        chestAnim.SetTrigger("open");
        yield return new WaitForSeconds(.5f);
        Messager.ShowMessage("Error", error.error_message, () => { CloseResultPanel(); }, null);
    }

    private IEnumerator ShowResult(LuckyDrawJSON result, int chestID) {
        Debug.Log("Open");
        chestAnim.SetTrigger("open");
        Debug.Log(chestID);
        yield return new WaitForSeconds(.5f);
        // An empty draw hides the congratulation text and shows the server's message instead of a
        // prize name.
        if (result.data.isEmpty) {
            resultCongratulation.gameObject.SetActive(false);
            resultName.text = result.data.message;
        }
        else {
            resultCongratulation.gameObject.SetActive(true);
            resultName.text = result.data.prizeName;
        }
        
        resultPanel.SetActive(true);
    }

    public void CloseResultPanel() {
        Debug.Log("Close");
        chestAnim.SetInteger("Position", 0);
        resultPanel.SetActive(false);
    }

    public void ToggleEndless() {
        if (AccountManager.Instance.isAccountLocked) {
            ShowAccountLocked();
            return;
        }
        // Health starts at the max health of the model for the rider's current level, and a new
        // LevelScoreInfo replaces any score left from an earlier run.
        AccountManager.Instance.CachedGameHealth = Singleton<G_StaticDatas>.Instance.GetHorseRiderModelInfo(AccountManager.Instance.GetRiderLevel()).maxHealth;
        AccountManager.Instance.CachedLevelScore = new LevelScoreInfo();

        C_GameManager.Instance.SwitchScene("EndlessScene",
            new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, duration: 1f),
            C_GameManager.Instance.FakeLoad(0.0f, 0.5f, 1.0f));
    }

    /// <summary>
    /// Outside settings, the subscribe panel opens. On success, it shows a telco-specific message,
    /// unlocks the account and refreshes the menu. From settings, an ACTIVE account is sent to the
    /// unsubscribe link instead.
    /// </summary>
    public void ToggleSubscribe(bool isFromSettings) {
        if (!isFromSettings) {
            AbstractShareUIPanel<SubscribeManager>.ShowPanel(delegate {
                Debug.Log("%%%%%% Subsribe Successful");
                Singleton<PelleVio.PelleVio>.Instance.IsContestTelco((isContestTelco) => {
                    if (isContestTelco) {
                        Messager.ShowTelderiaSuccessSubMessage(() => {
                        }, null);
                    }
                    else {
                        Messager.ShowNotTelderiaUserMessage(() => {
                            Messager.CloseMessage();
                        }, null);
                    }
                });
                // Cleared before UpdatePlayerDetails, so the Toggle methods stop redirecting to
                // the subscribe panel.
                AccountManager.Instance.isAccountLocked = false;
                UpdatePlayerDetails();
            }, null);
        } else {
            if (Singleton<PelleVio.AccountManager>.Instance.GetAccount().AccountStatus == ACCOUNT_STATUS.ACTIVE) {
                OpenUnsubscribeLink();
                return;
            }

            AbstractShareUIPanel<SubscribeManager>.ShowPanel(delegate {
                Singleton<PelleVio.PelleVio>.Instance.IsContestTelco((isContestTelco) => {
                    if (isContestTelco) {
                       
                        Messager.ShowTelderiaSuccessSubMessage(() => {
                        }, null);
                    }
                    else {
                        Messager.ShowNotTelderiaUserMessage(() => {
                            Messager.CloseMessage();
                        }, null);
                    }
                });
                UpdatePlayerDetails();
            });
        }
      


    }
    private void ShowSubscribePanel() {

    }

    #region leaderboard
    public void ToggleLeaderboar() {
        AbstractShareUIPanel<Leaderboard>.ShowPanel(delegate {
        });
    }
    #endregion

    #region Settings
    public void ToggleSettingPanel(bool isShow) {
        SettingsPanel.SetActive(isShow);
    }

    public void OpenUnsubscribeLink() {
        Singleton<PelleVio.PelleVio>.Instance.OpenUnSubscribeLink();
    }


    public void QuitGame() {
        Messager.ShowMessage("Menu", "Are you sure you want quit?", () => { Singleton<PelleVio.PelleVio>.Instance.QuitGame(); }, () => { Messager.CloseMessage(); });
    }

    public void OpenTnc() {
        Singleton<PelleVio.PelleVio>.Instance.OpenTnC();
    }
    #endregion

    /// <summary>
    /// Caches the starting level as well as full health and a blank score before loading the game
    /// scene.
    /// </summary>
    public void StartLevelInfo() {
        AccountManager.Instance.CachedGameLevel = C_GameManager.Instance.GetGameStartingLevel();
        AccountManager.Instance.CachedGameHealth = Singleton<G_StaticDatas>.Instance.GetHorseRiderModelInfo(AccountManager.Instance.GetRiderLevel()).maxHealth;
        AccountManager.Instance.CachedLevelScore = new LevelScoreInfo();

        C_GameManager.Instance.SwitchScene("Game Scene",
            new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, duration: 1f),
            C_GameManager.Instance.FakeLoad(0.0f, 0.5f, 1.0f));
    }
}
