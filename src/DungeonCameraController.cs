/*
 * Moves the dungeon camera rig through cameraParent. On Awake it snaps the rig to the starting
 * room's center, and on each LateUpdate it either eases toward the player's current cell center or
 * follows the player. Small rooms always use cell centering. In other rooms the rig eases to the
 * cell center until it comes within 0.1 units, which sets readyToFollowPlayer, and it then
 * switches to FollowPlayer. The flag, the velocity and the smoothing times are members inherited
 * from CameraController.
 */
using UnityEngine;

public class DungeonCameraController : CameraController {

    public DungeonCameraController() { }

    public override void Awake() {
        base.Awake();
        SetCameraPositionOnStartingRoom();
    }

    private void LateUpdate() {
        if (Singleton<PlayerLocationController>.Instance.CurrentRoom.roomDimension == RoomDimension.SMALL) {
            FocusCameraOnCellCenter(Singleton<PlayerLocationController>.Instance.CurrentCell.cellCenterPosition);
        }else if (!readyToFollowPlayer) {
            FocusCameraOnCellCenter(Singleton<PlayerLocationController>.Instance.CurrentCell.cellCenterPosition);
        }else if(Singleton<PlayerLocationController>.Instance.CurrentRoom.roomDimension != RoomDimension.SMALL && readyToFollowPlayer) {
            FollowPlayer();
        }
    }

    /// <summary>
    /// Sets the camera ontop of the starting room at the very start of the game.
    /// </summary>
    void SetCameraPositionOnStartingRoom() {
        // Only x and y move to the room center, and the rig keeps its current z.
        cameraParent.transform.position = new Vector3(Singleton<DungeonController>.Instance.startingRoom.GetComponent<Room>().roomsCenterInWorldPosition.x, Singleton<DungeonController>.Instance.startingRoom.GetComponent<Room>().roomsCenterInWorldPosition.y, cameraParent.transform.position.z);
    }

    void FocusCameraOnCellCenter(Vector2 cellCenter) {
        // SmoothDamp keeps its per-axis speed in velocity between frames, so the rig eases in over
        // roughly smoothTimeX and smoothTimeY instead of jumping.
        float newPosX = Mathf.SmoothDamp(cameraParent.transform.position.x, cellCenter.x, ref velocity.x, smoothTimeX);
        float newPosY = Mathf.SmoothDamp(cameraParent.transform.position.y, cellCenter.y, ref velocity.y, smoothTimeY);
        cameraParent.transform.position = new Vector3(newPosX, newPosY, cameraParent.transform.position.z);

        // The Vector3 converts to Vector2, which drops z, so only the planar gap is measured; for
        // example, a rig at (5.05, 3) with the center at (5, 3) gives 0.05, which sets the flag.
        if (Vector2.Distance(new Vector3(newPosX, newPosY, cameraParent.transform.position.z), cellCenter) < 0.1f) {
            readyToFollowPlayer = true;
        }else {
            readyToFollowPlayer = false;
        }
    }

}
