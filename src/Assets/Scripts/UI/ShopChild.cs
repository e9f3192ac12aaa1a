/*
 * Sets up a shop item tile from an Item: the promo or normal background, the promo marker and
 * original price visibility, and the item image downloaded from its URL.
 */
using UnityEngine;
using UnityEngine.UI;
using PelleVio;

public class ShopChild : MonoBehaviour {
    [SerializeField]
    Image Background;
    [SerializeField]
    GameObject PromoImage;
    [SerializeField]
    Image ItemImage;
    [SerializeField]
    Text ItemName;
    [SerializeField]
    Text ItemDescription;
    [SerializeField]
    Button PurchaseButton;
    [SerializeField]
    Text OriginalPrice;

    [Header("Shop Sprite")]
    [SerializeField]
    Sprite PromoBackgroundSprite;
    [SerializeField]
    Sprite BackgroundSprites;

    public void SetupUI(Item item)
    {
        if (item.isPromo)
        {
            Background.sprite = PromoBackgroundSprite;
            PromoImage.SetActive(true);
            OriginalPrice.enabled = true;
        }
        else
        {
            Background.sprite = BackgroundSprites;
            PromoImage.SetActive(false);
            OriginalPrice.enabled = false;
        }
        // ItemImage is enabled only in the download's completion callback, so the image appears
        // only after the sprite has loaded.
        StartCoroutine(LANRAREX_Utility.Download_img(item.img_url, ItemImage, () => { ItemImage.enabled = true; }));

    }
}
