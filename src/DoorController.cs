/*
 * Sets whether the doors of the room the player is in can be passed. Each method takes the current
 * room from PlayerLocationController and then visits every door listed on the RoomCell of each of
 * that room's cells. Opening can be selective or unconditional, while closing always applies to
 * every door. The four transitioner prefab fields are grouped by direction in the inspector.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class DoorController : Singleton<DoorController> {

    #region Variables

    //Door prefabs
    [BoxGroup("Transitioner Prefabs")]
    public GameObject RoomTransitionerUP;
    [BoxGroup("Transitioner Prefabs")]
    public GameObject RoomTransitionerRIGHT;
    [BoxGroup("Transitioner Prefabs")]
    public GameObject RoomTransitionerDOWN;
    [BoxGroup("Transitioner Prefabs")]
    public GameObject RoomTransitionerLEFT;
    #endregion

    #region Door methodes

    /// <summary>
    /// Open all doors in the current room where the player currently locates
    /// </summary>
    public void OpenAllDoors() {
        // Every room cell must carry a RoomCell and every door a Door component, because
        // GetComponent returns null when one is missing and the member access then throws.
        foreach (GameObject roomCell in Singleton<PlayerLocationController>.Instance.CurrentRoom.roomCells) {
            foreach (GameObject door in roomCell.GetComponent<RoomCell>().cellDoors) {
                // Other door types open only once alreadyUnlocked is set; doors that fail this
                // test keep their current state and are not closed here.
                if (door.GetComponent<Door>().doorType == DoorType.NORMAL || door.GetComponent<Door>().alreadyUnlocked) {
                    door.GetComponent<Door>().Passable = true;
                }
            }
        }
    }
    /// <summary>
    /// Unlike OpenAllDoors, this ignores door type and unlock state and makes every door in the
    /// current room passable.
    /// </summary>
    public void OpenAllDoorsNoMatterWhat() {
        foreach (GameObject roomCell in Singleton<PlayerLocationController>.Instance.CurrentRoom.roomCells) {
            foreach (GameObject door in roomCell.GetComponent<RoomCell>().cellDoors) {
                door.GetComponent<Door>().Passable = true;
            }
        }
    }

    /// <summary>
    /// Closes all doors in the current room where the player currently locates
    /// </summary>
    public void CloseAllDoors() {
        // Every door becomes impassable whatever its type, so a later OpenAllDoors reopens only
        // normal or already unlocked doors.
        foreach (GameObject roomCell in Singleton<PlayerLocationController>.Instance.CurrentRoom.roomCells) {
            foreach (GameObject door in roomCell.GetComponent<RoomCell>().cellDoors) {
                door.GetComponent<Door>().Passable = false;
            }
        }
    }

    #endregion
}
