/*
 * Fills one gem-pack entry from a GemInfo: the name, the description, the price, and the original
 * price plus a limited-time banner for promotions. The item image is downloaded once. The download
 * starts in SetupUI if the object is active at that point, or otherwise the next time the object
 * is enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PelleVio;

public class S_ShopGems : AbstractGemShopEntry
{
    [SerializeField]
    Image itemImg;
    [SerializeField]
    Text itemName;
    [SerializeField]
    Text itemSmallDesc;
    [SerializeField]
    Text itemCost;
    [SerializeField]
    Text itemPrevCost;
    [SerializeField]
    Sprite promoBgSprite;
    [SerializeField]
    Sprite promoButtonSprite;
    [SerializeField]
    GameObject limitedTimeBanner;
    /// <summary>
    /// Set only when a download's completion callback runs; it stops OnEnable and SetupUI from
    /// downloading the image again.
    /// </summary>
    private bool setupedImg = false;
    GemInfo thisGemInfo;

    /// <summary>
    /// StartCoroutine cannot run on an inactive GameObject, so an entry that was set up while
    /// hidden begins its download here.
    /// </summary>
    void OnEnable()
    {
        if(!setupedImg && thisGemInfo != null)
        {
            StartCoroutine(LANRAREX_Utility.Download_img(thisGemInfo.image_url, itemImg, () => {
                setupedImg = true;
            }));
        }
    }
    /// <summary>
    /// Stores the data before the activity check, so that OnEnable can use it later if the object
    /// is inactive now.
    /// </summary>
    protected override void SetupUI(GemInfo gemInfo)
    {
        thisGemInfo = gemInfo;
        if (gemInfo.isPromo)
        {
            limitedTimeBanner.SetActive(true);
            itemPrevCost.text = gemInfo.original_price;
        }
        else
        {
            limitedTimeBanner.SetActive(false);
            itemPrevCost.gameObject.SetActive(false);
        }
        itemName.text = gemInfo.name;
        itemSmallDesc.text = gemInfo.description;
        itemCost.text = gemInfo.price;
        if (gameObject.activeInHierarchy && !setupedImg)
        {
            StartCoroutine(LANRAREX_Utility.Download_img(thisGemInfo.image_url, itemImg, () => {
                setupedImg = true;
            }));
        }
    }
}
