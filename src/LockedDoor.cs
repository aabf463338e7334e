using System.Linq;
using NodeCanvas.Framework;
using UnityEngine;


[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Door))]
public class LockedDoor : InteractItem
{
    public Door door;
    public SpriteRenderer doorMatSpriteRenderer;
    public Sprite lockedDoorMatSprite;
    public Sprite unlockedDoorMatSprite;
    private static System.Action<GameObject> OnLockedDoorUnlocked;

    private void Awake()
    {
        door = GetComponent<Door>();
        this.myCollider2D = GetComponent<Collider2D>();
    }
    
    /// <summary>
    /// The interact cloud is hidden even when the door stays shut.
    /// </summary>
    public override void Interact(Character character)
    {
        PlayerInteractionController.Instance.HideInteractCloud();

        if (CanBeInteracted())
        {
            // One key is spent per opening, yet every door into the same target room is unlocked
            // by it.
            PlayerKeyController.Instance.NumOfGoldenKeys -= 1;
            UnlockTargetRoomsAllLockedDoors();

            //teleporting player to otehr room in 0.5 seconds because the player has to "open" the door and see this animation, otherwise it would look weird or abrupt
            StartCoroutine(door.GetComponent<DoorTransitioner>().TeleportTargetToOtherRoomRoutine(0.5f, character.gameObject));
            door.OnDoorOpenEvent();

            //hide bulb afterwards too
            PlayerInteractionController.Instance.cloudBulb.GetComponent<InteractCloud>().HideCloud();

            if (doorMatSpriteRenderer != null)
            {
                doorMatSpriteRenderer.sprite = unlockedDoorMatSprite;
            }
        }
    }

    /// <summary>
    /// The goals checked are those of the room the door sits in, not of the room it leads to.
    /// </summary>
    public override bool CanBeInteracted()
    {
        //if the door isnt already unlocked & all goals are complete & the player actually has keys, unlock the door
        if (!door.alreadyUnlocked && door.currentRoom.AreAllRoomGoalsComplete() && PlayerKeyController.Instance.NumOfGoldenKeys > 0)
        {
            return true;
        }
        else return false;
    }

    //this is responsible for unlocking all doors with matching target rooms
    public void UnlockTargetRoomsAllLockedDoors()
    {
        // Scans every cell of every generated room; the cost grows with dungeon size but runs only
        // on unlock.
        foreach (var room in DungeonController.Instance.generatedRooms)
        {
            room.GetComponent<Room>().roomCells.ForEach(roomCell =>
            {
                roomCell.GetComponent<RoomCell>().cellDoors.Where(cellDoor => cellDoor.GetComponent<Door>().targetRoom == door.targetRoom).ToList().ForEach(x =>
                {
                    x.GetComponent<Door>().alreadyUnlocked = true;
                    x.GetComponent<Door>().Passable = true;
                });
            });
        }
    }

}
