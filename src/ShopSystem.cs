/*
 * Runs an interactable shop. When the character interacts, it rebuilds one UI slot per database
 * item, sorted by unlock price, opens the shared canvas panel and starts two coroutines that poll
 * each frame. One closes the panel on "RangedAttack". The other handles "Interact" presses while
 * the panel stays open. In BossCoin mode each press moves one coin into the selected item's paid
 * amount and saves that amount in the player profile under the item name. In Gold mode a press
 * adds the item prefab to the character's inventory and charges the purchase price only if that
 * add succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ShopSystem : InteractItem
{
    public ShopType shopType;
    public string shopName;
    public GameObject shopPanel;
    public GameObject shopUI;
    public GameObject controlInfoUI;
    public GameObject selectElementUI;
    public GameObject assignElementUI;
    public GameObject closeElementUI;
    public TextMeshProUGUI selectElementUIText;
    public TextMeshProUGUI assignElementUIText;
    public TextMeshProUGUI closeElementUIText;
    /// <summary>
    /// These three are private. GetReferences fills the panel and parent fields from the canvas,
    /// and loads the slot prefab from Resources.
    /// </summary>
    GameObject shopNamePanel;
    GameObject shopItemSlotsParent;
    GameObject shopItemSlotPrefab;
    /// <summary>
    /// Selects which branch of CheckForPay handles an "Interact" press. Types other than BossCoin
    /// and Gold do nothing.
    /// </summary>
    public PaymentType paymentType = PaymentType.BossCoin;
    public TextMeshProUGUI shopNameTextUI;
    public TextMeshProUGUI shopItemNameTextUI;
    public TextMeshProUGUI shopItemDescriptionTextUI;
    public TextMeshProUGUI shopItemPriceTextUI;

    public Scrollbar descriptionScrollbar;
    public Slider shopItemProgress;
    public Image paymentTypeIcon;
    [HideInInspector]
    public bool isShopPanelOpened;

    /// <summary>
    /// Rebuilt by PopulateShop from new ShopItem objects with copied fields, so raising payed here
    /// does not write back into the database asset's entries.
    /// </summary>
    public List<ShopItem> shopItems = new List<ShopItem>();
    [SerializeField]
    public ShopDatabaseGO shopItemsDB;
    public List<ShopSlot> shopSlots = new List<ShopSlot>();
    Character character;
    /// <summary>
    /// Target of every payment and save. Both payment branches and SaveItemUnlockProgress skip the
    /// action while this or its shopItem is null.
    /// </summary>
    public ShopSlot currentlySelectedSlot;

    void Awake()
    {
        // Awake runs before Start, so an object disabled here never reaches GetReferences.
        BlueprintMachineSpecific();
    }
    void Start()
    {
        // References must be filled first, because CloseShopPanel uses shopPanel.
        GetReferences();
        // Hides the panel until the first interaction and clears any slots.
        CloseShopPanel();
    }

    public override void Interact(Character character)
    {
        OnInteract.Invoke();
        PlayerInteractionController.Instance.cloudBulb.GetComponent<InteractCloud>().HideCloud();
        this.character = character;
        // Registers this instance as the shop the ShopController currently points at.
        ShopController.Instance.shopSystem = this;
        OpenShopPanel();
        // Both coroutines run side by side. CheckForPay's loop ends on its next frame after
        // CloseShopPanel clears isShopPanelOpened.
        StartCoroutine(CheckForClose());
        StartCoroutine(CheckForPay());
    }

    IEnumerator CheckForClose()
    {
        // GetButtonDown is true only on the frame of the press, so the loop checks once per frame.
        while (!character.player.GetButtonDown("RangedAttack"))
        {
            yield return null;
        }

        CloseShopPanel();
    }

    IEnumerator CheckForPay()
    {
        while (isShopPanelOpened)
        {
            if (character.player.GetButtonDown("Interact"))
            {
                switch (paymentType)
                {
                    case PaymentType.BossCoin:
                        // Requires a selected item, at least one coin and payed below unlockPrice.
                        // Example: unlockPrice 3 and payed 2 gives payed 3 and one coin fewer, and
                        // a later press fails the check and takes nothing.
                        if (currentlySelectedSlot != null && currentlySelectedSlot.shopItem != null && BossCoinController.Instance.BossCoins >= 1 && currentlySelectedSlot.shopItem.payed < currentlySelectedSlot.shopItem.unlockPrice)
                        {
                            currentlySelectedSlot.shopItem.payed += 1;
                            BossCoinController.Instance.BossCoins -= 1;
                            currentlySelectedSlot.UpdateUI();
                            // Runs after the increment, so the profile stores the new paid amount.
                            SaveItemUnlockProgress();
                            if (shopType == ShopType.Perk)
                            {
                                // Each coin put into a Perk or Blueprint item adds one point to
                                // that shop type's achievement.
                                PlayerProfileController.Instance.AddPointToAchivement("Ducky", 1, string.Empty);
                            }
                            if (shopType == ShopType.Blueprint)
                            {
                                PlayerProfileController.Instance.AddPointToAchivement("Spare change", 1, string.Empty);
                            }
                            SoundController.Instance.PlaySFX(GameController.Instance.config.sounds.menuSelectSFX);
                        }

                        break;
                    case PaymentType.Gold:
                        // Enough gold is checked first, but gold is removed only once
                        // AddItemToBuyer reports success. A failed add plays the cancel sound, and
                        // too little gold plays nothing.
                        if (currentlySelectedSlot != null && currentlySelectedSlot.shopItem != null && GoldController.Instance.GetGold() >= currentlySelectedSlot.shopItem.purchasePrice)
                        {
                            if (AddItemToBuyer()){
                                GoldController.Instance.RemoveGold(currentlySelectedSlot.shopItem.purchasePrice);
                                currentlySelectedSlot.UpdateUI();
                                SoundController.Instance.PlaySFX(GameController.Instance.config.sounds.menuSelectSFX);
                            }
                            else{
                                SoundController.Instance.PlaySFX(GameController.Instance.config.sounds.menuCancelSFX);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            yield return null;
        }
    }
    void GetReferences()
    {
        // Every lookup goes by path under the object named "_Canvas". A renamed node makes
        // Transform.Find return null, and the following member access throws.
        shopPanel = GameObject.Find("_Canvas").transform.Find("ShopPanel").gameObject;
        shopNamePanel = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopName").gameObject;
        shopNameTextUI = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopName/ShopNameText").gameObject.GetComponent<TextMeshProUGUI>();
        shopPanel.SetActive(true);
        // Template that PopulateShop instantiates once per item.
        shopItemSlotPrefab = Resources.Load<GameObject>("UI/ShopItemSlot").gameObject;

        shopUI = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI").gameObject;
        controlInfoUI = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/ControlInfo").gameObject;
        selectElementUI = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/ControlInfo/SelectElement").gameObject;
        assignElementUI = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/ControlInfo/AssignCoinElement").gameObject;
        closeElementUI = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/ControlInfo/CloseElement").gameObject;
        selectElementUIText = selectElementUI.transform.Find("InfoText").gameObject.GetComponent<TextMeshProUGUI>();
        assignElementUIText = assignElementUI.transform.Find("InfoText").gameObject.GetComponent<TextMeshProUGUI>();
        closeElementUIText = closeElementUI.transform.Find("InfoText").gameObject.GetComponent<TextMeshProUGUI>();

        shopItemSlotsParent = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/Content/ShopItems/ShopItemSlots").gameObject;

        shopItemNameTextUI = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/Content/Info/ItemName/ItemNameText").GetComponent<TextMeshProUGUI>();
        shopItemDescriptionTextUI = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/Content/Info/ItemDescription/ItemDescriptionText").GetComponent<TextMeshProUGUI>();
        shopItemPriceTextUI = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/Content/Info/ItemPrice/ItemPriceText").GetComponent<TextMeshProUGUI>();
        descriptionScrollbar = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/Content/Info/ItemDescription/Scrollbar").GetComponent<Scrollbar>();
        shopItemProgress = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/Content/Info/ItemPrice/ProgressSlider").GetComponent<Slider>();
        paymentTypeIcon = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/Content/Info/ItemCurrency/ItemCurrency").GetComponent<Image>();
    }
    public void UnlockStartingBlueprints()
    {
        // Writes the selected item's paid amount into the profile with no null check, so
        // currentlySelectedSlot and its shopItem must be set.
        PlayerProfileController.Instance.currentPlayerProfile.progressByShopItem[currentlySelectedSlot.shopItem.itemName] = currentlySelectedSlot.shopItem.payed;
    }
    public void PopulateShop()
    {
        // Old slot objects are destroyed before rebuilding, so reopening does not duplicate slots.
        // Null entries are skipped.
        if(shopSlots != null)
        {
            shopSlots.ForEach(slot => {if(slot != null){Destroy(slot.gameObject);}});
            shopSlots.Clear();
        }
        // Without a database the shop stays empty after the old slots are cleared.
        if(shopItemsDB == null)
        {
            return;
        }
        

        shopItems = new List<ShopItem>();
        for(int j = 0; j < shopItemsDB.shopItems.Count; j++) 
        {
            ShopItem newItem = new ShopItem();
            newItem.id = shopItemsDB.shopItems[j].id;
            newItem.itemDescription = shopItemsDB.shopItems[j].itemDescription;
            newItem.itemName = shopItemsDB.shopItems[j].itemName;
            newItem.itemPrefab = shopItemsDB.shopItems[j].itemPrefab;
            newItem.itemSprite = shopItemsDB.shopItems[j].itemSprite;
            newItem.payed = shopItemsDB.shopItems[j].payed;
            newItem.purchasePrice = shopItemsDB.shopItems[j].purchasePrice;
            newItem.unlockPrice = shopItemsDB.shopItems[j].unlockPrice;
            shopItems.Add(newItem);
        }

        // OrderBy is stable, so items with equal unlockPrice keep database order. Example: prices
        // 5, 2, 5 give 2, the first 5, then the second 5.
        shopItems = shopItems.OrderBy(item => item.unlockPrice).ToList();
        for (int i = 0; i < shopItems.Count; i++)
        {
            GameObject slotObject = GameObject.Instantiate(shopItemSlotPrefab);
            ShopSlot slot = slotObject.GetComponent<ShopSlot>();
            // Passing false keeps the prefab's local layout under the UI parent. Scale is then
            // forced to one.
            slotObject.transform.SetParent(shopItemSlotsParent.transform, false);
            slotObject.transform.localScale = Vector3.one;
            // Slot ids start at 1 for the cheapest item.
            slot.slotId = i + 1;
            slot.shopItem = shopItems[i];
            slot.itemImageUI.enabled = true;
            slot.itemImageUI.sprite = shopItems[i].itemSprite;
            // Saved progress replaces the database payed value when the profile has the item name.
            // Items with an empty name keep the database value.
            if(slot.shopItem != null && !string.IsNullOrEmpty(slot.shopItem.itemName) &&  PlayerProfileController.Instance.currentPlayerProfile.progressByShopItem.ContainsKey(slot.shopItem.itemName))
            {
                slot.shopItem.payed = PlayerProfileController.Instance.currentPlayerProfile.progressByShopItem[slot.shopItem.itemName];
            }
            shopSlots.Add(slot);
        }
    }

    public void OpenShopPanel()
    {
        BuildController.Instance.HideBuildingShop();
        // Rebuilding on each open reloads payed from the profile.
        PopulateShop();
        shopPanel.SetActive(true);
        shopNamePanel.SetActive(true);
        shopNameTextUI.text = shopName;
        isShopPanelOpened = true;
        // Set true while the shop is open. CloseShopPanel sets it back to false.
        CutsceneController.Instance.IsPlayingCutscene = true;

        // Clearing first means the first slot is selected anew, even if it was already the
        // selected object.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(shopSlots.FirstOrDefault().gameObject);

        

        // For a Perk shop, marks the slot whose prefab name matches the active perk prefab's name.
        // The match is by name only.
        if(shopType == ShopType.Perk && PerkController.Instance.activePerkPrefab != null)
        {
            foreach(ShopSlot shopSlot in shopSlots)
            {
                if(PerkController.Instance.activePerkPrefab.name == shopSlot.shopItem.itemPrefab.name)
                {
                    shopSlot.itemActivatedImageUI.enabled = true;
                }
            }
        }

        HandleInfoButtons();
    }

    void HandleInfoButtons()
    {
        // Perk shows all three control hints. Blueprint and Item hide the select hint, and Item
        // labels the action "Buy". Other types leave the hints as they were.
        switch (shopType)
        {
            case ShopType.Perk:
                assignElementUIText.text = "Assign Coin";
                selectElementUI.SetActive(true);
                assignElementUI.SetActive(true);
                closeElementUI.SetActive(true);
                break;
            case ShopType.Blueprint:
                assignElementUIText.text = "Assign Coin";
                selectElementUI.SetActive(false);
                assignElementUI.SetActive(true);
                closeElementUI.SetActive(true);
                break;
            case ShopType.Item:
                assignElementUIText.text = "Buy";
                selectElementUI.SetActive(false);
                assignElementUI.SetActive(true);
                closeElementUI.SetActive(true);
                break;
            default:
                break;
        }
    }

    IEnumerator SelectFirstSlot()
    {
        EventSystem.current.SetSelectedGameObject(null);
        yield return null;
        EventSystem.current.SetSelectedGameObject(shopSlots.FirstOrDefault().gameObject);
    }
    public void CloseShopPanel()
    {
        // Clearing isShopPanelOpened also ends the CheckForPay loop.
        CutsceneController.Instance.IsPlayingCutscene = false;
        if(shopSlots != null)
        {
            shopSlots.ForEach(slot => {if(slot != null){Destroy(slot.gameObject);}});
            shopSlots.Clear();
        }
        shopPanel.SetActive(false);
        isShopPanelOpened = false;
    }

    public override bool CanBeInteracted()
    {
        return true;
    }

    void SaveItemUnlockProgress()
    {
        if(currentlySelectedSlot == null || currentlySelectedSlot.shopItem == null)
        {
            return;
        }

        // Updates the entry when the item name is already present, otherwise adds one. Progress is
        // keyed by item name, so two items with the same name share one entry.
        if(PlayerProfileController.Instance.currentPlayerProfile.progressByShopItem.ContainsKey(currentlySelectedSlot.shopItem.itemName))
        {
            PlayerProfileController.Instance.currentPlayerProfile.progressByShopItem[currentlySelectedSlot.shopItem.itemName] = currentlySelectedSlot.shopItem.payed;
        }
        else
        {
            PlayerProfileController.Instance.currentPlayerProfile.progressByShopItem.Add(currentlySelectedSlot.shopItem.itemName, currentlySelectedSlot.shopItem.payed);
        }
    }
    bool AddItemToBuyer()
    {
        // Any missing link in the chain from slot to Item component returns false, so the Gold
        // branch charges nothing.
        if(currentlySelectedSlot == null || character == null || character.inventorySystem == null || currentlySelectedSlot.shopItem == null || currentlySelectedSlot.shopItem.itemPrefab == null || currentlySelectedSlot.shopItem.itemPrefab.GetComponent<Item>() == null)
        {
            return false;
        }

        return character.inventorySystem.AddItem(currentlySelectedSlot.shopItem.itemPrefab.GetComponent<Item>(), -1, true, ItemSource.Merchant);
    }

    void LoadItemUnlockProgress()
    {

    }

    void BlueprintMachineSpecific()
    {
        // Only scenes mapped to Invasion in the config are gated. In them, fewer than 3 bosses
        // killed disables this object. Example: 2 kills disables it, 3 keeps it.
        if(GameController.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] != GameState.Invasion)
        {
            return;
        }

        if(PlayerProfileController.Instance.currentPlayerProfile.currentBossesKilled < 3)
        {
            gameObject.SetActive(false);
        }
    }
    
    void OnDisable()
    {
        // Stops CheckForClose, CheckForPay and any other coroutine running on this component.
        StopAllCoroutines();
    }
}
