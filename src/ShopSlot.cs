/*
 * Drives one selectable shop UI slot that holds a ShopItem. Selecting the slot through the event
 * system marks it as the shop's current slot, plays a move sound and scrolls to it. It then fills
 * the shared name, description, price and progress widgets on ShopController's shop system.
 * Submitting runs the perk handler and then the blueprint handler before refreshing those widgets.
 * The shop system's shopType decides which handler acts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;
using TMPro;

public class ShopSlot : MonoBehaviour, ISelectHandler, ISubmitHandler
{
    #region Attributes

    [MinValue(1)]
    public int slotId;
    public Image itemImageUI;
    public Image itemActivatedImageUI;
    public ShopItem shopItem;
    #endregion

    #region Initialization

    void Awake()
    {
        SetStartingState();
    }

    void SetStartingState()
    {
        // Shows the item sprite only when one exists; an empty slot keeps its image in the state
        // the scene set.
        if(shopItem == null || shopItem.itemSprite == null) {
        return;
        }

        itemImageUI.enabled = true;
        itemImageUI.sprite = shopItem.itemSprite;
    }
    #endregion

    public void UpdateUI()
    {
        // An empty slot clears the text fields and the progress bar but leaves the payment icon
        // unchanged.
        if (shopItem == null)
        {
            ShopController.Instance.shopSystem.shopItemNameTextUI.text = string.Empty;
            ShopController.Instance.shopSystem.shopItemDescriptionTextUI.text = string.Empty;
            ShopController.Instance.shopSystem.shopItemPriceTextUI.text = string.Empty;

            ShopController.Instance.shopSystem.shopItemProgress.value = 0;
            return;
        }

        ShopController.Instance.shopSystem.shopItemNameTextUI.text = shopItem.itemName;
        ShopController.Instance.shopSystem.shopItemDescriptionTextUI.text = shopItem.itemDescription;
        ShopController.Instance.shopSystem.paymentTypeIcon.sprite = GameController.Instance.config.spriteByPaymentType[ShopController.Instance.shopSystem.paymentType];

        // Non-gold shops show unlock progress: payed 30 of unlockPrice 60 gives a bar at 0.5 and
        // the text 30 / 60.
        if (ShopController.Instance.shopSystem != null && ShopController.Instance.shopSystem.paymentType != PaymentType.Gold)
        {
            ShopController.Instance.shopSystem.shopItemProgress.value = (float)shopItem.payed / (float)shopItem.unlockPrice;
            ShopController.Instance.shopSystem.shopItemPriceTextUI.text = shopItem.payed + " / " + shopItem.unlockPrice;
        }
        else
        {
            // Gold shops replace the item's own description with the inventory's description of
            // its Item component, and show the purchase price.
            ShopController.Instance.shopSystem.shopItemDescriptionTextUI.text = InventoryController.Instance.GetItemDescription(shopItem.itemPrefab.GetComponent<Item>());
            ShopController.Instance.shopSystem.shopItemPriceTextUI.text = shopItem.purchasePrice.ToString();
            ShopController.Instance.shopSystem.shopItemProgress.value = 0;
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        ShopController.Instance.shopSystem.currentlySelectedSlot = this;
        SoundController.Instance.PlaySFX(GameController.Instance.config.sounds.menuMoveSFX);
        ShopController.Instance.SnapTo(gameObject.GetComponent<RectTransform>());
        ShopController.Instance.SlideDescription();
        UpdateUI();
    }

    public void OnSubmit(BaseEventData eventData)
    {
        HandlePerkShopSubmit();
        // Both handlers run on every submit, and outside a blueprint shop the blueprint handler
        // plays the select sound, so a perk shop submit plays it too.
        HandleBlueprintSubmit();

        UpdateUI();
    }

    private void HandlePerkShopSubmit()
    {
        // A perk can be toggled only in a perk shop, and only once the paid amount reaches the
        // unlock price; otherwise the cancel sound plays.
        if(ShopController.Instance.shopSystem.shopType != ShopType.Perk || shopItem == null || shopItem.itemPrefab == null || shopItem.payed < shopItem.unlockPrice)
        {
            SoundController.Instance.PlaySFX(GameController.Instance.config.sounds.menuCancelSFX);
            return;
        }

        Perk selectedPerk = shopItem.itemPrefab.GetComponent<Perk>();
        if(selectedPerk == null)
        {
            SoundController.Instance.PlaySFX(GameController.Instance.config.sounds.menuCancelSFX);
            return;
        }

        // Clears the activated marker on every slot, so at most one marker shows after the toggle
        // below.
        foreach (ShopSlot shopslot in ShopController.Instance.shopSystem.shopSlots)
        {
            if(shopslot == null)
            {
                continue;
            }

            shopslot.itemActivatedImageUI.enabled = false;
        }    
        this.itemActivatedImageUI.enabled = false;    

        // Submitting the already active perk deactivates it. Any other perk becomes active, and
        // its name is stored in the current player profile.
        if (PerkController.Instance.activePerkPrefab == selectedPerk)
        {
            PerkController.Instance.activePerkPrefab = null; 
            this.itemActivatedImageUI.enabled = false;          
        }
        else
        {
            PerkController.Instance.activePerkPrefab = selectedPerk;
            PlayerProfileController.Instance.currentPlayerProfile.lastSelectedPerk = selectedPerk.name;
            this.itemActivatedImageUI.enabled = true;
        }
    }

    private void HandleBlueprintSubmit()
    {
        if (ShopController.Instance.shopSystem.shopType != ShopType.Blueprint || shopItem == null || shopItem.itemPrefab == null)
        {
            SoundController.Instance.PlaySFX(GameController.Instance.config.sounds.menuSelectSFX);
            return;
        }
    }
}
