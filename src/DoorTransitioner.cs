/*
 * Moves a character through a door into the next room. A collision with the object named "Reynard"
 * triggers the move, but only while the door is passable and the player's character is not already
 * between rooms. Callers that need a delay use the coroutine wrapper instead. The character is
 * placed at the transition end point and flagged as transitioning. It then glides half a unit
 * further in the door's direction over 0.75 seconds, while the blackboard value
 * "walkingThroughDoor" stays true for the same time. When the glide ends, companions are pulled
 * closer and the flag is cleared.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorTransitioner : MonoBehaviour
{
    public Door door;
    public Collider2D doorCollider;
    public GameObject doorTransitionEnd;
    public DoorTransitionDirection doorTransitionDirection;
    public static bool isTransitioningPlayer = false;

    public delegate void OnPlayerIsReadyInRoom();

    public event OnPlayerIsReadyInRoom playerIsReadyInRoomEvent;

    void Start()
    {
        // Falls back to components on this object when the fields were left empty.
        if (door == null)
        {
            door = GetComponent<Door>();
        }
        if (doorCollider == null)
        {
            doorCollider = GetComponent<Collider2D>();
        }
    }

    private void OnCollisionEnter2D(Collision2D target)
    {
        // The transition flag checked here blocks a second teleport while the 0.75 second glide is
        // still running.
        if (target.gameObject.name == "Reynard"
        && !PlayerController.Instance.playerCharacter.isInTransitionBetweenRooms
        && door.Passable)
            TeleportTargetToOtherRoom(target.gameObject);

    }

    public void TeleportTargetToOtherRoom(GameObject target)
    {
        Character character = target.gameObject.GetComponent<Character>();
        NodeCanvas.Framework.Blackboard bb = target.gameObject.GetComponent<NodeCanvas.Framework.Blackboard>();
        Collider2D col = target.gameObject.GetComponent<Collider2D>();
        Rigidbody2D rb = target.gameObject.GetComponent<Rigidbody2D>();

        Vector2 doorTransitionEndPos = doorTransitionEnd.transform.position;
        Vector2 doorDestination = doorTransitionEndPos;

        target.transform.position = doorTransitionEndPos;
        character.lastDoorTransitionDirection = this.doorTransitionDirection;
        character.isInTransitionBetweenRooms = true;
        // The lock lasts as long as the glide below, so controls return about when the move ends.
        StartCoroutine(LockPlayerControlsRoutine(0.75f, bb));

        // For example, an end point of (3, 2) with Right gives (3.5, 2). Any other direction value
        // leaves the destination on the end point.
        switch (doorTransitionDirection)
        {
            case DoorTransitionDirection.Up:
                doorDestination.y = doorDestination.y + 0.5f;
                break;

            case DoorTransitionDirection.Right:
                doorDestination.x = doorDestination.x + 0.5f;
                break;

            case DoorTransitionDirection.Down:
                doorDestination.y = doorDestination.y - 0.5f;
                break;

            case DoorTransitionDirection.Left:
                doorDestination.x = doorDestination.x - 0.5f;
                break;
        }


        rb.DOMove(doorDestination, 0.75f).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (character != null && character.companionSystem != null)
                character.companionSystem.PortCompanionsCloserToTheOwner();

            // The flag is cleared only here, once the glide has finished.
            character.isInTransitionBetweenRooms = false;
        });

        //player always arrives in a new room full of stamina
        character.staminaSystem.RegenerateStaminaInstantly();
    }


    /// <summary>
    /// The wait lets a door-opening animation play before the character moves.
    /// </summary>
    public IEnumerator TeleportTargetToOtherRoomRoutine(float waitForSeconds, GameObject target)
    {
        yield return new WaitForSeconds(waitForSeconds);
        TeleportTargetToOtherRoom(target);
    }

    //animation offset
    public IEnumerator LockPlayerControlsRoutine(float controlLockDuration, NodeCanvas.Framework.Blackboard playerBB)
    {
        playerBB.SetValue("walkingThroughDoor", true);
        yield return new WaitForSeconds(controlLockDuration);
        playerBB.SetValue("walkingThroughDoor", false);
    }

    void OnTriggerEnter2D(Collider2D target)
    {

    }
}
