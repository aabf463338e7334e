/*
 * These tests check chests, both ones spawned in the hub and ones found on a generated floor, and
 * loot the hero walks into. Each test drives the game with scripted input through a GameRun and
 * then checks health, inventory slots, the UI text lines recorded in run.Output, profile counters
 * and the engine's exception list. Spawn and OpenAndTake are shared helpers. ItemForgeTests also
 * calls OpenAndTake. Each test opens its run in a using declaration, so the run is disposed when
 * the test ends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;
using static HubTests;

public class ItemChestTests
{
    /// <summary>A chest from Resources put at the hero's spot, as the dungeon places them.</summary>
    static T Spawn<T>(string path) where T : Component
    {
        // The prefab is instantiated and moved onto the hero so the hero is already in reach, with
        // no walking needed; if the prefab has no T component, GetComponent returns null.
        GameObject spawned = Object.Instantiate(Resources.Load<GameObject>(path));
        spawned.transform.position = Hero.transform.position;
        return spawned.GetComponent<T>();
    }

    /// <summary>Stands at the chest, opens it, and takes its item (back at the chest, should the wind have blown the hero off).</summary>
    internal static void OpenAndTake(GameRun run, Chest chest)
    {
        // The first Interact opens the chest and shows its item preview, and the second takes the
        // item. The hero is moved back onto the chest before each press, so a push between the two
        // presses does not leave the hero out of reach.
        foreach (string press in new[] { "press Interact", "press Interact" })
        {
            Hero.transform.position = chest.transform.position;
            run.Run("wait 2", press, "wait 40");
        }
    }

    [Fact]
    public void ASpikeChestCostsHalfTheHealthShowsItsItemThenGivesIt()
    {
        using GameRun run = HubTests.InHub();
        var chest = Spawn<SpikeChest>("Chests/SpikeChest");
        // Starting from 8 makes the halving exact: 8 / 2 = 4, which is the value asserted after
        // opening.
        Hero.healthSystem.CurrentHealth = 8f;
        run.Run("wait 2");
        // The item name is read after the run has advanced, and the same name is then matched
        // against both the preview text and the inventory.
        string item = chest.chestsItem.itemName;

        run.Run("press Interact", "wait 40");
        Assert.Equal(4f, Hero.healthSystem.CurrentHealth);
        // run.Output holds lines in the form "text <object path>: <value>" for UI text, so the
        // preview is checked by the exact text it showed.
        Assert.Contains("text _Canvas/ItemPreview/ItemInfoPanel/ItemName/ItemNameText: " + item, run.Output);

        // The second press takes the item. It closes the preview panel, makes the chest
        // non-interactable and counts one collected item.
        run.Run("press Interact", "wait 1");
        Assert.Contains(Hero.inventorySystem.inventorySlots, s => s.currentItem != null && s.currentItem.itemName == item);
        Assert.False(HeadlessGame.Find("_Canvas/ItemPreview/ItemInfoPanel").activeSelf);
        Assert.False(chest.Interactable);
        Assert.Equal(1, PlayerProfileController.Instance.currentPlayerProfile.totalItemsCollected);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AKingsChestDropsATrapOnTheHeroAfterItsItemIsTaken()
    {
        using GameRun run = HubTests.InHub();
        Spawn<KingsChest>("Chests/KingsChest");
        // After taking the item, the hero walks right for 60 frames, and the asserts show that no
        // boulder has appeared by then.
        run.Run("wait 2", "press Interact", "wait 40", "press Interact", "hold Horizontal 1", "wait 60");

        // The name is matched by prefix because instantiated objects carry a "(Clone)" suffix.
        Assert.Empty(Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.name.StartsWith("FallingBoulderTrap")));
        run.Run("release Horizontal", "wait 150");
        GameObject trap = Object.FindObjectsOfType<SpriteRenderer>().Single(r => r.name.StartsWith("FallingBoulderTrap")).gameObject;
        // The hero has moved off the chest, so a trap x within 0.01 of the hero's current x shows
        // that the boulder is aimed at the hero, not at the chest.
        Assert.Equal(Hero.transform.position.x, trap.transform.position.x, 0.01);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFloorHidesASpikeChestThatCostsHalfTheHealthAndAKingsChestThatDropsABoulder()
    {
        // Chests that open doors lead to, out of the doorways (the hero standing at one there would walk through its door).
        using GameRun run = DungeonTests.InDungeonWhere(38, () => DungeonController.Instance.spikeChests.Concat(DungeonController.Instance.kingsChests)
            .All(chest => DungeonTests.WayTo(DungeonTests.RoomAt(chest.transform.position)) != null
                && Object.FindObjectsOfType<Door>().All(door => Vector3.Distance(door.transform.position, chest.transform.position) > 2f)));
        // Single() needs exactly one spike chest and one king's chest on this floor, and throws
        // otherwise.
        var spike = DungeonController.Instance.spikeChests.Single().GetComponent<SpikeChest>();
        var kings = DungeonController.Instance.kingsChests.Single().GetComponent<KingsChest>();
        DungeonTests.WalkTo(run, DungeonTests.RoomAt(spike.transform.position));
        // Health is read after the walk, so the halving is checked against the value the hero had
        // when opening.
        float health = Hero.healthSystem.CurrentHealth;
        OpenAndTake(run, spike);
        Assert.Equal(health / 2f, Hero.healthSystem.CurrentHealth);
        Assert.False(spike.Interactable);

        DungeonTests.WalkTo(run, DungeonTests.RoomAt(kings.transform.position));
        OpenAndTake(run, kings);
        Assert.False(kings.Interactable);
        run.Run("wait 150");
        Assert.Single(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name.StartsWith("FallingBoulderTrap"));
        // One item was collected from each of the two chests.
        Assert.Equal(2, PlayerProfileController.Instance.currentPlayerProfile.totalItemsCollected);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WalkingIntoGoldAHeartAndABossCoinTakesThem()
    {
        using GameRun run = HubTests.InHub();
        // With the coin purse held, one gold pickup puts 6 in the wallet while the profile's
        // goldCollected counts 5, as the asserts below expect.
        ItemInventoryTests.PickUp(run, "Items/Relics/CoinPurse");
        // Starting at 1, the asserted health is 1 + 20 = 21, capped at MaxHealth.
        Hero.healthSystem.CurrentHealth = 1f;
        float x = Hero.transform.position.x;
        foreach (var (loot, dx) in new[] { ("Loot/Gold", 1f), ("Loot/Heart", 2f), ("Loot/BossCoin", 3f) })
        {
            // The loot is placed 1, 2 and 3 units to the right of the hero at the hero's height,
            // so holding right walks through all three; the two-argument Vector3 sets z to 0.
            Object.Instantiate(Resources.Load<GameObject>(loot)).transform.position = new Vector3(x + dx, Hero.transform.position.y);
        }
        run.Run("hold Horizontal 1", "wait 80", "release Horizontal");

        Assert.Equal(6, GoldController.Instance.GetGold());
        Assert.Equal(5, PlayerProfileController.Instance.currentPlayerProfile.goldCollected);
        Assert.Equal(Mathf.Min(21f, Hero.healthSystem.MaxHealth), Hero.healthSystem.CurrentHealth);
        Assert.Equal(1, BossCoinController.Instance.BossCoins);
        Assert.Empty(Engine.Exceptions);
    }
}
