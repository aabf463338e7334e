/*
 * Checks that a perk bought in the hub shop takes effect on the first floor of a run. Walking up
 * from the spawn and interacting enters the dungeon, where PerkController's active perk and the
 * hero's inventory are inspected. A later floor keeps the selected perk prefab but creates no perk
 * instance and adds no consumables.
 */
using System.Linq;
using UnityEngine.Headless;
using Xunit;

public class PerkTests
{
    [Fact]
    public void TheFirstFloorOfARunCreatesTheSelectedPerkWithItsItemsAndTheDifficultysStartingItems()
    {
        using GameRun run = ShopTests.InHubWithCoins(1);
        ShopTests.OpenShop(run, 1);
        // Walking left for the same 200 frames that OpenShop walked right brings the hero back in
        // line with the spawn, so the upward walk reaches the same target.
        run.Run("press Interact", "press RangedAttack", "hold Horizontal -1", "wait 200", "release Horizontal");
        RunTests.WalkAndInteract(run, "Vertical", 1, 90);

        Assert.IsType<TravelerPerk>(PerkController.Instance.activePerk);
        InventorySystem inventory = PlayerController.Instance.playerCharacter.inventorySystem;
        string[] items = inventory.inventorySlots.Where(s => s.currentItem != null).Select(s => s.currentItem.itemName).ToArray();
        // The item names are a list with repeats, so they are counted; Contains alone could not
        // tell one medium potion from three.
        Assert.Equal(3, items.Count(i => i == "Medium Health Potion"));
        Assert.Contains("Small Health Potion", items);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheBirdLoverStartsWithChirpysEggAtHalfHealth()
    {
        using GameRun run = ShopTests.InHubWithCoins(5);
        // Opening the shop pays a coin toward the first slot.
        ShopSystem shop = ShopTests.OpenShop(run, 1);
        // BirdLover is the fourth slot of the first row.
        run.Run("press Horizontal", "wait 1", "press Horizontal", "wait 1", "press Horizontal");
        Assert.Equal("BirdLover", shop.currentlySelectedSlot.shopItem.itemName);
        // The repeated Interact presses pay for BirdLover and select it; how many coins it costs
        // is not asserted here.
        run.Run("press Interact", "press Interact", "press Interact", "press Interact", "press Interact", "press RangedAttack", "hold Horizontal -1", "wait 200", "release Horizontal");
        RunTests.WalkAndInteract(run, "Vertical", 1, 90);

        Assert.IsType<BirdLoverPerk>(PerkController.Instance.activePerk);
        Character hero = PlayerController.Instance.playerCharacter;
        Assert.Contains(hero.inventorySystem.inventorySlots, s => s.currentItem is SpawnCompanionWeapon && s.currentItem.itemName == "Chirpy's Egg");
        // Maximum and current health are both 5, so the perk lowers the maximum and does not only
        // wound the hero.
        Assert.Equal(5f, hero.healthSystem.MaxHealth);
        Assert.Equal(5f, hero.healthSystem.CurrentHealth);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALaterFloorOfTheRunGivesNeitherThePerkNorTheStartingItems()
    {
        using GameRun run = HubTests.WithProfile();
        PlayerProfileController.Instance.currentPlayerProfile.lastSelectedPerk = "Traveler";
        run.Restart();
        run.Run(HubTests.EnterHub);
        // The run has been through a floor already.
        PlayerProfileController.Instance.currentPlayerProfile.anyDungeonTimesPlayed = 1;
        RunTests.WalkAndInteract(run, "Vertical", 1, 90);

        Assert.Equal("Traveler", PerkController.Instance.activePerkPrefab.name);
        // The prefab is still chosen from lastSelectedPerk, but no perk instance is made on this
        // floor.
        Assert.Null(PerkController.Instance.activePerk);
        Assert.DoesNotContain(PlayerController.Instance.playerCharacter.inventorySystem.inventorySlots, s => s.currentItem is Consumable);
    }
}
