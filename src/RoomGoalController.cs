/*
 * Singleton holding one RoomGoal that SuperSecretRoom.InitData appends to its goals.
 */
using Sirenix.Serialization;
using UnityEngine;
public class RoomGoalController : Singleton<RoomGoalController>
{
    public RoomGoal killAllEnemiesRoomGoal;
}
