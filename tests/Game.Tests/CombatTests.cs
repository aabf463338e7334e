using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class CombatTests
{
    static Character Hero
    {
        get { return PlayerController.Instance.playerCharacter; }
    }

    // An enemy from its prefab beside the hero, as the room spawners place one.
    static Character Spawn(string prefab, float x)
    {
        GameObject enemy = Object.Instantiate(Resources.Load<GameObject>(prefab));
        enemy.transform.position = Hero.transform.position + new Vector3(x, 0f);
        return enemy.GetComponent<Character>();
    }

    [Fact]
    public void EnemiesFindTheHeroAndAttackIt_TheMeleeOneUpCloseTheRangedOneWithPooledArrows()
    {
        using GameRun run = HubTests.InHub();
        Character goblin = Spawn("Enemies/Goblin", 3f);
        Character skeleton = Spawn("Enemies/Skeleton", -6f);
        run.Run("wait 240");

        Assert.Equal(Hero.gameObject, goblin.GetComponent<NodeCanvas.Framework.Blackboard>().GetVariable("target").value);
        Assert.True(Vector3.Distance(goblin.transform.position, Hero.transform.position) < 1.5f);
        Assert.InRange(Vector3.Distance(skeleton.transform.position, Hero.transform.position), 3.5f, 5f);
        Assert.InRange(Hero.healthSystem.CurrentHealth, 0f, 7f);
        Assert.StartsWith("Arrow", skeleton.lastUsedWeapon.name);
        Assert.Equal(3, PoolController.Instance.pools["Skeleton Bone Bow"].ObjectList.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TouchingATiedAllyCutsItsRopeAndTheCompanionFollowsTheHero()
    {
        using GameRun run = HubTests.InHub();
        Character squire = Spawn("Companions/Squire", 3f);
        run.Run("wait 70", "hold Horizontal 1", "wait 60", "release Horizontal", "wait 60");

        Assert.Equal(new[] { squire.gameObject }, Hero.companionSystem.currentCompanions);
        Assert.Null(squire.GetComponent<Rope>());
        Assert.Equal("1/3", HeadlessGame.Find("_Canvas/HUDPanel/NumberPanel/CompanionPanel/CompanionText").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(1, PlayerProfileController.Instance.currentPlayerProfile.totalAlliesRescued);
        run.Run("hold Horizontal -1", "wait 60", "release Horizontal", "wait 90");

        Assert.True(Vector3.Distance(squire.transform.position, Hero.transform.position) < 2f);
        Assert.Empty(Engine.Exceptions);
    }
}
