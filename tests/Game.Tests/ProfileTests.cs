/*
 * Creates profiles through the main menu's name input and checks, across restarts, that each
 * profile slot keeps its own name and achievement list. CreateProfile types the name into the
 * field and then calls CreatePlayerProfile with that field's path, so the two commands have to run
 * in that order.
 */
using System.Linq;
using Xunit;
using static HubTests;

public class ProfileTests
{
    static void CreateProfile(GameRun run, string name)
    {
        run.Run("type MainMenuCanvas/NameInput " + name, "call MainMenuController CreatePlayerProfile MainMenuCanvas/NameInput");
    }

    [Fact]
    public void CreatingAProfileSavesItsNameInTheSelectedSlot()
    {
        using var run = new GameRun();
        CreateProfile(run, "Ada");

        run.Restart();

        Assert.Equal("Ada", Profile.playersName);
        Assert.True(Profile.gameAlreadyPlayed);
    }

    [Fact]
    public void EachSlotKeepsItsOwnProfileWithTheConfiguredAchievements()
    {
        using var run = new GameRun();
        CreateProfile(run, "Ada");
        run.Run("call PlayerProfileController SetProfileSlot B");
        // Slot B has never held a profile, so its name is empty right after switching to it.
        Assert.Equal("", Profile.playersName);
        CreateProfile(run, "Bob");

        run.Restart();
        // The selected slot is itself remembered across the restart, not only the profile stored
        // in it.
        Assert.Equal(ProfileSlot.B, PlayerProfileController.Instance.CurrentSelectedProfileSlot);
        Assert.Equal("Bob", Profile.playersName);
        run.Run("call PlayerProfileController SetProfileSlot A");
        Assert.Equal("Ada", Profile.playersName);
        var configured = GameController.Instance.config.achievementsSO.unlockables.Select(a => a.name);
        // Both are compared as ordered sequences of names, so the achievements must match the
        // configured unlockables in count and in order.
        Assert.Equal(configured, Profile.achievements.Select(a => a.name));
    }

    [Fact]
    public void AnUnknownSlotNameFallsBackToSlotA()
    {
        using var run = new GameRun();
        CreateProfile(run, "Ada");
        // C and Z are both unknown slot names; after them the selection lands on A, whose profile
        // still holds Ada.
        run.Run("call PlayerProfileController SetProfileSlot C", "call PlayerProfileController SetProfileSlot Z");

        Assert.Equal(ProfileSlot.A, PlayerProfileController.Instance.CurrentSelectedProfileSlot);
        Assert.Equal("Ada", Profile.playersName);
    }
}
