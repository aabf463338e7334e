using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests
{
    static Character Hero
    {
        get { return PlayerController.Instance.playerCharacter; }
    }

    static PlayerProfile Profile
    {
        get { return PlayerProfileController.Instance.currentPlayerProfile; }
    }

    [Fact]
    public void ABossDoorLeadsToABossWhoseDefeatPaysACoinCountsTheKillAndOpensTheWayOn()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        DungeonKeysTests.WalkUpToADoor<BossDoor>(run);
        run.Run("press Interact", "wait 5");

        string scene = SceneManager.GetActiveScene().name;
        Assert.Contains(scene, Enum.GetNames(typeof(Boss)));
        Character boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Character>();
        Assert.Equal(scene, boss.name);
        Assert.True(HeadlessGame.Find("_Canvas/HUDPanel/BossHealthPanel").activeSelf);
        Assert.True(HeadlessGame.Find("_Canvas/HUDPanel/NumberPanel/TimerPanel").activeSelf);
        GameObject exit = HeadlessGame.Find("Exit");
        Assert.False(exit.activeSelf);

        // The boss comes down to the hero, who faces up and swings its sword until the boss falls.
        for (int swing = 0; swing < 30 && boss != null; swing++)
        {
            run.Run("press MeleeAttack", "wait 20");
        }
        Assert.True(boss == null);
        Assert.Equal(0f, HeadlessGame.Find("_Canvas/HUDPanel/BossHealthPanel/HealthSlider").GetComponent<UnityEngine.UI.Slider>().value);
        run.Run("wait 15");

        Assert.True(exit.activeSelf);
        Assert.Equal(1, BossCoinController.Instance.BossCoins);
        Assert.Equal(1, Profile.currentBossesKilled);
        Assert.Equal(1, Profile.bossesKilled);
        Assert.Equal(1, Profile.achievements.Single(a => a.name == "Eeny").currentPoints);
        Assert.InRange(BossHealthController.Instance.timeInBossScene, 1f, 60f);

        PlayerController.Instance.playerGO.transform.position = exit.transform.position;
        run.Run("wait 2", "press Interact", "wait 10");
        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Exceptions);
    }
}
