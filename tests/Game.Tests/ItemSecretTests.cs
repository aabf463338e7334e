using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;
using static HubTests;

public class ItemSecretTests
{
    [Fact]
    public void SteppingOnEveryPressurePlateSummonsZoeWhoGivesTheChosenReward()
    {
        using GameRun run = HubTests.InHub();
        string[] plates = { "Armor", "Relic", "Rune" };
        for (int i = 0; i < plates.Length; i++)
        {
            GameObject plate = Object.Instantiate(Resources.Load("PressurePlates/PressurePlate" + plates[i]) as GameObject);
            plate.transform.position = new Vector3(-1.5f - 2f * i, 0f);
        }
        run.Run("hold Horizontal -1", "wait 100");
        Assert.Equal(new[] { true, true, false }, Object.FindObjectsOfType<PressurePlate>().OrderByDescending(p => p.transform.position.x).Select(p => p.IsActivated));
        Assert.DoesNotContain(Object.FindObjectsOfType<Chat>(), c => c.name.StartsWith("Zoe"));
        run.Run("wait 150", "release Horizontal", "wait 1");
        Chat zoe = Object.FindObjectsOfType<Chat>().Single(c => c.name.StartsWith("Zoe"));
        Assert.Equal(-5.5f, zoe.transform.position.x);

        run.Run("hold Horizontal 1", "wait 60", "release Horizontal", "press Interact", "wait 10", "press Dash", "wait 5");
        Assert.Contains("text _Canvas/DialogueUI/Subtitles/ActorSpeech: You found all my plates! Pick a gift.", run.Output);
        run.Run("press Dash", "wait 2");
        Assert.Equal(new[] { "An armor", "A relic", "A rune" }, HeadlessGame.Find("_Canvas/DialogueUI/Options").GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)));

        run.Run(ItemInventoryTests.Steps("Vertical", -1));
        run.Run("press Interact", "wait 10", "press Dash", "wait 5", "press Dash", "wait 2");
        Assert.Contains(Hero.inventorySystem.inventorySlots, s => s.currentItem is Relic);
        Assert.False(CutsceneController.Instance.IsPlayingCutscene);
        Assert.False(zoe.Interactable);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ZoesFarewellOnAFloorEndsTheDialogue()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        // As the floor's last plate summons her.
        Object.Instantiate(Resources.Load<GameObject>("Zoe"), Hero.transform.position, Quaternion.identity);
        run.Run("wait 2", "press Interact", "wait 10", "press Dash", "wait 5", "press Dash", "wait 2");
        // The gifts are those of the floor's plates; any but a companion (Chewy, Fairy, Judy and Max have no prefab under Companions).
        string[] gifts = HeadlessGame.Find("_Canvas/DialogueUI/Options").GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)).ToArray();
        run.Run(ItemInventoryTests.Steps("Vertical", -System.Array.FindIndex(gifts, gift => gift != "A companion")));
        run.Run("press Interact", "wait 10", "press Dash", "wait 5", "press Dash", "wait 2");

        Assert.False(CutsceneController.Instance.IsPlayingCutscene);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APassageOnTheFloorTakesTheHeroToItsSafeSpot()
    {
        using GameRun run = HubTests.InHub();
        var passage = Object.Instantiate(Resources.Load("DoorToLowerLevel") as GameObject).GetComponent<Teleporter>();
        passage.transform.position = Hero.transform.position;
        passage.teleportDestination.transform.position = new Vector3(20f, 20f);
        run.Run("wait 2", "press Interact", "wait 120");

        Assert.Equal(new Vector3(20f, 20f), Hero.transform.position);
        Assert.False(Hero.GetComponent<NodeCanvas.Framework.Blackboard>().GetVariable("transitionToArea").value is true);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASecretOpensOnlyForItsStartingPerkAndOnlyOnce()
    {
        using GameRun run = HubTests.InHub();
        Secret statue = Object.Instantiate(Resources.Load<GameObject>("Secrets/SecretStatue")).GetComponent<Secret>();
        statue.transform.position = Hero.transform.position;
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

        Assert.True(statue.transform.Find("Reward").gameObject.activeSelf);
        Assert.False(statue.GetComponent<Chest>().chestOpened);
        Assert.False(statue.Interactable);
        Assert.Empty(Engine.Exceptions);
    }
}
