/*
 * These tests check floor secrets: pressure plates that summon Zoe and her gift dialogue, a
 * passage that teleports the hero, and a statue that opens only for a starting perk. Each test
 * advances the game through scripted input in a GameRun, then checks object state, UI text in
 * run.Output and the engine's exception list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;
using static HubTests;

public class ItemSecretTests
{
    [Fact]
    public void OnAFloorSteppingOnEveryPressurePlateSummonsZoeWhoseCompanionGiftJoinsTheHero()
    {
        // The plates' kinds are drawn by an unseeded shuffle (Utility.Shuffle), so the floor of seed 22, whose plates the hero
        // reaches, is made again until one of them is the companion's.
        using GameRun run = DungeonTests.InDungeonWhere(22, () => Object.FindObjectsOfType<PressurePlate>().Any(plate => plate.pressurePlateType == PressurePlateType.Companion), 0);
        PressurePlate[] plates = Object.FindObjectsOfType<PressurePlate>();
        foreach (PressurePlate plate in plates)
        {
            // Zoe must be absent until the last plate is stepped on.
            Assert.DoesNotContain(Object.FindObjectsOfType<Chat>(), c => c.name.StartsWith("Zoe"));
            DungeonTests.WalkTo(run, DungeonTests.RoomAt(plate.transform.position));
            // WalkUpTo returns the direction it walked in, and the hero then holds the opposite
            // direction for 45 frames to step back off the plate.
            int toward = DungeonTests.WalkUpTo(run, plate.transform.position, 60);
            Assert.True(plate.IsActivated);
            run.Run("hold Horizontal " + -toward, "wait 45", "release Horizontal", "wait 1");
        }
        Chat zoe = Object.FindObjectsOfType<Chat>().Single(c => c.name.StartsWith("Zoe"));
        // Zoe appears where the last plate of the loop lies.
        Assert.Equal(plates.Last().transform.position, zoe.transform.position);

        DungeonTests.WalkUpTo(run, zoe.transform.position, 40);
        // Interact starts the dialogue, and Dash advances it line by line.
        run.Run("press Interact", "wait 10", "press Dash", "wait 5");
        Assert.Contains("text _Canvas/DialogueUI/Subtitles/ActorSpeech: You found all my plates! Pick a gift.", run.Output);
        run.Run("press Dash", "wait 2");
        Assert.Contains("A companion", HeadlessGame.Find("_Canvas/DialogueUI/Options").GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text));
        // The gifts are offered in the order armor, companion, relic, rune, weapon.
        run.Run(ItemInventoryTests.Steps("Vertical", plates.Any(plate => plate.pressurePlateType == PressurePlateType.Armor) ? -1 : 0));
        run.Run("press Interact", "wait 10");
        // Whichever companion is given, its name must be one of these four.
        Assert.Contains(Hero.companionSystem.currentCompanions.Select(c => c.GetComponent<Character>().characterName), name => new[] { "Chewy", "Fairy", "Judy", "Max" }.Contains(name));
        run.Run("press Dash", "wait 5", "press Dash", "wait 2");

        // Once the dialogue ends, no cutscene is running and Zoe cannot be used again.
        Assert.False(CutsceneController.Instance.IsPlayingCutscene);
        Assert.False(zoe.Interactable);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APassageOnTheFloorTakesTheHeroToItsSafeSpot()
    {
        using GameRun run = HubTests.InHub();
        var passage = Object.Instantiate(Resources.Load("DoorToLowerLevel") as GameObject).GetComponent<Teleporter>();
        passage.transform.position = Hero.transform.position;
        // The destination is moved to a fixed spot, so the arrival can be checked exactly.
        passage.teleportDestination.transform.position = new Vector3(20f, 20f);
        run.Run("wait 2", "press Interact", "wait 120");

        Assert.Equal(new Vector3(20f, 20f), Hero.transform.position);
        // The pattern "is true" also holds when the value is null or not a bool, so the assert
        // only fails if the flag is actually true.
        Assert.False(Hero.GetComponent<NodeCanvas.Framework.Blackboard>().GetVariable("transitionToArea").value is true);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASecretOpensOnlyForItsStartingPerkAndOnlyOnce()
    {
        using GameRun run = HubTests.InHub();
        Secret statue = Object.Instantiate(Resources.Load<GameObject>("Secrets/SecretStatue")).GetComponent<Secret>();
        statue.transform.position = Hero.transform.position;
        // Without the perk, the statue counts as opened but keeps its reward hidden.
        run.Run("wait 2", "press Interact", "wait 40");
        Assert.False(statue.transform.Find("Reward").gameObject.activeSelf);
        Assert.True(statue.GetComponent<Chest>().chestOpened);

        using GameRun withPerk = HubTests.WithProfile();
        PlayerProfileController.Instance.currentPlayerProfile.lastSelectedPerk = "Traveler";
        withPerk.Restart();
        withPerk.Run(HubTests.EnterHub);
        statue = Object.Instantiate(Resources.Load<GameObject>("Secrets/SecretStatue")).GetComponent<Secret>();
        statue.transform.position = Hero.transform.position;
        withPerk.Run("wait 2", "press Interact", "wait 40");

        // With the perk, the reward is shown instead, the chest is not marked opened, and the
        // statue cannot be used again.
        Assert.True(statue.transform.Find("Reward").gameObject.activeSelf);
        Assert.False(statue.GetComponent<Chest>().chestOpened);
        Assert.False(statue.Interactable);
        Assert.Empty(Engine.Exceptions);
    }
}
