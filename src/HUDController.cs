/*
 * Keeps the equipment panel of the HUD in step with the four equipment kinds: melee, ranged,
 * special and armor. On Awake it looks up one image, one cooldown slider and one durability slider
 * per kind under the scene's _Canvas object. Callers then push single values through the two
 * per-type update methods, or ask for a full durability refresh. That refresh reads the current
 * inventory system from InventoryController and derives each bar from the item in the first slot
 * that accepts that kind.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HUDController : Singleton<HUDController>
{
    /// <summary>
    /// These are public so they show in the inspector, but GetReferences overwrites all twelve UI
    /// references on Awake, so values set in the editor are replaced.
    /// </summary>
    public Image meleeWeaponHUDImage;
    public Image rangedWeaponHUDImage;
    public Image specialWeaponHUDImage;
    public Image armorHUDImage;

    public Slider meleeWeaponCooldownSlider;
    public Slider rangedWeaponCooldownSlider;
    public Slider specialWeaponCooldownSlider;
    public Slider armorCooldownSlider;

    public Slider meleeWeaponDurabilitySlider;
    public Slider rangedWeaponDurabilitySlider;
    public Slider specialWeaponDurabilitySlider;
    public Slider armorDurabilitySlider;

    /// <summary>
    /// Reassigned from the inventory slots on each full durability refresh and read by it right
    /// after.
    /// </summary>
    private ItemSlot meleeWeaponSlot;
    private ItemSlot rangedWeaponSlot;
    private ItemSlot specialWeaponSlot;
    private ItemSlot armorSlot;

    private void Awake()
    {
        base.Awake();
        GetReferences();
    }

    /// <summary>
    /// Each lookup finds _Canvas again and walks a fixed child path under HUDPanel. The hierarchy
    /// must match these paths exactly, since a missing object makes Find return null and the
    /// GetComponent call then throws.
    /// </summary>
    private void GetReferences()
    {
        meleeWeaponHUDImage = GameObject.Find("_Canvas").transform.Find("HUDPanel/MeleeWeaponHUD/MeleeWeaponImage").GetComponent<Image>();
        rangedWeaponHUDImage = GameObject.Find("_Canvas").transform.Find("HUDPanel/RangedWeaponHUD/RangedWeaponImage").GetComponent<Image>();
        specialWeaponHUDImage = GameObject.Find("_Canvas").transform.Find("HUDPanel/SpecialWeaponHUD/SpecialWeaponImage").GetComponent<Image>();
        armorHUDImage = GameObject.Find("_Canvas").transform.Find("HUDPanel/ArmorHUD/ArmorImage").GetComponent<Image>();
        meleeWeaponCooldownSlider = GameObject.Find("_Canvas").transform.Find("HUDPanel/MeleeWeaponHUD/MeleeCooldownSlider").GetComponent<Slider>();
        rangedWeaponCooldownSlider = GameObject.Find("_Canvas").transform.Find("HUDPanel/RangedWeaponHUD/RangedCooldownSlider").GetComponent<Slider>();
        specialWeaponCooldownSlider = GameObject.Find("_Canvas").transform.Find("HUDPanel/SpecialWeaponHUD/SpecialCooldownSlider").GetComponent<Slider>();
        armorCooldownSlider = GameObject.Find("_Canvas").transform.Find("HUDPanel/ArmorHUD/ArmorCooldownSlider").GetComponent<Slider>();
        meleeWeaponDurabilitySlider = GameObject.Find("_Canvas").transform.Find("HUDPanel/MeleeWeaponHUD/MeleeDurabilitySlider").GetComponent<Slider>();
        rangedWeaponDurabilitySlider = GameObject.Find("_Canvas").transform.Find("HUDPanel/RangedWeaponHUD/RangedDurabilitySlider").GetComponent<Slider>();
        specialWeaponDurabilitySlider = GameObject.Find("_Canvas").transform.Find("HUDPanel/SpecialWeaponHUD/SpecialDurabilitySlider").GetComponent<Slider>();
        armorDurabilitySlider = GameObject.Find("_Canvas").transform.Find("HUDPanel/ArmorHUD/ArmorDurabilitySlider").GetComponent<Slider>();
    }

    /// <summary>
    /// Sets the cooldown bar of one equipment kind to the given value, which the Slider clamps to
    /// its own min and max range. An ItemType outside the four handled cases changes nothing.
    /// </summary>
    public void UpdateItemCooldownSlider(ItemType itemType, float amount)
    {
        switch (itemType)
        {
            case ItemType.MeleeWeapon:
                meleeWeaponCooldownSlider.value = amount;
                break;
            case ItemType.RangedWeapon:
                rangedWeaponCooldownSlider.value = amount;
                break;
            case ItemType.SpecialWeapon:
                specialWeaponCooldownSlider.value = amount;
                break;
            case ItemType.Armor:
                armorCooldownSlider.value = amount;
                break;
        }
    }

    /// <summary>
    /// Same dispatch as the cooldown method but for durability, so a caller can set one bar without
    /// the inventory scan done by the full refresh.
    /// </summary>
    public void UpdateItemDurabilitySlider(ItemType itemType, float amount)
    {
        switch (itemType)
        {
            case ItemType.MeleeWeapon:
                meleeWeaponDurabilitySlider.value = amount;
                break;
            case ItemType.RangedWeapon:
                rangedWeaponDurabilitySlider.value = amount;
                break;
            case ItemType.SpecialWeapon:
                specialWeaponDurabilitySlider.value = amount;
                break;
            case ItemType.Armor:
                armorDurabilitySlider.value = amount;
                break;
        }
    }

    /// <summary>
    /// Recomputes all four durability bars from the live inventory. With no current inventory
    /// system it returns early and leaves every bar as it was.
    /// </summary>
    public void UpdateAllItemDurabilitySlider()
    {
        if(Singleton<InventoryController>.Instance.currentInventorySystem == null)
        {
            return;
        }

        // Takes the first inventory slot whose allowed types include the kind. FirstOrDefault
        // yields null when no slot accepts it, which the checks below treat like an empty slot.
        meleeWeaponSlot = Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots.Where(slot => slot.allowedItemTypes.Contains(ItemType.MeleeWeapon)).FirstOrDefault();
        rangedWeaponSlot = Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots.Where(slot => slot.allowedItemTypes.Contains(ItemType.RangedWeapon)).FirstOrDefault();
        specialWeaponSlot = Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots.Where(slot => slot.allowedItemTypes.Contains(ItemType.SpecialWeapon)).FirstOrDefault();
        armorSlot = Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots.Where(slot => slot.allowedItemTypes.Contains(ItemType.Armor)).FirstOrDefault();


        // Only an equipped breakable item gets a fractional bar, its current durability over its
        // maximum. A missing slot, an empty slot or an unbreakable item shows a full bar of 1.
        if (meleeWeaponSlot != null && meleeWeaponSlot.currentItem != null && meleeWeaponSlot.currentItem.GetComponent<Item>().breakable)
        {
            meleeWeaponDurabilitySlider.value = meleeWeaponSlot.currentItem.GetComponent<Item>().currentDurability / meleeWeaponSlot.currentItem.GetComponent<Item>().maxDurability;
        }
        else
        {
            meleeWeaponDurabilitySlider.value = 1;
        }

        // The ranged, special and armor branches repeat the melee rule with their own slot and
        // slider.
        if (rangedWeaponSlot != null && rangedWeaponSlot.currentItem != null && rangedWeaponSlot.currentItem.GetComponent<Item>().breakable)
        {
            rangedWeaponDurabilitySlider.value = rangedWeaponSlot.currentItem.GetComponent<Item>().currentDurability / rangedWeaponSlot.currentItem.GetComponent<Item>().maxDurability;
        }
        else
        {
            rangedWeaponDurabilitySlider.value = 1;
        }

        if(specialWeaponSlot != null && specialWeaponSlot.currentItem != null && specialWeaponSlot.currentItem.GetComponent<Item>().breakable)
        {
            specialWeaponDurabilitySlider.value = specialWeaponSlot.currentItem.GetComponent<Item>().currentDurability / specialWeaponSlot.currentItem.GetComponent<Item>().maxDurability;
        }
        else
        {
            specialWeaponDurabilitySlider.value = 1;
        }

        if(armorSlot != null && armorSlot.currentItem != null && armorSlot.currentItem.GetComponent<Item>().breakable)
        {
            armorDurabilitySlider.value = armorSlot.currentItem.GetComponent<Item>().currentDurability / armorSlot.currentItem.GetComponent<Item>().maxDurability;
        }
        else
        {
            armorDurabilitySlider.value = 1;
        }
    }
}
