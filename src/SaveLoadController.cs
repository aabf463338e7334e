/*
 * Saves and restores the player's run state (health, stamina, equipped gear, inventory items,
 * runes, companions and dungeon difficulty) through the SaveGame API, with every key prefixed by
 * the selected profile slot so each slot has its own entries. The public scene methods are thin
 * entry points, and each runs the same four steps on the live player and inventory singletons:
 * health, stamina, inventory and companions. Saving reads names, slot ids and values from the
 * current objects. Loading first checks that a key exists, then rebuilds items and companions by
 * instantiating prefabs from Resources by their stored name and handing them to the inventory or
 * companion system. Item durabilities go into the current player profile's dictionary instead of a
 * SaveGame key, and they are reapplied only after all items are loaded; the object survives scene
 * loads, and its listed keys are deleted when the application quits.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using BayatGames.SaveGamePro;
using NodeCanvas.BehaviourTrees;

/// <summary>
/// Every method reaches the player, inventory, profile and HUD through their singleton Instance, so
/// those objects must exist whenever a save or load runs.
/// </summary>
public class SaveLoadController : Singleton<SaveLoadController>
{
    /// <summary>
    /// Prefix for every SaveGame key: the selected profile slot as text, so slot 2 turns
    /// "savedHealth" into "2savedHealth". It stays empty until Awake sets it.
    /// </summary>
    private string selectedPlayerProfile = string.Empty;

    private void Awake()
    {
        // Runs the Singleton base setup first, then keeps the object alive across scene changes so
        // one instance carries the saves from scene to scene.
        base.Awake();

        DontDestroyOnLoad(gameObject);

        // The prefix is read only once, here, so PlayerProfileController must already be set up
        // before this Awake. Because the object is not destroyed on scene loads, it keeps this
        // slot for its whole lifetime.
        selectedPlayerProfile = Singleton<PlayerProfileController>.Instance.GetSelectedProfileSlot().ToString();
    }

    /// <summary>
    /// Removes the per-slot keys written by the health, stamina, inventory and companion savers.
    /// The difficulty and key-count entries are not in this list, so they are left in place. A
    /// newly added saved key needs its own line here if it should be cleared too.
    /// </summary>
    public void DeleteSaveGames()
    {
        SaveGame.Delete(selectedPlayerProfile + "savedHealth");
        SaveGame.Delete(selectedPlayerProfile + "savedStartingMaxHealth");
        SaveGame.Delete(selectedPlayerProfile + "savedStamina");
        SaveGame.Delete(selectedPlayerProfile + "savedStartingMaxStamina");

        SaveGame.Delete(selectedPlayerProfile + "savedMeleeWeapon");
        SaveGame.Delete(selectedPlayerProfile + "savedRangedWeapon");
        SaveGame.Delete(selectedPlayerProfile + "savedSpecialWeapon");
        SaveGame.Delete(selectedPlayerProfile + "savedArmor");
        SaveGame.Delete(selectedPlayerProfile + "savedConsumables");
        SaveGame.Delete(selectedPlayerProfile + "savedConsumablesSlotIDs");
        SaveGame.Delete(selectedPlayerProfile + "savedUsables");
        SaveGame.Delete(selectedPlayerProfile + "savedUsablesSlotIDs");
        SaveGame.Delete(selectedPlayerProfile + "savedWeaponRunes");
        SaveGame.Delete(selectedPlayerProfile + "savedArmorRunes");
        SaveGame.Delete(selectedPlayerProfile + "savedRelics");
        SaveGame.Delete(selectedPlayerProfile + "savedRelicsSlotIDs");

        SaveGame.Delete(selectedPlayerProfile + "savedCompanionNames");
        SaveGame.Delete(selectedPlayerProfile + "savedCompanionHealths");
    }

    #region Scene Saves

    /// <summary>
    /// Each of the four scene Save/Load pairs below runs the same sequence on the same keys. A save
    /// made in one scene type is therefore exactly what the next scene's load reads, whatever its
    /// type.
    /// </summary>
    public void SaveInvasionScene()
    {
        SaveHealth();
        SaveStamina();
        SaveInventory();
        SaveCompanions();
    }

    public void LoadInvasionScene()
    {
        // Each step returns early on its own when its keys are absent, so a fresh slot leaves the
        // player's default values untouched.
        LoadHealth();
        LoadStamina();
        LoadInventory();
        LoadCompanions();
    }

    public void SaveDungeonScene()
    {
        SaveHealth();
        SaveStamina();
        SaveInventory();
        SaveCompanions();
    }

    public void LoadDungeonScene()
    {
        LoadHealth();
        LoadStamina();
        LoadInventory();
        LoadCompanions();
    }

    public void SaveNormalScene()
    {
        SaveHealth();
        SaveStamina();
        SaveInventory();
        SaveCompanions();
    }

    public void LoadNormalScene()
    {
        LoadHealth();
        LoadStamina();
        LoadInventory();
        LoadCompanions();
    }

    public void SaveBossScene()
    {
        SaveHealth();
        SaveStamina();
        SaveInventory();
        SaveCompanions();
    }

    public void LoadBossScene()
    {
        LoadHealth();
        LoadStamina();
        LoadInventory();
        LoadCompanions();
    }

    public void SaveDungeonDifficulty(Difficulty difficulty)
    {
        // The difficulty is stored as its enum name text. The switch then bumps the matching play
        // counter on the current profile; a value no case matches is still saved but counts
        // nothing.
        SaveGame.Save(selectedPlayerProfile + "currentDungeonDifficulty", difficulty.ToString());

        switch(difficulty)
        {
            case Difficulty.Easy:
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.easyDungeonTimesPlayed++;
                break;
            case Difficulty.Normal:
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.normalDungeonTimesPlayed++;
                break;
            case Difficulty.Hard:
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.hardDungeonTimesPlayed++;
                break;
            case Difficulty.Foxlike:
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.foxlikeDungeonTimesPlayed++;
                break;
        }
    }

    public Difficulty LoadDungeonDifficulty()
    {
        // Easy is the fallback value given to SaveGame.Load for when nothing usable is stored for
        // this slot.
        Difficulty difficulty = SaveGame.Load(selectedPlayerProfile + "currentDungeonDifficulty", Difficulty.Easy);
        return difficulty;
    }

    #endregion

    #region Character Saves

    /// <summary>
    /// Stores the base maximum and the current health as floats. The live MaxHealth is not stored,
    /// so LoadHealth rebuilds it from the starting maximum.
    /// </summary>
    private void SaveHealth()
    {
        // Save starting max health
        float startingMaxHealth = Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().healthSystem.startingMaxHealth;
        SaveGame.Save(selectedPlayerProfile + "savedStartingMaxHealth", startingMaxHealth);

        // Save current health
        float currentHealth = Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().healthSystem.CurrentHealth;
        SaveGame.Save(selectedPlayerProfile + "savedHealth", currentHealth);
    }

    private void LoadHealth()
    {
        // Without the stored maximum nothing is restored, not even current health.
        if (!SaveGame.Exists(selectedPlayerProfile + "savedStartingMaxHealth"))
        {
            return;
        }

        // Load starting max health
        float startingMaxHealth = SaveGame.Load(selectedPlayerProfile + "savedStartingMaxHealth", Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().healthSystem.startingMaxHealth);
        Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().healthSystem.startingMaxHealth = startingMaxHealth;
        // The saved starting maximum is written to both fields. Any MaxHealth above the starting
        // value reached during play is therefore not carried over.
        Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().healthSystem.MaxHealth = startingMaxHealth;

        // The maximum has already been applied at this point, so a slot that has a maximum but no
        // current health keeps the new maximum and its present health.
        if (!SaveGame.Exists(selectedPlayerProfile + "savedHealth"))
        {
            return;
        }

        // Load current health
        float currentHealth = SaveGame.Load(selectedPlayerProfile + "savedHealth", Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().healthSystem.MaxHealth);
        // The fallback read here is MaxHealth, which already holds the restored maximum, so this
        // step must stay after the lines above. For example, a stored maximum of 100 with an
        // unreadable health value gives 100.
        Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().healthSystem.DiscretelySetHealth(currentHealth);
    }

    /// <summary>
    /// Writes only the starting maximum; no current stamina value is stored by this method.
    /// </summary>
    private void SaveStamina()
    {
        // Save starting max stamina
        float startingMaxStamina = Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().staminaSystem.startingMaxStamina;
        SaveGame.Save(selectedPlayerProfile + "savedStartingMaxStamina", startingMaxStamina);
    }

    private void LoadStamina()
    {
        // Without the stored maximum, stamina is left exactly as it is.
        if (!SaveGame.Exists(selectedPlayerProfile + "savedStartingMaxStamina"))
        {
            return;
        }

        // Load starting max Stamina
        float startingMaxStamina = SaveGame.Load(selectedPlayerProfile + "savedStartingMaxStamina", Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().staminaSystem.startingMaxStamina);
        Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().staminaSystem.startingMaxStamina = startingMaxStamina;
        Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().staminaSystem.MaxStamina = startingMaxStamina;

        // SaveStamina writes no savedStamina entry, so current stamina changes only when such an
        // entry exists. Otherwise it keeps its present value under the restored maximum.
        if (!SaveGame.Exists(selectedPlayerProfile + "savedStamina"))
        {
            return;
        }

        // Load current Stamina
        float currentStamina = SaveGame.Load(selectedPlayerProfile + "savedStamina", Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().staminaSystem.MaxStamina);
        Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().staminaSystem.CurrentStamina = currentStamina;
    }

    #endregion

    #region Companion Saves

    /// <summary>
    /// Builds two parallel lists from the player's companion list, with each companion's name and
    /// current health at the same index. Null entries and objects without a Character are skipped
    /// in both lists, so the indexes stay aligned.
    /// </summary>
    private void SaveCompanions()
    {
        List<string> savedCompanionsNames = new List<string>();
        List<float> savedCompanionsHealths = new List<float>();

        Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().companionSystem.currentCompanions.ForEach(companion =>
        {
            if (companion != null)
            {
                Character companionCharacter = companion.GetComponent<Character>();
                if (companionCharacter != null)
                {
                    // This name must match a prefab under a Resources Companions folder, because
                    // LoadCompanions instantiates companions from this string.
                    savedCompanionsNames.Add(companionCharacter.characterName);
                    savedCompanionsHealths.Add(companionCharacter.healthSystem.CurrentHealth);
                }
            }
        });

        // An empty list is still saved when there are no companions, which makes the next load
        // create none.
        SaveGame.Save(selectedPlayerProfile + "savedCompanionNames", savedCompanionsNames);
        SaveGame.Save(selectedPlayerProfile + "savedCompanionHealths", savedCompanionsHealths);
    }

    private void LoadCompanions()
    {
        // Both lists are required, because each health value is read at the same index as its
        // name.
        if (!SaveGame.Exists(selectedPlayerProfile + "savedCompanionNames") || !SaveGame.Exists(selectedPlayerProfile + "savedCompanionHealths"))
        {
            return;
        }

        List<string> loadedCompanionsNames = new List<string>();
        List<float> loadedCompanionsHealths = new List<float>();

        // LoadInto fills the empty lists created above from the stored entries.
        SaveGame.LoadInto(selectedPlayerProfile + "savedCompanionNames", loadedCompanionsNames);
        SaveGame.LoadInto(selectedPlayerProfile + "savedCompanionHealths", loadedCompanionsHealths);

        // Iterates over the names list and reads the health list with the same counter. For
        // example, names [A, B] with healths [40, 25] give B a health of 25.
        for (int companionIdx = 0; companionIdx < loadedCompanionsNames.Count; companionIdx++)
        {
            // The stored name becomes the path under Companions in Resources, and instantiating it
            // creates a fresh companion in the current scene.
            GameObject loadedCompanion = Instantiate(Resources.Load("Companions/" + loadedCompanionsNames[companionIdx]) as GameObject);

            Character companionCharacter = loadedCompanion.GetComponent<Character>();

            BehaviourTreeOwner bto = loadedCompanion.GetComponent<BehaviourTreeOwner>();
            Rope rope = loadedCompanion.GetComponent<Rope>();

            // When the prefab carries both a Rope and a BehaviourTreeOwner, the rope is removed
            // and the behaviour tree is switched on. A companion missing either component keeps
            // its prefab state.
            if (rope != null && bto != null)
            {
                rope.RemoveRope();
                bto.enabled = true;
            }

            if (loadedCompanion == null || companionCharacter == null)
            {
                continue;
            }

            // The companion is placed at the player's position before it joins the companion
            // system.
            loadedCompanion.transform.position = Singleton<PlayerController>.Instance.playerGO.transform.position;

            Singleton<PlayerController>.Instance.playerCharacter.companionSystem.AddCompanion(loadedCompanion);

            // Health is set last, after registration, with the same DiscretelySetHealth call that
            // LoadHealth uses for the player.
            companionCharacter.healthSystem.DiscretelySetHealth(loadedCompanionsHealths[companionIdx]);
        }
    }

    #endregion

    private void OnDestroy()
    {
        // Deletion runs only when the singleton reports that the application is quitting. Scene
        // changes keep the saves, and the next session starts with these keys gone.
        if(Singleton<SaveLoadController>.applicationIsQuitting)
        {
            DeleteSaveGames();
        }
    }

    #region Inventory Saves

    public void SaveInventory()
    {
        // The order matches LoadInventory. Durabilities come last, so every item currently in a
        // slot is written to the profile dictionary.
        SaveMeleeWeapon();
        SaveRangedWeapon();
        SaveSpecialWeapon();
        SaveArmor();
        SaveWeaponRunes();
        SaveArmorRunes();
        SaveConsumables();
        SaveUsables();
        SaveRelics();
        SaveItemDurabilites();

    }

    public void LoadInventory()
    {
        LoadMeleeWeapon();
        LoadRangedWeapon();
        LoadSpecialWeapon();
        LoadArmor();
        LoadWeaponRunes();
        LoadArmorRunes();
        LoadConsumables();
        LoadUsables();
        LoadRelics();
        // Durabilities are applied only after all items have been added, so the loop in
        // LoadItemDurabilites finds the restored items in their slots.
        LoadItemDurabilites();
    }

    private void SaveMeleeWeapon()
    {
        // An empty string records that nothing was equipped. Otherwise the equipped object's name
        // is stored, and for a spawned object that name may end in (Clone).
        string meleeWeaponName = string.Empty;
        if (Singleton<InventoryController>.Instance.currentInventorySystem.EquippedMeleeWeapon != null)
        {
            meleeWeaponName = Singleton<InventoryController>.Instance.currentInventorySystem.EquippedMeleeWeapon.name;
        }

        SaveGame.Save(selectedPlayerProfile+"savedMeleeWeapon", meleeWeaponName);
    }

    private void LoadMeleeWeapon()
    {
        GameObject meleeWeapon = null;

        if (!SaveGame.Exists(selectedPlayerProfile + "savedMeleeWeapon"))
        {
            return;
        }

        // Load melee weapon
        string weaponName = SaveGame.Load(selectedPlayerProfile + "savedMeleeWeapon", string.Empty);

        // Remove "(Clone)"
        weaponName = Regex.Replace(weaponName, @"\(Clone\)", string.Empty);

        // Unity appends (Clone) to the names of instantiated copies, so the regex above turns, for
        // example, Sword(Clone) into Sword to match the prefab under Items/Weapons. A weapon is
        // rebuilt only when a name was stored and the profile's meleeWeaponDropped flag is false;
        // otherwise the attack system's melee slot is cleared.
        if (!string.IsNullOrEmpty(weaponName) && !Singleton<PlayerProfileController>.Instance.currentPlayerProfile.meleeWeaponDropped)
        {
            // Create weapon game object
            meleeWeapon = Instantiate(Resources.Load("Items/Weapons/" + weaponName) as GameObject);

            // Check for null
            if (meleeWeapon == null)
            {
                return;
            }

            // Add item to inventory in correct slot
            Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(meleeWeapon.GetComponent<Weapon>(), -1, false, ItemSource.Pickup);
            // The instance made from the prefab is destroyed right after AddItem returns; nothing
            // else in this method holds a reference to it.
            Destroy(meleeWeapon);
        }
        else
        {
            // Reached both when the stored name is empty and when the profile marks the melee
            // weapon as dropped.
            Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().attackSystem.equipedMeleeWeapon = null;
        }
    }

    /// <summary>
    /// Same scheme as SaveMeleeWeapon, using the equipped ranged weapon and the savedRangedWeapon
    /// key.
    /// </summary>
    private void SaveRangedWeapon()
    {
        string rangedWeaponName = string.Empty;
        if (Singleton<InventoryController>.Instance.currentInventorySystem.EquippedRangedWeapon != null)
        {
            rangedWeaponName = Singleton<InventoryController>.Instance.currentInventorySystem.EquippedRangedWeapon.name;
        }

        SaveGame.Save(selectedPlayerProfile + "savedRangedWeapon", rangedWeaponName);
    }

    private void LoadRangedWeapon()
    {
        GameObject rangedWeapon = null;

        if (!SaveGame.Exists(selectedPlayerProfile + "savedRangedWeapon"))
        {
            return;
        }

        // Load ranged weapon
        string weaponName = SaveGame.Load(selectedPlayerProfile + "savedRangedWeapon", string.Empty);

        // Remove "(Clone)"
        weaponName = Regex.Replace(weaponName, @"\(Clone\)", string.Empty);

        // Same rebuild as the melee loader, gated by rangeWeaponDropped; otherwise it clears the
        // ranged attack slot.
        if (!string.IsNullOrEmpty(weaponName) && !Singleton<PlayerProfileController>.Instance.currentPlayerProfile.rangeWeaponDropped)
        {
            // Create weapon game object
            rangedWeapon = Instantiate(Resources.Load("Items/Weapons/" + weaponName) as GameObject);

            // Check for null
            if (rangedWeapon == null)
            {
                return;
            }

            // Add item to inventory in correct slot
            Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(rangedWeapon.GetComponent<Weapon>(), -1, false, ItemSource.Pickup);
            Destroy(rangedWeapon);
        }
        else
        {
            Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().attackSystem.equipedRangedWeapon = null;
        }
    }

    /// <summary>
    /// Same scheme as SaveMeleeWeapon, using the equipped special weapon and the savedSpecialWeapon
    /// key.
    /// </summary>
    private void SaveSpecialWeapon()
    {
        string specialWeaponName = string.Empty;
        if (Singleton<InventoryController>.Instance.currentInventorySystem.EquippedSpecialWeapon != null)
        {
            specialWeaponName = Singleton<InventoryController>.Instance.currentInventorySystem.EquippedSpecialWeapon.name;
        }

        SaveGame.Save(selectedPlayerProfile + "savedSpecialWeapon", specialWeaponName);
    }

    private void LoadSpecialWeapon()
    {
        GameObject specialWeapon = null;

        if (!SaveGame.Exists(selectedPlayerProfile + "savedSpecialWeapon"))
        {
            return;
        }

        // Load special weapon
        string weaponName = SaveGame.Load(selectedPlayerProfile + "savedSpecialWeapon", string.Empty);

        // Remove "(Clone)"
        weaponName = Regex.Replace(weaponName, @"\(Clone\)", string.Empty);

        // Same rebuild as the melee loader, gated by specialWeaponDropped; otherwise it clears the
        // special attack slot.
        if (!string.IsNullOrEmpty(weaponName) && !Singleton<PlayerProfileController>.Instance.currentPlayerProfile.specialWeaponDropped)
        {
            // Create weapon game object
            specialWeapon = Instantiate(Resources.Load("Items/Weapons/" + weaponName) as GameObject);

            // Check for null
            if (specialWeapon == null)
            {
                return;
            }

            // Add item to inventory in correct slot
            Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(specialWeapon.GetComponent<Weapon>(), -1, false, ItemSource.Pickup);
            Destroy(specialWeapon);
        }
        else
        {
            Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().attackSystem.equipedSpecialWeapon = null;
        }
    }

    /// <summary>
    /// Same name scheme as the weapons, with the name taken from the equipped armor.
    /// </summary>
    private void SaveArmor()
    {
        string armorName = string.Empty;
        if (Singleton<InventoryController>.Instance.currentInventorySystem.EquippedArmor != null)
        {
            armorName = Singleton<InventoryController>.Instance.currentInventorySystem.EquippedArmor.name;
        }

        SaveGame.Save(selectedPlayerProfile + "savedArmor", armorName);
    }

    private void LoadArmor()
    {
        GameObject armor = null;

        if (!SaveGame.Exists(selectedPlayerProfile + "savedArmor"))
        {
            return;
        }

        // Load armor
        string armorName = SaveGame.Load(selectedPlayerProfile + "savedArmor", string.Empty);

        // Remove "(Clone)"
        armorName = Regex.Replace(armorName, @"\(Clone\)", string.Empty);

        // Unlike the weapon loaders, there is no dropped flag and no else branch, so an empty name
        // leaves the current armor as it is. Prefabs are looked up under Items/Armors.
        if (!string.IsNullOrEmpty(armorName))
        {
            // Create armor game object
            armor = Instantiate(Resources.Load("Items/Armors/" + armorName) as GameObject);

            // Check for null
            if (armor == null)
            {
                return;
            }

            // Add item to inventory in correct slot
            Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(armor.GetComponent<Armor>(), -1, false, ItemSource.Pickup);
            Destroy(armor);
        }
    }

    /// <summary>
    /// Collects each slot whose item is a Consumable, strips (Clone) at save time, and stores names
    /// and slot ids as parallel lists. Each slot id is read from the item itself, not from the
    /// slot's position in inventorySlots.
    /// </summary>
    private void SaveConsumables()
    {
        List<string> savedConsumables = new List<string>();
        List<int> savedConsumablesSlotIDs = new List<int>();

        Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots.ForEach(itemSlot =>
        {
            if (itemSlot.currentItem != null && itemSlot.currentItem.itemType == ItemType.Consumable)
            {
                savedConsumables.Add(Regex.Replace(itemSlot.currentItem.gameObject.name, @"\(Clone\)", string.Empty));
                savedConsumablesSlotIDs.Add(itemSlot.currentItem.slotId);
            }
        });

        SaveGame.Save(selectedPlayerProfile + "savedConsumables", savedConsumables);
        SaveGame.Save(selectedPlayerProfile + "savedConsumablesSlotIDs", savedConsumablesSlotIDs);
    }

    private void LoadConsumables()
    {
        // Only the names key is checked. The slot-id list is then read at the same index as each
        // name.
        if (!SaveGame.Exists(selectedPlayerProfile + "savedConsumables"))
        {
            return;
        }

        List<string> savedConsumables = new List<string>();
        List<int> savedConsumablesSlotIDs = new List<int>();

        List<GameObject> consumables = new List<GameObject>();

        SaveGame.LoadInto(selectedPlayerProfile + "savedConsumables", savedConsumables);
        SaveGame.LoadInto(selectedPlayerProfile + "savedConsumablesSlotIDs", savedConsumablesSlotIDs);

        // Each name maps to a prefab under Items/Consumables and is added at its stored slot id.
        // For example, names [Potion] with ids [3] places a Potion at slot 3.
        for (int consumableIdx = 0; consumableIdx < savedConsumables.Count; consumableIdx++)
        {
            GameObject consumable = Instantiate(Resources.Load("Items/Consumables/" + savedConsumables[consumableIdx]) as GameObject);
            consumables.Add(consumable);
            Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(consumable.GetComponent<Consumable>(), savedConsumablesSlotIDs[consumableIdx], false, ItemSource.Pickup);
        }

        // The temporary instances are destroyed only after every AddItem call has run, in one pass
        // over the list built in the loop.
        foreach (GameObject consumable in consumables)
        {
            Destroy(consumable.gameObject);
        }
    }

    /// <summary>
    /// Same collection as SaveConsumables, filtered to ItemType.Usable and stored under the usables
    /// keys.
    /// </summary>
    private void SaveUsables()
    {
        List<string> savedUsables = new List<string>();
        List<int> savedUsablesSlotIDs = new List<int>();

        Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots.ForEach(itemSlot =>
        {
            if (itemSlot.currentItem != null && itemSlot.currentItem.itemType == ItemType.Usable)
            {
                savedUsables.Add(Regex.Replace(itemSlot.currentItem.gameObject.name, @"\(Clone\)", string.Empty));
                savedUsablesSlotIDs.Add(itemSlot.currentItem.slotId);
            }
        });

        SaveGame.Save(selectedPlayerProfile + "savedUsables", savedUsables);
        SaveGame.Save(selectedPlayerProfile + "savedUsablesSlotIDs", savedUsablesSlotIDs);
    }

    /// <summary>
    /// Same rebuild steps as LoadConsumables, with prefabs under Items/Usables and Usable
    /// components.
    /// </summary>
    private void LoadUsables()
    {
        if (!SaveGame.Exists(selectedPlayerProfile + "savedUsables"))
        {
            return;
        }

        List<string> savedUsables = new List<string>();
        List<int> savedUsablesSlotIDs = new List<int>();

        List<GameObject> usables = new List<GameObject>();

        SaveGame.LoadInto(selectedPlayerProfile + "savedUsables", savedUsables);
        SaveGame.LoadInto(selectedPlayerProfile + "savedUsablesSlotIDs", savedUsablesSlotIDs);

        for (int usableIdx = 0; usableIdx < savedUsables.Count; usableIdx++)
        {
            GameObject usable = Instantiate(Resources.Load("Items/Usables/" + savedUsables[usableIdx]) as GameObject);
            usables.Add(usable);
            Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(usable.GetComponent<Usable>(), savedUsablesSlotIDs[usableIdx], false, ItemSource.Pickup);
        }

        foreach (GameObject usable in usables)
        {
            Destroy(usable.gameObject);
        }
    }

    /// <summary>
    /// Same collection as SaveConsumables, filtered to ItemType.Relic and stored under the relics
    /// keys.
    /// </summary>
    private void SaveRelics()
    {
        List<string> savedRelics = new List<string>();
        List<int> savedRelicsSlotIDs = new List<int>();

        Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots.ForEach(itemSlot =>
        {
            if (itemSlot.currentItem != null && itemSlot.currentItem.itemType == ItemType.Relic)
            {
                savedRelics.Add(Regex.Replace(itemSlot.currentItem.gameObject.name, @"\(Clone\)", string.Empty));
                savedRelicsSlotIDs.Add(itemSlot.currentItem.slotId);
            }
        });

        SaveGame.Save(selectedPlayerProfile + "savedRelics", savedRelics);
        SaveGame.Save(selectedPlayerProfile + "savedRelicsSlotIDs", savedRelicsSlotIDs);
    }

    /// <summary>
    /// Durabilities are written into the current profile's durabilityByItem dictionary keyed by
    /// itemName, not into SaveGame. DeleteSaveGames therefore never removes them.
    /// </summary>
    private void SaveItemDurabilites()
    {
        Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots.ForEach(itemSlot =>
        {
            if (itemSlot.currentItem != null)
            {
                if (itemSlot.currentItem.breakable)
                {
                    // After this Add the key always exists, so the following block runs in both
                    // cases. Together the two blocks act as an insert-or-update.
                    if (!Singleton<PlayerProfileController>.Instance.currentPlayerProfile.durabilityByItem.ContainsKey(itemSlot.currentItem.itemName))
                    {
                        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.durabilityByItem.Add(itemSlot.currentItem.itemName, (int)itemSlot.currentItem.currentDurability);
                    }
                    
                    if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.durabilityByItem.ContainsKey(itemSlot.currentItem.itemName))
                    {
                        // The int cast drops any fraction, so 7.9 is stored as 7. Items that share
                        // an itemName share one entry, and the last slot visited wins.
                        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.durabilityByItem[itemSlot.currentItem.itemName] = (int)itemSlot.currentItem.currentDurability;
                    }
                }
            }
        });
    }

    /// <summary>
    /// Same rebuild steps as LoadConsumables, with prefabs under Items/Relics and Relic components.
    /// </summary>
    private void LoadRelics()
    {
        if (!SaveGame.Exists(selectedPlayerProfile + "savedRelics"))
        {
            return;
        }

        List<string> savedRelics = new List<string>();
        List<int> savedRelicsSlotIDs = new List<int>();

        List<GameObject> relics = new List<GameObject>();

        SaveGame.LoadInto(selectedPlayerProfile + "savedRelics", savedRelics);
        SaveGame.LoadInto(selectedPlayerProfile + "savedRelicsSlotIDs", savedRelicsSlotIDs);

        for (int relicIdx = 0; relicIdx < savedRelics.Count; relicIdx++)
        {
            GameObject relic = Instantiate(Resources.Load("Items/Relics/" + savedRelics[relicIdx]) as GameObject);
            relics.Add(relic);
            Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(relic.GetComponent<Relic>(), savedRelicsSlotIDs[relicIdx], false, ItemSource.Pickup);
        }

        foreach (GameObject relic in relics)
        {
            Destroy(relic.gameObject);
        }
    }

    private void LoadItemDurabilites()
    {
        Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots.ForEach(itemSlot =>
        {
            // Only breakable items with an entry for their itemName get a value; other items keep
            // their current durability.
            if (itemSlot.currentItem != null && itemSlot.currentItem.breakable && Singleton<PlayerProfileController>.Instance.currentPlayerProfile.durabilityByItem.ContainsKey(itemSlot.currentItem.itemName))
            {
                itemSlot.currentItem.currentDurability = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.durabilityByItem[itemSlot.currentItem.itemName];
            }
        });

        // The HUD sliders are refreshed after the loop, so they show the durabilities just
        // applied.
        Singleton<HUDController>.Instance.UpdateAllItemDurabilitySlider();
    }

    /// <summary>
    /// Runes are stored as whole GameObjects, unlike other item types. Each rune found in a slot is
    /// cloned, the list of clones is saved, and the clones are then destroyed so they do not stay
    /// in the scene.
    /// </summary>
    private void SaveWeaponRunes()
    {
        List<GameObject> savedWeaponRunes = new List<GameObject>();

        Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots.ForEach(itemSlot =>
        {
            if (itemSlot.currentItem != null && itemSlot.currentItem.itemType == ItemType.WeaponRune)
            {
                GameObject newRune = Instantiate(itemSlot.currentItem.gameObject);
                savedWeaponRunes.Add(newRune);
            }
        });

        SaveGame.Save(selectedPlayerProfile + "savedWeaponRunes", savedWeaponRunes);

        savedWeaponRunes.ForEach(rune => Destroy(rune));
    }

    private void LoadWeaponRunes()
    {
        if (!SaveGame.Exists(selectedPlayerProfile + "savedWeaponRunes"))
        {
            return;
        }

        List<GameObject> savedWeaponRunes = new List<GameObject>();
        // LoadInto fills the list with GameObjects rebuilt from the stored data. Each one is added
        // at the slotId held by its own Item component, and all of them are destroyed after the
        // last AddItem call.
        SaveGame.LoadInto(selectedPlayerProfile + "savedWeaponRunes", savedWeaponRunes);

        for (int runeIdx = 0; runeIdx < savedWeaponRunes.Count; runeIdx++)
        {
            Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(savedWeaponRunes[runeIdx].GetComponent<WeaponRune>(), savedWeaponRunes[runeIdx].GetComponent<Item>().slotId, false, ItemSource.Pickup);
        }
        savedWeaponRunes.ForEach(rune => Destroy(rune));
    }

    /// <summary>
    /// Same clone-save-destroy steps as SaveWeaponRunes, for items of type ArmorRune.
    /// </summary>
    private void SaveArmorRunes()
    {
        List<GameObject> savedArmorRunes = new List<GameObject>();

        Singleton<InventoryController>.Instance.currentInventorySystem.inventorySlots.ForEach(itemSlot =>
        {
            if (itemSlot.currentItem != null && itemSlot.currentItem.itemType == ItemType.ArmorRune)
            {
                GameObject newRune = Instantiate(itemSlot.currentItem.gameObject);
                savedArmorRunes.Add(newRune);
            }
        });

        SaveGame.Save(selectedPlayerProfile + "savedArmorRunes", savedArmorRunes);

        savedArmorRunes.ForEach(rune => Destroy(rune));
    }

    /// <summary>
    /// Same steps as LoadWeaponRunes, passing ArmorRune components to AddItem.
    /// </summary>
    private void LoadArmorRunes()
    {
        if (!SaveGame.Exists(selectedPlayerProfile + "savedArmorRunes"))
        {
            return;
        }

        List<GameObject> savedArmorRunes = new List<GameObject>();
        SaveGame.LoadInto(selectedPlayerProfile + "savedArmorRunes", savedArmorRunes);

        for (int runeIdx = 0; runeIdx < savedArmorRunes.Count; runeIdx++)
        {
            Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(savedArmorRunes[runeIdx].GetComponent<ArmorRune>(), savedArmorRunes[runeIdx].GetComponent<Item>().slotId, false, ItemSource.Pickup);
        }
        savedArmorRunes.ForEach(rune => Destroy(rune));
    }



    #endregion

    /// <summary>
    /// Stores both key counts as ints under savedGoldKeys and savedSilverKeys; neither key is in
    /// DeleteSaveGames.
    /// </summary>
    private void SaveKeys()
    {
        int savedGoldenKeys = Singleton<PlayerKeyController>.Instance.NumOfGoldenKeys;
        SaveGame.Save(selectedPlayerProfile + "savedGoldKeys", savedGoldenKeys);

        int savedSilverKeys = Singleton<PlayerKeyController>.Instance.NumOfSilverKeys;
        SaveGame.Save(selectedPlayerProfile + "savedSilverKeys", savedSilverKeys);
    }

    /// <summary>
    /// Silver keys are restored only after the gold entry is found, so without savedGoldKeys
    /// neither count changes. 0 is the fallback for both loads.
    /// </summary>
    private void LoadKeys()
    {
        if (!SaveGame.Exists(selectedPlayerProfile + "savedGoldKeys"))
        {
            return;
        }

        int savedGoldenKeys = SaveGame.Load(selectedPlayerProfile + "savedGoldKeys", 0);
        Singleton<PlayerKeyController>.Instance.NumOfGoldenKeys = savedGoldenKeys;

        if (!SaveGame.Exists(selectedPlayerProfile + "savedSilverKeys"))
        {
            return;
        }

        int savedSilverKeys = SaveGame.Load(selectedPlayerProfile + "savedSilverKeys", 0);
        Singleton<PlayerKeyController>.Instance.NumOfSilverKeys = savedSilverKeys;
    }

    /// <summary>
    /// Keeps at most nine GIF captures in persistentDataPath by deleting the oldest ones, judged by
    /// file creation time.
    /// </summary>
    public void DeleteOldGIFS()
    {
        string path = Application.persistentDataPath;
        // Matches names that contain GifCapture- and end in .gif, sorted oldest first.
        var ordered = new DirectoryInfo(path).GetFileSystemInfos("*GifCapture-*.gif")
            .OrderBy(fi => fi.CreationTime)
            .ToList();

        // With fewer than ten files nothing is deleted, so up to nine can build up untouched.
        if (ordered.Count < 10)
        {
            return;
        }

        // Deletes from the front of the sorted list so the newest nine survive. For example, 12
        // files give 3 deletions and 10 files give 1.
        int numToDelete = ordered.Count - 9;
        for(int delete = 0;delete < numToDelete;delete++)
        {
            File.Delete(ordered[delete].FullName);
        }
    }
}
