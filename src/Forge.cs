/*
 * Runs crafting off 2D trigger contact. Items dropped into the trigger are tracked in
 * pickableItemsPlacedOnForge, and each arrival that leaves two or more tracked items tries the
 * weapon-rune merge, the armor-rune merge and the recipe-book craft in turn against that newest
 * item. A successful craft destroys the two ingredients and produces the result at the forge's
 * position, or straight into the inventory for some recipe results. It then fires
 * OnItemSuccessfullyCraftedEvent and adds a Blacksmith achievement point. The event's listener,
 * registered in Start, plays the craft sound and bumps the profile's crafted counter, and rune
 * results are handed to the player a frame later by a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class Forge : MonoBehaviour
{
    /// <summary>
    /// Items currently inside the trigger, in arrival order. Entries join in OnTriggerEnter2D and
    /// leave in OnTriggerExit2D, and destroyed entries are purged on the next entry. Each craft
    /// method searches this list for its second ingredient.
    /// </summary>
    public List<PickableItem> pickableItemsPlacedOnForge = new List<PickableItem>();
    public UnityEvent OnItemSuccessfullyCraftedEvent;
    /// <summary>
    /// Optional; when left empty, crafts are silent but still counted.
    /// </summary>
    public AudioClip itemCraftedSFX;

    // Start is called before the first frame update
    void Start()
    {
        // Every Invoke in the craft methods reaches OnItemCrafted through this registration, so a
        // craft that happened before Start would not play the sound or update the counter.
        OnItemSuccessfullyCraftedEvent.AddListener(OnItemCrafted);
    }

    /// <summary>
    /// Shared follow-up for all craft paths: an optional sound plus one more on the current
    /// profile's totalItemsCrafted.
    /// </summary>
    void OnItemCrafted()
    {
        if (itemCraftedSFX != null)
        {
            SoundController.Instance.PlaySFX(itemCraftedSFX);
        }

        PlayerProfileController.Instance.currentPlayerProfile.totalItemsCrafted++;
    }

    /// <summary>
    /// Recipe-book craft for any two items. The newest item and the first other tracked item are
    /// matched by name against each recipe's ingredient list. Weapon results and ItemType.None
    /// spawn as a pickable at the forge, and every other type goes straight into the player's
    /// inventory. Unlike the rune merges, it starts no pickup coroutine.
    /// </summary>
    void GenerateNewItem(PickableItem placedPickableItem)
    {
        // Unique items never act as ingredients here.
        if (placedPickableItem.chestsItem == null || placedPickableItem.chestsItem.itemQuality == ItemQuality.Unique)
        {
            return;
        }

        Item placedItem = placedPickableItem.chestsItem.GetComponent<Item>();
        if (placedItem == null)
        {
            return;
        }

        // The second ingredient is simply the first tracked item holding a different Item, with no
        // type or quality filter. With three items on the forge, the earliest-placed other one is
        // used.
        PickableItem secondPickableItem = pickableItemsPlacedOnForge
            .Where(itemOnForge => itemOnForge.chestsItem != placedPickableItem.chestsItem)
            .FirstOrDefault();

        // With no partner, nothing happens and the new item waits on the forge for a later
        // arrival.
        if (secondPickableItem == null || secondPickableItem.chestsItem == null)
        {
            return;
        }

        // Keys are the results and values are their ingredient lists.
        Dictionary<Item, List<Item>> recipeBook = GameController.Instance.config.recipeBook.recipes;
        Item newItem = null;

        bool itemInTheBookMatches = true;

        // Entries are visited in dictionary enumeration order. ElementAt(i) re-enumerates from the
        // start each time, and the first entry whose ingredient names match wins.
        for (int i = 0; i < recipeBook.Count; i++)
        {
            itemInTheBookMatches = true;

            // Names rather than Item references are compared, so any instance carrying the
            // ingredient's name counts.
            List<string> requiredItems = new List<string>();

            recipeBook.ElementAt(i).Value.ForEach(el =>
            {
                requiredItems.Add(el.itemName);
            });

            // Holds the placed item's name first, then the second's. How order and duplicates are
            // treated is up to Utility.CompareLists.
            List<string> itemsPlacedInTheForge = new List<string>()
            {
                placedPickableItem.chestsItem.itemName,
                secondPickableItem.chestsItem.itemName
            };

            if (!Utility.CompareLists(requiredItems, itemsPlacedInTheForge))
            {
                itemInTheBookMatches = false;
            }

            if (itemInTheBookMatches)
            {
                newItem = recipeBook.ElementAt(i).Key;
                break;
            }
        }

        // When no recipe matched, both items stay on the forge untouched.
        if (newItem == null)
        {
            return;
        }

        // Melee, ranged and special weapons and ItemType.None fall to the else branch, and any
        // other result type is put into the inventory here.
        if (newItem.itemType != ItemType.MeleeWeapon && newItem.itemType != ItemType.RangedWeapon && newItem.itemType != ItemType.SpecialWeapon && newItem.itemType != ItemType.None)
        {
            PlayerController.Instance.playerCharacter.inventorySystem.AddItem(newItem, slotID: -1, triggerPickupEvent: true, itemSource: ItemSource.Pickup);
        }
        else
        {
            // The new pickable is left lying at the forge's position for the player to collect.
            GameObject newItemGameObject = PickableItem.GeneratePickableItem();
            PickableItem newPickableItem = newItemGameObject.GetComponent<PickableItem>();

            newItemGameObject.transform.position = this.gameObject.transform.position;

            newPickableItem.chestsItem = newItem;
        }


        // Unity destroys these at the end of the frame. Their list entries are purged by the
        // RemoveAll in a later OnTriggerEnter2D.
        Destroy(placedPickableItem.gameObject);
        Destroy(secondPickableItem.gameObject);

        OnItemSuccessfullyCraftedEvent?.Invoke();

        PlayerProfileController.Instance.AddPointToAchivement("Blacksmith", 1);
    }

    /// <summary>
    /// Merges two weapon runes of the same damage type and quality into one rune a tier higher. A
    /// temporary WeaponRuneGenerator gets ranges derived from the pair, mostly starting at the
    /// stronger value and widening upward, and then generates the rune. Its name and sprite are
    /// rebuilt from the new quality afterwards.
    /// </summary>
    void GenerateNewWeaponRune(PickableItem placedPickableItem)
    {
        // The second rune must share this quality, so the highest merge is Epic plus Epic.
        if (placedPickableItem.chestsItem == null || placedPickableItem.chestsItem.itemQuality == ItemQuality.Foxlike)
        {
            return;
        }

        WeaponRune placedItem = placedPickableItem.chestsItem.GetComponent<WeaponRune>();
        if (placedItem == null)
        {
            return;
        }

        // The candidate must carry a WeaponRune, be a different item and share the placed rune's
        // damage type. The first such entry in placement order is taken.
        PickableItem secondPickableItem = pickableItemsPlacedOnForge
            .Where(itemOnForge => itemOnForge.chestsItem.GetComponent<WeaponRune>() != null)
            .Where(itemOnForge => itemOnForge.chestsItem != placedItem)
            .Where(itemOnForge => itemOnForge.chestsItem.GetComponent<WeaponRune>().damageType == placedItem.damageType)
            .FirstOrDefault();

        if (secondPickableItem == null || secondPickableItem.chestsItem == null)
        {
            return;
        }

        WeaponRune secondItem = secondPickableItem.chestsItem.GetComponent<WeaponRune>();

        // Quality is checked only after the search. A same-type rune of another quality found
        // first ends the attempt, even if a matching-quality one is also on the forge.
        if (secondItem == null || placedItem.itemQuality != secondItem.itemQuality)
        {
            return;
        }

        GameObject newItemGameObject = PickableItem.GeneratePickableItem();
        PickableItem newPickableItem = newItemGameObject.GetComponent<PickableItem>();

        newItemGameObject.transform.position = this.gameObject.transform.position;

        // The generator lives in its own temporary object, destroyed after GenerateItem. Fields
        // not set below keep the generator's own values.
        GameObject itemGeneratorGameObject = WeaponRuneGenerator.GenerateWeaponRuneGenerator();
        WeaponRuneGenerator weaponRuneGenerator = itemGeneratorGameObject.GetComponent<WeaponRuneGenerator>();

        weaponRuneGenerator.chanceOfRemovable = 50;
        weaponRuneGenerator.chanceOfStaminaCost = 100;
        // Stamina cost is always rolled (chance 100) between the higher cost and 1.6 times it; for
        // example, costs 5 and 3 give 5 to 8.
        weaponRuneGenerator.minStaminaCost = Mathf.Max(placedItem.staminaCost, secondItem.staminaCost);
        weaponRuneGenerator.maxStaminaCost = Mathf.Max(placedItem.staminaCost, secondItem.staminaCost) * 1.6f;
        weaponRuneGenerator.chanceOfHealthCost = 50;
        // Health cost, rolled at a 50% chance, is pinned to the pair's average because min and max
        // are equal; for example, 4 and 6 give 5.
        weaponRuneGenerator.minHealthCost = (placedItem.healthCost + secondItem.healthCost) / 2 ;
        weaponRuneGenerator.maxHealthCost = (placedItem.healthCost + secondItem.healthCost) / 2;
        // The damage-type table holds only the placed rune's type, at weight 100, so the result
        // keeps the shared damage type.
        LootDropItemDamageType placedItemDamageType = new LootDropItemDamageType();
        placedItemDamageType.item = placedItem.damageType;
        placedItemDamageType.probabilityWeight = 100;
        weaponRuneGenerator.damageTypeLDT.lootDropItems.Clear();
        weaponRuneGenerator.damageTypeLDT.lootDropItems.Add(placedItemDamageType);
        // Base damage starts one above the stronger rune; for example, damages 10 and 8 give 11 to
        // 14.3.
        weaponRuneGenerator.minDamage = Mathf.Max(placedItem.Damage, secondItem.Damage) + 1;
        weaponRuneGenerator.maxDamage = (Mathf.Max(placedItem.Damage, secondItem.Damage) + 1) * 1.3f;
        // The random-damage, stackable and spread chances come only from the placed rune: 100 when
        // it has the feature, 0 otherwise.
        weaponRuneGenerator.chanceOfRandomDamage = placedItem.randomDamage ? 100 : 0;
        // With damages 10 and 8, minRandomDamage is 8, minMaxRandomDamage 10.4, maxRandomDamage 13
        // and maxMinRandomDamage 11.4.
        weaponRuneGenerator.minRandomDamage = Mathf.Min(placedItem.Damage, secondItem.Damage);
        weaponRuneGenerator.minMaxRandomDamage = Mathf.Min(placedItem.Damage, secondItem.Damage) * 1.3f;
        weaponRuneGenerator.maxRandomDamage = Mathf.Max(placedItem.Damage, secondItem.Damage) * 1.3f;
        weaponRuneGenerator.maxMinRandomDamage = weaponRuneGenerator.minMaxRandomDamage + 1;
        weaponRuneGenerator.minChanceToDealDamage = 100;
        weaponRuneGenerator.maxChanceToDealDamage = 100;
        weaponRuneGenerator.chanceToDealDamage = 100;
        // Both runes' effects go into the effect table with equal weight 100. If both runes share
        // an effect, it simply appears twice.
        LootDropItemRuneEffectType placedItemRuneEffectType = new LootDropItemRuneEffectType();
        placedItemRuneEffectType.item = placedItem.effectType;
        placedItemRuneEffectType.probabilityWeight = 100;
        LootDropItemRuneEffectType secondItemRuneEffectType = new LootDropItemRuneEffectType();
        secondItemRuneEffectType.item = secondItem.effectType;
        secondItemRuneEffectType.probabilityWeight = 100;
        weaponRuneGenerator.runeEffectLDT.lootDropItems.Clear();
        weaponRuneGenerator.runeEffectLDT.lootDropItems.Add(placedItemRuneEffectType);
        weaponRuneGenerator.runeEffectLDT.lootDropItems.Add(secondItemRuneEffectType);
        weaponRuneGenerator.chanceOfStackable = placedItem.stackable ? 100 : 0;
        weaponRuneGenerator.chanceOfSpread = placedItem.spread? 100 : 0;
        // The burning duration is rolled here, apart from the generator, and written onto the
        // result after GenerateItem.
        int burningRuneEffectDuration = 0;
        if (placedItem.effectType == RuneEffect.Burning)
        {
            // For example, durations 2 and 3 give a generator range of 3 to 4.
            weaponRuneGenerator.minRuneEffectDuration = Mathf.Max(placedItem.runeEffectDuration, secondItem.runeEffectDuration);
            weaponRuneGenerator.maxRuneEffectDuration = Mathf.Max(placedItem.runeEffectDuration, secondItem.runeEffectDuration) + 1;
            // The int overload of Random.Range excludes its upper bound, so this draws from min to
            // max+1 after truncating both to int, then clamps the result to 1..5. With the 3..4
            // range above, the draw is 3, 4 or 5.
            burningRuneEffectDuration = Mathf.Clamp(Random.Range((int)weaponRuneGenerator.minRuneEffectDuration, (int)weaponRuneGenerator.maxRuneEffectDuration + 2), 1, 5);
        }
        else
        {
            // Non-burning durations range from the longer duration to 1.3 times it.
            weaponRuneGenerator.minRuneEffectDuration = Mathf.Max(placedItem.runeEffectDuration, secondItem.runeEffectDuration);
            weaponRuneGenerator.maxRuneEffectDuration = Mathf.Max(placedItem.runeEffectDuration, secondItem.runeEffectDuration) * 1.3f;
        }
        // Ice runes with the Slow effect get a fixed power of 0.7 times the stronger rune's; for
        // example, powers 10 and 6 give exactly 7.
        if (placedItem.damageType == DamageType.Ice && placedItem.effectType == RuneEffect.Slow)
        {
            weaponRuneGenerator.minRuneEffectPower = Mathf.Max(placedItem.runeEffectPower, secondItem.runeEffectPower) * 0.7f;
            weaponRuneGenerator.maxRuneEffectPower = Mathf.Max(placedItem.runeEffectPower, secondItem.runeEffectPower) * 0.7f;
        }
        else
        {
            // For example, powers 10 and 6 give 10 to 13.
            weaponRuneGenerator.minRuneEffectPower = Mathf.Max(placedItem.runeEffectPower, secondItem.runeEffectPower);
            weaponRuneGenerator.maxRuneEffectPower = Mathf.Max(placedItem.runeEffectPower, secondItem.runeEffectPower) * 1.3f;
        }
        // This check runs after the branch above and overwrites its power range, so Necrotic runes
        // get 10 to 15 for the same pair.
        if (placedItem.damageType == DamageType.Necrotic)
        {
            weaponRuneGenerator.minRuneEffectPower = Mathf.Max(placedItem.runeEffectPower, secondItem.runeEffectPower);
            weaponRuneGenerator.maxRuneEffectPower = Mathf.Max(placedItem.runeEffectPower, secondItem.runeEffectPower) * 1.5f;
        }
        // Crit chance and crit multiplier widen by 10%, knockback by 30%, and projectile speed and
        // range by 20%, each starting from the stronger rune. Both knockback bounds are truncated
        // to int.
        weaponRuneGenerator.minChanceToCrit = Mathf.Max(placedItem.chanceToDealCriticalDamage, secondItem.chanceToDealCriticalDamage);
        weaponRuneGenerator.maxChanceToCrit = Mathf.Max(placedItem.chanceToDealCriticalDamage, secondItem.chanceToDealCriticalDamage) * 1.1f;
        weaponRuneGenerator.minCriticalKoeficient = Mathf.Max(placedItem.criticalKoeficient, secondItem.criticalKoeficient);
        weaponRuneGenerator.maxCriticalKoeficient = Mathf.Max(placedItem.criticalKoeficient, secondItem.criticalKoeficient) * 1.1f;
        weaponRuneGenerator.minKnockbackPower = (int)Mathf.Max(placedItem.knockbackPower, secondItem.knockbackPower);
        weaponRuneGenerator.maxKnockbackPower = (int)(Mathf.Max(placedItem.knockbackPower, secondItem.knockbackPower) * 1.3f);
        weaponRuneGenerator.minProjectileSpeed = Mathf.Max(placedItem.projectileSpeed, secondItem.projectileSpeed);
        weaponRuneGenerator.maxProjectileSpeed = Mathf.Max(placedItem.projectileSpeed, secondItem.projectileSpeed) * 1.2f;
        weaponRuneGenerator.minProjectileRange =  Mathf.Max(placedItem.projectileRange, secondItem.projectileRange);
        weaponRuneGenerator.maxProjectileRange = Mathf.Max(placedItem.projectileRange, secondItem.projectileRange) * 1.2f;

        // The generated rune becomes the new pickable's item. Its quality, name, sprite and, for
        // Burning, its duration are overwritten afterwards.
        newPickableItem.chestsItem = weaponRuneGenerator.GenerateItem();
        if (placedItem.effectType == RuneEffect.Burning)
        {
            newPickableItem.chestsItem.GetComponent<WeaponRune>().runeEffectDuration = burningRuneEffectDuration;
        }

        // The tier goes up one step from the pair's shared quality. Any value outside these cases
        // keeps the generator's quality.
        switch(secondItem.itemQuality)
        {
            case ItemQuality.Poor:
                newPickableItem.chestsItem.itemQuality = ItemQuality.Common;
                break;
            case ItemQuality.Common:
                newPickableItem.chestsItem.itemQuality = ItemQuality.Rare;
                break;
            case ItemQuality.Rare:
                newPickableItem.chestsItem.itemQuality = ItemQuality.Epic;
                break;
            case ItemQuality.Epic:
                newPickableItem.chestsItem.itemQuality = ItemQuality.Foxlike;
                // Reaching Foxlike by merging earns a point toward this achievement, and only the
                // weapon merge grants it.
                PlayerProfileController.Instance.AddPointToAchivement("Made for a fox", 1);
                break;
            case ItemQuality.Foxlike:
                newPickableItem.chestsItem.itemQuality = ItemQuality.Unique;
                break;
        }

        // For example, "Rare Fire Weapon Rune".
        newPickableItem.chestsItem.itemName = newPickableItem.chestsItem.itemQuality.ToString() + " " + placedItem.damageType.ToString() + " Weapon Rune";

        // All sprites in the Resources folder Runes are loaded on each merge. The one picked is
        // named Quality_DamageType_Rune, for example Rare_Fire_Rune, and a missing sprite sets the
        // renderer's sprite to null.
        Sprite[] runes = Resources.LoadAll<Sprite>("Runes");
        newPickableItem.chestsItem.mySpriteRenderer.sprite = runes
            .Where(sprite => sprite.name == newPickableItem.chestsItem.itemQuality.ToString() + "_" + placedItem.damageType.ToString() + "_Rune")
            .FirstOrDefault();

        // The generator object is destroyed too, once the rune has been generated from it.
        Destroy(placedPickableItem.gameObject);
        Destroy(secondPickableItem.gameObject);
        Destroy(itemGeneratorGameObject.gameObject);

        // The player picks the new rune up automatically one frame later.
        StartCoroutine(PickUpItemAfterCraftedRoutine(newPickableItem));

        OnItemSuccessfullyCraftedEvent?.Invoke();

        PlayerProfileController.Instance.AddPointToAchivement("Blacksmith", 1);
    }

    /// <summary>
    /// Armor-rune counterpart of the weapon merge. Two armor runes sharing resistance type and
    /// quality become one rune a tier higher, built by a temporary ArmorRuneGenerator whose ranges
    /// come from the pair, with effect rules that depend on the resistance type.
    /// </summary>
    void GenerateNewArmorRune(PickableItem placedPickableItem)
    {
        // Same Foxlike cap as the weapon merge, but reaching Foxlike here grants no extra
        // achievement.
        if (placedPickableItem.chestsItem == null || placedPickableItem.chestsItem.itemQuality == ItemQuality.Foxlike)
        {
            return;
        }

        ArmorRune placedItem = placedPickableItem.chestsItem.GetComponent<ArmorRune>();
        if (placedItem == null)
        {
            return;
        }

        PickableItem secondPickableItem = pickableItemsPlacedOnForge
            .Where(itemOnForge => itemOnForge.chestsItem.GetComponent<ArmorRune>() != null)
            .Where(itemOnForge => itemOnForge.chestsItem != placedItem)
            .Where(itemOnForge => itemOnForge.chestsItem.GetComponent<ArmorRune>().damageTypeResistance == placedItem.damageTypeResistance)
            .FirstOrDefault();

        if (secondPickableItem == null || secondPickableItem.chestsItem == null)
        {
            return;
        }

        ArmorRune secondItem = secondPickableItem.chestsItem.GetComponent<ArmorRune>();

        if (secondItem == null || placedItem.itemQuality != secondItem.itemQuality)
        {
            return;
        }

        GameObject newItemGameObject = PickableItem.GeneratePickableItem();
        PickableItem newPickableItem = newItemGameObject.GetComponent<PickableItem>();

        newItemGameObject.transform.position = this.gameObject.transform.position;

        GameObject itemGeneratorGameObject = ArmorRuneGenerator.GenerateArmorRuneGenerator();
        ArmorRuneGenerator armorRuneGenerator = itemGeneratorGameObject.GetComponent<ArmorRuneGenerator>();

        armorRuneGenerator.chanceOfHealthPenalty = 10;
        // The health-penalty range is derived from the two runes' flatKnockbackReduction values
        // and rolled at a 10% chance; for example, 2 and 4 give 2.3 to 4.6.
        armorRuneGenerator.minHealthPenalty = Mathf.Min(placedItem.flatKnockbackReduction, secondItem.flatKnockbackReduction) * 1.15f;
        armorRuneGenerator.maxHealthPenalty = Mathf.Max(placedItem.flatKnockbackReduction, secondItem.flatKnockbackReduction) * 1.15f;
        armorRuneGenerator.chanceOfKnockbackReduction = 20;
        // Knockback reduction, at a 20% chance, is a single value of 1.15 times the larger of the
        // pair.
        armorRuneGenerator.knockbackReduction = Mathf.Max(placedItem.flatKnockbackReduction, secondItem.flatKnockbackReduction) * 1.15f;
        armorRuneGenerator.chanceOfRemovable = 70;
        armorRuneGenerator.chanceOfStaminaPenalty = 20;
        // Stamina penalty, at a 20% chance, runs from the lower cost to 1.1 times the higher; for
        // example, 3 and 5 give 3 to 5.5.
        armorRuneGenerator.minStaminaPenalty = Mathf.Min(placedItem.staminaCost, secondItem.staminaCost);
        armorRuneGenerator.maxStaminaPenalty = Mathf.Max(placedItem.staminaCost, secondItem.staminaCost) * 1.1f;
        LootDropItemDamageType placedItemDamageType = new LootDropItemDamageType();
        placedItemDamageType.item = placedItem.damageTypeResistance;
        placedItemDamageType.probabilityWeight = 100;
        armorRuneGenerator.damageTypeLDT.lootDropItems.Clear();
        armorRuneGenerator.damageTypeLDT.lootDropItems.Add(placedItemDamageType);
        // The lower coefficient sets min and 0.9 times it sets max; for example, 0.8 and 0.6 give
        // a min of 0.6 and a max of 0.54.
        armorRuneGenerator.minResistanceKoeficient = Mathf.Min(placedItem.resistanceKoeficient, secondItem.resistanceKoeficient);
        armorRuneGenerator.maxResistanceKoeficient = armorRuneGenerator.minResistanceKoeficient * 0.9f;


        // Only Chaotic, Ice and Lightning set effect power and duration. For the other listed
        // types, and any unlisted type, the generator's own values remain.
        switch (placedItem.damageTypeResistance)
        {
            case DamageType.Acid:
                break;
            case DamageType.Chaotic:
                // For example, powers 3 and 5 give 6 to 8, and durations 2 and 4 give 4 to 6.
                armorRuneGenerator.minRuneEffectPower = Mathf.Max(placedItem.runeEffectPower, secondItem.runeEffectPower) + 1;
                armorRuneGenerator.maxRuneEffectPower = armorRuneGenerator.minRuneEffectPower  + 2;
                armorRuneGenerator.minRuneEffectDuration = Mathf.Max(placedItem.runeEffectDuration, secondItem.runeEffectDuration);
                armorRuneGenerator.maxRuneEffectDuration = armorRuneGenerator.minRuneEffectDuration * 1.5f;
                break;
            case DamageType.Fire:
                break;
            case DamageType.Ice:
                // Ice starts from the weaker power: 3 and 5 give a min of 3 and a max of 2.4.
                // Durations 2 and 4 give 4 to 4.8.
                armorRuneGenerator.minRuneEffectPower = Mathf.Min(placedItem.runeEffectPower, secondItem.runeEffectPower);
                armorRuneGenerator.maxRuneEffectPower = armorRuneGenerator.minRuneEffectPower * 0.8f;
                armorRuneGenerator.minRuneEffectDuration = Mathf.Max(placedItem.runeEffectDuration, secondItem.runeEffectDuration);
                armorRuneGenerator.maxRuneEffectDuration = armorRuneGenerator.minRuneEffectDuration * 1.2f;
                break;
            case DamageType.Lightning:
                // For example, powers 3 and 5 give 5 to 6, and durations use the same 1.2 factor.
                armorRuneGenerator.minRuneEffectPower = Mathf.Max(placedItem.runeEffectPower, secondItem.runeEffectPower);
                armorRuneGenerator.maxRuneEffectPower = armorRuneGenerator.minRuneEffectPower * 1.2f;
                armorRuneGenerator.minRuneEffectDuration = Mathf.Max(placedItem.runeEffectDuration, secondItem.runeEffectDuration);
                armorRuneGenerator.maxRuneEffectDuration = armorRuneGenerator.minRuneEffectDuration * 1.2f;
                break;
            case DamageType.Necrotic:
                break;
            case DamageType.Normal:
                break;
            case DamageType.Poison:
                break;
        }



        newPickableItem.chestsItem = armorRuneGenerator.GenerateItem();

        // Same one-tier upgrade as the weapon merge, keyed on the pair's shared quality.
        switch (secondItem.itemQuality)
        {
            case ItemQuality.Poor:
                newPickableItem.chestsItem.itemQuality = ItemQuality.Common;
                break;
            case ItemQuality.Common:
                newPickableItem.chestsItem.itemQuality = ItemQuality.Rare;
                break;
            case ItemQuality.Rare:
                newPickableItem.chestsItem.itemQuality = ItemQuality.Epic;
                break;
            case ItemQuality.Epic:
                newPickableItem.chestsItem.itemQuality = ItemQuality.Foxlike;
                break;
            case ItemQuality.Foxlike:
                newPickableItem.chestsItem.itemQuality = ItemQuality.Unique;
                break;
        }

        // For example, "Epic Ice Armor Rune". The sprite lookup below uses the same
        // Quality_DamageType_Rune pattern as weapon runes, so both kinds share one sprite per
        // quality and type.
        newPickableItem.chestsItem.itemName = newPickableItem.chestsItem.itemQuality.ToString() + " " + placedItem.damageTypeResistance.ToString() + " Armor Rune";

        Sprite[] runes = Resources.LoadAll<Sprite>("Runes");
        newPickableItem.chestsItem.mySpriteRenderer.sprite = runes
            .Where(sprite => sprite.name == newPickableItem.chestsItem.itemQuality.ToString() + "_" + placedItem.damageTypeResistance.ToString() + "_Rune")
            .FirstOrDefault();

        Destroy(placedPickableItem.gameObject);
        Destroy(secondPickableItem.gameObject);
        Destroy(itemGeneratorGameObject.gameObject);

        StartCoroutine(PickUpItemAfterCraftedRoutine(newPickableItem));

        OnItemSuccessfullyCraftedEvent?.Invoke();

        PlayerProfileController.Instance.AddPointToAchivement("Blacksmith", 1);
    }

    /// <summary>
    /// Recipe-book craft for two relics of the same relicType and quality. A recipe qualifies when
    /// its ingredient list contains an item named like each relic; other ingredients in the list
    /// are not checked. The result is spawned at the forge and picked up a frame later.
    /// </summary>
    void GenerateNewRelic(PickableItem placedPickableItem)
    {
        if (placedPickableItem.chestsItem == null || placedPickableItem.chestsItem.itemQuality == ItemQuality.Unique)
        {
            return;
        }

        Relic placedItem = placedPickableItem.chestsItem.GetComponent<Relic>();
        if (placedItem == null)
        {
            return;
        }

        // The partner must be a different item and a Relic sharing both relicType and quality. The
        // first one in placement order is taken.
        PickableItem matchingPickableItem = pickableItemsPlacedOnForge
            .Where(itemOnForge => itemOnForge.chestsItem != placedPickableItem.chestsItem)
            .Where(itemOnForge => itemOnForge.chestsItem.GetComponent<Relic>() != null)
            .Where(itemOnForge => itemOnForge.chestsItem.GetComponent<Relic>().relicType == placedItem.relicType)
            .Where(itemOnForge => itemOnForge.chestsItem.GetComponent<Relic>().itemQuality == placedItem.itemQuality)
            .FirstOrDefault();


        if (matchingPickableItem == null || matchingPickableItem.chestsItem == null)
        {
            return;
        }

        Relic matchingItem = matchingPickableItem.chestsItem.GetComponent<Relic>();


        Dictionary<Item, List<Item>> recipeBook = GameController.Instance.config.recipeBook.recipes;
        Item newItem = null;

        // The loop does not break, so when several entries qualify, the last one in enumeration
        // order wins. If both relics share a name, one ingredient satisfies both checks.
        for (int i = 0; i < recipeBook.Count; i++)
        {
            if (recipeBook.ElementAt(i).Value.Where(item => item.itemName == placedPickableItem.chestsItem.itemName).FirstOrDefault() != null)
            {
                if (recipeBook.ElementAt(i).Value.Where(item => item.itemName == matchingPickableItem.chestsItem.itemName).FirstOrDefault() != null)
                {
                    newItem = recipeBook.ElementAt(i).Key;
                }
            }
        }

        // When no recipe qualifies, both relics stay on the forge.
        if (newItem == null)
        {
            return;
        }

        GameObject newItemGameObject = PickableItem.GeneratePickableItem();
        PickableItem newPickableItem = newItemGameObject.GetComponent<PickableItem>();

        newItemGameObject.transform.position = this.gameObject.transform.position;

        // The new pickable gets the recipe book's key Item itself.
        newPickableItem.chestsItem = newItem;


        Destroy(placedPickableItem.gameObject);
        Destroy(matchingPickableItem.gameObject);

        StartCoroutine(PickUpItemAfterCraftedRoutine(newPickableItem));

        OnItemSuccessfullyCraftedEvent?.Invoke();

        PlayerProfileController.Instance.AddPointToAchivement("Blacksmith", 1);
    }

    /// <summary>
    /// Same flow as the relic craft, for two consumables, except that the partner only has to share
    /// quality.
    /// </summary>
    void GenerateNewConsumable(PickableItem placedPickableItem)
    {
        if (placedPickableItem.chestsItem == null || placedPickableItem.chestsItem.itemQuality == ItemQuality.Unique)
        {
            return;
        }

        Consumable placedItem = placedPickableItem.chestsItem.GetComponent<Consumable>();
        if (placedItem == null)
        {
            return;
        }

        PickableItem matchingPickableItem = pickableItemsPlacedOnForge
            .Where(itemOnForge => itemOnForge.chestsItem != placedPickableItem.chestsItem)
            .Where(itemOnForge => itemOnForge.chestsItem.GetComponent<Consumable>() != null)
            .Where(itemOnForge => itemOnForge.chestsItem.GetComponent<Consumable>().itemQuality == placedItem.itemQuality)
            .FirstOrDefault();


        if (matchingPickableItem == null || matchingPickableItem.chestsItem == null)
        {
            return;
        }

        Consumable matchingItem = matchingPickableItem.chestsItem.GetComponent<Consumable>();


        Dictionary<Item, List<Item>> recipeBook = GameController.Instance.config.recipeBook.recipes;
        Item newItem = null;

        // Same last-match rule as the relic loop: if two entries both list these names, the later
        // one decides the result.
        for (int i = 0; i < recipeBook.Count; i++)
        {
            if (recipeBook.ElementAt(i).Value.Where(item => item.itemName == placedPickableItem.chestsItem.itemName).FirstOrDefault() != null)
            {
                if (recipeBook.ElementAt(i).Value.Where(item => item.itemName == matchingPickableItem.chestsItem.itemName).FirstOrDefault() != null)
                {
                    newItem = recipeBook.ElementAt(i).Key;
                }
            }
        }

        if (newItem == null)
        {
            return;
        }

        GameObject newItemGameObject = PickableItem.GeneratePickableItem();
        PickableItem newPickableItem = newItemGameObject.GetComponent<PickableItem>();

        newItemGameObject.transform.position = this.gameObject.transform.position;

        newPickableItem.chestsItem = newItem;


        Destroy(placedPickableItem.gameObject);
        Destroy(matchingPickableItem.gameObject);

        StartCoroutine(PickUpItemAfterCraftedRoutine(newPickableItem));

        OnItemSuccessfullyCraftedEvent?.Invoke();

        PlayerProfileController.Instance.AddPointToAchivement("Blacksmith", 1);
    }

    /// <summary>
    /// Hands a freshly crafted pickable to the player by calling its Interact with the player
    /// character.
    /// </summary>
    IEnumerator PickUpItemAfterCraftedRoutine(PickableItem pickableItem)
    {
        // Waits one frame, so the ingredients destroyed during the craft are gone and the new
        // object has had its first frame.
        yield return null;

        pickableItem.Interact(PlayerController.Instance.playerCharacter);
    }

    /// <summary>
    /// Entry point for all crafting. It filters the incoming item, handles the repair ring, records
    /// the item and then tries the merges.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D target)
    {
        PickableItem pickableItem = target.GetComponent<PickableItem>();
        // Items with no Item, items already tracked and Unique items are ignored, so a Unique item
        // never becomes an ingredient.
        if (pickableItem == null || pickableItem.chestsItem == null || pickableItemsPlacedOnForge.Contains(pickableItem ) || pickableItem.chestsItem.itemQuality == ItemQuality.Unique)
        {
            return;
        }

        // This is an exact, case-sensitive name match. The ring is consumed and never joins the
        // list.
        if (pickableItem.chestsItem.itemName.Equals("Blacksmith's Ring"))
        {
            Destroy(pickableItem.gameObject);

            // Each slot whose item is breakable is restored to its maxDurability, the HUD slider
            // for that item's type is set to 1, and the slot UI is redrawn.
            InventoryController.Instance.currentInventorySystem.inventorySlots.ForEach(item => 
            {
                if(item.currentItem != null &&  item.currentItem.GetComponent<Item>() != null && item.currentItem.GetComponent<Item>().breakable)
                {
                    item.currentItem.GetComponent<Item>().currentDurability = item.currentItem.GetComponent<Item>().maxDurability;
                    HUDController.Instance.UpdateItemDurabilitySlider(item.currentItem.GetComponent<Item>().itemType, 1);
                    item.UpdateSlotUI();
                }
            });

            return;
        }

        pickableItemsPlacedOnForge.Add(pickableItem);

        // Removes entries whose objects were destroyed by an earlier craft. Unity's overloaded ==
        // makes destroyed objects compare equal to null.
        pickableItemsPlacedOnForge.RemoveAll(item => item == null);


        // The first item dropped is only recorded, and the second triggers the attempts. All three
        // run in sequence against the newest item, and each returns early when its type or partner
        // does not fit.
        if (pickableItemsPlacedOnForge.Count > 1)
        {
            GenerateNewWeaponRune(pickableItem);
            GenerateNewArmorRune(pickableItem);
            GenerateNewItem(pickableItem);  
        }
    }

    private void OnTriggerExit2D(Collider2D target)
    {
        PickableItem pickableItem = target.GetComponent<PickableItem>();

        // An item that leaves the trigger stops counting as an ingredient.
        if (pickableItem != null && pickableItem.chestsItem != null && pickableItemsPlacedOnForge.Contains(pickableItem))
        {
            pickableItemsPlacedOnForge.Remove(pickableItem);
        }
    }
}
