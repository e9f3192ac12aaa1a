/*
 * Fills the gem shop the first time it is enabled and shows the results of purchases.
 * InitializeGems shows the loading panel, fetches the store from MelrevexAPI, and passes the store
 * list to InAppPurchaseManager. Only after that step succeeds does it create one entry per store
 * item under gemContent, each wired to the purchase callbacks. isInitialized is set only on full
 * success, so a failure at either stage leaves the next OnEnable free to try again. A successful
 * purchase writes the new gem balance to AccountManager and to the confirm panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PelleVio;

public class S_InGameShopManager : MonoBehaviour
{
    [SerializeField] Text confirmPanelGem = null;

    [SerializeField] GameObject gemShopChildPref = null;
    [SerializeField] RectTransform gemContent = null;

    bool isInitialized = false;

    private void OnEnable()
    {
        if (!isInitialized)
        {
            InitializeGems();
        }
    }

    public void CloseInGameShop()
    {
        gameObject.SetActive(false);
    }

    private void PurchaseGemCompleteCallback(InAppPurchaseGemJSON result)
    {
        // The balance comes from the server response and replaces the local value instead of being
        // added to it.
        AccountManager.Instance.SetGem(result.data.gem_balance);
        confirmPanelGem.text = result.data.gem_balance.ToString();
    }

    private void PurchaseGemFailedCallback(API_Error error)
    {
        Messager.ShowMessage(
                     "In App Purchase",
                     "Error encountered : " + GameInfoManager.GetMessage(error.error_code) + "\nRetry?",
                     () =>
                     {
                         Messager.CloseMessage();
                     }
                 );
    }

    void InitializeGems()
    {

        Debug.Log("Init gem");
        // The loading panel stays up until one of the three completion paths below clears it.
        LoadingPanel.Loading = true;
        MelrevexAPI.CreateAPI().GetGemStore((result) =>
        {
            Singleton<InAppPurchaseManager>.Instance.ConstructStore(result.data.store, () =>
            {
                foreach (var gemStore in result.data.store)
                {
                    var gemInstance = Instantiate(gemShopChildPref, gemContent.transform).GetComponent<AbstractGemShopEntry>();
                    gemInstance.Setup(gemStore, PurchaseGemCompleteCallback, PurchaseGemFailedCallback);
                    // Sets each entry's local scale to one no matter what scale the prefab was
                    // stored with.
                    gemInstance.transform.localScale = Vector3.one;
                }

                isInitialized = true;
                LoadingPanel.Loading = false;

            }, (error) =>
            {
                LoadingPanel.Loading = false;

                Messager.ShowMessage(
                         "Shop",
                         "Something went wrong, please try again later. Sorry for any inconveniences caused.",
                         () =>
                         {
                             // Retry restarts the whole sequence, including the store request, not
                             // just the InAppPurchaseManager step.
                             InitializeGems();
                         },
                         () =>
                         {
                             Messager.CloseMessage();
                         }
                     );
            });

        }, (error) =>
        {
            LoadingPanel.Loading = false;

            Messager.ShowMessage(
                     "Leaderboard",
                         "Something went wrong, please try again later. Sorry for any inconveniences caused.",
                         () =>
                         {
                         },
                         () =>
                         {
                             Messager.CloseMessage();
                         }
                 );
        });
    }
}
