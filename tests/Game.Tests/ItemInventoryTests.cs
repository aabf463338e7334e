/*
 * Tests the hero's bag in a headless game started in the hub. Items are dropped into the world as
 * pickups, then taken one at a time by pressing Interact, and the open inventory is steered by
 * holding and releasing an axis for a frame per step. Drop and PickUp put items on the floor,
 * Steps builds the command lists that move the selection, and Slot finds a slot by its id.
 * Inventory reads the current hero, so these helpers work only once a GameRun has a player in its
 * scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class ItemInventoryTests
{
    static InventorySystem Inventory
    {
        get { return PlayerController.Instance.playerCharacter.inventorySystem; }
    }

    /// <summary>An item lying at x, dropped as the game drops items (a PickableItem from Resources).</summary>
    internal static PickableItem Drop(string item, float x = 0f)
    {
        // The pickup is made first and given its item afterwards, so a caller can still replace
        // chestsItem before the game picks it up, as the rune tests do.
        PickableItem pickable = PickableItem.GeneratePickableItem().GetComponent<PickableItem>();
        pickable.chestsItem = Resources.Load<Item>(item);
        // PickUp leaves x at 0, the spot these tests take to be under the hero.
        pickable.transform.position = new Vector3(x, 0f);
        return pickable;
    }

    /// <summary>Picks up items dropped on the hero's spot, one at a time, with Interact.</summary>
    internal static void PickUp(GameRun run, params string[] items)
    {
        foreach (string item in items)
        {
            Drop(item);
            // Each item is taken before the next is dropped, so each Interact finds only one
            // pickup.
            run.Run("wait 2", "press Interact", "wait 1");
        }
    }

    /// <summary>The commands that push an axis n times (a negative n pushes the other way), one slot a push.</summary>
    internal static string[] Steps(string axis, int n)
    {
        // For example, Steps("Vertical", -2) gives "hold Vertical -1", "wait 1", "release
        // Vertical", "wait 1" twice, which is eight commands; an n of 0 gives none.
        return Enumerable.Repeat(new[] { "hold " + axis + " " + System.Math.Sign(n), "wait 1", "release " + axis, "wait 1" }, System.Math.Abs(n)).SelectMany(c => c).ToArray();
    }

    internal static ItemSlot Slot(int id)
    {
        // Single throws if no slot, or more than one, has the id.
        return Inventory.inventorySlots.Single(s => s.slotId == id);
    }

    [Fact]
    public void TheInventoryOpensMovesUsesDropsAndDrinksTheStrongestPotion()
    {
        using GameRun run = HubTests.InHub();
        // The potions land in bag slots 1 and 2 in pickup order, the amulet in relic slot 7, and
        // the tunic is worn as armor.
        PickUp(run, "Items/Consumables/SmallHealthPotion", "Items/Consumables/LargeHealthPotion", "Items/Relics/HeartAmulet", "Items/Armors/Tunic");
        Character hero = PlayerController.Instance.playerCharacter;

        Assert.Equal(new[] { "Small Health Potion", "Large Health Potion" }, new[] { Slot(1), Slot(2) }.Select(s => s.currentItem.itemName));
        Assert.Equal("Heart Amulet", Slot(7).currentItem.itemName);
        Assert.Equal(hero.healthSystem.startingMaxHealth + 20f, hero.healthSystem.MaxHealth);
        Assert.Same(Inventory.EquippedArmor, hero.healthSystem.equippedArmor);
        Assert.True(HeadlessGame.Find("_Canvas/HUDPanel/PotionHUD/UIHealthPotion").activeSelf);
        Assert.Equal(4, PlayerProfileController.Instance.currentPlayerProfile.itemsCollected);

        run.Run("press ToggleInventory");
        Assert.True(HeadlessGame.Find("_Canvas/InventoryPanel").activeSelf);
        Assert.Contains("text _Canvas/InventoryPanel/InventoryUI/Content/Info/ItemName/ItemNameText: Small Health Potion", run.Output);
        Assert.Contains("text _Canvas/InventoryPanel/InventoryUI/Content/Info/ItemDescription/ItemDescriptionText: <color=\"orange\">Consumable</color>\nHeals a few wounds.", run.Output);

        // Down to the relic, pick it, right, and put it down in the next relic slot; the hero stands still meanwhile.
        Vector3 standing = hero.transform.position;
        // While the inventory is open, the axes move the selection rather than the hero, which the
        // unchanged position confirms.
        run.Run("hold Vertical -1", "wait 1", "release Vertical", "press Interact", "hold Horizontal 1", "wait 1", "release Horizontal", "press Interact");
        Assert.Equal(standing, hero.transform.position);
        Assert.Null(Slot(7).currentItem);
        Assert.Equal("Heart Amulet", Slot(8).currentItem.itemName);
        Assert.Contains("A warm stone on a string.\n\n+20 Max Health Increase", run.Output);

        // Cancel drops the relic at the hero's feet and takes its bonus away.
        run.Run("press Cancel", "wait 1");
        Assert.Null(Slot(8).currentItem);
        Assert.Equal(hero.healthSystem.startingMaxHealth, hero.healthSystem.MaxHealth);
        Assert.Equal("Heart Amulet", Object.FindObjectsOfType<PickableItem>().Single().chestsItem.itemName);

        // Max health is raised so that neither potion's healing is capped: the large potion takes
        // 10 to 70 (+60) and the small one takes 70 to 90 (+20).
        hero.healthSystem.MaxHealth = 200f;
        hero.healthSystem.CurrentHealth = 10f;
        // The first ToggleInventory closes the inventory that is still open from above.
        run.Run("press ToggleInventory", "press UseHealthPotion", "wait 1");
        Assert.Equal(70f, hero.healthSystem.CurrentHealth);
        Assert.Null(Slot(2).currentItem);

        // Up to the bag and left to the small potion; Interact drinks it.
        run.Run("press ToggleInventory", "hold Vertical 1", "wait 1", "release Vertical", "hold Horizontal -1", "wait 1", "release Horizontal", "press Interact", "wait 1");
        Assert.Equal(90f, hero.healthSystem.CurrentHealth);
        Assert.Null(Slot(1).currentItem);
        Assert.False(HeadlessGame.Find("_Canvas/HUDPanel/PotionHUD/UIHealthPotion").activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFullBagRefusesAnotherPickupWhichStaysOnTheFloor()
    {
        using GameRun run = HubTests.InHub();
        // Six potions fill every bag slot, so the seventh pickup has nowhere to go.
        PickUp(run, Enumerable.Repeat("Items/Consumables/MediumStaminaPotion", 6).ToArray());
        PickableItem left = Drop("Items/Consumables/MediumEnergyPotion");
        run.Run("wait 2", "press Interact", "wait 1");

        Assert.Equal(6, Inventory.inventorySlots.Count(s => s.currentItem is StaminaPotion));
        Assert.DoesNotContain(Inventory.inventorySlots, s => s.currentItem is EnergyPotion);
        // Unity's null check is false for a destroyed object, so this shows that the refused
        // pickup still exists and still holds its item.
        Assert.True(left != null && left.chestsItem != null);
        Assert.Equal(6, PlayerProfileController.Instance.currentPlayerProfile.itemsCollected);
    }
}
