/*
 * Runs the shop scene: it loads gem packs, armor and potions from the server into three scrollable
 * lists, shows the gem balance and the player avatar, and switches between tabs. Start turns the
 * loading panel on, calls Initialize, and starts a coroutine that turns the panel off once
 * currentLoadingCount reaches closeLoadingCount (2). Initialize requests the gem store, builds the
 * in-app store, spawns gem entries and then chains to InitShopArmorPot for the item store. On the
 * normal path each of the two requests adds one to the counter. Purchase callbacks refresh the
 * displayed gem balance from AccountManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PelleVio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class ShopManager : AbstractShareUIPanel<ShopManager>
{
    public enum ShopType { ARMOR, HORSE, POTION, GEM};

    [SerializeField]
    private PlayerArmorStaticData loadedArmorData;
    [SerializeField]
    private PlayerItemsStaticData loadedItemsData;
    
    [SerializeField]
    private Toggle gemToggle;

    [SerializeField]
    private ToggleButton armorTabToggle;
    [SerializeField]
    private ToggleButton gemTabToggle;

    [SerializeField]
    private S_CombineCharacterModelOnly playerAvatarModel;
    [SerializeField]
    private Transform playerAvatarSpawnPoint;

    [SerializeField]
    private ScrollRect thisScrollRect;

    [SerializeField]
    private RectTransform potionContent, armorContent, gemContent;

    [SerializeField]
    private GameObject armorShopChildPrefab, potionShopChildPrefab, GemShopChildPref;

    [SerializeField]
    private Text title, gemText;

    /// <summary>
    /// remind one more child game object to add ++
    /// </summary>
    private int closeLoadingCount = 2;
    /// <summary>
    /// Loading panel count up to remind one more child game object to add
    /// </summary>
    private int currentLoadingCount;

    /// <summary>
    /// The current avatar copy. RefreshCharacterModel destroys it before spawning a new one, so
    /// only one avatar stays under the spawn point.
    /// </summary>
    private GameObject playerAvatarModelInst;

    private string tempTitle;
    private string tempMessage;

    protected override void CleanUpPanel()
    {

    }

    private void Start()
    {
        // The panel stays up until IEStartLoadingCount sees both server requests counted.
        LoadingPanel.Loading = true;
        Initialize();

        gemText.text = AccountManager.Instance.GetAccount().gem_balance.ToString();

        SpawnCharacterModel();
        StartCoroutine(IEStartLoadingCount());

    }

    private void Update()
    {
        // Escape is ignored while a scene transition is running, so a second scene switch isn't
        // started.
        if (Input.GetKeyDown((KeyCode.Escape)) && C_GameManager.Instance.loadingTransition == null)
            GoToMainMenu();

    }
    private void PurchaseGemCompleteCallback(InAppPurchaseGemJSON result)
    {
        // The balance from the server response is saved to the account first, so the label reads
        // the updated value.
        AccountManager.Instance.SetGem(result.data.gem_balance);
        gemText.text = AccountManager.Instance.GetAccount().gem_balance.ToString();
        ClosePanel();
        Messager.ShowMessage("Purchase Success!", "Purchase gem success.", () =>
        {
            Messager.CloseMessage();
        }, null);
    }

    private void PurchasePotionCompleteCallback()
    {
        gemText.text = AccountManager.Instance.GetAccount().gem_balance.ToString();
    }

    private void PurchaseGemFailedCallback(API_Error error)
    {
        // A null error shows no message.
        if (error != null)
        {
            Messager.ShowMessage("In App Purchase", "Error encountered : " + error.error_code + "\nRetry?", () =>
            {
                Messager.CloseMessage();
            }, null);
        }
    }

    private void Awake()
    {

    }

    private void InitShopArmorPot()
    {
        MelrevexAPI.CreateAPI().GetStoreItemList(result =>
        {
            for (int i = 0; i < result.data.store.Count; i++)
            {
                // Enum.Parse throws on a category string that PlayerItemCategory doesn't define.
                // Categories other than ARMOR and POTION are parsed but get no entry.
                PlayerItemCategory tempCategory = (PlayerItemCategory)Enum.Parse(typeof(PlayerItemCategory), result.data.store[i].category);
                if (tempCategory == PlayerItemCategory.ARMOR)
                {
                    // Armor entries receive RefreshCharacterModel as their first callback, so the
                    // avatar is rebuilt after a purchase. Their second callback switches to the
                    // gem tab.
                    Instantiate(armorShopChildPrefab, armorContent.gameObject.transform)
                        .GetComponent<S_ShopArmor>()
                        .InitializeArmorItem(this, result.data.store[i], RefreshCharacterModel, () =>
                        {
                            OpenGemPanel();
                        });

                }
                else if (tempCategory == PlayerItemCategory.POTION)
                {
                    Instantiate(potionShopChildPrefab, potionContent.gameObject.transform)
                        .GetComponent<S_ShopPotions>()
                        .InitializePotionItem(this, result.data.store[i], PurchasePotionCompleteCallback, () =>
                        {
                            OpenGemPanel();
                        });

                }
            }

            // Counted only after all entries are spawned. A shop opened from a gem click jumps
            // straight to the gem tab.
            AddLoadingCounter();
            if (AccountManager.Instance.enterShopFromGemClick)
            {
                OpenGemPanel();
            }


        }, fail =>
        {
            AddLoadingCounter();
        });
    }

    private void OpenGemPanel()
    {
        // OpenToggleTab shows the gem list, and the toggles are set to match so the tab buttons
        // agree with the visible content.
        OpenToggleTab("GEM");
        armorTabToggle.Toggle(false);
        gemToggle.isOn = true;
        gemTabToggle.Toggle(true);
    }
    private void AddLoadingCounter() { currentLoadingCount++; }

    protected override void Initialize()
    {
        MelrevexAPI.CreateAPI().GetGemStore(result =>
        {
            AddLoadingCounter();
            // An empty gem store skips building the in-app store and goes straight to armor and
            // potions.
            if (result.data.store.Count > 0)
            {
                InAppPurchaseManager.Instance.ConstructStore(result.data.store, () =>
                     {
                         foreach (GemInfo gem in result.data.store)
                         {
                             AbstractGemShopEntry entry = UnityEngine.Object.Instantiate(GemShopChildPref, gemContent).GetComponent<AbstractGemShopEntry>();
                             entry.Setup(gem, PurchaseGemCompleteCallback, PurchaseGemFailedCallback);
                             entry.transform.localScale = Vector3.one;
                         }
                         // The item store is requested only after the in-app store is built and
                         // its gem entries exist, so the two loads run one after the other.
                         InitShopArmorPot();
                     }, error =>
                     {
                         // The retry button reruns Initialize, which sends the request again and
                         // adds to the counter again. The other button closes the panel.
                         AddLoadingCounter();
                         Messager.ShowMessage("Shop", "Something went wrong, please try again later. Sorry for any inconveniences caused.", () =>
                         {
                             Initialize();
                         }, () =>
                         {
                             Messager.CloseMessage();
                             ClosePanel();
                         });
                     });

            }
            else
            {
                InitShopArmorPot();
            }
        }, error =>
        {
            AddLoadingCounter();
            Messager.ShowMessage("Shop", "Something went wrong, please try again later. Sorry for any inconveniences caused.", () =>
            {
                Initialize();
            }, () =>
            {
                Messager.CloseMessage();
                ClosePanel();
            });
        });
    }

    /// <summary>
    /// Linear search by item type and then by level. Returns null when no match exists.
    /// </summary>
    public Sprite GetPlayerArmorInfoSprite(PlayerItemType _itemType, int _level)
    {
        for (int i = 0; i < loadedArmorData.playerArmorArr.Length; i++)
        {
            if (_itemType == loadedArmorData.playerArmorArr[i].playerItemType)
            {
                for (int j = 0; j < loadedArmorData.playerArmorArr[i].armorLevelProgress.Length; j++)
                {
                    if (loadedArmorData.playerArmorArr[i].armorLevelProgress[j].level == _level)
                    {
                        return loadedArmorData.playerArmorArr[i].armorLevelProgress[j].itemSprite;
                    }
                }
            }
        }
        return null;
    }

    public PlayerItemsInfo GetPlayerItemInfo(PlayerItemType _itemType)
    {
        // Loads the asset from Resources when the inspector field was left empty.
        if (loadedItemsData == null)
        {
            Debug.Log("Init Player Item Info");
            loadedItemsData = Resources.Load<PlayerItemsStaticData>("PlayerItemsStaticData");
        }

        for (int i = 0; i < loadedItemsData.itemInfoArray.Length; i++)
        {
            if (_itemType == loadedItemsData.itemInfoArray[i].itemType)
            {
                return loadedItemsData.itemInfoArray[i];
            }
        }
        return null;
    }

    public void RefreshCharacterModel()
    {
        gemText.text = AccountManager.Instance.GetAccount().gem_balance.ToString();

        if (playerAvatarModelInst != null)
        {
            GameObject.Destroy(playerAvatarModelInst);
        }
        SpawnCharacterModel();
    }

    public void SpawnCharacterModel()
    {
        // Spawns a copy of the avatar prefab's GameObject as a child of the spawn point.
        playerAvatarModelInst = Instantiate(playerAvatarModel.gameObject, playerAvatarSpawnPoint);
    }

    public void GoToMainMenu()
    {
        // Returns to the menu with a one-second image fade and a fake loading progress.
        C_GameManager.Instance.SwitchScene("Menu Scene"
        , new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f)
        , C_GameManager.Instance.FakeLoad(0, 0.5f, 1f));

    }

    public void OpenToggleTab(string _enumString)
    {
        var toggleType = ToggleButton.ToggleType.ARMOR;

        potionContent.gameObject.SetActive(false);
        gemContent.gameObject.SetActive(false);
        armorContent.gameObject.SetActive(false);

        // A string that doesn't parse logs an error and keeps the ARMOR default.
        try
        {
            toggleType = (ToggleButton.ToggleType)Enum.Parse(typeof(ToggleButton.ToggleType), _enumString);
        }
        catch (Exception)
        {
            Debug.LogErrorFormat("Parse: Can't convert {0} to enum, please check the spelling ", _enumString);
        }

        switch (toggleType)
        {
            case ToggleButton.ToggleType.ARMOR:
                armorContent.gameObject.SetActive(true);
                thisScrollRect.content = armorContent;
                title.text = "Equipment";
                break;
            case ToggleButton.ToggleType.POTION:
                potionContent.gameObject.SetActive(true);
                thisScrollRect.content = potionContent;
                title.text = "Potion";
                break;
            case ToggleButton.ToggleType.GEM:
                gemContent.gameObject.SetActive(true);
                thisScrollRect.content = gemContent;
                title.text = "Gem";
                break;
            // This branch shows armor but leaves the scroll rect's content unchanged.
            default:
                armorContent.gameObject.SetActive(true);
                title.text = "Armor";
                break;
        }
    }

    public static void Filter(ToggleButton.ToggleType type)
    {

    }

    private IEnumerator IEStartLoadingCount()
    {
        // Checks once per frame until the required number of loads has been counted.
        while (currentLoadingCount < closeLoadingCount)
            yield return null;

        LoadingPanel.Loading = false;
    }
}
