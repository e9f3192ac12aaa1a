/*
 * Runs the menu screen. It initializes and post-initializes its game controllers while advancing
 * the loading bar, then shows the hero avatar. When the screen is ready, it starts menu music and
 * sets up the slide and popup ad banners from the game info data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PelleVio;
using UnityEngine;

public class C_MenuScreenManager : C_ScreenManager
{
    [SerializeField]
    private GameObject playerHeroAvatar;

    [Header("Banner")]
    [SerializeField]
    private GameObject inHouseAdsCanvas;
    [SerializeField]
    private UIadsControl AdsBanner;
    [SerializeField]
    private UIadsControl PopupBanner; 

    /// <summary>
    /// Uses the same two-pass sequence as the cover screen: every controller runs
    /// InitializeController before any runs PostInitSetting, and each step adds (1 − fill) / (2 ×
    /// count) to the bar. The avatar is shown only after every step has finished.
    /// </summary>
    public override IEnumerator InitializeScreen()
    {
        int counter = 0;
        var gameControllerCount = gameControllers.Length;
        var loadingTransition = C_GameManager.Instance.loadingTransition;

        float loadingIncrementPerIter = -1f;
        if (loadingTransition != null)
        {
            loadingIncrementPerIter = (1f - loadingTransition.loadingFill.fillAmount) / (gameControllerCount * 2);
        }

        counter = 0;
        C_GameController controller;
        while (counter < gameControllerCount)
        {
            controller = gameControllers[counter];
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

        playerHeroAvatar.SetActive(true);

    }

    public override void OnScreenReady()
    {
        StartCoroutine(IEStartScreen());
    }

    private IEnumerator IEStartScreen()
    {
        Singleton<AudioManager>.Instance.PlayBGM(AudioBGMType.MENU);
        // The ads canvas is turned on before each banner decides on its own whether to hide.
        inHouseAdsCanvas.SetActive(true);
        if(GameInfoManager.Instance.gameData.ads != null)
        {
            // Only the first slide entry is shown, and an empty list hides the slide banner.
            if(GameInfoManager.Instance.gameData.ads.menu.slide.Any())
            {
                GameInfoAdsData _ads = GameInfoManager.Instance.gameData.ads.menu.slide.FirstOrDefault();
                AdsBanner.UpdateAdsInfo(_ads.image, "slide", _ads.link, _ads.action);
                AdsBanner.Hide(false);
            }
            else
            {
                AdsBanner.Hide(true);
            }

            if(GameInfoManager.Instance.gameData.ads.menu.popup != null)
            {
                // The popup is shown once and then AccountManager.popUpAds is set, so later calls
                // hide the popup for as long as that flag stays true.
                if (GameInfoManager.Instance.gameData.ads.menu.popup.Any() && !AccountManager.Instance.popUpAds)
                {
                    GameInfoAdsData _ads = GameInfoManager.Instance.gameData.ads.menu.popup.FirstOrDefault();
                    PopupBanner.UpdateAdsInfo(_ads.image, "popup", _ads.link, _ads.action);
                    PopupBanner.Hide(false);
                    AccountManager.Instance.popUpAds = true;
                }
                else
                {
                    PopupBanner.Hide(true);
                }
            }
            else
            {
                PopupBanner.Hide(true);
            }
            
        }else
        {
            // With no ads data at all, both banners are hidden.
            AdsBanner.Hide(true);
            PopupBanner.Hide(true);
        }
        Debug.Log("Screen Ready");
        yield return null;
    }
    
}
