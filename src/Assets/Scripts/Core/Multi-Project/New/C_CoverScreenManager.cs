/*
 * Runs the cover screen. It initializes every assigned game controller in two passes while
 * advancing the loading bar. Once the screen is ready, it starts menu music and works out the
 * player's account state before allowing a tap to start. Players who are not logged in go through
 * a carrier check, a number lookup, a subscription check, and then login or the subscribe panel;
 * logged-in players have their account details fetched and may be asked to set a name. Every
 * successful path ends by hiding the loading object and enabling the tap button.
 */
using System.Collections;
using System.Collections.Generic;
using PelleVio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class C_CoverScreenManager : C_ScreenManager
{
    [SerializeField]
    private Text versionNumber;
    [SerializeField]
    private GameObject tempLoading;
    [SerializeField]
    private Button tapScreenToStartButton;
    [SerializeField]
    private GameObject tapScreenToStartObj;
    

    /// <summary>
    /// Each controller is first given this screen and initialized in order. Only after all of them
    /// finish does a second pass run PostInitSetting, so post-init code can rely on every
    /// controller being set up.
    /// </summary>
    public override IEnumerator InitializeScreen()
    {
        int counter = 0;
        var gameControllerCount = gameControllers.Length;
        var loadingTransition = C_GameManager.Instance.loadingTransition;

        float loadingIncrementPerIter = -1f;
        if (loadingTransition != null)
        {
            // The remaining bar is split into two steps per controller: with fill 0.2 and four
            // controllers, (1 − 0.2) / 8 = 0.1 per step, and eight steps reach 1.0. With zero
            // controllers the float division gives a non-finite value instead of throwing, but
            // both loops are skipped.
            loadingIncrementPerIter = (1f - loadingTransition.loadingFill.fillAmount) / (gameControllerCount * 2);
        }

        counter = 0;
        C_GameController controller;
        while (counter < gameControllerCount)
        {
            controller = gameControllers[counter];
            // A null slot is skipped, so its two shares of the bar are never added and the fill
            // ends below 1.
            if (controller != null)
            {
                controller.screenManager = this;
                if (loadingTransition != null)
                {
                    yield return StartCoroutine(C_GameManager.Instance.FakeLoad(loadingTransition.loadingFill.fillAmount, loadingTransition.loadingFill.fillAmount + loadingIncrementPerIter));
                }
                yield return StartCoroutine(controller.InitializeController());
            }
            counter += 1;
        }

        counter = 0;
        while (counter < gameControllerCount)
        {
            controller = gameControllers[counter];
            if (controller != null)
            {
                if (loadingTransition != null)
                {
                    yield return StartCoroutine(C_GameManager.Instance.FakeLoad(loadingTransition.loadingFill.fillAmount, loadingTransition.loadingFill.fillAmount + loadingIncrementPerIter));
                }
                yield return StartCoroutine(controller.PostInitSetting());
            }
            counter += 1;
        }

        if (gameControllerCount == 0)
        {
            if (loadingTransition != null)
            {
                yield return StartCoroutine(C_GameManager.Instance.FakeLoad(loadingTransition.loadingFill.fillAmount, 1f));
            }
        }

        versionNumber.text = "v " + Application.version;
        
    }

    public void TouchToStart()
    {
        C_GameManager.Instance.SwitchScene("Menu Scene", 
            new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), 
            C_GameManager.Instance.FakeLoad(0f, 0.5f));

    }

    public override void OnScreenReady()
    {
        StartCoroutine(IEStartScreen());
        Singleton<AudioManager>.Instance.PlayBGM(AudioBGMType.MENU);
    }

    /// <summary>
    /// The loading object is shown and tapping is disabled first; only the callbacks of the account
    /// flows below turn tapping back on.
    /// </summary>
    private IEnumerator IEStartScreen()
    {
        tempLoading.SetActive(true);
        SetActiveTapToPlay(false);
        if (!Singleton<AccountManager>.Instance.IsLogined())
        {
            InitNotLoginAccount();
        } else
        {
            GetAccountDetails();
        }

        yield return null;
    }

    private void SetActiveTapToPlay(bool _value)
    {
        tapScreenToStartButton.interactable = _value;
        tapScreenToStartObj.SetActive(_value);
    }

    /// <summary>
    /// Asks whether the player is on a contest carrier. Only then is the phone number fetched, and
    /// only for the TELDERIA host is the subscription status checked. Inactive subscribers see the
    /// subscribe panel and active ones log in.
    /// </summary>
    private void InitNotLoginAccount()
    {
        Singleton<PelleVio.PelleVio>.Instance.IsContestTelco(delegate (bool contestTelco)
        {
            if (contestTelco)
            {
                MelrevexAPI.CreateAPI().GetMsisdn(delegate (MSISDNJson result)
                {
                    if(Singleton<PelleVio.PelleVio>.Instance.SelectedContestTelco == TELCO_HOST.TELDERIA)
                    {
                        MelrevexAPI.CreateAPI().CheckSubscriptionStatus(delegate (SubscriptionStatusJson success)
                        {
                            if (success.data.subscriptionStatus == ACCOUNT_STATUS.INACTIVE)
                            {
                                ShowSubscribePanel();
                            }
                            else
                            {
                                Login();
                            }
                            
                            // Reached for both active and inactive status, so any successful
                            // status check clears the new-subscriber and locked flags.
                            Singleton<PelleVio.PelleVio>.Instance.IsNewContestSubscriber = false;
                            Singleton<AccountManager>.Instance.isAccountLocked = false;
                        }, delegate (API_Error error)
                        {
                            // A "401" code marks the player as a new subscriber with a locked
                            // account before showing the subscribe panel. Any other code offers a
                            // retry that restarts this whole chain.
                            if(error.error_code == "401")
                            {
                                Singleton<PelleVio.PelleVio>.Instance.IsNewContestSubscriber = true;
                                Singleton<AccountManager>.Instance.isAccountLocked = true;
                                ShowSubscribePanel();
                            }
                            else
                            {
                                Messager.ShowMessage("Oopsss", "Something went wrong, please try again", delegate
                                {
                                    InitNotLoginAccount();
                                },
                                null);
                            }
                            
                        });
                    }else
                    {
                        ShowSubscribePanel();
                    }
                    
                }, delegate (API_Error fail)
                {
                    // With no connection, a lookup failure is treated as a new subscriber and goes
                    // straight to the subscribe panel. Other failures log the error and offer a
                    // retry.
                    if (Singleton<PelleVio.PelleVio>.Instance.GetConnectionType() == CONNECTION_TYPE.NO_CONNECTION)
                    {
                        Singleton<PelleVio.PelleVio>.Instance.IsNewContestSubscriber = true;
                        ShowSubscribePanel();
                        return;
                    }
                    Debug.Log(fail.error_code);
                    Debug.Log(fail.error_message);
                    Messager.ShowMessage("Oopsss", "Something went wrong, please try again " + fail.error_code,
                    delegate
                    {
                        InitNotLoginAccount();
                    },
                    null);
                    return;
                });
            }
            else
            {
                Debug.Log("Not contest telco...");
                ShowSubscribePanel();
            }

        });
    }

    /// <summary>
    /// On success, tapping is enabled at once if the name is set or nonContestUpdateName is off;
    /// otherwise it is enabled only after the name panel's callback. A login failure falls back to
    /// the subscribe panel.
    /// </summary>
    private void Login()
    {
        Singleton<AccountManager>.Instance.Login(AccountManager.LoginType.LoginTelco, delegate (AccountDetailsJson loginResult)
        {
            if (loginResult.data.IsNameUpdated)
            {
                tempLoading.SetActive(false);
                SetActiveTapToPlay(true);
            }
            else
            {
                if (Singleton<PelleVio.PelleVio>.Instance.nonContestUpdateName)
                {

                    Singleton<AccountManager>.Instance.ShowUpdateNamePanel(delegate
                    {
                        tempLoading.SetActive(false);
                        SetActiveTapToPlay(true);
                    });
                }
                else
                {
                    tempLoading.SetActive(false);
                    SetActiveTapToPlay(true);
                }
            }
        }, delegate (API_Error error)
        {
            ShowSubscribePanel();
        });
    }

    /// <summary>
    /// Tapping is enabled only from the panel's success callback, and null is passed as the second
    /// callback.
    /// </summary>
    private void ShowSubscribePanel()
    {
        SubscribeManager.ShowPanel(delegate
        {
            // success
            tempLoading.SetActive(false);
            SetActiveTapToPlay(true);
            Debug.Log("%%%%%%% Register Temp or telco logined");
        }, null);
    }

    /// <summary>
    /// A locked account skips the name check; otherwise the same name rule as Login applies. A
    /// failed request shows a dialog whose button calls this method again, with no limit on
    /// retries.
    /// </summary>
    private void GetAccountDetails()
    {
        MelrevexAPI.CreateAPI().GetAccountDetail(delegate (AccountDetailsJson result)
        {
            if(Singleton<AccountManager>.Instance.isAccountLocked)
            {
                tempLoading.SetActive(false);
                SetActiveTapToPlay(true);
            }else
            {
                if (result.data.IsNameUpdated || !Singleton<PelleVio.PelleVio>.Instance.nonContestUpdateName)
                {
                    tempLoading.SetActive(false);
                    SetActiveTapToPlay(true);
                }
                else
                {
                    Singleton<AccountManager>.Instance.ShowUpdateNamePanel(delegate
                    {
                        tempLoading.SetActive(false);
                        SetActiveTapToPlay(true);
                    });
                }
            }
            
        }, delegate (API_Error error)
        {
            Messager.ShowMessage("Account Details", "Something went wrong, please try again later. Sorry for any inconveniences caused.", delegate
            {
                this.GetAccountDetails();
            }, null);
        });
    }
}
