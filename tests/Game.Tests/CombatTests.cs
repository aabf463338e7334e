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
    public void AMeleeEnemyChasesTheHeroAndClawsIt()
    {
        using GameRun run = HubTests.InHub();
        Character goblin = Spawn("Enemies/Goblin", 3f);
        run.Run("wait 120");

        Assert.Equal(Hero.gameObject, goblin.GetComponent<NodeCanvas.Framework.Blackboard>().GetVariable("target").value);
        Assert.True(Vector3.Distance(goblin.transform.position, Hero.transform.position) < 1.5f);
        Assert.True(Hero.healthSystem.CurrentHealth < 10f);
        Assert.Empty(Engine.Exceptions);
    }
}
