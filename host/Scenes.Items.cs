using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The items' part of a scene: the inventory panel with its slots, the equipment HUD, the dialogue box,
/// and the hub's merchant, forge and pawn.
/// </summary>
static partial class Scenes
{
    static readonly List<ItemType> BagItemTypes = new List<ItemType> { ItemType.Consumable, ItemType.Usable, ItemType.WeaponRune, ItemType.ArmorRune };
    static readonly ItemType[] EquipmentTypes = { ItemType.MeleeWeapon, ItemType.RangedWeapon, ItemType.SpecialWeapon, ItemType.Armor };

    /// <summary>
    /// The inventory: slots 1-6 hold the bag, 7-9 the relics, then each equipment slot followed by its
    /// three rune slots. Slots lie on a grid (x, -y) so that navigation moves between neighbours, above the
    /// HUD's controls.
    /// </summary>
    static void InventoryPanel(GameObject canvas)
    {
        GameObject inventory = At(canvas, "InventoryPanel");
        inventory.transform.localPosition = new Vector3(0f, 100f);
        inventory.AddComponent<Animator>();
        At(inventory, "InventoryUI/Content/Info/ItemName/ItemNameText").AddComponent<TextMeshProUGUI>();
        At(inventory, "InventoryUI/Content/Info/ItemDescription/ItemDescriptionText").AddComponent<TextMeshProUGUI>();
        GameObject slots = At(inventory, "InventoryUI/Content/ItemSlots");
        int id = 1;
        for (int i = 0; i < 6; i++)
        {
            ItemSlotAt(slots, id++, i, 0, BagItemTypes);
        }
        for (int i = 0; i < 3; i++)
        {
            ItemSlotAt(slots, id++, i, 1, new List<ItemType> { ItemType.Relic });
        }
        for (int row = 0; row < EquipmentTypes.Length; row++)
        {
            ItemType type = EquipmentTypes[row];
            ItemSlot equipment = ItemSlotAt(slots, id++, 7, row, new List<ItemType> { type });
            Make("DurabilitySlider", equipment.gameObject).AddComponent<Slider>();
            equipment.childRuneItemSlots = new List<ItemSlot>();
            for (int i = 0; i < 3; i++)
            {
                ItemSlot rune = ItemSlotAt(slots, id++, 8 + i, row, new List<ItemType> { type == ItemType.Armor ? ItemType.ArmorRune : ItemType.WeaponRune });
                rune.parentEquipmentType = (ParentEquipmentType)System.Enum.Parse(typeof(ParentEquipmentType), type.ToString());
                equipment.childRuneItemSlots.Add(rune);
            }
        }
        inventory.SetActive(false);
    }

    static ItemSlot ItemSlotAt(GameObject parent, int id, int x, int y, List<ItemType> allowedItemTypes)
    {
        GameObject slot = Make("ItemSlot" + id, parent);
        slot.transform.localPosition = new Vector3(x, -y);
        slot.AddComponent<Image>();
        slot.AddComponent<Button>();
        var itemSlot = slot.AddComponent<ItemSlot>();
        itemSlot.slotId = id;
        itemSlot.allowedItemTypes = allowedItemTypes;
        itemSlot.itemImageUI = Make("ItemImage", slot).AddComponent<Image>();
        return itemSlot;
    }

    /// <summary>
    /// The dialogue box: the speaker's name and line, typed out, a mark when Dash goes on, and the
    /// choices, one button each under the template.
    /// </summary>
    static void DialogueUI(GameObject canvas)
    {
        GameObject ui = At(canvas, "DialogueUI");
        ui.transform.localPosition = new Vector3(0f, -100f);
        var dialogue = ui.AddComponent<DialogueUIController>();
        dialogue.skipOnInput = true;
        dialogue.waitForInput = true;
        dialogue.typingSounds = new List<AudioClip>();
        dialogue.subtitlesGroup = At(ui, "Subtitles").AddComponent<RectTransform>();
        dialogue.actorName = Text("ActorName", dialogue.subtitlesGroup.gameObject);
        dialogue.actorSpeech = Text("ActorSpeech", dialogue.subtitlesGroup.gameObject);
        dialogue.actorPortrait = Make("ActorPortrait", dialogue.subtitlesGroup.gameObject).AddComponent<Image>();
        dialogue.waitInputIndicator = At(ui, "Subtitles/WaitInput").AddComponent<RectTransform>();
        dialogue.optionsGroup = At(ui, "Options").AddComponent<RectTransform>();
        GameObject option = At(ui, "Options/Option");
        option.AddComponent<RectTransform>().sizeDelta = new Vector2(100f, 1f);
        dialogue.optionButton = option.AddComponent<Button>();
        Text("Text", option);
    }

    /// <summary>The equipment HUD: an image, a cooldown and a durability bar for each equipped piece.</summary>
    static void EquipmentHUD(GameObject canvas)
    {
        foreach (string piece in new[] { "Melee", "Ranged", "Special", "Armor" })
        {
            string hud = "HUDPanel/" + (piece == "Armor" ? "Armor" : piece + "Weapon") + "HUD/";
            At(canvas, hud + (piece == "Armor" ? "ArmorImage" : piece + "WeaponImage")).AddComponent<Image>();
            At(canvas, hud + piece + "CooldownSlider").AddComponent<Slider>();
            At(canvas, hud + piece + "DurabilitySlider").AddComponent<Slider>();
        }
    }

    /// <summary>
    /// The hub's trade: in a row above the hero's spawn the merchant, the forge and the pawn.
    /// </summary>
    static void ItemsInHub(GameObject canvas)
    {
        var merchant = Board<Merchant>("Merchant", -2.5f);
        merchant.transform.position = new Vector3(-2.5f, 2.5f);
        merchant.shopType = ShopType.Item;
        merchant.shopName = "Merchant";
        merchant.paymentType = PaymentType.Gold;
        merchant.shopItemsDB = Resources.Load<ShopDatabaseGO>("DBs/Merchant");
        merchant.merchantsItemPool = Resources.Load<DatabaseLootDropTableGameObject>("DBs/MerchantItemPool");
        merchant.minNumItems = 3;
        merchant.maxNumItems = 6;
        merchant.rangePricesByItemQuality = PricesByQuality(10f);
        PlaceToDropItems<Forge>("Forge", new Vector3(0f, 2.5f)).OnItemSuccessfullyCraftedEvent = new UnityEvent();
        PlaceToDropItems<Pawn>("Pawn", new Vector3(2.5f, 2.5f)).priceRangeByItemQuality = PricesByQuality(4f);
    }

    /// <summary>Price ranges that double with each step of quality, from the poor ones' lowest price.</summary>
    static Dictionary<ItemQuality, Vector2> PricesByQuality(float poor)
    {
        var prices = new Dictionary<ItemQuality, Vector2>();
        foreach (ItemQuality quality in System.Enum.GetValues(typeof(ItemQuality)))
        {
            prices[quality] = new Vector2(poor, poor * 1.5f);
            poor *= 2f;
        }
        return prices;
    }

    /// <summary>A trigger at position that items dropped on it reach (its body meets their colliders).</summary>
    static T PlaceToDropItems<T>(string name, Vector3 position) where T : Component
    {
        GameObject place = Make(name);
        place.transform.position = position;
        place.AddComponent<BoxCollider2D>().isTrigger = true;
        place.AddComponent<Rigidbody2D>();
        return place.AddComponent<T>();
    }
}
