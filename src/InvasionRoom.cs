/*
 * Holds one room's role, start position and layout data; only the SO, the role and the start
 * position are set here, by InitInvasionRoomData.
 */
using System.Collections.Generic;
using UnityEngine;
using DesignPatterns;

public class InvasionRoom : MonoBehaviour
{
    private InvasionRoomSO invasionRoomSO;
    public InvasionRoomRole roomRole;
    public Vector3 roomStartingPosition;
    public Vector3 roomsCenterInWorldPosition;
    public List<Vector2> positionsOccupiedByTheRoom;
    public Vector3 minCameraPosition;
    public Vector3 maxCameraPosition;
    public RoomCreationDirection roomCreationDirection = RoomCreationDirection.DownRight;
    public List<GameObject> roomCells = new List<GameObject>();

    /// <summary>
    /// The Vector2 start position is widened to a Vector3 with z set to 0.
    /// </summary>
    public void InitInvasionRoomData(InvasionRoomSO invasionRoomSO, InvasionRoomRole roomRole, Vector2 roomStartingPosition)
    {
        this.invasionRoomSO = invasionRoomSO;
        this.roomRole = roomRole;
        this.roomStartingPosition = roomStartingPosition;
    }
}
