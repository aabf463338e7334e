using System.Collections.Generic;
using DG.Tweening;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A boss stage (GameState.Boss), one builder for every boss scene: the HUD with the boss's health bar and
/// the timer, the level's name, the hero's controllers, the hero at the bottom of the arena facing up, the boss from
/// Resources "Bosses/Boss" above it (named after the scene), the extra foes a harder run meets, and the way
/// on, shown once the boss is defeated. Wilson's stage adds Willy, Santa's the christmas tree and the blockade
/// to the hub.
/// </summary>
static partial class Scenes
{
    static void Boss(string scene)
    {
        GameObject canvas = FoenCanvas();
        GameObject healthSlider = At(canvas, "HUDPanel/BossHealthPanel/HealthSlider");
        healthSlider.AddComponent<Slider>();
        // The bar punches when the boss is hit.
        var punch = healthSlider.AddComponent<DOTweenAnimation>();
        (punch.animationType, punch.endValueV3, punch.duration, punch.autoPlay) = (DOTweenAnimation.AnimationType.PunchScale, new Vector3(0.1f, 0.1f), 0.2f, false);
        Text("TimerText", At(canvas, "HUDPanel/NumberPanel/TimerPanel"));
        HeroControllers(canvas);
        Make("ScoreController").AddComponent<ScoreController>();
        Make("TimerController").AddComponent<TimerController>().timerActive = true;
        LevelInfo(canvas);
        Object.Instantiate(Resources.Load<GameObject>("Player")).name = "Hero";
        var cameraController = CameraParent().AddComponent<AreaCameraController>();
        cameraController.minCameraPos = new Vector3(-10f, -10f);
        cameraController.maxCameraPos = new Vector3(10f, 10f);

        Character boss = Foe(scene, new Vector3(0f, 8f));
        var bossHealth = Make("BossHealthController").AddComponent<BossHealthController>();
        bossHealth.OnBossDefeated = new UnityEvent();

        // On Normal after a boss, and always on Hard, two goblins guard the boss.
        var enhancer = Make("BossLevelEnhancer").AddComponent<BossLevelEnhancer>();
        enhancer.number = 1;
        GameObject guards = Make("Guards", enhancer.gameObject);
        guards.SetActive(false);
        foreach (float x in new[] { -3f, 3f })
        {
            Object.Instantiate(Resources.Load<GameObject>("Enemies/Goblin"), new Vector3(x, 7f), Quaternion.identity).transform.SetParent(guards.transform);
        }
        enhancer.OnConditionMet = new UnityEvent();
        enhancer.OnConditionMet.AddListener(() => guards.SetActive(true));
        enhancer.OnConditionNotMet = new UnityEvent();

        // The way on: back to the hub from Santa, the victory in Wizco, else the stairs down to an invasion.
        GameObject exit = Make("Exit");
        exit.transform.position = new Vector3(0f, 3f);
        exit.AddComponent<BoxCollider2D>().isTrigger = true;
        Portal way = scene == "Santa" || scene == "Wizco" ? exit.AddComponent<Portal>() : exit.AddComponent<StairsToLowerLevel>();
        way.nextScene = scene == "Santa" ? "Foen" : "Invasion";
        exit.SetActive(false);
        bossHealth.OnBossDefeated.AddListener(() => exit.SetActive(true));

        if (scene == "Wilson")
        {
            // Willy follows Wilson until Wilson is hurt, then roams and shoots.
            var willy = Object.Instantiate(Resources.Load<GameObject>("Bosses/Willy"), new Vector3(2f, 8f), Quaternion.identity).GetComponent<Willy>();
            willy.name = "Willy";
            willy.GetComponent<Blackboard>().SetValue("wilson", boss.gameObject);
            boss.healthSystem.OnDamageTakenAction.AddListener(willy.RoamFreelyAndShoot);
        }
        else if (scene == "Wizco")
        {
            Make("WizcoEvents").AddComponent<WizcoEvents>().OnGameAlreadyWon = new UnityEvent();
        }
        else if (scene == "Santa")
        {
            // Santa's fall wakes the tree; the fight is won once both are gone.
            var events = Make("SantaEvents").AddComponent<SantaEvents>();
            events.santa = boss;
            events.christmasTree = Foe("ChristmasTree", new Vector3(4f, 8f));
            events.christmasTree.tag = "Enemy";
            events.christmasTree.healthSystem.EnableImmortality();
            events.christmasTreeBehaviour = events.christmasTree.GetComponent<BehaviourTreeOwner>();
            events.christmasTreeBehaviour.enabled = false;
            events.OnChristmasTreeEnabled = new UnityEvent();
            boss.healthSystem.OnNoHealthLeftAction.AddListener(events.WakeUpChristmasTree);
            bossHealth.needToDestroyToWin = new List<GameObject> { events.christmasTree.gameObject };
            events.blockadeToFoen = Make("BlockadeToFoen");
            events.blockadeToFoen.transform.position = new Vector3(0f, 2f);
            events.blockadeToFoen.AddComponent<BoxCollider2D>().size = new Vector2(4f, 1f);
        }
    }

    /// <summary>A foe from the boss prefab, named name, at position.</summary>
    static Character Foe(string name, Vector3 position)
    {
        GameObject foe = Object.Instantiate(Resources.Load<GameObject>("Bosses/Boss"), position, Quaternion.identity);
        foe.name = name;
        Character character = foe.GetComponent<Character>();
        character.characterName = name;
        return character;
    }
}
