/*
 * A shop slot for one building. On Start it shows the ShopItem's sprite, and when the UI selects
 * it, it writes the item's name and purchase price to the BuildController info panel and, unless
 * locked, becomes the selected slot.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildingShopSlot : MonoBehaviour, ISelectHandler
{
    public int slotId;
    public Image itemImageUI;
    public ShopItem shopItem;
    public bool locked;

    private void Start()
    {
        SetContentImage();
    }

    public void SetContentImage()
    {
        // Without a sprite the image keeps whatever enabled state it already had.
        if (shopItem.itemSprite != null)
        {
            itemImageUI.enabled = true;
            itemImageUI.sprite = shopItem.itemSprite;
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        Singleton<BuildController>.Instance.buildingInfoPanelText.text = shopItem.itemName + " - " + shopItem.purchasePrice.ToString();
        // Locked slots still show their info text but are never made the selected slot.
        if (locked == false)
        {
            Singleton<BuildController>.Instance.selectedBuildingShopSlot = this;
        }
    }
}
