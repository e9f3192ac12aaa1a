/*
 * Shows one armor entry in the shop and runs its purchase. InitializeArmorItem stores the shop,
 * the item and its parsed type, fills the labels, and wires the button to PurchaseArmor.
 * PurchaseArmor asks for confirmation, calls the purchase API, and then either reports success and
 * reloads this item from the store list, or shows an error. The cost text turns red whenever the
 * account's gem balance is below the item's cost.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PelleVio;

public class S_ShopArmor : MonoBehaviour {
    [SerializeField]
    GameObject costObj;
    [SerializeField]
    Button onPurchaseButton;

    [SerializeField]
    Image itemImg;
    [SerializeField]
    Text itemLevel;
    [SerializeField]
    Text itemName;
    [SerializeField]
    Text itemDesc;
    [SerializeField]
    Text itemCost;
    [SerializeField]
    GameObject soldOutImg;

    PelleVio.Item thisItem;
    /// <summary>
    /// Parsed from thisItem.type and used to choose the armor sprite from the shop manager.
    /// </summary>
    PlayerItemType thisItemType;

    ShopManager shopManagerInst;
    void OnEnable()
    {
        RefreshGemCostUI();
    }
    /// <summary>
    /// Enum.Parse here is case-sensitive and throws if the type string matches no PlayerItemType.
    /// Clearing the button's listeners first means that initializing the entry again replaces the
    /// purchase handler rather than adding a second one.
    /// </summary>
    public void InitializeArmorItem(ShopManager _shopInst, PelleVio.Item _item, System.Action _onSuccess, System.Action _onFailPurchaseMoreGem)
    {
        shopManagerInst = _shopInst;
        thisItem = _item;
        thisItemType = (PlayerItemType)System.Enum.Parse(typeof(PlayerItemType), thisItem.type);
        InitItemUI();
        onPurchaseButton.onClick.RemoveAllListeners();
        onPurchaseButton.onClick.AddListener(() =>
        {
            PurchaseArmor(thisItem, _onSuccess, _onFailPurchaseMoreGem);
        });
    }
    /// <summary>
    /// The loading flag is set before the API call, and every outcome in this method clears it
    /// again, on success and on both error branches.
    /// </summary>
    void PurchaseArmor(PelleVio.Item _item, System.Action _onSuccess, System.Action _onFailPurchaseMoreGem)
    {
        Messager.ShowMessage("Confirm", "Are you sure you want to purchase " + thisItem.name + " for " + thisItem.gem_cost + " gems?", () => {
            LoadingPanel.Loading = true;
            MelrevexAPI.CreateAPI().PurchaseItem(thisItem.id.ToString(), (AccountDetailsJson result) => {
                LoadingPanel.Loading = false;
                Messager.ShowMessage("Success", "Purchase successful!", () =>
                {
                    Messager.CloseMessage();
                }, null);
                if(_onSuccess != null)
                {
                    _onSuccess();
                }
                RefreshUI();
            }, (API_Error error) => {
                // Any code other than "341" gets the text that GameInfoManager maps to that code.
                // "341" instead gets the insufficient-gem prompt, and accepting that prompt runs
                // the buy-more-gems callback.
                if (error.error_code != "341")
                {
                    LoadingPanel.Loading = false;
                    Messager.ShowMessage("Fail", GameInfoManager.GetMessage(error.error_code, error.error_message));
                    return;
                }
                Messager.ShowMessage("Fail", "Insufficient gem, purchase more?", () => {
                    if(_onFailPurchaseMoreGem != null)
                    {
                        _onFailPurchaseMoreGem();
                    }
                }, () => {
                    Messager.CloseMessage();
                });
                LoadingPanel.Loading = false;
            }, false);
        }, () => {
            Messager.CloseMessage();
        });
    }
    private void InitItemUI()
    {
        itemName.text = thisItem.name;
        itemDesc.text = thisItem.description;
        itemCost.text = thisItem.gem_cost + " Gems";
        // FirstOrDefault gives 0 when the account does not own the item. Example: with
        // purchase_limit 3 and owned level 2, the entry shows "Level " + (Level + 1) and stays
        // purchasable; at owned level 3 it shows the sprite for Level - 1 and is marked sold out.
        if(Singleton<AccountManager>.Instance.GetAccount().account_item.Where(x => x.id == thisItem.id).Select(x => x.Level).FirstOrDefault() < thisItem.purchase_limit)
        {
            itemLevel.text = "Level " + (thisItem.Level + 1);
            itemImg.sprite = shopManagerInst.GetPlayerArmorInfoSprite(thisItemType, thisItem.Level);
        }
        else
        {
            itemImg.sprite = shopManagerInst.GetPlayerArmorInfoSprite(thisItemType, thisItem.Level - 1);
            itemLevel.text = "Level " + (thisItem.Level);
            soldOutImg.SetActive(true);
            costObj.SetActive(false);
            onPurchaseButton.interactable = false;
        }
        RefreshGemCostUI();
    }
    void RefreshGemCostUI()
    {
        // OnEnable can run before InitializeArmorItem, when thisItem is still null, so nothing is
        // coloured until both the item and the account exist.
        if(thisItem == null || Singleton<AccountManager>.Instance.GetAccount() == null)
        {
            return;
        }
        // gem_cost is a string; int.Parse throws if it is not a whole number.
        if(Singleton<AccountManager>.Instance.GetAccount().gem_balance < int.Parse(thisItem.gem_cost))
        {
            itemCost.color = Color.red;
        }
        else
        {
            itemCost.color = Color.white;
        }
    }
    /// <summary>
    /// Fetches the store list again and rebuilds the UI from the entry whose id matches this item,
    /// so the level and sold-out state reflect the purchase. Errors are ignored.
    /// </summary>
    private void RefreshUI()
    {
        MelrevexAPI.CreateAPI().GetStoreItemList((StoreCharacterJSON result) => {
            for (var i = 0; i < result.data.store.Count; i++)
            {
                if (result.data.store[i].id == thisItem.id)
                {
                    thisItem = result.data.store[i];
                    InitItemUI();
                    return;
                }
            }
        }, (API_Error error) => {
        });
    }
}
