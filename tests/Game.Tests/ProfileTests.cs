using Xunit;

public class ProfileTests
{
    [Fact]
    public void CreatingAProfileSavesItsNameInTheSelectedSlot()
    {
        using var run = new GameRun();
        run.Run("type MainMenuCanvas/NameInput Ada", "call MainMenuController CreatePlayerProfile MainMenuCanvas/NameInput", "wait 1");

        run.Restart();

        Assert.Equal("Ada", PlayerProfileController.Instance.currentPlayerProfile.playersName);
        Assert.True(PlayerProfileController.Instance.currentPlayerProfile.gameAlreadyPlayed);
    }
}
