/*
 * Lets the player leave for a boss scene, but only after the door's current room reports all of
 * its goals complete. Interact checks that gate, hides the interact prompt and hands the scene
 * controller a boss chosen by the dungeon's boss loot-drop table.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Player can interact to go to the boss scene
/// </summary>
[RequireComponent(typeof(Collider2D)),RequireComponent(typeof(Door))]
public class BossDoor : InteractItem
{
    public Door door;

    private void Awake()
    {
        door = GetComponent<Door>();
        myCollider2D = GetComponent<Collider2D>();
    }

    public override void Interact(Character character)
    {
        if (CanBeInteracted())
        {
            PlayerInteractionController.Instance.HideInteractCloud();
            SceneController.Instance.LoadBossScene(DungeonController.Instance.dungeonSO.availableDungeonBosses.PickLootDropItem().item);
        }
    }

    public override bool CanBeInteracted()
    {
        if (door.currentRoom.AreAllRoomGoalsComplete())
        {
            return true;
        }

        return false;
    }
}
