/*
 * These tests check the forge. The hero carries items, stands on the forge, opens the inventory
 * and drops bag slots with Cancel. Items dropped there are either combined by a recipe or left
 * lying on the forge as pickables. Results are read through Bag, the count of PickableItem
 * objects, the profile's crafted counter, armor durability and the HUD slider. OnTheForge returns
 * a GameRun that the caller owns and disposes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;
using static HubTests;

public class ItemForgeTests
{
    /// <summary>The hub with the hero standing on the forge, carrying items.</summary>
    static GameRun OnTheForge(params string[] items)
    {
        GameRun run = HubTests.InHub();
        ItemInventoryTests.PickUp(run, items);
        // Holding up for 75 frames walks the hero from the hub start onto the forge; the extra
        // frame after the release lets the position settle before items are dropped.
        run.Run("hold Vertical 1", "wait 75", "release Vertical", "wait 1");
        return run;
    }

    /// <summary>Opens the inventory and drops the items of these bag slots, one after another, with Cancel.</summary>
    static void DropFromTheBag(GameRun run, params int[] slots)
    {
        run.Run("press ToggleInventory");
        // Selection starts at whichever slot was last selected, and each step count is the signed
        // difference from the current slot. For example, if slot 1 is selected, dropping slots 1
        // and 2 takes 0 steps and then 1 step.
        int at = InventoryController.Instance.lastSelectedItemSlot.slotId;
        foreach (int slot in slots)
        {
            run.Run(ItemInventoryTests.Steps("Horizontal", slot - at));
            run.Run("press Cancel");
            // The selection stays on the slot just dropped, so the next move is counted from
            // there.
            at = slot;
        }
        run.Run("press ToggleInventory", "wait 5");
    }

    static string[] Bag
    {
        // Only slots with id 6 or below are read, in enumeration order, and empty slots are
        // skipped.
        get { return Hero.inventorySystem.inventorySlots.Where(s => s.slotId <= 6 && s.currentItem != null).Select(s => s.currentItem.itemName).ToArray(); }
    }

    [Fact]
    public void TwoWeaponRunesOfOneDamageTypeAndQualityForgeAStrongerOne()
    {
        using GameRun run = OnTheForge("ItemTemplates/WeaponRuneTemplate", "ItemTemplates/WeaponRuneTemplate");
        DropFromTheBag(run, 1, 2);

        // Slot 1 holds the product. Single(Bag) and the empty pickable list together show that
        // both runes were used up.
        var rune = (WeaponRune)ItemInventoryTests.Slot(1).currentItem;
        Assert.Single(Bag);
        Assert.Equal("Common Fire Weapon Rune", rune.itemName);
        Assert.Equal(ItemQuality.Common, rune.itemQuality);
        Assert.True(rune.m_damage >= 2f);
        Assert.Empty(Object.FindObjectsOfType<PickableItem>());
        Assert.Equal(1, PlayerProfileController.Instance.currentPlayerProfile.totalItemsCrafted);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFloorsForgeRoomForgesItsTwoRunesIntoAStrongerOne()
    {
        // A local function, so the forge room is looked up again on whatever floor is current each
        // time it is called.
        Room ForgeRoom()
        {
            return DungeonTests.Rooms.Single(room => room.roomRole == RoomRole.ForgeRoom);
        }
        using GameRun run = DungeonTests.InDungeonWhere(9, () => DungeonTests.WayTo(ForgeRoom()) != null);
        Room forgeRoom = ForgeRoom();
        DungeonTests.WalkTo(run, forgeRoom);
        // The asserted bag afterwards shows that the forge room's chests give two weapon runes.
        foreach (Chest chest in forgeRoom.GetComponentsInChildren<Chest>())
        {
            ItemChestTests.OpenAndTake(run, chest);
        }
        Assert.Equal(new[] { "Weapon Rune", "Weapon Rune" }, Bag);
        Hero.transform.position = forgeRoom.GetComponentInChildren<Forge>().transform.position;
        run.Run("wait 2");
        DropFromTheBag(run, 1, 2);

        Assert.Equal("Common Fire Weapon Rune", Assert.Single(Bag));
        Assert.Equal(1, PlayerProfileController.Instance.currentPlayerProfile.totalItemsCrafted);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RunesOfAnotherDamageTypeOrQualityOrKindStayOnTheForgeWhileARecipesPairMakesItsProduct()
    {
        using GameRun run = OnTheForge("Items/Consumables/MediumHealthPotion", "Items/Consumables/MediumHealthPotion", "ItemTemplates/WeaponRuneTemplate", "ItemTemplates/ArmorRuneTemplate");
        DropFromTheBag(run, 1, 2);
        Assert.Equal(new[] { "Large Health Potion", "Weapon Rune", "Armor Rune" }, Bag);

        // Instantiate makes copies, so editing the damage type or quality does not change the
        // loaded template. Each copy differs from the template in one property only.
        var ice = Object.Instantiate(Resources.Load<WeaponRune>("ItemTemplates/WeaponRuneTemplate"));
        ice.damageType = DamageType.Ice;
        var common = Object.Instantiate(Resources.Load<WeaponRune>("ItemTemplates/WeaponRuneTemplate"));
        common.itemQuality = ItemQuality.Common;
        foreach (WeaponRune other in new[] { ice, common })
        {
            // Both runes are placed just above the hero, on the forge, before the bag runes are
            // dropped beside them.
            PickableItem pickable = PickableItem.GeneratePickableItem().GetComponent<PickableItem>();
            pickable.chestsItem = other;
            pickable.transform.position = Hero.transform.position + new Vector3(0f, 0.3f);
        }
        run.Run("wait 2");
        DropFromTheBag(run, 3, 4);

        Assert.Equal(new[] { "Large Health Potion" }, Bag);
        // The two bag runes and the two placed runes stay on the forge as four pickables. The
        // crafted counter remains 1, from the potions alone.
        Assert.Equal(4, Object.FindObjectsOfType<PickableItem>().Length);
        Assert.Equal(1, PlayerProfileController.Instance.currentPlayerProfile.totalItemsCrafted);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HitsWearArmorDownUntilItBreaksAndTheBlacksmithsRingMendsIt()
    {
        using GameRun run = OnTheForge("Items/Armors/Tunic", "Items/Usables/BlacksmithsRing");
        Armor tunic = Hero.inventorySystem.EquippedArmor;
        for (int i = 0; i < 3; i++)
        {
            Hero.healthSystem.TakeDamage(1f, DamageType.Normal);
        }
        // Three hits of 1 take the tunic from 10 to 7. The slider shows 7 / 10 = 0.7, compared to
        // 3 decimal places.
        Assert.Equal(7f, tunic.currentDurability);
        Assert.Equal(0.7f, HeadlessGame.Find("_Canvas/HUDPanel/ArmorHUD/ArmorDurabilitySlider").GetComponent<UnityEngine.UI.Slider>().value, 3);

        // Dropping the ring restores full durability and uses up the ring, so no pickable is left.
        DropFromTheBag(run, 1);
        Assert.Equal(10f, tunic.currentDurability);
        Assert.Equal(1f, HeadlessGame.Find("_Canvas/HUDPanel/ArmorHUD/ArmorDurabilitySlider").GetComponent<UnityEngine.UI.Slider>().value);
        Assert.Empty(Object.FindObjectsOfType<PickableItem>());

        // Ten hits of 1 take the mended tunic from 10 to 0. After one frame it is unequipped and
        // the profile records it as dropped.
        for (int i = 0; i < 10; i++)
        {
            Hero.healthSystem.TakeDamage(1f, DamageType.Normal);
        }
        run.Run("wait 1");
        Assert.Null(Hero.inventorySystem.EquippedArmor);
        Assert.True(PlayerProfileController.Instance.currentPlayerProfile.armorDropped);
        Assert.Empty(Engine.Exceptions);
    }
}
