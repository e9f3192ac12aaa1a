/*
 * Shows a downloaded ad image and sends a tap on it to a web page or to a menu screen.
 * UpdateAdsInfo does nothing unless the user is in the target territory. Otherwise it stores the
 * ad fields and starts the image download, and activates the ad object when the completion
 * callback runs. on_click switches on the stored function string and first hides the ad when its
 * type is "popup".
 */
using PelleVio;
using UnityEngine;
using UnityEngine.UI;

public class UIadsControl : MonoBehaviour
{
    public GameObject GmaeObject;
    public Image image;
    public MenuManager MainControler;

    private string img_url;
    private string ads_type;
    private string function;
    private string link;

    private void Start()
    {
        // The image starts hidden so nothing shows before an ad has been downloaded.
        image.enabled = false;
    }

    private void Update()
    {

    }

    public void UpdateAdsInfo(string img_url, string ads_type, string link, string function)
    {
        if (!PelleVio.PelleVio.Instance.IsTargetUserTerritory)
            return;

        this.img_url = img_url;
        this.ads_type = ads_type;
        this.link = link;
        this.function = function;

        StartCoroutine(LANRAREX_Utility.Download_img(this.img_url, image, () =>
        {
            GmaeObject.SetActive(true);
        }));
    }

    public void Hide(bool isHiden)
    {
        GmaeObject.SetActive(!isHiden);
    }

    public void on_click()
    {
        // A function value that matches no case, including null before any ad info arrives, leaves
        // the click with no effect.
        switch (function)
        {
            case "OpenWeb":
                if (ads_type.Equals("popup"))
                    GmaeObject.SetActive(false);
                Application.OpenURL(link);
                break;
            case "OpenShop":
                if (ads_type.Equals("popup"))
                    GmaeObject.SetActive(false);
                MainControler.ToggleShop(false);
                break;
            case "TriggerRegister":
                if (ads_type.Equals("popup"))
                    GmaeObject.SetActive(false);
                MainControler.ToggleSubscribe(false);
                break;
            case "OpenLuckyChest":
                if (ads_type.Equals("popup"))
                    GmaeObject.SetActive(false);
                MainControler.ToggleLuckyDraw();
                break;
        }
    }
}
