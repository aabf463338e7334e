/*
 * Manages a character's item slots: it adds picked-up or bought items by cloning them into a
 * matching slot, equips armor and weapons through the owner's health and attack systems, and
 * consumes, drops or destroys items on input. Update polls the owner's Rewired player each frame
 * and runs toggling, panel use, quick-slot potions and dropping, in that order. AddItem routes
 * each item by type to a handler that instantiates a hidden copy, picks a slot and inserts it. The
 * equipment handlers also move removable runes off the new piece into rune slots. The
 * equipped-item getters scan the slot list on every read. Shared singletons hold the panel's open
 * flag, the selected slot, the HUD icons and the profile's dropped flags.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using System.Text.RegularExpressions;
using Rewired;

/// <summary>
/// Sits on the character's object; inventorySlots is filled in the inspector, and every lookup here
/// is a LINQ query over that list in its stored order.
/// </summary>
[Serializable]
public class InventorySystem : MonoBehaviour
{
    /// <summary>
    /// Invoked by AddItem after a successful pickup when triggerPickupEvent is set; Start hooks
    /// OnItemAdded to it so the pickup sound plays.
    /// </summary>
    public UnityEvent OnItemAddedEvent;
    /// <summary>
    /// Invoked by DropItem before the dropped item is destroyed; Start hooks OnItemDropped to it
    /// for the drop sound.
    /// </summary>
    public UnityEvent OnItemDroppedEvent;
    /// <summary>
    /// Odin's inspector validation flags this when empty. The owner's Rewired player supplies every
    /// input read here, and its health and attack systems receive equipped armor and weapons.
    /// </summary>
    [RequiredAttribute]
    public Character inventoryOwner;
    private Weapon m_equippedMeleeWeapon;
    public List<ItemSlot> inventorySlots;
    /// <summary>
    /// Both clips are optional; the sound hooks skip playback when one is null.
    /// </summary>
    public AudioClip itemAddedSFX;
    public AudioClip itemDroppedSFX;

     private bool isOpened;

    private int predifinedSlotID = -1;

    public Weapon EquippedMeleeWeapon
    {
        // Returns the Weapon in the first slot, in list order, whose item has a Weapon component
        // typed MeleeWeapon, or null when no slot matches. The query and its GetComponent calls
        // run again on every read.
        get
        {
            ItemSlot meleeWeaponItemSlot = inventorySlots.Where(itemSlot => itemSlot.currentItem != null && itemSlot.currentItem.GetComponent<Weapon>() != null && itemSlot.currentItem.GetComponent<Weapon>().itemType == ItemType.MeleeWeapon).FirstOrDefault();

            if (meleeWeaponItemSlot != null && meleeWeaponItemSlot.currentItem != null)
                return meleeWeaponItemSlot.currentItem.GetComponent<Weapon>();
            else
                return null;
        }
        set
        {
            m_equippedMeleeWeapon = value;
        }
    }

    public Weapon EquippedRangedWeapon
    {
        get
        {
            // Same scan as the melee getter, matching RangedWeapon.
            ItemSlot rangedWeaponItemSlot = inventorySlots.Where(itemSlot => itemSlot.currentItem != null && itemSlot.currentItem.GetComponent<Weapon>() != null && itemSlot.currentItem.GetComponent<Weapon>().itemType == ItemType.RangedWeapon).FirstOrDefault();

            if (rangedWeaponItemSlot != null && rangedWeaponItemSlot.currentItem != null)
                return rangedWeaponItemSlot.currentItem.GetComponent<Weapon>();
            else
                return null;
        }
    }

    public Weapon EquippedSpecialWeapon
    {
        get
        {
            // Same scan, matching SpecialWeapon.
            ItemSlot specialWeaponItemSlot = inventorySlots.Where(itemSlot => itemSlot.currentItem != null && itemSlot.currentItem.GetComponent<Weapon>() != null && itemSlot.currentItem.GetComponent<Weapon>().itemType == ItemType.SpecialWeapon).FirstOrDefault(); 

            if (specialWeaponItemSlot != null && specialWeaponItemSlot.currentItem != null)
                return specialWeaponItemSlot.currentItem.GetComponent<Weapon>();
            else
                return null;
        }
    }

    public Armor EquippedArmor
    {
        get
        {
            // Filters on the Item's own itemType rather than on a Weapon component, then fetches
            // Armor, so an Armor-typed item without an Armor component yields null.
            ItemSlot armorItemSlot = inventorySlots.Where(itemSlot => itemSlot.currentItem != null  && itemSlot.currentItem.itemType == ItemType.Armor).FirstOrDefault();

            if (armorItemSlot != null && armorItemSlot.currentItem != null)
                return armorItemSlot.currentItem.GetComponent<Armor>();
            else
                return null;
        }
    }


    void Awake() {
    }
    // Use this for initialization
    void Start()
    {
        // Listeners are attached in Start, so sounds only play for additions and drops raised
        // after this point.
        OnItemAddedEvent.AddListener(OnItemAdded);
        OnItemDroppedEvent.AddListener(OnItemDropped);
    }

    void Update()
    {
        // Order matters: ToggleInventory updates the shared open flag before UseItem and DropItem
        // read it, so a toggle press takes effect for Interact and Cancel in the same frame.
        ToggleInventory();
        UseItem();
        UseQuickslotItem();
        DropItem();
    }


    /// <summary>
    /// Sound hook for OnItemAddedEvent. It fires for each triggered pickup, boss coins included,
    /// and those also play their own clip in HandleUsablePickup.
    /// </summary>
    private void OnItemAdded() {
        if (itemAddedSFX != null) {
            Singleton<SoundController>.Instance.PlaySFX(itemAddedSFX);
        }
    }
    
    private void OnItemDropped() {
        if (itemDroppedSFX != null) {
            Singleton<SoundController>.Instance.PlaySFX(itemDroppedSFX);
        }
    }

    private void ToggleInventory()
    {
        if (Singleton<PlayerHealthController>.Instance.isPlayerDead && !isOpened) {
            CloseInventory();
        }
        // Toggling needs an owner with a Rewired player, and it is ignored during cutscenes, after
        // the player dies and while the game is paused.
        if (inventoryOwner != null && inventoryOwner.player != null && inventoryOwner.player.GetButtonDown("ToggleInventory") && !Singleton<CutsceneController>.Instance.IsPlayingCutscene && !Singleton<PlayerHealthController>.Instance.isPlayerDead && !Singleton<PauseController>.Instance.isGamePaused)
        {
            // The local holds the target state, the negation of the shared flag. With the panel
            // closed (false) it is true, so the open branch runs and the flag then flips to true.
            bool isInventoryOpened = !Singleton<InventoryController>.Instance.isInventoryOpened;

            if (isInventoryOpened)
            {
                // The NodeCanvas blackboard variable exposes the open state to the owner's
                // behaviour graphs.
                inventoryOwner.gameObject.GetComponent<Blackboard>().SetValue("inventoryOpened", true);

                Singleton<InventoryController>.Instance.inventoryPanel.SetActive(true);

                Singleton<InventoryController>.Instance.isInventoryOpened = !Singleton<InventoryController>.Instance.isInventoryOpened;

                // Opening hides the item preview and, when that controller exists, the interaction
                // prompt, so neither shows over the panel.
                Singleton<ItemPreviewController>.Instance.HideItemPreview();

                if (Singleton<PlayerInteractionController>.Instance != null) {
                    Singleton<PlayerInteractionController>.Instance.HideInteractCloud();
                }
            }
            else {
                // Closing only hides the panel and updates the blackboard and the shared flag; the
                // preview and prompt are left as they are.
                inventoryOwner.gameObject.GetComponent<Blackboard>().SetValue("inventoryOpened", false);

                Singleton<InventoryController>.Instance.inventoryPanel.SetActive(false);
                Singleton<InventoryController>.Instance.isInventoryOpened = !Singleton<InventoryController>.Instance.isInventoryOpened;
            }

            // Runs on both open and close. Clearing the selection first matters because the
            // EventSystem ignores a request to select the object that is already selected, so
            // without it the slot would not get a fresh select.
            if (Singleton<InventoryController>.Instance.lastSelectedItemSlot != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(Singleton<InventoryController>.Instance.lastSelectedItemSlot.gameObject);
            }
            else
            {
                // With no remembered selection, focus goes to the slot whose slotId is 1. Such a
                // slot must exist, or FirstOrDefault yields null and reading .gameObject throws.
                GameObject inventoryDefaultObject = inventorySlots.Where(itemSlot => itemSlot.slotId == 1).FirstOrDefault().gameObject;
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(inventoryDefaultObject);
            }
        }
    }

    /// <summary>
    /// Forces the closed state whatever the current flag is, keeping the blackboard, the panel and
    /// the shared flag in step; unlike the toggle, it leaves the UI selection alone.
    /// </summary>
    public void CloseInventory() {
        inventoryOwner.gameObject.GetComponent<Blackboard>().SetValue("inventoryOpened", false);

        Singleton<InventoryController>.Instance.inventoryPanel.SetActive(false);
        Singleton<InventoryController>.Instance.isInventoryOpened = false;
    }
    private void UseItem()
    {
        // Interact acts only on a selected, non-empty slot while the panel is open.
        if (inventoryOwner.player.GetButtonDown("Interact") && Singleton<InventoryController>.Instance.isInventoryOpened && inventoryOwner != null && Singleton<InventoryController>.Instance.lastSelectedItemSlot != null && Singleton<InventoryController>.Instance.lastSelectedItemSlot.currentItem != null)
        {
            // Only consumables are used from the panel; any other type ignores Interact.
            if (Singleton<InventoryController>.Instance.lastSelectedItemSlot.currentItem.itemType == ItemType.Consumable)
            {
                // The effect is applied to the owner before DestroyItem empties the slot and
                // destroys the object, so the component is still alive during ConsumeItem.
                Singleton<InventoryController>.Instance.lastSelectedItemSlot.currentItem.GetComponent<Consumable>().ConsumeItem(inventoryOwner);
                DestroyItem(Singleton<InventoryController>.Instance.lastSelectedItemSlot.currentItem);
            }
        }
    }

    private void UseQuickslotItem() {
        // Quick-slot potions work with the panel open or closed, but not while paused or during a
        // cutscene.
        if (Singleton<PauseController>.Instance.isGamePaused || Singleton<CutsceneController>.Instance.IsPlayingCutscene) {
            return;
        }
        // Candidates are filled slots that allow consumables and whose item carries a HealthPotion
        // component.
        if (inventoryOwner.player.GetButtonDown("UseHealthPotion"))
        {
            List<ItemSlot> potionItemSlots = inventorySlots.Where(slot => {
                return slot.currentItem != null && slot.allowedItemTypes.Contains(ItemType.Consumable) && slot.currentItem.GetComponent<HealthPotion>() != null;
            }).ToList();
            
            // This return leaves the whole method, so pressing this button with no health potions
            // also skips the stamina and energy checks for this frame.
            if (potionItemSlots == null || potionItemSlots.Count <= 0) {
                return;
            }

            //Descending order, the biggest item at first
            potionItemSlots = potionItemSlots.OrderByDescending(slot => {
                return slot.currentItem.GetComponent<HealthPotion>().healAmount;
            }).ToList();

            // The strongest potion wins: with healAmount 25 and 50 in two slots, the 50 slot sorts
            // first and is consumed. Ties keep slot order because OrderByDescending is a stable
            // sort.
            potionItemSlots.FirstOrDefault().currentItem.GetComponent<Consumable>().ConsumeItem(inventoryOwner);
            DestroyItem(potionItemSlots.FirstOrDefault().currentItem);
        }

        // Stamina and energy potions follow the same pattern. The three button checks are
        // independent, so several potion kinds can be used in one frame.
        if (inventoryOwner.player.GetButtonDown("UseStaminaPotion"))
        {
            List<ItemSlot> potionItemSlots = inventorySlots.Where(slot => {
                return slot.currentItem != null && slot.allowedItemTypes.Contains(ItemType.Consumable) && slot.currentItem.GetComponent<StaminaPotion>() != null;
            }).ToList();
            
            if (potionItemSlots == null || potionItemSlots.Count <= 0) {
                return;
            }

            //Descending order, the biggest item at first
            potionItemSlots = potionItemSlots.OrderByDescending(slot => {
                return slot.currentItem.GetComponent<StaminaPotion>().staminaRecoverAmount;
            }).ToList();

            potionItemSlots.FirstOrDefault().currentItem.GetComponent<Consumable>().ConsumeItem(inventoryOwner);
            DestroyItem(potionItemSlots.FirstOrDefault().currentItem);
        }

        if (inventoryOwner.player.GetButtonDown("UseEnergyPotion"))
        {
            List<ItemSlot> potionItemSlots = inventorySlots.Where(slot => {
                return slot.currentItem != null && slot.allowedItemTypes.Contains(ItemType.Consumable) && slot.currentItem.GetComponent<EnergyPotion>() != null;
            }).ToList();
            
            if (potionItemSlots == null || potionItemSlots.Count <= 0) {
                return;
            }

            //Descending order, the biggest item at first
            potionItemSlots = potionItemSlots.OrderByDescending(slot => {
                // Energy potions rank by durationInSeconds, so the longest-lasting one is used
                // first.
                return slot.currentItem.GetComponent<EnergyPotion>().durationInSeconds;
            }).ToList();

            potionItemSlots.FirstOrDefault().currentItem.GetComponent<Consumable>().ConsumeItem(inventoryOwner);
            DestroyItem(potionItemSlots.FirstOrDefault().currentItem);
        }
    }

    private void DropItem()
    {
        // Cancel drops the selected item only while the panel is open, and only if its type is not
        // listed in the game config's notDropableItemTypes.
        if (inventoryOwner.player.GetButtonDown("Cancel") && Singleton<InventoryController>.Instance.isInventoryOpened && inventoryOwner != null && Singleton<InventoryController>.Instance.lastSelectedItemSlot != null && Singleton<InventoryController>.Instance.lastSelectedItemSlot.currentItem != null && !Singleton<GameController>.Instance.config.notDropableItemTypes.Contains(Singleton<InventoryController>.Instance.lastSelectedItemSlot.currentItem.itemType))
        {

            // Loads the PickableItem prefab from a Resources folder and spawns a world pickup for
            // the item.
            GameObject newPickableItem = Instantiate(Resources.Load("PickableItem")) as GameObject;

            
            PickableItem pickableItem = newPickableItem.GetComponent<PickableItem>();
            // The pickup is handed the inventory's own item instance as its contents.
            pickableItem.chestsItem = Singleton<InventoryController>.Instance.lastSelectedItemSlot.currentItem;
            // A random offset of up to 0.1 units on each axis keeps repeated drops from stacking
            // exactly: dropped at (3, 5), the pickup lands within 2.9–3.1 by 4.9–5.1.
            newPickableItem.transform.position = new Vector2(gameObject.transform.position.x + UnityEngine.Random.Range(-.1f, .1f), gameObject.transform.position.y + UnityEngine.Random.Range(-.1f, .1f));

            // Relics remove their effect from the owner before leaving, balancing the OnEquip call
            // in HandleRelicPickup.
            if (Singleton<InventoryController>.Instance.lastSelectedItemSlot.currentItem.GetComponent<Relic>() != null) {
                Singleton<InventoryController>.Instance.lastSelectedItemSlot.currentItem.GetComponent<Relic>().OnUnequip(inventoryOwner);
            }
            
            if (OnItemDroppedEvent != null) {
                OnItemDroppedEvent.Invoke();
            }
            
            // DestroyItem empties the slot, resets the HUD icon for equipment and marks the
            // profile's dropped flag.
            DestroyItem(Singleton<InventoryController>.Instance.lastSelectedItemSlot.currentItem);
        }

    }
    /// <summary>
    /// Entry point for adding any item. It returns whether the item went in, and that result gates
    /// the merchant achievement points, the added event and both collection counters. slotID is
    /// passed on, but the armor and weapon handlers pick the first slot of their type themselves.
    /// With triggerPickupEvent false, the item is added with no sound and no counter change.
    /// </summary>
    public bool AddItem(Item item, int slotID = -1, bool triggerPickupEvent = true, ItemSource itemSource = ItemSource.Pickup)
    {

        bool isItemAdded = false;
        
        switch (item.itemType)
        {
            case ItemType.Armor:
                isItemAdded = HandleArmorPickup(item, slotID);
                // Achievement points are granted only for merchant purchases that were actually
                // added.
                if (itemSource == ItemSource.Merchant) {
                    
                    if (isItemAdded) {
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Tin man", 1);
                    }
                }
                break;
            
            case ItemType.MeleeWeapon:
                isItemAdded = HandleWeaponPickup(item, slotID);
                if (itemSource == ItemSource.Merchant) {
                    
                    if (isItemAdded) {
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("You have my sword!", 1);
                    }
                }
                break;
            
            case ItemType.RangedWeapon:
                isItemAdded = HandleWeaponPickup(item, slotID);
                if (itemSource == ItemSource.Merchant) {
                    
                    if (isItemAdded) {
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("You have my sword!", 1);
                    }
                }
                break;
            case ItemType.SpecialWeapon:
                isItemAdded = HandleWeaponPickup(item, slotID);
                if (itemSource == ItemSource.Merchant) {
                    
                    if (isItemAdded) {
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("You have my sword!", 1);
                    }
                }
                break;
            // Runes picked up directly go to the first free, interactable rune slot of their type,
            // with no equipment restriction.
            case ItemType.ArmorRune:
                isItemAdded = HandleRunePickup(item, ParentEquipmentType.None, slotID);
                break;
            case ItemType.WeaponRune:
                isItemAdded = HandleRunePickup(item, ParentEquipmentType.None, slotID);
                if (itemSource == ItemSource.Merchant) {
                    
                    if (isItemAdded) {
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Rune word Fox", 1);
                    }
                }
                break;
            case ItemType.Consumable:
                isItemAdded = HandleConsumablePickup(item, slotID);
                if (itemSource == ItemSource.Merchant) {
                    
                    if (isItemAdded) {
                        Singleton<PlayerProfileController>.Instance.AddPointToAchivement("Drinking buddies", 1);
                    }
                }
                break;
            case ItemType.Usable:
                isItemAdded = HandleUsablePickup(item, slotID);
                break;
            case ItemType.Quest:
                isItemAdded = HandleQuestPickup(item, slotID);
                break;
            case ItemType.Relic:
                isItemAdded = HandleRelicPickup(item, slotID);
                break;
            default:
                break;
        }

        if (isItemAdded) {
            if (triggerPickupEvent) {
                if (OnItemAddedEvent != null) {
                    OnItemAddedEvent.Invoke();
                }


                // The current and total collected counters rise together, and only for additions
                // that trigger the pickup event.
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.itemsCollected++;
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.totalItemsCollected++;
                
                
            }
        }

        return isItemAdded;
    }

    /// <summary>
    /// Replaces the equipped armor. The clone is parented under this object and then validated; it
    /// is destroyed and false is returned when it lacks an Armor component, when no slot accepts
    /// armor, or when the owner or its health system is missing.
    /// </summary>
    private bool HandleArmorPickup(Item item, int slotID = -1)
    {
        GameObject newArmorItem = Instantiate(item.gameObject);
        newArmorItem.transform.SetParent(transform);

        Armor armorComponent = newArmorItem.GetComponent<Armor>();
        if (armorComponent == null) {
            Destroy(newArmorItem);
            return false;
        }
        
        // Instantiate appends "(Clone)" to the name; stripping it keeps the copy's name equal to
        // the source's, so "Plate(Clone)" becomes "Plate".
        newArmorItem.name = Regex.Replace(newArmorItem.name.ToString(), @"\(Clone\)", string.Empty);

        // Takes the first slot that accepts armor, empty or not, because the new armor replaces
        // whatever is there.
        var itemSlot = inventorySlots.Where(slot => slot.allowedItemTypes.Contains(ItemType.Armor)).FirstOrDefault();

        if (itemSlot == null || inventoryOwner == null || inventoryOwner.healthSystem == null)
        {
            Debug.Log("Slot for ARMOR wasn't found... Cancel armor creation");
            Destroy(newArmorItem);
            return false;
        }
        // The previous armor leaves the slot before the new one is wired into the health system,
        // the HUD and the slot.
        itemSlot.RemoveItem();
        inventoryOwner.healthSystem.equippedArmor = armorComponent;
        armorComponent.armorOwner = inventoryOwner;
        Singleton<HUDController>.Instance.armorHUDImage.enabled = true;
        // The HUD icon copies the armor's sprite and is resized to the sprite's native pixel size.
        Singleton<HUDController>.Instance.armorHUDImage.sprite = armorComponent.GetComponent<SpriteRenderer>().sprite;
        Singleton<HUDController>.Instance.armorHUDImage.SetNativeSize();
        itemSlot.InsertItem(armorComponent);

        int runesLimit = armorComponent.armorRunesLimit;
        // Child rune slots up to armorRunesLimit are made interactable. With a limit of 2 and
        // three child slots, slots 0 and 1 open and slot 2 keeps its current state, since nothing
        // here turns a slot off.
        for(int i = 0; i < itemSlot.childRuneItemSlots.Count; i++) {
            if (runesLimit > i) {
                itemSlot.childRuneItemSlots[i].button.interactable = true;
            }
            // Each pass takes the first stored rune off the armor before moving it into the
            // inventory, whose rune slot sockets its copy back at the end of the list, so index 0
            // always holds the next rune and the count stays. Non-removable runes at the front
            // stop further transfers.
            if (runesLimit > i && armorComponent.armorRunesSlots.Count > i && armorComponent.armorRunesSlots[0] != null && armorComponent.armorRunesSlots[0].removable) {
                ArmorRune armorRune = armorComponent.armorRunesSlots[0];
                armorComponent.armorRunesSlots.Remove(armorRune);
                HandleRunePickup(armorRune, ParentEquipmentType.Armor);
            }
        }
        

        // The armor copy stays under this object as inventory data and is hidden so it does not
        // render in the world.
        newArmorItem.SetActive(false);

        // Clearing the flag records that the player holds armor again; DestroyItem sets it when
        // armor is lost outside tutorial scenes.
        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.armorDropped = false;

        return true;
    }

    /// <summary>
    /// Equips a melee, ranged or special weapon clone through the owner's attack system. It returns
    /// false, destroying the clone, when the clone has no Weapon or no slot accepts that weapon
    /// type. The armor path parents its copy and hides it; this path does neither before handing
    /// the copy to the attack system.
    /// </summary>
    private bool HandleWeaponPickup(Item item, int slotID = -1)
    {
        GameObject newWeaponItem = Instantiate(item.gameObject);

        Weapon weaponComponent = newWeaponItem.GetComponent<Weapon>();
        if (weaponComponent == null) {
            Destroy(newWeaponItem);
            return false;
        }

        newWeaponItem.name = Regex.Replace(newWeaponItem.name.ToString(), @"\(Clone\)", string.Empty);


        switch (item.itemType)
        {
            case ItemType.MeleeWeapon:
                var meleeWeaponItemSlot = inventorySlots.Where(itemSlot => itemSlot.allowedItemTypes.Contains(ItemType.MeleeWeapon)).FirstOrDefault();

                if (meleeWeaponItemSlot == null)
                {
                    Debug.Log("Slot for MELEE WEAPON wasn't found... Cancel weapon creation");
                    Destroy(newWeaponItem);
                    return false;
                }
                
                // The old weapon leaves the slot before the new one is equipped and inserted.
                meleeWeaponItemSlot.RemoveItem();
                inventoryOwner.attackSystem.EquipMeleeWeapon(weaponComponent, false);

                meleeWeaponItemSlot.InsertItem(weaponComponent);

                int meleeRunesLimit = weaponComponent.weaponRunesLimit;
                // Same rune transfer as the armor path, bounded by weaponRunesLimit; moved runes
                // go to rune slots tied to MeleeWeapon.
                for(int i = 0; i < meleeWeaponItemSlot.childRuneItemSlots.Count; i++) {
                    if (meleeRunesLimit > i) {
                        meleeWeaponItemSlot.childRuneItemSlots[i].button.interactable = true;
                    }
                    if (meleeRunesLimit > i && weaponComponent.weaponRunesSlots.Count > i && weaponComponent.weaponRunesSlots[0] != null && weaponComponent.weaponRunesSlots[0].removable) {
                        WeaponRune weaponRune = weaponComponent.weaponRunesSlots[0];
                        weaponComponent.weaponRunesSlots.Remove(weaponRune);
                        HandleRunePickup(weaponRune, ParentEquipmentType.MeleeWeapon);
                    }
                }


                // OnEquip fires only after the weapon sits in its slot and its runes have been
                // moved.
                weaponComponent.OnEquip.Invoke();

                // Resets the flag that DestroyItem sets when this kind of weapon is lost.
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.meleeWeaponDropped = false;

                break;
            case ItemType.RangedWeapon:
                // The ranged and special branches mirror the melee one, each with its own slot,
                // equip call, rune parent type and dropped flag.
                var rangedWeaponItemSlot = inventorySlots.Where(itemSlot => itemSlot.allowedItemTypes.Contains(ItemType.RangedWeapon)).FirstOrDefault();

                if (rangedWeaponItemSlot == null)
                {
                    Debug.Log("Slot for RANGED weapon wasn't found... Cancel weapon creation");
                    Destroy(newWeaponItem);
                    return false;
                }

                rangedWeaponItemSlot.RemoveItem();

                inventoryOwner.attackSystem.EquipRangedWeapon(weaponComponent, false);

                rangedWeaponItemSlot.InsertItem(weaponComponent);

                int rangedRunesLimit = weaponComponent.weaponRunesLimit;
                for(int i = 0; i < rangedWeaponItemSlot.childRuneItemSlots.Count; i++) {
                    if (rangedRunesLimit > i) {
                        rangedWeaponItemSlot.childRuneItemSlots[i].button.interactable = true;
                    }
                    if (rangedRunesLimit > i && weaponComponent.weaponRunesSlots.Count > i && weaponComponent.weaponRunesSlots[0] != null && weaponComponent.weaponRunesSlots[0].removable) {
                        WeaponRune weaponRune = weaponComponent.weaponRunesSlots[0];
                        weaponComponent.weaponRunesSlots.Remove(weaponRune);
                        HandleRunePickup(weaponRune, ParentEquipmentType.RangedWeapon);
                    }
                }

                weaponComponent.OnEquip.Invoke();

                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.rangeWeaponDropped = false;

                break;
            case ItemType.SpecialWeapon:
                var specialWeaponItemSlot = inventorySlots.Where(itemSlot => itemSlot.allowedItemTypes.Contains(ItemType.SpecialWeapon)).FirstOrDefault();

                if (specialWeaponItemSlot == null)
                {
                    Debug.Log("Slot for SPECIAL weapon wasn't found... Cancel weapon creation");
                    Destroy(newWeaponItem);
                    return false;
                }

                specialWeaponItemSlot.RemoveItem();

                inventoryOwner.attackSystem.EquipSpecialWeapon(weaponComponent, false);
                specialWeaponItemSlot.InsertItem(weaponComponent);

                int specialRunesLimit = weaponComponent.weaponRunesLimit;
                for(int i = 0; i < specialWeaponItemSlot.childRuneItemSlots.Count; i++) {
                    if (specialRunesLimit > i) {
                        specialWeaponItemSlot.childRuneItemSlots[i].button.interactable = true;
                    }
                    if (specialRunesLimit > i && weaponComponent.weaponRunesSlots.Count > i && weaponComponent.weaponRunesSlots[0] != null && weaponComponent.weaponRunesSlots[0].removable) {
                        WeaponRune weaponRune = weaponComponent.weaponRunesSlots[0];
                        weaponComponent.weaponRunesSlots.Remove(weaponRune);
                        HandleRunePickup(weaponRune, ParentEquipmentType.SpecialWeapon);
                    }
                }

                weaponComponent.OnEquip.Invoke();

                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.specialWeaponDropped = false;

                break;
            // AddItem sends only the three weapon types here, so this branch only returns false.
            default:
                return false;
        }

        return true;
    }

    private bool HandleEquipmentPickup(Item item, int slotID = -1)
    {
        return false;
    }

    /// <summary>
    /// The copy is hidden and parented first. An explicit slotID overrides the search for the first
    /// empty slot that accepts Consumable items.
    /// </summary>
    private bool HandleConsumablePickup(Item item, int slotID = -1)
    {
        // The clone is made before validation and destroyed if it has no Consumable component.
        GameObject newConsumableItem = Instantiate(item.gameObject);
        newConsumableItem.transform.SetParent(transform);
        Consumable cosumableComponent = newConsumableItem.GetComponent<Consumable>();
        if (cosumableComponent == null) {
            Destroy(newConsumableItem);
            return false;
        }

        newConsumableItem.name = Regex.Replace(newConsumableItem.name.ToString(), @"\(Clone\)", string.Empty);

        newConsumableItem.transform.SetParent(transform);
        newConsumableItem.SetActive(false);

        ItemSlot itemSlot = null;
        if (slotID != -1) {
            itemSlot = inventorySlots.Where(slot => slot.slotId == slotID).FirstOrDefault();
        } else {
            // Default search: the first empty slot whose allowed types include Consumable. An
            // explicit slotID skips both the type check and the empty check, leaving the decision
            // to InsertItem.
            itemSlot = inventorySlots.Where(slot => slot.allowedItemTypes.Contains(ItemType.Consumable) && slot.currentItem == null).FirstOrDefault();
        }
        

        // Short-circuiting keeps InsertItem from being called on a null slot; otherwise the result
        // is whatever the slot reports.
        return itemSlot != null && itemSlot.InsertItem(cosumableComponent);
    }

    private bool HandleUsablePickup(Item item, int slotID = -1)
    {
        // Keys and boss coins are counters, not slot items. They raise the matching total from the
        // original item, instantiate nothing and return true; a key of neither gold nor silver
        // type still returns true.
        Key keyComponent = item.GetComponent<Key>();
        if (keyComponent != null) {
            if (keyComponent.keyType == KeyType.Gold) {
                Singleton<PlayerKeyController>.Instance.NumOfGoldenKeys++;
            }

            if (keyComponent.keyType == KeyType.Silver) {
                Singleton<PlayerKeyController>.Instance.NumOfSilverKeys++;
            }

            return true;
        }

        BossCoin bossCoinComponent = item.GetComponent<BossCoin>();

        if (bossCoinComponent != null) {
            Singleton<BossCoinController>.Instance.BossCoins++;
            
            if (bossCoinComponent.pickupSound != null) {
                Singleton<SoundController>.Instance.PlaySFX(bossCoinComponent.pickupSound);
            }
            return true;
        }


        // Other usables follow the consumable pattern: a hidden, parented clone placed in the
        // given slot or in the first empty slot that allows Usable.
        GameObject newUsableItem = Instantiate(item.gameObject);
        newUsableItem.transform.SetParent(transform);
        Usable usableComponent = newUsableItem.GetComponent<Usable>();
        if (usableComponent == null) {
            Destroy(newUsableItem);
            return false;
        }

        newUsableItem.name = Regex.Replace(newUsableItem.name.ToString(), @"\(Clone\)", string.Empty);

        newUsableItem.transform.SetParent(transform);
        newUsableItem.SetActive(false);
        ItemSlot itemSlot = null;
        if (slotID != -1) {
            itemSlot = inventorySlots.Where(slot => slot.slotId == slotID).FirstOrDefault();
        } else {
            itemSlot = inventorySlots.Where(slot => slot.allowedItemTypes.Contains(ItemType.Usable) && slot.currentItem == null).FirstOrDefault();
        }

        return itemSlot != null && itemSlot.InsertItem(usableComponent);

    }

    private bool HandleQuestPickup(Item item, int slotID = -1) {
        return false;
    }

    /// <summary>
    /// Places a rune clone in a rune slot. An explicit slotID wins. Otherwise, parentEquipmentType
    /// None takes any empty, interactable slot that allows the rune's item type, while a specific
    /// type limits the search to rune slots belonging to that equipment, so runes moved off a new
    /// weapon or armor land under it.
    /// </summary>
    private bool HandleRunePickup(Item item, ParentEquipmentType parentEquipmentType = ParentEquipmentType.None, int slotID = -1)
    {
        GameObject newRuneItem = Instantiate(item.gameObject);

        Rune runeComponent = newRuneItem.GetComponent<Rune>();

        if (runeComponent == null) {
            Destroy(newRuneItem);
            return false;
        }


        newRuneItem.name = Regex.Replace(newRuneItem.name.ToString(), @"\(Clone\)", string.Empty);

        newRuneItem.transform.SetParent(transform);
        newRuneItem.SetActive(false);

        ItemSlot itemSlot = null;
        if (slotID != -1) {
            itemSlot = inventorySlots.Where(slot => slot.slotId == slotID).FirstOrDefault();
        } else if (parentEquipmentType == ParentEquipmentType.None) {
            // Requiring an interactable Button ties availability to the interactable state that
            // the equipment handlers set on child rune slots.
            itemSlot = inventorySlots.Where(slot => (slot.allowedItemTypes.Contains(item.itemType) && slot.currentItem == null && slot.GetComponent<Button>().interactable)).FirstOrDefault();
        } else {
            itemSlot = inventorySlots.Where(slot => (slot.allowedItemTypes.Contains(item.itemType) && slot.currentItem == null && slot.parentEquipmentType == parentEquipmentType && slot.GetComponent<Button>().interactable)).FirstOrDefault();
        }
        if (itemSlot == null) {
            return false;
        }

        return itemSlot.InsertItem(runeComponent);
    }

    /// <summary>
    /// Same slot choice as the consumable handler, except that success also applies the relic's
    /// effect to the owner.
    /// </summary>
    private bool HandleRelicPickup(Item item, int slotID = -1) {
        GameObject relicItem = Instantiate(item.gameObject);
        relicItem.transform.SetParent(transform);

        Relic relicComponent = relicItem.GetComponent<Relic>();
        if (relicComponent == null) {
            Destroy(relicItem);
            return false;
        }
        
        relicItem.name = Regex.Replace(relicItem.name.ToString(), @"\(Clone\)", string.Empty);

        relicItem.transform.SetParent(transform);
        relicItem.SetActive(false);

        ItemSlot itemSlot = null;
        if (slotID != -1) {
            itemSlot = inventorySlots.Where(slot => slot.slotId == slotID).FirstOrDefault();
        } else {
            itemSlot = inventorySlots.Where(slot => slot.allowedItemTypes.Contains(ItemType.Relic) && slot.currentItem == null).FirstOrDefault();
        }

        

        // OnEquip runs only after InsertItem succeeds, so a relic that fails to find a slot never
        // touches the owner.
        if (itemSlot != null && itemSlot.InsertItem(relicComponent)) {
            relicComponent.OnEquip(inventoryOwner);
            return true;
        }

        return false;
    }


    /// <summary>
    /// Only clears the reference in the first slot holding this item. The object is not destroyed,
    /// the HUD and profile flags are untouched, and nothing happens when no slot holds the item.
    /// </summary>
    public void RemoveItem(Item item)
    {
        if (inventorySlots.Where(itemSlot => itemSlot.currentItem == item).FirstOrDefault() != null)
            inventorySlots.Where(itemSlot => itemSlot.currentItem == item).FirstOrDefault().currentItem = null;
    }

    /// <summary>
    /// Empties the slot holding the item and destroys the item's object; an item held by no slot is
    /// left alone. Equipment also clears its HUD icon and, outside tutorial scenes, sets the
    /// profile's dropped flag for that kind, which the pickup handlers reset.
    /// </summary>
    public void DestroyItem(Item item)
    {
        ItemSlot itemSlot = inventorySlots.Where(slot => slot.currentItem == item).FirstOrDefault();
        if (itemSlot != null)
        {

            switch (item.itemType)
            {
                case ItemType.Armor:
                    Singleton<HUDController>.Instance.armorHUDImage.sprite = null;
                    Singleton<HUDController>.Instance.armorHUDImage.enabled = false;
                    
                    if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] != GameState.Tutorial)
                        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.armorDropped = true;

                    break;
                case ItemType.MeleeWeapon:
                    Singleton<HUDController>.Instance.meleeWeaponHUDImage.sprite = null;
                    Singleton<HUDController>.Instance.meleeWeaponHUDImage.enabled = false;

                    if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] != GameState.Tutorial)
                        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.meleeWeaponDropped = true;

                    break;
                case ItemType.RangedWeapon:
                    Singleton<HUDController>.Instance.rangedWeaponHUDImage.sprite = null;
                    Singleton<HUDController>.Instance.rangedWeaponHUDImage.enabled = false;

                    if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] != GameState.Tutorial)
                        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.rangeWeaponDropped = true;

                    break;
                case ItemType.SpecialWeapon:
                    Singleton<HUDController>.Instance.specialWeaponHUDImage.sprite = null;
                    Singleton<HUDController>.Instance.specialWeaponHUDImage.enabled = false;

                    if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] != GameState.Tutorial)
                        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.specialWeaponDropped = true;

                    break;
                case ItemType.Consumable:
                    Destroy(item.gameObject);
                    break;
                default:
                    break;
            }

            // Unity's Destroy takes effect at the end of the frame, so the slot's RemoveItem below
            // still works with a live item.
            Destroy(item.gameObject);
            itemSlot.RemoveItem();
        }

    }

    /// <summary>
    /// Equipment, usable and quest types always report room; equipment pickups replace the slot's
    /// current piece, and keys and boss coins need no slot. Consumables, runes and relics need a
    /// slot that allows the type and is empty, so one free potion slot is enough for a Consumable.
    /// </summary>
    public bool HasSpaceForItemInInventory(ItemType itemType) {
        if (itemType == ItemType.Armor || itemType == ItemType.MeleeWeapon || itemType == ItemType.RangedWeapon || itemType == ItemType.SpecialWeapon || itemType == ItemType.Usable || itemType == ItemType.Quest)
            return true;

        ItemSlot itemSlot = inventorySlots.Where(slot => {
                return slot.allowedItemTypes.Contains(itemType) && slot.currentItem == null;
            }).FirstOrDefault();

        if (itemSlot != null) {
            return true;
        }

        return false;
    }
}
