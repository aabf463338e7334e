/*
 * Runs the inventory screen. On Awake it finds the canvas panel, the text fields, the player's
 * inventory and the slot sprites, then gathers and sorts the ItemSlot components, clears their
 * rune sub-slots and refreshes every slot. Slot button presses go through ItemSlotButtonPressed in
 * two clicks: the first click picks a filled slot and the next tries to move that item into an
 * empty slot. currentlyPickedItemSlot holds the pick between the two clicks, and four events
 * report each outcome. The rest builds TextMeshPro rich-text item descriptions by item type and
 * looks up descriptions and sprites by name in the loot drop table.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class InventoryController : Singleton<InventoryController>
{
    public GameObject inventoryPanel;
    public Animator myAnimator;
    /// <summary>
    /// Read by ItemPreviewController, which shows no preview while this is true; nothing in this
    /// class changes it.
    /// </summary>
    public bool isInventoryOpened = false;
    public TextMeshProUGUI itemName;
    public TextMeshProUGUI itemDescription;
    public InventorySystem currentInventorySystem;
    public ItemSlot lastSelectedItemSlot;
    /// <summary>
    /// The slot chosen by the first click and waiting for a drop target; null means no pick is in
    /// progress. Only PickItemSlot sets it, and every DropItem call leaves it null.
    /// </summary>
    public ItemSlot currentlyPickedItemSlot;
    /// <summary>
    /// Both sprites are loaded by name in GetReferences and stay null if Resources/UI has no sprite
    /// with that name.
    /// </summary>
    public Sprite slotNormalSprite;
    public Sprite slotPickedSprite;

    public override void Awake()
    {
        base.Awake();
        // GetReferences must run first because InitInventorySlots uses inventoryPanel and
        // currentInventorySystem, and the UI refresh needs the slot list that InitInventorySlots
        // fills.
        GetReferences();
        InitInventorySlots();
        UpdateInventorUI();
    }

    private void Start()
    {
        // Gives keyboard and gamepad navigation a starting point by selecting the slot whose
        // slotId is 1. That slot must exist, because FirstOrDefault would return null and
        // .gameObject would then throw.
        EventSystem.current.SetSelectedGameObject(currentInventorySystem.inventorySlots.Where(slot => slot.slotId == 1).FirstOrDefault().gameObject);
    }

    private void GetReferences()
    {
        inventoryPanel = GameObject.Find("_Canvas").transform.Find("InventoryPanel").gameObject;
        myAnimator = inventoryPanel.GetComponent<Animator>();
        itemName = GameObject.Find("_Canvas").transform.Find("InventoryPanel/InventoryUI/Content/Info/ItemName/ItemNameText").GetComponent<TextMeshProUGUI>();
        itemDescription = GameObject.Find("_Canvas").transform.Find("InventoryPanel/InventoryUI/Content/Info/ItemDescription/ItemDescriptionText").GetComponent<TextMeshProUGUI>();
        // Needs PlayerController.Instance and its playerGO to be set up when this Awake runs. The
        // inventory system is taken from the player's Character component.
        currentInventorySystem = PlayerController.Instance.playerGO.GetComponent<Character>().inventorySystem;
        // Loads every sprite under a Resources/UI folder. The two slot sprites are then picked out
        // of that set by their asset names.
        var sprites = Resources.LoadAll<Sprite>("UI");     
        slotNormalSprite = sprites.Where(sprite => sprite.name == "transparent_window").FirstOrDefault();
        slotPickedSprite = sprites.Where(sprite => sprite.name == "yellow_border_window").FirstOrDefault();
    }

    private void InitInventorySlots()
    {
        // The panel is switched on briefly because GetComponentsInChildren without includeInactive
        // skips components on inactive objects, so a hidden panel would give an empty list.
        inventoryPanel.SetActive(true);
        currentInventorySystem.inventorySlots = inventoryPanel.transform.GetComponentsInChildren<ItemSlot>().ToList();
        // Sorting by slotId makes list order follow slot ids rather than hierarchy order, so the
        // list stays stable when slots are rearranged in the scene.
        currentInventorySystem.inventorySlots = currentInventorySystem.inventorySlots.OrderBy(x => x.slotId).ToList();
        UpdateRuneSlots();
        inventoryPanel.SetActive(false);
    }

    private void UpdateRuneSlots()
    {
        // Only slots that can hold a weapon or armour have child rune slots. Each of those rune
        // slots is emptied and its button disabled, so no rune can be placed until something turns
        // them on again.
        var inventorySlotsWithRuneSlots = currentInventorySystem.inventorySlots.Where(inventorySlot => inventorySlot.CanContainWeaponOrArmor()).ToList();
        inventorySlotsWithRuneSlots.ForEach(slot => {
            {
                slot.childRuneItemSlots.ForEach(runeItemSlot =>
                {
                    runeItemSlot.RemoveItem();
                    runeItemSlot.GetComponent<Button>().interactable = false;
                });
            }
        });
    }

    public void UpdateInventorUI()
    {
        foreach (ItemSlot itemSlot in currentInventorySystem.inventorySlots)
        {
            // Each slot redraws itself from its own currentItem.
            itemSlot.UpdateSlotUI();
        }
    }

    private bool PickItemSlot(ItemSlot itemSlot)
    {
        bool itemPicked = false;
        // A pick succeeds only when nothing is already picked and the clicked slot holds an item.
        // So a second click while a pick is pending always fails here, and ItemSlotButtonPressed
        // then treats that click as a drop.
        if (currentlyPickedItemSlot == null && itemSlot.currentItem != null)
        {
            currentlyPickedItemSlot = itemSlot;
            itemSlot.GetComponent<Image>().sprite = slotPickedSprite;
            if (onPickItemSuccessEvent != null)
            {
                onPickItemSuccessEvent();
            }
            itemPicked = true;
        }
        else
        {
            if (onPickItemFailEvent != null)
            {
                onPickItemFailEvent();
            }
        }
        return itemPicked;
    }

    private bool DropItem(ItemSlot itemSlot)
    {
        bool itemDropped = false;
        // The item moves only if the picked slot still has an item, the target is empty and
        // InsertItem accepts it. Because of short-circuit evaluation, InsertItem runs last, so the
        // source slot is emptied only after the insert has succeeded.
        if (currentlyPickedItemSlot != null
            && currentlyPickedItemSlot.currentItem != null 
            && itemSlot.currentItem == null
            && itemSlot.InsertItem(currentlyPickedItemSlot.currentItem))
        {
            currentlyPickedItemSlot.RemoveItem();
            // The highlight is undone with the slot's own slotDefaultSprite.
            currentlyPickedItemSlot.GetComponent<Image>().sprite = currentlyPickedItemSlot.slotDefaultSprite;
            currentlyPickedItemSlot = null;
            if (onDropItemSuccessEvent != null)
            {
                onDropItemSuccessEvent();
            }
            itemDropped = true;
        }
        else
        {
            // A failed drop still cancels the pick and removes its highlight. Clicking the picked
            // slot again is one such case: the target is not empty, so the pick is simply
            // released.
            if (currentlyPickedItemSlot != null)
            {
                currentlyPickedItemSlot.GetComponent<Image>().sprite = currentlyPickedItemSlot.slotDefaultSprite;
            }
            currentlyPickedItemSlot = null;
            if (currentlyPickedItemSlot != null)
            {
                itemSlot.GetComponent<Image>().sprite = currentlyPickedItemSlot.slotDefaultSprite;
            }
            if (onDropItemFailEvent != null)
            {
                onDropItemFailEvent();
            }
        }
        return itemDropped;
    }

    /// <summary>
    /// Subscribers are called with no arguments, and each event is raised only after a null check,
    /// so having no subscribers is allowed.
    /// </summary>
    public delegate void OnPickItemSuccess();
    public event OnPickItemSuccess onPickItemSuccessEvent;

    public delegate void OnPickItemFail();
    public event OnPickItemFail onPickItemFailEvent;

    public delegate void OnDropItemSuccess();
    public event OnDropItemSuccess onDropItemSuccessEvent;

    public delegate void OnDropItemFail();
    public event OnDropItemFail onDropItemFailEvent;

    #region Item Description
    public void ClearItemTexts()
    {
        // Clears the item name and description fields on the singleton instance.
        Singleton<InventoryController>.Instance.itemName.text = string.Empty;
        Singleton<InventoryController>.Instance.itemDescription.text = string.Empty;
    }

    public string GetItemDescription(Item item)
    {
        string itemDescription = string.Empty;
        // The header is the item type in orange (for example MeleeWeapon through
        // Utility.SplitCamelCase), then the item's own description and a blank line, then the
        // type-specific stats.
        itemDescription += "<color=\"orange\">" + Utility.SplitCamelCase(item.itemType.ToString()) + "</color>" + "\n";
        itemDescription += item.itemDescription + "\n" + "\n";
        // Item types without a case get the header and description only. Consumable items also add
        // nothing, because GetConsumableStats returns an empty string.
        switch (item.itemType)
        {
            case ItemType.Armor:
                itemDescription += GetArmorStats(item);
                break;
            case ItemType.MeleeWeapon:
                itemDescription += GetWeaponStats(item);
                break;
            case ItemType.RangedWeapon:
                itemDescription += GetWeaponStats(item);
                break;
            case ItemType.SpecialWeapon:
                itemDescription += GetWeaponStats(item);
                break;
            case ItemType.ArmorRune:
                itemDescription += GetRuneStats(item);
                break;
            case ItemType.WeaponRune:
                itemDescription += GetRuneStats(item);
                break;
            case ItemType.Consumable:
                itemDescription += GetConsumableStats(item);
                break;
            case ItemType.Relic:
                itemDescription += GetRelicStats(item);
                break;
        }
        return itemDescription;
    }

    /// <summary>
    /// Looks up an item by its itemName in the loot drop table and takes the first match. If
    /// nothing matches, an empty string is returned.
    /// </summary>
    public string GetItemDescription(string itemName)
    {
        // Entries are skipped if their item is null or has no Item component, so the name
        // comparison never touches a missing component. The comparison is exact and
        // case-sensitive.
        var lootDropItem = Singleton<GameController>.Instance.config.allItems.lootDropTableGameObject.lootDropItems
            .Where(itm => itm.item != null && itm.item.GetComponent<Item>() != null && itm.item.GetComponent<Item>().itemName.Equals(itemName))
            .FirstOrDefault();
        Item item = lootDropItem == null ? null : lootDropItem.item.GetComponent<Item>();
        if(item == null)
        {
            return string.Empty;
        }
        return GetItemDescription(item);

    }

    private string GetArmorStats(Item item)
    {
        Armor armor = item.GetComponent<Armor>();
        string stats = string.Empty;
        // Only the first base rune slot adds its stats, and only if it is not null; any later base
        // runes are left out of the text.
        if (armor.armorRunesLimit > 0) { stats += "<color=\"orange\">" + armor.armorRunesLimit + " RUNE SLOTS </color>" + "\n"; }
        if (armor.breakable) { stats += armor.currentDurability + " HITS TILL BREAK" + "\n"; }
        if (armor.baseArmorRunesSlots.Count > 0 && armor.baseArmorRunesSlots[0] != null) { stats += GetArmorRuneStats(armor.baseArmorRunesSlots[0]); }


        return stats;
    }
    private string GetWeaponStats(Item item)
    {
        Weapon weapon = item.GetComponent<Weapon>();
        string stats = string.Empty;
        if (weapon.weaponRunesLimit > 0) { stats += "<color=\"orange\">" + weapon.weaponRunesLimit + " RUNE SLOTS </color>" + "\n"; }
        if (weapon.breakable) { stats += weapon.currentDurability + " HITS TILL BREAK" + "\n"; }
        // Absorption is shown only when it differs from 1. For example, 0.5 gives "50% RUNE
        // ABSORBTION".
        if (weapon.runePowerAbsorption != 1f) { stats += weapon.runePowerAbsorption * 100 + "% RUNE ABSORBTION" + "\n"; }
        // Cooldown is listed only when hasCooldown is set and the cooldown is above zero.
        if (weapon.hasCooldown) { if (weapon.cooldown > 0) { stats += weapon.cooldown + "S COOLDOWN" + "\n"; } }
        if (weapon.baseWeaponRunesSlots.Count > 0 && weapon.baseWeaponRunesSlots[0] != null) { stats += GetWeaponRuneStats(weapon.baseWeaponRunesSlots[0]); }

        return stats;
    }

    private string GetRuneStats(Item item)
    {
        Rune rune = item.GetComponent<Rune>();
        string stats = string.Empty;
        // Rune types other than Weapon and Armor add no stats.
        switch (rune.runeType)
        {
            case RuneType.Weapon:
                stats += GetWeaponRuneStats(item);
                break;
            case RuneType.Armor:
                stats += GetArmorRuneStats(item);
                break;
        }

        return stats;
    }

    private string GetWeaponRuneStats(Item item)
    {
        WeaponRune rune = item.GetComponent<WeaponRune>();
        string stats = string.Empty;
        // ToHtmlStringRGBA returns hex digits without a leading '#', so the '#' is added when
        // building the TextMeshPro colour tag. The weakness system needs a colour for the rune's
        // damageType.
        string damageTypeColor = ColorUtility.ToHtmlStringRGBA(Singleton<GameController>.Instance.config.weaknessSystem.colorByDamageType[rune.damageType]).ToString(); 
        // A fixed damage line appears only for non-random runes with non-zero damage. Random runes
        // show a min-to-max range instead.
        if (rune.m_damage != 0f && !rune.randomDamage) { stats += "<#" + damageTypeColor + ">" + rune.m_damage + " " + rune.damageType.ToString() + " DAMAGE" + "</color>" + "\n"; }
        if (rune.randomDamage) 
        { 
            string notNegative = rune.minDamage < 0 ? "-" : string.Empty; 
            stats += "<#" + damageTypeColor + ">" + notNegative + rune.minDamage + " TO " + rune.maxDamage + " " + rune.damageType.ToString() + " DAMAGE" + "</color>" + "\n"; 
        }
        if (rune.effectType != RuneEffect.None) 
        { 
            // Each over-time effect line needs both a positive duration and a positive power.
            // LifeSteal and GoldSteal below need only a positive power.
            if(rune.effectType == RuneEffect.DamageOverTime && rune.runeEffectDuration > 0f && rune.runeEffectPower > 0f) 
            { 
                string notNegative = rune.runeEffectPower < 0 ? "-" : string.Empty; 
                stats += "<#" + damageTypeColor + ">" + notNegative + rune.runeEffectPower.ToString() + " " + rune.damageType.ToString() + " DAMAGE (" + rune.runeEffectDuration + "s) " + "</color>" + "\n";
            }
            if (rune.effectType == RuneEffect.HealOverTime && rune.runeEffectDuration > 0f && rune.runeEffectPower > 0f) 
            { 
                string notNegative = rune.runeEffectPower > 0 ? string.Empty : "-"; 
                stats += "<#" + damageTypeColor + ">" + notNegative + rune.runeEffectPower.ToString() + " " + rune.damageType.ToString() + " HEALTH (" + rune.runeEffectDuration + "s) " + "</color>" + "\n";
            }
            if (rune.effectType == RuneEffect.Slow && rune.runeEffectDuration > 0f && rune.runeEffectPower > 0f) 
            { 
                // runeEffectPower is treated as a speed multiplier. For example, 0.7 gives
                // powerNumber 30, and the line reads "-30% MOVE SPEED".
                float powerNumber = 100 - rune.runeEffectPower * 100;
                string notNegative = powerNumber >= 0 ? "-" : string.Empty; 
                stats += notNegative + powerNumber + "% MOVE SPEED (" + rune.runeEffectDuration + "s)" + "\n";
            }
            if (rune.effectType == RuneEffect.LifeSteal && rune.runeEffectPower > 0f) 
            { 
                string notNegative = rune.runeEffectPower > 0 ? string.Empty : "-"; 
                stats += "<#3ABE41>" + notNegative + "RESTORE " + rune.runeEffectPower.ToString() + " HP ON KILL " + "</color>" + "\n"; 
            }
            if (rune.effectType == RuneEffect.GoldSteal && rune.runeEffectPower > 0f) 
            { 
                string notNegative = rune.runeEffectPower > 0 ? string.Empty : "-"; 
                stats += "<#3ABE41>" + notNegative + "STEAL " + rune.runeEffectPower.ToString() + " GOLD ON HIT " + "</color>" + "\n"; 
            }
        }
        // Each of these lines appears only when its value differs from the value tested here: 100%
        // hit chance, 0% crit chance and a ×2 crit multiplier. For example, a criticalKoeficient
        // of 1.5 shows "150% CRIT DAMAGE".
        if (rune.chanceToDealDamage != 100f) { stats += rune.chanceToDealDamage + "% CHANCE TO HIT " + "\n"; }
        if (rune.chanceToDealCriticalDamage != 0f) { stats += rune.chanceToDealCriticalDamage + "% CHANCE TO CRIT " + "\n"; }
        if (rune.criticalKoeficient != 2f) { stats += rune.criticalKoeficient * 100 + "% CRIT DAMAGE " + "\n"; }
        if (rune.knockbackPower != 0f) 
        { 
            string notNegative = rune.knockbackPower > 0 ? string.Empty : "-";
            stats += notNegative + rune.knockbackPower + " KNOCKBACK POWER" + "\n"; 
        }
        if (rune.projectileSpeed != 0f) 
        { 
            string notNegative = rune.projectileSpeed > 0 ? string.Empty : "-"; 
            stats += notNegative + rune.projectileSpeed + " % PROJECTILE SPEED" + "\n"; 
        }
        // When either cost is shown, an extra blank line follows to set the costs apart from
        // whatever text comes next.
        if (rune.staminaCost != 0f || rune.healthCost != 0f)
        {
            if (rune.staminaCost != 0)
            {
                string notNegative = rune.staminaCost > 0 ? string.Empty : "-";
                stats += notNegative + rune.staminaCost + " STAMINA COST" + "\n";
            }
            if (rune.healthCost != 0)
            {
                string notNegative = rune.healthCost > 0 ? string.Empty : "-";
                stats += notNegative + rune.healthCost + " HEALTH COST" + "\n";
            }
            stats += "\n";
        }

        return stats;
    }

    private string GetArmorRuneStats(Item item)
    {
        string stats = string.Empty;
        ArmorRune rune = item.GetComponent<ArmorRune>();
        string effectTarget = rune.effectTarget.ToString();
        // resistanceKoeficient is treated as the share of damage taken. For example, 0.75 gives
        // 25, rounded to two decimals, shown as "25% ... RESIST". This line is always emitted,
        // even when the result is zero.
        float resistToLoad = (float)System.Math.Round(100f - rune.resistanceKoeficient * 100f, 2);
        string notNegative = resistToLoad < 0 ? "-" : string.Empty;
        stats += notNegative + resistToLoad + "% " + rune.damageTypeResistance.ToString() + " RESIST" + "\n";
        // One reflect line is added for each damage type in the dictionary, giving its amount and
        // key. A null or empty dictionary adds nothing.
        if (rune.canReflectDamage && rune.damageReflectionByDamageType != null && rune.damageReflectionByDamageType.Count > 0)
        {
            foreach(var damageAmount in rune.damageReflectionByDamageType)
            {
                stats += damageAmount.Value + " " + damageAmount.Key + " DAMAGE REFLECT" + "\n";
            }
        }
        // Power sets the label. A power of 0 or less is a stun for the duration. Power 0.6 gives
        // |100 - 60| = "40% SLOW". Power 1.5 gives "50% HASTE".
        if (rune.effectType == RuneEffect.Slow && rune.runeEffectDuration > 0f)
        {
            if (rune.runeEffectPower <= 0f) { stats += "(" + rune.runeEffectDuration + "s) STUN " + effectTarget + "\n"; }
            if (rune.runeEffectPower > 0f && rune.runeEffectPower <= 1f) { stats += Mathf.Abs(100 - rune.runeEffectPower * 100) + "% SLOW " + effectTarget + " (" + rune.runeEffectDuration + "s)" + "\n"; }
            if (rune.runeEffectPower > 1f) { stats += Mathf.Abs(100 - rune.runeEffectPower * 100) + "% HASTE " + effectTarget + " (" + rune.runeEffectDuration + "s)" + "\n"; }
        }
        if(rune.staminaCost != 0f || rune.healthCost != 0f)
        {
            if (rune.staminaCost != 0)
            {
                string staminaCostNotNegative = rune.staminaCost > 0 ? string.Empty : "-";
                stats += staminaCostNotNegative + rune.staminaCost + " STAMINA COST" + "\n";
            }
            if (rune.healthCost != 0)
            {
                string healthCostNotNegative = rune.healthCost > 0 ? string.Empty : "-"; 
                stats += healthCostNotNegative + rune.healthCost + " HEALTH COST" + "\n";
            }
            stats += "\n";
        }
        return stats;
    }

    private string GetConsumableStats(Item item)
    {
        return string.Empty;
    }

    private string GetRelicStats(Item item)
    {
        Relic relic = item.GetComponent<Relic>();
        string stats = string.Empty;
        string perSeconds = string.Empty;
        // The suffix depends on the relic type, and other relic types get none. For example,
        // GoldBoost with relicPower 5 starts "+5 PER PICKUP", followed by the split type name.
        switch (relic.relicType)
        {
            case RelicType.HealthRegenerationBoost:
                perSeconds = " PER SECOND";
                break;
            case RelicType.StaminaRegenerationBoost:
                perSeconds = " PER SECOND";
                break;
            case RelicType.GoldBoost:
                perSeconds = " PER PICKUP";
                break;
            case RelicType.ScoreBoost:
                perSeconds = " PER SCORE";
                break;
        }
        stats = "+" + relic.relicPower + perSeconds + " " + Utility.SplitCamelCase(relic.relicType.ToString());
        return stats;
    }

    #endregion

    /// <summary>
    /// Uses SingleOrDefault, so two loot entries with the same itemName and a SpriteRenderer make
    /// it throw. If nothing matches, null is returned.
    /// </summary>
    public Sprite GetItemSprite(string itemName)
    {
        // The entry must have both a SpriteRenderer and an Item component with an exactly matching
        // itemName.
        var lootDropItem = Singleton<GameController>.Instance.config.allItems.lootDropTableGameObject.lootDropItems
            .SingleOrDefault(s => s.item != null
            && s.item.GetComponent<SpriteRenderer>() != null
            && s.item.GetComponent<Item>() != null
            && s.item.GetComponent<Item>().itemName == itemName);

        Item item = lootDropItem == null ? null : lootDropItem.item.GetComponent<Item>();

        if (item == null) return null;
        return item.GetComponent<SpriteRenderer>().sprite;
    }

    public void ItemSlotButtonPressed(ItemSlot itemSlot)
    {
        // A successful pick ends the click. Otherwise the same click is tried as a drop, so
        // clicking an empty slot with nothing picked raises both the pick-fail and drop-fail
        // events.
        var isItemPicked = PickItemSlot(itemSlot);
        if (isItemPicked)
        {
            return;
        }
        DropItem(itemSlot);
    }
}
