/*
 * Tests runes in the rune slots of weapons and armor. Most tests steer the open inventory with the
 * ItemInventoryTests helpers and then check where a rune ends up. They rely on fixed slot ids: bag
 * slots 1 to 6, slot 11 for the melee weapon's rune, slot 15 for the ranged weapon's rune, and
 * slots 23 to 25 for the armor's runes. One test instead draws runes straight from a generator
 * whose damage-type table is rewritten through reflection.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class ItemRuneTests
{
    static InventorySystem Inventory
    {
        get { return PlayerController.Instance.playerCharacter.inventorySystem; }
    }

    // From the first bag slot to the ranged weapon's first rune slot: along the bag, down the equipment.
    static readonly string[] ToRangedRuneSlot = ItemInventoryTests.Steps("Horizontal", 6).Concat(ItemInventoryTests.Steps("Vertical", -1)).Concat(ItemInventoryTests.Steps("Horizontal", 1)).ToArray();

    [Fact]
    public void ARuneMovedIntoAWeaponsRuneSlotIsSocketedAndReachesItsArrowsAndMovedOutIsTakenOff()
    {
        using GameRun run = HubTests.InHub();
        ItemInventoryTests.PickUp(run, "Items/Weapons/Bow", "ItemTemplates/WeaponRuneTemplate");
        Weapon bow = Inventory.EquippedRangedWeapon;
        WeaponRune rune = (WeaponRune)ItemInventoryTests.Slot(1).currentItem;

        // The selection opens on bag slot 1, so this Interact picks up the rune there.
        run.Run("press ToggleInventory", "press Interact");
        run.Run(ToRangedRuneSlot);
        run.Run("press Interact");

        Assert.Same(rune, ItemInventoryTests.Slot(15).currentItem);
        Assert.Equal(new[] { rune }, bow.weaponRunesSlots);
        Assert.Same(bow, rune.parentWeapon);
        // Arrows already in the pool share the bow's rune list itself, not a copy, so socketing
        // reaches arrows that were fired before.
        var arrows = PoolController.Instance.GetAllFromPool(bow.projectileGameObject, bow.projectilePoolIdentifier);
        Assert.NotEmpty(arrows);
        Assert.All(arrows, arrow => Assert.Same(bow.weaponRunesSlots, arrow.GetComponent<Weapon>().weaponRunesSlots));

        run.Run("press Interact");
        // One push left, one up and one left take the selection from slot 15 back to the bag's
        // last slot, 6.
        run.Run(ItemInventoryTests.Steps("Horizontal", -1).Concat(ItemInventoryTests.Steps("Vertical", 1)).Concat(ItemInventoryTests.Steps("Horizontal", -1)).ToArray());
        run.Run("press Interact");

        Assert.Same(rune, ItemInventoryTests.Slot(6).currentItem);
        Assert.Empty(bow.weaponRunesSlots);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AWeaponRuneGeneratorKeepsItsConfiguredEffectPowerFromRuneToRune()
    {
        using GameRun run = HubTests.InHub();
        ItemGenerator generator = Object.Instantiate(Resources.Load<GameObject>("ItemTemplates/WeaponRuneGenerator_Common")).GetComponent<ItemGenerator>();
        // GetField with no binding flags finds public fields only. Setting every entry of the
        // table to one damage type makes each draw that type.
        var damageTypes = (LootDropTableDamageType)generator.GetType().GetField("damageTypeLDT").GetValue(generator);

        // Fire's damage over time and Necrotic's life steal scale the configured 0.5 to 0.8 up to whole numbers; Ice's slow after them keeps them.
        foreach (DamageType scaled in new[] { DamageType.Fire, DamageType.Necrotic })
        {
            damageTypes.lootDropItems.ForEach(item => item.item = scaled);
            // The Ice draw after each scaled type checks that the next rune starts again from the
            // configured range. If a scaled value carried over in the generator, that draw would
            // fail.
            Assert.InRange(((WeaponRune)generator.GenerateItem()).runeEffectPower, 5f, 8f);
            damageTypes.lootDropItems.ForEach(item => item.item = DamageType.Ice);
            Assert.InRange(((WeaponRune)generator.GenerateItem()).runeEffectPower, 0.5f, 0.8f);
        }
    }

    [Fact]
    public void AnArmorTakesNoMoreRunesThanItsRuneSlots()
    {
        using GameRun run = HubTests.InHub();
        ItemInventoryTests.PickUp(run, "Items/Armors/Tunic", "ItemTemplates/ArmorRuneTemplate", "ItemTemplates/ArmorRuneTemplate");
        Armor tunic = Inventory.EquippedArmor;
        // The tunic has one rune slot, so only the first of the three armor rune buttons can be
        // used.
        Assert.Equal(new[] { true, false, false }, Enumerable.Range(23, 3).Select(id => ItemInventoryTests.Slot(id).button.interactable));

        // The first rune goes into the armor's one rune slot; the second finds no free rune slot beside it.
        string[] toArmorRuneSlot = ItemInventoryTests.Steps("Horizontal", 6).Concat(ItemInventoryTests.Steps("Vertical", -3)).Concat(ItemInventoryTests.Steps("Horizontal", 1)).ToArray();
        run.Run("press ToggleInventory", "press Interact");
        run.Run(toArmorRuneSlot);
        run.Run("press Interact");
        // Slot 24 cannot be used, so pushing right leaves the selection on slot 23.
        run.Run(ItemInventoryTests.Steps("Horizontal", 1));

        Assert.Equal("ItemSlot23", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        Assert.Single(tunic.armorRunesSlots);
        // The second rune stays where it was picked up, in bag slot 2.
        Assert.NotNull(ItemInventoryTests.Slot(2).currentItem);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ArmorAndWeaponsPickedUpWithRunesHandEachToItsRuneSlotAndKeepItSocketed()
    {
        using GameRun run = HubTests.InHub();
        // Copies are made so that the runes are added to this armor only, not to the loaded asset.
        Armor carried = Object.Instantiate(Resources.Load<Armor>("Items/Armors/ChainMail"));
        carried.armorRunesSlots.AddRange(new[] { Object.Instantiate(Resources.Load<ArmorRune>("ItemTemplates/ArmorRuneTemplate")), Object.Instantiate(Resources.Load<ArmorRune>("ItemTemplates/ArmorRuneTemplate")) });
        // Drop loads a plain chain mail, which is swapped here for the copy that carries runes.
        ItemInventoryTests.Drop("Items/Armors/ChainMail").chestsItem = carried;
        run.Run("wait 2", "press Interact", "wait 1");
        Weapon sword = Object.Instantiate(Resources.Load<Weapon>("Items/Weapons/Sword"));
        sword.weaponRunesSlots.Add(Object.Instantiate(Resources.Load<WeaponRune>("ItemTemplates/WeaponRuneTemplate")));
        ItemInventoryTests.Drop("Items/Weapons/Sword").chestsItem = sword;
        run.Run("wait 2", "press Interact", "wait 1");

        // The carried runes fill the armor rune slots in list order, starting at 23; the sword's
        // one rune goes to slot 11.
        Assert.Equal(new Item[] { ItemInventoryTests.Slot(23).currentItem, ItemInventoryTests.Slot(24).currentItem }, Inventory.EquippedArmor.armorRunesSlots);
        Assert.Equal(new Item[] { ItemInventoryTests.Slot(11).currentItem }, Inventory.EquippedMeleeWeapon.weaponRunesSlots);
        Assert.Empty(Engine.Exceptions);
    }
}
