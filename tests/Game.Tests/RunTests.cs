/*
 * Checks travel between scenes and what a run saves along the way. The hub portal saves the hero
 * and loads the dungeon, loading screens show hints, and unknown scenes are refused. The run state
 * carries over to the next scene but not to the next launch, save files are kept per profile slot,
 * and the daily portal seeds the run with the date. Saved looks for the save file on disk, so the
 * presence of a save is tested outside the game.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using Xunit;
using static HubTests;

public class RunTests
{
    // Walks the hero from its spawn to what stands at the end of the walk and interacts with it, on floors of a
    // fixed seed.
    internal static void WalkAndInteract(GameRun run, string axis, float value, int frames, int seed = 7)
    {
        // DungeonSeed is set only for this walk and cleared in finally, so a failing walk does not
        // leave later floors seeded.
        Scenes.DungeonSeed = seed;
        try
        {
            run.Run("hold " + axis + " " + value, "wait " + frames, "release " + axis, "press Interact", "wait 10");
        }
        finally
        {
            Scenes.DungeonSeed = null;
        }
    }

    [Fact]
    public void ThePortalSavesTheHeroShowsAHintAndLoadsTheDungeonWithTheSavedState()
    {
        using GameRun run = InHub();
        // Health is set to 7 without going through damage, so a 7 in the dungeon below can only
        // come through the saved state.
        Hero.healthSystem.DiscretelySetHealth(7f);
        WalkAndInteract(run, "Vertical", 1, 90);

        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        Assert.Contains("text _Canvas/LoadingScreen/HintText: ", run.Output);
        Assert.Contains("Find the exit!", run.Output);
        Assert.True(Saved(run, "A", "savedHealth"));
        Assert.Equal(7f, Hero.healthSystem.CurrentHealth);
        Assert.Equal(1, PlayerProfileController.Instance.currentPlayerProfile.anyDungeonTimesPlayed);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheStairsOffAFloorShowAHint()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        BossTests.TakeTheOnlyWayOut(run);

        Assert.Contains("text _Canvas/LoadingScreen/HintText: ", run.Output);
    }

    [Fact]
    public void TravelToAnUnknownSceneIsRefusedWithoutSaving()
    {
        using GameRun run = InHub();
        run.Run("call SceneController ChangeSceneAsyncAndSaveGame Nowhere", "wait 10");

        Assert.Contains("There is no valid next scene.", run.Output);
        Assert.Equal("Foen", SceneManager.GetActiveScene().name);
        Assert.False(Saved(run, "A", "savedHealth"));
    }

    /// <summary>
    /// Builds a snapshot that can be compared: each filled slot as its id and item name, each
    /// companion as its name and health, and a last entry for the hero's health as current/max.
    /// </summary>
    static string[] Carried()
    {
        InventorySystem inventory = Hero.inventorySystem;
        return inventory.inventorySlots.Where(s => s.currentItem != null).Select(s => s.slotId + " " + s.currentItem.itemName)
            .Concat(Hero.companionSystem.currentCompanions.Select(c => c.GetComponent<Character>().characterName + " " + c.GetComponent<Character>().healthSystem.CurrentHealth))
            .Append("health " + Hero.healthSystem.CurrentHealth + "/" + Hero.healthSystem.MaxHealth).ToArray();
    }

    [Fact]
    public void TheRunStateIsCarriedIntoTheNextSceneButNotIntoTheNextLaunch()
    {
        using GameRun run = InHub();
        ItemInventoryTests.PickUp(run, "Items/Weapons/Dagger", "Items/Armors/Tunic", "Items/Consumables/SmallHealthPotion", "Items/Usables/BlacksmithsRing",
            "Items/Relics/HeartAmulet", "ItemTemplates/WeaponRuneTemplate", "ItemTemplates/ArmorRuneTemplate");
        GameObject squire = Object.Instantiate(Resources.Load<GameObject>("Companions/Squire"));
        Hero.companionSystem.AddCompanion(squire);
        // The squire gets one frame in the scene before its health is set to 3.
        run.Run("wait 1");
        squire.GetComponent<Character>().healthSystem.DiscretelySetHealth(3f);
        Hero.healthSystem.DiscretelySetHealth(7f);
        string[] carried = Carried();
        // Seven picked-up items, one companion and the health line make 10 entries.
        Assert.Equal(10, carried.Length);
        WalkAndInteract(run, "Vertical", 1, 90);

        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        // The whole array is compared in order, so a lost item, a moved slot or changed health all
        // fail.
        Assert.Equal(carried, Carried());
        Assert.Empty(Engine.Exceptions);

        // The run never carries over into the next launch.
        run.Restart();
        Assert.False(Saved(run, "A", "savedHealth"));
        Assert.False(Saved(run, "A", "savedMeleeWeapon"));
    }

    static bool Saved(GameRun run, string slot, string key)
    {
        // For example, slot A and key savedHealth look for AsavedHealth.json in the run's data
        // path.
        return File.Exists(Path.Combine(run.DataPath, slot + key + ".json"));
    }

    [Fact]
    public void RunSavesAreKeyedByTheProfileSlotAndWipedByDeathAndByANewProfile()
    {
        using var run = new GameRun();
        // Switching to slot B before creating the profile puts Bo in slot B, and the restart keeps
        // that slot selected.
        run.Run("call PlayerProfileController SetProfileSlot B", "type MainMenuCanvas/NameInput Bo", "call MainMenuController CreatePlayerProfile MainMenuCanvas/NameInput", "wait 1");
        run.Restart();
        // A scene change to the hub itself with saving is used here only to write the run save.
        string[] saveInHub = { "call SceneController ChangeSceneAsyncAndSaveGame Foen", "wait 10" };
        run.Run(EnterHub);
        run.Run(saveInHub);

        Assert.True(Saved(run, "B", "savedHealth"));
        Assert.False(Saved(run, "A", "savedHealth"));

        Hero.healthSystem.TakeFlatDamage(1000f);
        Assert.True(PlayerHealthController.Instance.isPlayerDead);
        // Death removes the slot's run save at once, with no frame waited.
        Assert.False(Saved(run, "B", "savedHealth"));

        run.Run(saveInHub);
        Assert.True(Saved(run, "B", "savedHealth"));
        // Creating a new profile from the main menu removes slot B's run save as well.
        run.Run("call SceneController ChangeSceneAsync MainMenu", "wait 10", "type MainMenuCanvas/NameInput Cy", "call MainMenuController CreatePlayerProfile MainMenuCanvas/NameInput");
        Assert.False(Saved(run, "B", "savedHealth"));
    }

    [Fact]
    public void TheDailyPortalSeedsTheRunWithTodaySoTwoRunsThatDayGetTheSameFloor()
    {
        // Today's date as a yyyyMMdd integer, the value the daily run must use as its starting
        // seed.
        int today = int.Parse(System.DateTime.Now.ToString("yyyyMMdd"));
        string first = null;
        for (int i = 0; i < 2; i++)
        {
            using GameRun run = InHub();
            // Walking right for 120 frames reaches the daily portal instead of the portal straight
            // up.
            run.Run("hold Horizontal 1", "wait 120", "release Horizontal", "press Interact", "wait 10");

            Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
            Assert.True(PlayerProfileController.Instance.currentPlayerProfile.isDailyRun);
            Assert.Equal(today, PlayerProfileController.Instance.currentPlayerProfile.startingRunSeed);
            // Each room is written as its name, role and centre position, so both runs on the same
            // day must build the same layout.
            string floor = string.Join(" ", DungeonTests.Rooms.Select(room => room.name + ":" + room.roomRole + ":" + room.roomsCenterInWorldPosition));
            // The first pass stores its floor, and the second pass is compared against it.
            first ??= floor;
            Assert.Equal(first, floor);
        }
    }
}
