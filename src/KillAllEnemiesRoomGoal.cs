/*
 * Marks a room cleared when no cell has enemies left to spawn and none are alive; secret rooms
 * always count as cleared.
 */
using System.Linq;
using UnityEngine;

public class KillAllEnemiesRoomGoal : RoomGoal
{
    public override bool IsGoalComplete(Room room)
    {
        if (room.roomRole != RoomRole.SecretRoom &&
            (room.roomCells.Any(roomCell => roomCell.GetComponent<RoomCell>().enemiesReadyToSpawn.Count != 0) ||
             room.numOfAliveEnemiesInRoom != 0))
            return false;
        
        return true;
    }
}
