using System.Linq;
using System.Reflection;
using TMPro;
using NodeCanvas.BehaviourTrees;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The tutorial (GameState.Tutorial): the hub's canvas and controllers, the hero waking at its bed, then rooms
/// along the way right: the combat room with a rat, the crafting room with the forge and the shrine's weapon,
/// and the exit room, whose portal leads to the hub. TutorialEvents holds the steps; as in the editor, each
/// room's cutscene trigger raises its step, and each step shows the player what to do next.
/// </summary>
static partial class Scenes
{
    static void Tutorial()
    {
        GameObject canvas = FoenCanvas();
        HeroControllers(canvas);
        GameObject hero = Object.Instantiate(Resources.Load<GameObject>("Player"));
        hero.name = "Hero";
        CameraParent().AddComponent<TutorialCameraController>();
        Make("CompanionController").AddComponent<CompanionController>();
        TextMeshProUGUI instruction = Text("TutorialText", At(canvas, "TutorialPanel"));

        var events = Make("TutorialEvents").AddComponent<TutorialEvents>();
        // The fields named after the hero are found by what they hold.
        FieldInfo[] fields = typeof(TutorialEvents).GetFields();
        foreach (FieldInfo field in fields.Where(f => f.FieldType == typeof(UnityEvent)))
        {
            field.SetValue(events, new UnityEvent());
        }
        var character = hero.GetComponent<Character>();
        fields.Single(f => f.FieldType == typeof(Character)).SetValue(events, character);
        fields.Single(f => f.FieldType == typeof(AttackSystem)).SetValue(events, character.attackSystem);
        UnityEvent Step(string suffix) => (UnityEvent)fields.Single(f => f.Name.EndsWith(suffix)).GetValue(events);
        void Say(UnityEvent step, string text) => step.AddListener(() =>
        {
            instruction.text = text;
            CutsceneController.Instance.IsPlayingCutscene = false;
        });

        RoomTrigger("Bed", 0f, Step("WakeUpEvent"));
        Say(Step("WakeUpEvent"), "Walk right into the next room.");
        RoomTrigger("CombatRoom", 4f, events.OnCombatRoomEnteredEvent);
        Say(events.OnCombatRoomEnteredEvent, "Defeat the rat.");
        events.OnCombatRoomEnteredEvent.AddListener(() => typeof(TutorialEvents).GetMethods().Single(m => m.Name.StartsWith("CheckIf") && m.Name.EndsWith("ChargedAttack")).Invoke(events, null));
        GameObject rat = Object.Instantiate(Resources.Load<GameObject>("Enemies/Goblin"));
        rat.name = "Rat";
        rat.transform.position = new Vector3(6f, 0f);
        rat.GetComponent<HealthSystem>().startingMaxHealth = 2f;
        // The rat wakes when the hero comes in.
        rat.GetComponent<BehaviourTreeOwner>().enabled = false;
        events.OnCombatRoomEnteredEvent.AddListener(() => rat.GetComponent<BehaviourTreeOwner>().enabled = true);
        rat.GetComponent<HealthSystem>().OnNoHealthLeftAction.AddListener(events.OnRatDefeatedEvent.Invoke);
        Say(events.OnRatDefeatedEvent, "Go on to the forge.");

        RoomTrigger("CraftingRoom", 10f, events.OnCraftingRoomEnteredEvent);
        Say(events.OnCraftingRoomEnteredEvent, "Drop two items on the forge to craft, then take the shrine's weapon.");
        events.forge = PlaceToDropItems<Forge>("Forge", new Vector3(11f, -2f));
        events.forge.OnItemSuccessfullyCraftedEvent = new UnityEvent();
        events.OnCraftingRoomEnteredEvent.AddListener(() => typeof(TutorialEvents).GetMethods().Single(m => m.Name.StartsWith("CheckIf") && m.Name.EndsWith("CraftedAnItem")).Invoke(events, null));
        // The shrine shows its weapon when the hero comes in.
        events.OnCraftingRoomEnteredEvent.AddListener(() =>
        {
            PickableItem shrineWeapon = PickableItem.GeneratePickableItem().GetComponent<PickableItem>();
            shrineWeapon.name = "ShrineWeapon";
            shrineWeapon.chestsItem = Resources.Load<Item>("Items/Weapons/Dagger");
            shrineWeapon.transform.position = new Vector3(12f, 0f);
        });
        // In the tutorial, the only item to take is the shrine's.
        hero.GetComponent<InventorySystem>().OnItemAddedEvent.AddListener(events.OnShrineWeaponPickedUpEvent.Invoke);
        Say(events.OnShrineWeaponPickedUpEvent, "Step into the last room.");

        RoomTrigger("ExitRoom", 16f, events.OnExitRoomEnteredEvent);
        events.OnExitRoomEnteredEvent.AddListener(events.EndTutorial);
        events.portal = Object.Instantiate(Resources.Load<GameObject>("Portal")).GetComponent<Portal>();
        events.portal.name = "ExitPortal";
        events.portal.transform.position = new Vector3(18f, 0f);
        events.portal.nextScene = "Foen";
        character.healthSystem.OnNoHealthLeftAction.AddListener(events.OnPlayerDefeatedEvent.Invoke);
        Say(events.OnPlayerDefeatedEvent, "Try again.");
    }

    /// <summary>A cutscene trigger across the way at x that raises a tutorial step when the hero walks in.</summary>
    static void RoomTrigger(string name, float x, UnityEvent step)
    {
        GameObject room = Make(name);
        room.transform.position = new Vector3(x, 0f);
        var trigger = room.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        trigger.size = new Vector2(1f, 10f);
        room.AddComponent<Cutscene>().OnCutsceneTriggered = new UnityEvent();
        room.GetComponent<Cutscene>().OnCutsceneTriggered.AddListener(step.Invoke);
    }
}
