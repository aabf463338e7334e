/*
 * Checks the profile's achievement rules inside a headless game run. Points go in through
 * PlayerProfileController.AddPointToAchivement, and each Unlockable is then read back from
 * Profile.achievements, with Steam state read from SteamUserStats. Each test ends by asserting
 * that Engine.Exceptions is empty, so an error logged during the run fails the test.
 */
using System.Linq;
using Steamworks;
using UnityEngine.Headless;
using Xunit;
using static HubTests;

public class AchievementTests
{
    static Unlockable Achievement(string name)
    {
        // Single throws unless exactly one achievement has this name, so a renamed or duplicated
        // entry fails here rather than later.
        return Profile.achievements.Single(a => a.name == name);
    }

    static void Add(string name, int points, string condition = "")
    {
        PlayerProfileController.Instance.AddPointToAchivement(name, points, condition);
    }

    [Fact]
    public void PayingACoinAtThePerkShopUnlocksDuckyWithANotificationAndOnSteam()
    {
        using GameRun run = ShopTests.InHubWithCoins(1);
        ShopTests.OpenShop(run, 1);
        // One tick lets the unlock notification reach run.Output.
        run.Run("wait 1");

        Assert.True(Achievement("Ducky").unlocked);
        Assert.Contains("Message: Ducky Unlocked!", run.Output);
        SteamUserStats.GetAchievement("Ducky", out bool achieved);
        SteamUserStats.GetStat("PerkCoinsSpent", out int coins);
        Assert.True(achieved);
        Assert.Equal(1, coins);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PointsAreCappedAtTheGoalAndEveryListedConditionIsNeeded()
    {
        using GameRun run = HubTests.InHub();
        // 99 points toward a goal of 100 stay locked. Adding 5 more leaves currentPoints at 100,
        // not 104.
        Add("Pest control!", 99);
        Assert.False(Achievement("Pest control!").unlocked);
        Add("Pest control!", 5);
        Assert.Equal(100, Achievement("Pest control!").currentPoints);
        Assert.True(Achievement("Pest control!").unlocked);

        Unlockable maximus = Achievement("Maximus");
        // A call with points alone does not pass the listed conditions.
        Add("Maximus", 0);
        Assert.False(maximus.unlocked);
        // An unlisted condition is ignored, a repeated one counted once.
        foreach (string boss in maximus.otherConditionsToUnlock.Skip(1).Append("Goblin").Append(maximus.otherConditionsToUnlock[1]))
        {
            Add("Maximus", 0, boss);
        }
        Assert.Equal(maximus.otherConditionsToUnlock.Count - 1, maximus.fulfilledOtherConditions.Count);
        Assert.False(maximus.unlocked);
        Add("Maximus", 0, maximus.otherConditionsToUnlock[0]);
        Assert.True(maximus.unlocked);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ThreeAchievementsAnnounceASkinAndTheLastOtherOneUnlocksChampion()
    {
        using GameRun run = HubTests.InHub();
        Add("Flash", 1);
        run.Run("wait 1");
        Assert.Contains("Message: Skin Unlocked", run.Output);
        Assert.True(PlayerProfileController.Instance.PlayerSkinUnlocked(PlayerSkins.Bunny));

        // Every achievement except Champion and Saviour is marked unlocked directly, so Saviour is
        // the only one still locked when its point arrives.
        foreach (Unlockable achievement in Profile.achievements.Where(a => a.name != "Champion" && a.name != "Saviour"))
        {
            achievement.unlocked = true;
        }
        Add("Saviour", 1);
        SteamUserStats.GetAchievement("Champion", out bool achieved);
        Assert.True(Achievement("Champion").unlocked);
        Assert.True(achieved);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AProfileWithEveryAchievementKeepsChampionWhenLoadedAgain()
    {
        using GameRun run = HubTests.InHub();
        Profile.achievements.ForEach(achievement => achievement.unlocked = true);
        // The round trip through save and load must not drop Champion, which was set unlocked by
        // hand along with all the others.
        PlayerProfileController.Instance.SavePlayerProfile();
        PlayerProfileController.Instance.LoadPlayerProfile();

        Assert.True(Achievement("Champion").unlocked);
        Assert.Empty(Engine.Exceptions);
    }
}
