/*
 * A UI slot that holds one Item, accepts only listed item types, and keeps its image, durability
 * bar and the shared item texts in step with its content. InsertItem links item and slot both
 * ways. When the slot belongs to equipped gear, InsertItem also attaches a matching rune to that
 * gear; RemoveItem detaches it again and, for weapon or armor slots, first clears the child rune
 * slots. UpdateSlotUI is the common refresh path, used by insert, remove, Awake and
 * Item.HandleDurability. Select and submit events from the Unity EventSystem go to
 * InventoryController.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class ItemSlot : MonoBehaviour, ISelectHandler, ISubmitHandler
{
    /// <summary>
    /// Copied onto each inserted item's slotId.
    /// </summary>
    [MinValue(0)]
    public int slotId;
    /// <summary>
    /// OnSubmit checks this; when false, a submit only plays the cancel sound.
    /// </summary>
    public bool isPickable = true;
    public Item currentItem;
    /// <summary>
    /// The equipped item that a rune in this slot was attached to; InsertItem sets it.
    /// </summary>
    public Item parentItem;
    public bool isLocked = false;
    public Image itemImageUI;
    /// <summary>
    /// InsertItem rejects any other type, and CanContainWeaponOrArmor reads it, so it must not be
    /// null.
    /// </summary>
    public List<ItemType> allowedItemTypes;
    /// <summary>
    /// Chooses which equipped item of the current inventory system a rune placed here attaches to;
    /// None attaches nothing.
    /// </summary>
    public ParentEquipmentType parentEquipmentType = ParentEquipmentType.None;
    /// <summary>
    /// Rune slots that belong to this weapon or armor slot; they are emptied and disabled when the
    /// gear is removed, and they are refreshed with it.
    /// </summary>
    public List<ItemSlot> childRuneItemSlots;
    public Button button;
    public Sprite slotDefaultSprite;
    public Slider itemDurabilitySlider;

    /// <summary>
    /// Caches the Button, the slot's own Image sprite as its default and the first child Slider,
    /// then refreshes the UI so the slot starts out showing its content.
    /// GetComponent&lt;Image&gt;() must find an Image on this object.
    /// </summary>
    void Awake()
    {
        button = GetComponent<Button>();
        slotDefaultSprite = GetComponent<Image>().sprite;
        itemDurabilitySlider = GetComponentInChildren<Slider>();
        UpdateSlotUI();
    }

    /// <summary>
    /// Inserts a generic item on the item slot.
    /// </summary>
    /// <param name="item"></param>
    /// <returns>If it succeeded or failed.</returns>
    public bool InsertItem(Item item)
    {
        //check if slot can contain it
        if (!allowedItemTypes.Contains(item.itemType)) return false;

        // Two-way link: the item learns its slot id and slot, so durability changes can refresh
        // this slot.
        currentItem = item;
        currentItem.slotId = slotId;
        currentItem.itemSlot = this;

        // Items without a rune leave both components null and only fill the slot; for a rune, the
        // switch uses WeaponRune for weapon parents and ArmorRune for Armor.
        WeaponRune weaponRuneTryComponent = currentItem.gameObject.GetComponent<WeaponRune>();
        ArmorRune armorRuneTryComponent = currentItem.gameObject.GetComponent<ArmorRune>();

        switch (parentEquipmentType)
        {
            case ParentEquipmentType.MeleeWeapon:
                // The rune attaches only when a weapon of this kind is equipped; otherwise the
                // slot still holds it and parentItem keeps its old value.
                if (weaponRuneTryComponent != null && Singleton<InventoryController>.Instance.currentInventorySystem.EquippedMeleeWeapon != null)
                {
                    //Insert Item sends parents
                    Singleton<InventoryController>.Instance.currentInventorySystem.EquippedMeleeWeapon.AddRune(weaponRuneTryComponent.gameObject, addingRuneThroughParentWeapon: true);
                    parentItem = Singleton<InventoryController>.Instance.currentInventorySystem.EquippedMeleeWeapon;
                }
                break;
            case ParentEquipmentType.RangedWeapon:
                if (weaponRuneTryComponent != null && Singleton<InventoryController>.Instance.currentInventorySystem.EquippedRangedWeapon != null)
                {
                    //Insert Item sends parents
                    Singleton<InventoryController>.Instance.currentInventorySystem.EquippedRangedWeapon.AddRune(weaponRuneTryComponent.gameObject, addingRuneThroughParentWeapon: true);
                    parentItem = Singleton<InventoryController>.Instance.currentInventorySystem.EquippedRangedWeapon;
                }
                break;
            case ParentEquipmentType.SpecialWeapon:
                if (weaponRuneTryComponent != null && Singleton<InventoryController>.Instance.currentInventorySystem.EquippedSpecialWeapon != null)
                {
                    //Insert Item sends parents
                    Singleton<InventoryController>.Instance.currentInventorySystem.EquippedSpecialWeapon.AddRune(weaponRuneTryComponent.gameObject, addingRuneThroughParentWeapon: true);
                    parentItem = Singleton<InventoryController>.Instance.currentInventorySystem.EquippedSpecialWeapon;
                }
                break;
            case ParentEquipmentType.Armor:
                if (armorRuneTryComponent != null && Singleton<InventoryController>.Instance.currentInventorySystem.EquippedArmor != null)
                {
                    //Insert Item sends parents
                    Singleton<InventoryController>.Instance.currentInventorySystem.EquippedArmor.AddRune(armorRuneTryComponent.gameObject);
                    parentItem = Singleton<InventoryController>.Instance.currentInventorySystem.EquippedArmor;
                }
                break;
        }

        // A filled slot becomes selectable again; RemoveItem disables child rune slots.
        button.interactable = true;

        UpdateSlotUI();

        // Success means only that the type was allowed, whether or not a parent item took the
        // rune.
        return true;
    }

    /// <summary>
    /// Removes item from the item slot.
    /// </summary>
    public void RemoveItem()
    {
        // Weapon or armor slot: its child runes are destroyed and detached first, then the gear
        // itself. Each child's RemoveItem runs its own switch, which detaches that rune from the
        // equipped item.
        if (currentItem != null && CanContainWeaponOrArmor())
        {
            childRuneItemSlots.ForEach(itemSlot =>
            {
                if (itemSlot.currentItem != null)
                {
                    // Unity's Destroy takes effect at the end of the frame, so the child's
                    // RemoveItem can still read this item's rune components.
                    Destroy(itemSlot.currentItem.gameObject);
                    itemSlot.RemoveItem();
                }

                // Every child slot is disabled, empty or not, because its parent gear is gone.
                itemSlot.button.interactable = false;
            });

            Destroy(currentItem.gameObject);
        }

        WeaponRune weaponRuneTryComponent = null;
        ArmorRune armorRuneTryComponent = null;

        // The same deferred Destroy lets GetComponent still work after the gear was destroyed
        // above; an empty slot leaves both null, so only the UI refreshes.
        if (currentItem != null)
        {
            weaponRuneTryComponent = currentItem.GetComponent<WeaponRune>();
            armorRuneTryComponent = currentItem.GetComponent<ArmorRune>();
        }

        switch (parentEquipmentType)
        {
            case ParentEquipmentType.MeleeWeapon:
                if (weaponRuneTryComponent != null)
                {
                    // Mirrors InsertItem: the rune is taken off the equipped melee weapon through
                    // the parent, with the flag set to true.
                    Singleton<InventoryController>.Instance.currentInventorySystem.EquippedMeleeWeapon.RemoveRune(weaponRuneTryComponent.gameObject, true);
                }
                break;
            case ParentEquipmentType.RangedWeapon:
                if (weaponRuneTryComponent != null)
                {
                    Singleton<InventoryController>.Instance.currentInventorySystem.EquippedRangedWeapon.RemoveRune(weaponRuneTryComponent.gameObject, true);
                }
                break;
            case ParentEquipmentType.SpecialWeapon:
                if (weaponRuneTryComponent != null)
                {
                    Singleton<InventoryController>.Instance.currentInventorySystem.EquippedSpecialWeapon.RemoveRune(weaponRuneTryComponent.gameObject, true);
                }
                break;
            case ParentEquipmentType.Armor:
                if (armorRuneTryComponent != null)
                {
                    Singleton<InventoryController>.Instance.currentInventorySystem.EquippedArmor.RemoveRune(armorRuneTryComponent.gameObject);
                }
                break;
        }

        // Only the slot's side of the link is cleared; the item keeps its slotId and itemSlot
        // values.
        currentItem = null;

        UpdateSlotUI();
    }

    /// <summary>
    /// Defines if this slot can contain weapons / armors.
    /// </summary>
    /// <returns></returns>
    public bool CanContainWeaponOrArmor()
    {
        // Any one of the four gear types is enough to make this a parent slot.
        if (allowedItemTypes.Contains(ItemType.Armor) || allowedItemTypes.Contains(ItemType.MeleeWeapon) ||
            allowedItemTypes.Contains(ItemType.RangedWeapon) || allowedItemTypes.Contains(ItemType.SpecialWeapon))
        {
            return true;
        }

        return false;
    }

    bool CanContainRunes()
    {
        if(allowedItemTypes.Contains(ItemType.ArmorRune) || allowedItemTypes.Contains(ItemType.WeaponRune))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Updates item slot ui.
    /// </summary>
    public void UpdateSlotUI()
    {
        // The potion check runs before the early return below, so slots without an image still
        // update the potion icons.
        UpdatePotionUI();

        // Without an image, the rune slots and item texts are also skipped.
        if (itemImageUI == null) return;

        if (currentItem != null)
        {
            // The sprite is read from the item's SpriteRenderer component; SetNativeSize sizes the
            // image to the sprite's pixel size.
            itemImageUI.sprite = currentItem.GetComponent<SpriteRenderer>().sprite;
            itemImageUI.SetNativeSize();
            itemImageUI.enabled = true;

            if (itemDurabilitySlider != null)
            {
                if (currentItem.breakable)
                {
                    // For example, 3 of 12 durability sets 0.25; items that can't break always
                    // show full.
                    itemDurabilitySlider.value = (currentItem.currentDurability / currentItem.maxDurability);
                }
                else
                {
                    itemDurabilitySlider.value = 1;
                }
            }
        }
        else
        {
            itemImageUI.sprite = null;
            itemImageUI.enabled = false;

            if (itemDurabilitySlider != null)
            {
                itemDurabilitySlider.value = 1;
            }
        }

        // The child slots refresh first, and each fills the shared texts, so this slot's
        // FillItemTexts call below decides what is finally shown.
        UpdateRuneSlotUI(); 
        FillItemTexts();
    }

    public void UpdateRuneSlotUI()
    {
        if(CanContainWeaponOrArmor())
        {
            childRuneItemSlots.ForEach(itemSlot =>
            {
                itemSlot.UpdateSlotUI();
            });
        }
    }

    void UpdatePotionUI()
    {
        // Scans every slot of the current inventory, not just this one. Each icon is turned on as
        // soon as a potion of that kind is found, and turned off after the loop only if none was
        // found. A health potion anywhere keeps its icon on even when this slot is empty.
        bool hasHealthPotion = false;
        bool hasStaminaPotion = false;
        bool hasEnergyPotion = false;

        foreach (ItemSlot itemSlot in Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots)
        {
            if (itemSlot.currentItem != null && itemSlot.currentItem.GetComponent<HealthPotion>() != null)
            {
                hasHealthPotion = true;
                Singleton<CanvasController>.Instance.UIHealthPotion.SetActive(true);
            }

            if (itemSlot.currentItem != null && itemSlot.currentItem.GetComponent<StaminaPotion>() != null)
            {
                hasStaminaPotion = true;
                Singleton<CanvasController>.Instance.UIStaminaPotion.SetActive(true);
            }

            if (itemSlot.currentItem != null && itemSlot.currentItem.GetComponent<EnergyPotion>() != null)
            {
                hasEnergyPotion = true;
                Singleton<CanvasController>.Instance.UIEnergyPotion.SetActive(true);
            }
        }

        if (!hasHealthPotion) Singleton<CanvasController>.Instance.UIHealthPotion.SetActive(false);
        if (!hasStaminaPotion) Singleton<CanvasController>.Instance.UIStaminaPotion.SetActive(false);
        if (!hasEnergyPotion) Singleton<CanvasController>.Instance.UIEnergyPotion.SetActive(false);
    }

    /// <summary>
    /// The name and description fields belong to InventoryController and are shared by every slot,
    /// so the last caller's item is what shows. The description comes from GetItemDescription, not
    /// straight from the item.
    /// </summary>
    public void FillItemTexts()
    {
        if(currentItem != null)
        {
            Singleton<InventoryController>.Instance.itemName.text = currentItem.itemName;
            Singleton<InventoryController>.Instance.itemDescription.text = Singleton<InventoryController>.Instance.GetItemDescription(currentItem);
        }
        else
        {
            Singleton<InventoryController>.Instance.ClearItemTexts();
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Records focus for InventoryController and plays the move sound on every selection, empty
        // slots included.
        Singleton<InventoryController>.Instance.lastSelectedItemSlot = this;
        Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.menuMoveSFX);

        if (currentItem != null)
        {
            FillItemTexts();
        }
        else
        {
            Singleton<InventoryController>.Instance.ClearItemTexts();
        }
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if(isPickable)
        {
            // The action itself is left to InventoryController, which receives this slot.
            Singleton<InventoryController>.Instance.ItemSlotButtonPressed(this);
            Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.menuSelectSFX);
        }
        else
        {
            Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.menuCancelSFX);
        }
    }
}
