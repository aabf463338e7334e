/*
 * Base class for room completion checks, which subclasses implement per room.
 */
using UnityEngine;

public abstract class RoomGoal : MonoBehaviour
{
    public abstract bool IsGoalComplete(Room room);
}
