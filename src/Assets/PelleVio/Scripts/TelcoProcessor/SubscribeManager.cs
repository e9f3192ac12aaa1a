/*
 * Runs a sign-up and subscription panel that decides, through an asynchronous contest-telco check,
 * whether a player subscribes through the carrier, logs in through the carrier, or gets a
 * temporary account. Public methods are button handlers. They call PelleVio.Instance for the telco
 * and connection checks and MelrevexAPI for the RegisterTemp, LoginTelco, LoginTelcoFromMenu and
 * SubscribeTelco requests. Each request turns LoadingPanel.Loading on first and off in both its
 * success and error callbacks. Successful paths end in ShowSuccessfulNamePanel or
 * ShowSuccessfulSubscribePanel, which close the panel and run SuccessAction. Failures show
 * Messager dialogs whose buttons retry or reopen the panel through ShowPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Networking;
using System.Linq;

namespace PelleVio
{
    /// <summary>
    /// The self-typed base supplies ClosePanel, the static ShowPanel and the SuccessAction and
    /// FailedAction members read below. Initialize, OnShowPanel and CleanUpPanel are the hooks this
    /// class fills in.
    /// </summary>
    public class SubscribeManager : AbstractShareUIPanel<SubscribeManager>
    {
        #region Telco text
        /// <summary>
        /// Most of these labels are rewritten by OnInitTextBaseOnTelco every time the panel is
        /// shown, so any text set in the scene is replaced at runtime.
        /// </summary>
        [Header("Telco text")]
        [SerializeField] Text existingTelcoText;
        [SerializeField] Text subscribeToTelcoText;
        [SerializeField] Text prizeWorth;
        [SerializeField] Text subscribeTNCText;
        [SerializeField] Text nonContestTelcoText;
        [SerializeField] Text freeTrialWelcomeText;
        [SerializeField] Text freeTrialButtonText;
        [SerializeField] Text freeTrialTNCText;
        /// <summary>
        /// Initialize and OpenExistingUserPanel switch these sub-panels on and off.
        /// NonTelcoSubscribePanel and ExistingUserPanel are shown as alternatives, depending on
        /// AccountManager.Instance.isAccountLocked.
        /// </summary>
        [Space(20)]
        [SerializeField] GameObject NonTelcoPanel;
        [SerializeField] GameObject ExistingUserPanel;
        [SerializeField] GameObject SubscribePanel;
        [SerializeField] GameObject NonTelcoSubscribePanel;
        /// <summary>
        /// free7DayContent and TermAndConditionText are swapped for TermAndConditionContent by
        /// ShowTnc, and Initialize swaps them back. tryForFreeText and signUpText are chosen by
        /// OnShowPanel.
        /// </summary>
        [Header("For Sign Up Flow")]
        [SerializeField] GameObject TermAndConditionText;
        [SerializeField] GameObject TermAndConditionContent;
        [SerializeField] GameObject free7DayContent;
        [SerializeField] GameObject tryForFreeText;
        [SerializeField] GameObject signUpText;
        #endregion

        /// <summary>
        /// Subscribe button handler. The contest-telco answer arrives in a callback, so everything
        /// below runs when IsContestTelco reports back, not necessarily before Subscribe returns.
        /// </summary>
        public void Subscribe()
        {
            Debug.Log("%%Subscribe button");
            PelleVio.Instance.IsContestTelco((contest_telco) =>
            {
                MonoBehaviour.print("Contest telco : " + contest_telco);
                if (contest_telco)
                {
                    Debug.Log("%%Contest telco subscribe");
                    // Any connection type other than CONNECTION_TYPE.DATA goes to the mobile-data
                    // prompt. Subscribe itself is passed as the retry, so the telco check is
                    // repeated after the user switches networks.
                    if (PelleVio.Instance.GetConnectionType() == CONNECTION_TYPE.DATA)
                    {
                        AttemptSubscribe();
                    }
                    else
                    {
                        ShowRequireMobileDataPanel(Subscribe);
                    }
                }
                else
                {
                    // Players whose telco is not the contest telco only see NonTelcoPanel; no
                    // request is made.
                    ShowNonTelcoPanel();
                }
            });
        }

        public void BuyTelcoSimCard()
        {
            PelleVio.Instance.BuyTelcoSimcard();
        }

        /// <summary>
        /// Exposes the private RegisterTemp to UI buttons without any extra checks.
        /// </summary>
        public void FreeTelcoTempRegister()
        {
            RegisterTemp();
        }

        public void CloseSubscibePanel()
        {
            SubscribePanel.SetActive(false);
        }

        public void CloseAllPanel()
        {
            ClosePanel();
        }

        /// <summary>
        /// The sub-panel is hidden before the whole panel closes, so it does not stay visible the
        /// next time the panel opens.
        /// </summary>
        public void CloseNonTelcoSubscribePanel()
        {
            NonTelcoSubscribePanel.SetActive(false);
            ClosePanel();
        }

        /// <summary>
        /// Also used as the OK action of the "not a subscriber" dialogs. Logged-in players are sent
        /// to SubscribePanel, and everyone else gets a temporary account.
        /// </summary>
        public void CloseExistingUserPanel()
        {
            ExistingUserPanel.SetActive(false);
            if (AccountManager.Instance.IsLogined())
            {
                SubscribePanel.SetActive(true);
            }
            else
            {
                RegisterTemp();
            }
        }

        /// <summary>
        /// Requests a temporary account. On success, if the name is not yet updated and
        /// PelleVio.Instance.nonContestUpdateName is set, it opens the name panel and finishes
        /// through ShowSuccessfulNamePanel only after the confirmation is tapped. Otherwise it
        /// finishes at once. On error the Retry button calls RegisterTemp again, so each tap sends
        /// a fresh request, with no limit on the number of attempts.
        /// </summary>
        void RegisterTemp()
        {
            LoadingPanel.Loading = true;
            MelrevexAPI.CreateAPI().RegisterTemp((AccountDetailsJson result) =>
            {
                LoadingPanel.Loading = false;
                if (!AccountManager.Instance.IsNameUpdated() && PelleVio.Instance.nonContestUpdateName)
                {
                    AccountManager.Instance.ShowUpdateNamePanel(() =>
                    {
                        Messager.CloseMessage();
                        Messager.ShowMessage("Update Profile", "Name update successful.", () =>
                        {
                            ShowSuccessfulNamePanel();
                        });
                    });
                }
                else
                {
                    ShowSuccessfulNamePanel();
                }
            }, (API_Error error) =>
            {
                LoadingPanel.Loading = false;
                Messager.ShowMessage("Register", "Something went wrong, please try again later. Sorry for any inconveniences caused.\nRetry ?", () =>
                {
                    RegisterTemp();
                });
            });
        }

        /// <summary>
        /// Carrier login for players who are not yet logged in, reached through TelcoLogin. Only
        /// status "200" in a success result is handled. Any other status just clears the loading
        /// overlay and leaves the panel as it is.
        /// </summary>
        void TelcoLoginFromSplash()
        {
            LoadingPanel.Loading = true;

            // Without mobile data, no request is sent; the else branch shows the mobile-data
            // prompt instead.
            if (PelleVio.Instance.GetConnectionType() == CONNECTION_TYPE.DATA)
            {
                Debug.Log("Data Connection");
                MelrevexAPI.CreateAPI().LoginTelco((AccountDetailsJson result) =>
                {
                    LoadingPanel.Loading = false;
                    switch (result.status)
                    {
                        case "200":
                            if (!AccountManager.Instance.IsNameUpdated() && PelleVio.Instance.nonContestUpdateName)
                            {
                                AccountManager.Instance.ShowUpdateNamePanel(() =>
                                {
                                    Messager.ShowMessage("Update Profile", "Name update successful.", () =>
                                    {
                                        ShowSuccessfulNamePanel();
                                    });
                                });
                            }
                            else
                            {
                                ShowSuccessfulNamePanel();
                            }
                            break;
                    }
                },
                    (API_Error error) =>
                    {
                        LoadingPanel.Loading = false;
                        // Error codes "300" and "310" show the same mobile-data message and retry
                        // through TelcoLogin, which picks this method or TelcoLoginFromMenu again
                        // based on the current login state. "320" offers CloseExistingUserPanel,
                        // and anything else retries. In every case the second button reopens this
                        // panel with the same SuccessAction and FailedAction, so the caller's
                        // callbacks survive the retry.
                        switch (error.error_code)
                        {
                            case "300":
                                Messager.ShowMessage("Error", "Please turn off wifi and enable 3G/4G to join Telderia Game Hero.", () =>
                                {
                                    TelcoLogin();
                                },
                                () =>
                                {
                                    Messager.CloseMessage();
                                    SubscribeManager.ShowPanel(SuccessAction, FailedAction);
                                });
                                break;
                            case "310":
                                Messager.ShowMessage("Error", "Please turn off wifi and enable 3G/4G to join Telderia Game Hero.", () =>
                                {
                                    TelcoLogin();
                                },
                                () =>
                                {
                                    Messager.CloseMessage();
                                    SubscribeManager.ShowPanel(SuccessAction, FailedAction);
                                });
                                break;
                            case "320":
                                Messager.ShowMessage("Error", "You are not a Game Hero subscriber. Please tap ok to subscribe", () =>
                                {
                                    CloseExistingUserPanel();
                                },
                                () =>
                                {
                                    Messager.CloseMessage();
                                    SubscribeManager.ShowPanel(SuccessAction, FailedAction);
                                });
                                break;
                            default:
                                Messager.ShowMessage("Account Details", "Error : Something went wrong, please try again later. Sorry for any inconveniences caused.\nRetry?", () =>
                                {
                                    TelcoLogin();
                                },
                                () =>
                                {
                                    Messager.CloseMessage();
                                    SubscribeManager.ShowPanel(SuccessAction, FailedAction);
                                });
                                break;
                        }
                    }
                    , false
                );
            }
            else
            {
                // ShowRequireMobileDataPanel clears the loading flag that was set above, since no
                // request was made to clear it.
                ShowRequireMobileDataPanel(TelcoLogin);
            }
        }

        /// <summary>
        /// Carrier login for players who are already logged in. It mirrors TelcoLoginFromSplash,
        /// but on status "200" with the name already updated it shows a "Login Successful" message.
        /// SuccessAction then runs only when that message's button is tapped.
        /// </summary>
        public void TelcoLoginFromMenu()
        {
            LoadingPanel.Loading = true;

            if (PelleVio.Instance.GetConnectionType() == CONNECTION_TYPE.DATA)
            {
                MelrevexAPI.CreateAPI().LoginTelcoFromMenu((AccountDetailsJson result) =>
                {
                    LoadingPanel.Loading = false;
                    switch (result.status)
                    {
                        case "200":
                            if (!AccountManager.Instance.IsNameUpdated() && PelleVio.Instance.nonContestUpdateName)
                            {
                                AccountManager.Instance.ShowUpdateNamePanel(() =>
                                {
                                    Messager.ShowMessage("Update Profile", "Name update successful.", () =>
                                    {
                                        ShowSuccessfulNamePanel();
                                    });
                                });
                            }
                            else
                            {
                                Messager.ShowMessage("Success", "Login Successful.", () =>
                                {
                                    ShowSuccessfulNamePanel();
                                });
                                // The panel closes right after the message is shown, before the
                                // user taps it. ShowSuccessfulNamePanel calls ClosePanel again
                                // when the user taps.
                                ClosePanel();
                            }
                            break;
                    }
                },
                    (API_Error error) =>
                    {
                        LoadingPanel.Loading = false;

                        switch (error.error_code)
                        {
                            case "300":
                                Messager.ShowMessage("Account Details", "Please turn off wifi and enable 3G/4G to join Telderia Game Hero.", () =>
                                {
                                    TelcoLogin();
                                },
                                () =>
                                {
                                    Messager.CloseMessage();
                                    SubscribeManager.ShowPanel(SuccessAction, FailedAction);
                                });
                                break;
                            case "310":
                                Messager.ShowMessage("Account Details", "Please turn off wifi and enable 3G/4G to join Telderia Game Hero.", () =>
                                {
                                    TelcoLogin();
                                },
                                () =>
                                {
                                    Messager.CloseMessage();
                                    SubscribeManager.ShowPanel(SuccessAction, FailedAction);
                                });
                                break;
                            case "320":
                                Messager.ShowMessage("Error", "You are not a Game Hero subscriber. Please tap ok to subscribe", () =>
                                {
                                    CloseExistingUserPanel();
                                },
                                () =>
                                {
                                    Messager.CloseMessage();
                                    SubscribeManager.ShowPanel(SuccessAction, FailedAction);
                                });
                                break;
                            default:
                                Messager.ShowMessage("Account Details", "Error : Something went wrong, please try again later. Sorry for any inconveniences caused.\nRetry?", () =>
                                {
                                    TelcoLogin();
                                },
                                () =>
                                {
                                    Messager.CloseMessage();
                                    SubscribeManager.ShowPanel(SuccessAction, FailedAction);
                                });
                                break;
                        }
                    }
                );
            }
            else
            {
                // Loading was switched on at the top of the method, so it must be cleared here
                // because no request will clear it. This inline dialog reopens this panel on its
                // second button, where ShowRequireMobileDataPanel would open ExistingUserPanel
                // instead.
                LoadingPanel.Loading = false;
                Messager.ShowMessage("Telderia Game Hero", "Please turn off wifi and enable 3G/4G to join Telderia Game Hero.", () =>
                                   {
                                       TelcoLogin();
                                   },
                                () =>
                                {
                                    Messager.CloseMessage();
                                    SubscribeManager.ShowPanel(SuccessAction, FailedAction);
                                });
            }
        }

        /// <summary>
        /// Shared retry target for many dialogs. It chooses the menu or splash login route from the
        /// login state at the moment it is called.
        /// </summary>
        public void TelcoLogin()
        {
            if (AccountManager.Instance.IsLogined())
            {
                TelcoLoginFromMenu();
            }
            else
            {
                TelcoLoginFromSplash();
            }
        }

        /// <summary>
        /// Asks the server to subscribe the player through the carrier. Status "200" leads to the
        /// name panel or the success panel. Any other status shows a retry dialog, with text looked
        /// up by GameInfoManager.GetMessage from that status, and its second button shows
        /// NonTelcoPanel.
        /// </summary>
        void AttemptSubscribe()
        {
            Debug.Log("%%Call attempt subscribe");
            LoadingPanel.Loading = true;
            MelrevexAPI.CreateAPI().SubscribeTelco((AccountDetailsJson result) =>
            {
                Debug.Log("%%Subscribe success");

                LoadingPanel.Loading = false;
                switch (result.status)
                {
                    case "200":
                        // Unlike RegisterTemp and the login paths, this check ignores
                        // nonContestUpdateName, so a subscriber without an updated name always
                        // gets the name panel.
                        if (!AccountManager.Instance.IsNameUpdated())
                        {
                            LoadingPanel.Loading = false;
                            AccountManager.Instance.ShowUpdateNamePanel(() =>
                            {
                                Messager.CloseMessage();
                                Messager.ShowMessage("Update Profile", "Name update successful.", () =>
                                   {
                                       ShowSuccessfulNamePanel();
                                   });
                            });
                        }
                        else
                        {
                            Debug.Log("Success subscribe!");
                            ShowSuccessfulSubscribePanel();
                        }

                        // Runs as soon as either branch has started, not after the name panel
                        // finishes. The account is therefore unlocked even if the player never
                        // completes the name update.
                        AccountManager.Instance.isAccountLocked = false;
                        
                        break;
                    default:
                        Messager.ShowMessage("Telderia " + PelleVio.Instance.GetGameName(),
                        "Error encountered: " + GameInfoManager.GetMessage(result.status, "") + ", \nRetry?", () =>
                        {
                            AttemptSubscribe();
                        },
                        () =>
                        {
                            ShowNonTelcoPanel();
                        });
                        break;
                }
            },
        (API_Error error) =>
        {
            Debug.Log("%%Subscribe failed = " + error.error_code);
            Debug.Log("%%fail= " + error.error_message);
            LoadingPanel.Loading = false;
            // Code "310" reuses the mobile-data prompt with Subscribe as the retry. Codes "331",
            // "332" and all others show the server's error_message with a button that only closes
            // the dialog.
            switch (error.error_code)
            {
                case "310":
                    ShowRequireMobileDataPanel(Subscribe);
                    break;
                case "331":
                    Messager.ShowMessage("Telderia Knight Clash", error.error_message, () =>
                    {
                        Messager.CloseMessage();
                    });
                    break;
                case "332":
                    Messager.ShowMessage("Telderia Knight Clash", error.error_message, () =>
                    {
                        Messager.CloseMessage();
                    });
                    break;
                default:
                    Messager.ShowMessage("Telderia Knight Clash", error.error_message, () =>
                    {
                        Messager.CloseMessage();
                    });
                    break;
            }
        });
        }

        /// <summary>
        /// Closes the panel, shows the subscription success message and runs SuccessAction. The
        /// null check lets the panel be shown without a success callback.
        /// </summary>
        void ShowSuccessfulSubscribePanel()
        {
            Debug.Log("Show successfull subscribe panel!");
            ClosePanel();
            Messager.ShowTelderiaSuccessSubMessage(() =>
            {
                Messager.CloseMessage();
            });
            if (SuccessAction != null)
                SuccessAction();
        }

        /// <summary>
        /// Same ending as ShowSuccessfulSubscribePanel but without the success message. Every
        /// successful name or login path finishes here.
        /// </summary>
        void ShowSuccessfulNamePanel()
        {
            ClosePanel();
            if (SuccessAction != null)
                SuccessAction();
        }

        /// <summary>
        /// Callers may have switched loading on before finding there is no mobile data, so the flag
        /// is cleared first. The first button runs the supplied retry. The second opens
        /// ExistingUserPanel rather than closing the flow.
        /// </summary>
        void ShowRequireMobileDataPanel(UnityEngine.Events.UnityAction _retry)
        {
            LoadingPanel.Loading = false;
            Messager.ShowMessage("Subscribe", "Please turn off wifi and enable 3G/4G to join " + PelleVio.Instance.GetSelectedContestHeader(), () =>
               {
                   _retry();
               },
                    () =>
                    {
                        Messager.CloseMessage();
                        OpenExistingUserPanel();
                    });
        }

        void ShowNonTelcoPanel()
        {
            NonTelcoPanel.SetActive(true);
        }

        /// <summary>
        /// Builds every label from the selected contest header and SelectedContestTelco. For
        /// example, with header H and telco T, nonContestTelcoText starts "H is exclusively for T
        /// customers." prizeWorth and the price in subscribeTNCText come from
        /// GetSelectedContestTelcoData.
        /// </summary>
        void OnInitTextBaseOnTelco()
        {
            existingTelcoText.text = "Are you an existing " + PelleVio.Instance.GetSelectedContestHeader() + " subscriber?";
            subscribeToTelcoText.text = "Join or Login to " + PelleVio.Instance.GetSelectedContestHeader() + ".";
            prizeWorth.text = PelleVio.Instance.GetSelectedContestTelcoData().prize;
            subscribeTNCText.text = "For " + PelleVio.Instance.SelectedContestTelco.ToString() + " customer only. " + PelleVio.Instance.GetSelectedContestTelcoData().subscribePrice + " *T&C apply";
            nonContestTelcoText.text = PelleVio.Instance.GetSelectedContestHeader() + " is exclusively for " + PelleVio.Instance.SelectedContestTelco.ToString() + " customers. For customers from other mobile operators, please subscribe to " + PelleVio.Instance.SelectedContestTelco.ToString() + " Postpaid/Prepaid and proceed to register with " + PelleVio.Instance.GetSelectedContestHeader() + ".";
            freeTrialWelcomeText.text = "Welcome to\n" + PelleVio.Instance.GetSelectedContestHeader() + "!";
            freeTrialTNCText.text = "Valid for " + PelleVio.Instance.GetSelectedContestHeader() + " first time customers only.";
        }

        /// <summary>
        /// Nothing is reset on cleanup. Sub-panel visibility is set in Initialize and OnShowPanel
        /// instead.
        /// </summary>
        protected override void CleanUpPanel()
        {
        }

        /// <summary>
        /// Shows only ExistingUserPanel among the three panels it touches. NonTelcoSubscribePanel
        /// keeps whatever state it had.
        /// </summary>
        public void OpenExistingUserPanel()
        {
            NonTelcoPanel.SetActive(false);
            SubscribePanel.SetActive(false);
            ExistingUserPanel.SetActive(true);
        }

        /// <summary>
        /// Locked accounts start on ExistingUserPanel and unlocked ones start on
        /// NonTelcoSubscribePanel. The terms-and-conditions content starts collapsed, behind
        /// free7DayContent.
        /// </summary>
        protected override void Initialize()
        {

            SubscribePanel.SetActive(false);
            NonTelcoPanel.SetActive(false);
            if (!AccountManager.Instance.isAccountLocked)
            {
                ExistingUserPanel.SetActive(false);
                NonTelcoSubscribePanel.SetActive(true);

            }
            else
            {
                ExistingUserPanel.SetActive(true);
                NonTelcoSubscribePanel.SetActive(false);
            }

            free7DayContent.SetActive(true);
            TermAndConditionText.SetActive(true);
            TermAndConditionContent.SetActive(false);
        }

        /// <summary>
        /// Swaps the free-trial content for the full terms. Nothing here swaps them back; only
        /// Initialize restores them.
        /// </summary>
        public void ShowTnc()
        {
            free7DayContent.SetActive(false);
            TermAndConditionText.SetActive(false);
            TermAndConditionContent.SetActive(true);
        }

        /// <summary>
        /// On the scenes with build index 0 or 1, it updates the lock and registers a temporary
        /// account. In any other scene it just closes the panel.
        /// </summary>
        public void skipSignUp()
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0 || UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
            {
                // For a contest-telco player, the lock is set from IsNewContestSubscriber: new
                // subscribers are locked and existing ones unlocked. A player on another telco
                // keeps the current lock.
                PelleVio.Instance.IsContestTelco(
                    (isContest) =>
                    {
                        if (isContest && !PelleVio.Instance.IsNewContestSubscriber)
                        {
                            AccountManager.Instance.isAccountLocked = false;
                        }
                        else if (isContest && PelleVio.Instance.IsNewContestSubscriber)
                        {
                            AccountManager.Instance.isAccountLocked = true;
                        }
                    }
                );
                // Called right after the telco check starts, not inside its callback. If
                // IsContestTelco answers later, the lock may change after registration has already
                // begun.
                RegisterTemp();
            }
            else
            {
                ClosePanel();
            }
        }

        /// <summary>
        /// Sign-up button handler. Contest-telco players are sent to SubscribePanel. Everyone else
        /// is split into new or existing users by whether a "Token" is stored in ObscuredPrefs.
        /// </summary>
        public void SignUp()
        {
            PelleVio.Instance.IsContestTelco(
                (isContestTelco) =>
                {
                    //For non contest telco login if name updated then just close, otherwise show panel to update name
                    if (isContestTelco == false)
                    {
                        //New User
                        if (string.IsNullOrEmpty(ObscuredPrefs.GetString("Token")))
                        {
                            // A missing or empty token counts as a new user. The account is
                            // unlocked before the temporary account is requested.
                            AccountManager.Instance.isAccountLocked = false;
                            RegisterTemp();
                        }
                        else //Old User
                        {
                            // Existing users who still need a name update go through the name
                            // panel. On that path the lock is left unchanged.
                            if (!AccountManager.Instance.IsNameUpdated() && PelleVio.Instance.nonContestUpdateName)
                            {
                                AccountManager.Instance.ShowUpdateNamePanel(() =>
                                {
                                    Messager.CloseMessage();
                                    Messager.ShowMessage("Update Profile", "Name update successful.", () =>
                                       {
                                           ShowSuccessfulNamePanel();
                                       });
                                });
                            }
                            else
                            {
                                ShowSuccessfulNamePanel();
                                // This runs after ShowSuccessfulNamePanel, so SuccessAction sees
                                // the account still locked when it runs.
                                AccountManager.Instance.isAccountLocked = false; //Unlock the content on SignUp even if existing user
                            }
                        }
                    }
                    else
                    {
                        SubscribePanel.SetActive(true);

                    }
                }
            );
        }

        /// <summary>
        /// New contest subscribers and players on other telcos see the try-for-free label. Existing
        /// contest subscribers see the sign-up label.
        /// </summary>
        protected override void OnShowPanel()
        {
            PelleVio.Instance.IsContestTelco((isContest) =>
            {
                if (isContest == false)//checking for nonContest Telco
                {
                    tryForFreeText.SetActive(true);
                    signUpText.SetActive(false);
                }
                else
                {
                    if (PelleVio.Instance.IsNewContestSubscriber == true)
                    {
                        tryForFreeText.SetActive(true);
                        signUpText.SetActive(false);
                    }
                    else
                    {
                        signUpText.SetActive(true);
                        tryForFreeText.SetActive(false);
                    }
                }
            });

            // Runs right after the telco check starts, without waiting for its callback. The
            // labels are filled from the currently selected contest whatever the check returns.
            OnInitTextBaseOnTelco();
        }
    }
}
