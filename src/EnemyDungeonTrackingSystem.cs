/*
 * Tracks which room cell an enemy is in by reading the RoomCell on each trigger it enters, setting
 * the room before the cell, and caches that cell's TilemapGroup whenever the cell changes.
 */
using UnityEngine;
using CreativeSpore.SuperTilemapEditor;

public class EnemyDungeonTrackingSystem : TrackingSystem
{
    public TilemapGroup currentTilemapGroup;

    public override void RoomHasChanged()
    {

    }

    public override void CellHasChanged()
    {
        currentTilemapGroup = currentCell.GetComponent<TilemapGroup>();
    }

    private void OnTriggerEnter2D(Collider2D target)
    {
        // Entering another cell of the same room leaves the room untouched, so only the cell
        // change is reported.
        if (target.gameObject.GetComponent<RoomCell>() != null && target.gameObject.GetComponent<RoomCell>().parentRoom != currentRoom)
        {
            currentRoom = target.gameObject.GetComponent<RoomCell>().parentRoom;
        }
        if (target.gameObject.GetComponent<RoomCell>() != null)
        {
            currentCell = target.gameObject.GetComponent<RoomCell>();
        }
    }
}
