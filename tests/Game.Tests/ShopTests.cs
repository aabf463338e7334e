/*
 * Tests the hub's shops with a given number of boss coins. It checks paying toward an item,
 * selecting a paid perk, refusing to pay without coins, and a paid blueprint joining the build
 * shop. InHubWithCoins sets the coins on the profile before entering the hub. OpenShop walks 200
 * frames to a shop, presses Interact and returns the ShopController's shop system.
 */
using System.Linq;
using UnityEngine.Headless;
using Xunit;
using static HubTests;

public class ShopTests
{
    // The hub with boss coins to spend.
    internal static GameRun InHubWithCoins(int coins)
    {
        GameRun run = HubTests.WithProfile();
        // The coins are set before entering the hub so the hub starts with them.
        Profile.currentNumOfBossCoins = coins;
        run.Run(HubTests.EnterHub);
        return run;
    }

    // The hero walks to the shop beside the spawn point (right: perks, left: blueprints) and opens it.
    internal static ShopSystem OpenShop(GameRun run, int direction)
    {
        run.Run("hold Horizontal " + direction, "wait 200", "release Horizontal", "press Interact");
        return ShopController.Instance.shopSystem;
    }

    [Fact]
    public void ThePerkShopTakesACoinTowardThePerkAndSelectsItOncePaid()
    {
        using GameRun run = InHubWithCoins(2);
        ShopSystem shop = OpenShop(run, 1);
        Assert.Equal(ShopType.Perk, shop.shopType);
        run.Run("press Interact");

        Assert.Equal("Traveler", PerkController.Instance.activePerkPrefab.name);
        Assert.Equal(1, Profile.progressByShopItem["Traveler"]);
        // Of the 2 coins, 1 was paid toward Traveler and 1 remains; the progress and the price
        // text both show that one paid coin.
        Assert.Equal(1, BossCoinController.Instance.BossCoins);
        Assert.Contains("ItemPriceText: 1 / 1", run.Output);

        run.Restart();
        // The selected perk is still selected after a restart.
        Assert.Equal("Traveler", PerkController.Instance.activePerkPrefab.name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CoinsAreSpentOnlyUpToThePriceAndNotWithoutCoins()
    {
        using GameRun run = InHubWithCoins(0);
        ShopSystem shop = OpenShop(run, 1);
        run.Run("press Interact");

        // With no coins, nothing is paid toward the slot and no perk is selected.
        Assert.Equal(0, shop.currentlySelectedSlot.shopItem.payed);
        Assert.Null(PerkController.Instance.activePerkPrefab);

        BossCoinController.Instance.BossCoins = 3;
        // With 3 coins, these presses spend only the one-coin price: payed stops at 1 and 2 coins
        // remain.
        run.Run("press Interact", "press Interact", "press Interact");

        Assert.Equal(1, shop.currentlySelectedSlot.shopItem.payed);
        Assert.Equal(2, BossCoinController.Instance.BossCoins);
        Assert.Equal(1, Profile.bossCoinsSpent);
        // The coin spent also adds one point to the Ducky achievement.
        Assert.Equal(1, Profile.achievements.Single(a => a.name == "Ducky").currentPoints);
        // The presses after paying toggled the perk on and off again.
        Assert.Null(PerkController.Instance.activePerkPrefab);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABlueprintPaidInFullIsOfferedByTheBuildShopBesideTheStartingOnes()
    {
        using GameRun run = InHubWithCoins(3);
        // Before any purchase, the build shop offers only the starting Turret.
        Assert.Equal(new[] { "Turret" }, BuildController.Instance.buildingShopSlots.Select(s => s.shopItem.itemName));
        OpenShop(run, -1);
        // Of 3 coins, 2 go to Bumper and 1 remains, so Bumper is paid in full at two coins.
        run.Run("press Interact", "press Interact", "press RangedAttack");

        Assert.Equal(2, Profile.progressByShopItem["Bumper"]);
        Assert.Equal(1, BossCoinController.Instance.BossCoins);
        run.Run("call BuildController ShowBuildingShop", "wait 2");
        // After ShowBuildingShop, the build shop lists Bumper after Turret.
        Assert.Equal(new[] { "Turret", "Bumper" }, BuildController.Instance.buildingShopSlots.Select(s => s.shopItem.itemName));
        Assert.Empty(Engine.Exceptions);
    }
}
