/*
 * Sets up a room from its own BoxCollider2D and RoomCell. InitData must run first, because it
 * caches the collider and cell that SetRoomCenter and SetCameraBoundaries read. It also tags the
 * room's dimension and role and adds the shared kill-all-enemies goal. Entering the room shows the
 * enemies in every cell and starts the goal-completion check.
 */
using UnityEngine;

public class SuperSecretRoom : Room
{
    Collider2D myCollider2D;
    public RoomCell roomCell;
    CreativeSpore.SuperTilemapEditor.TilemapGroup roomTilemap;

    public void InitData()
    {
        myCollider2D = GetComponent<BoxCollider2D>();
        roomCell = GetComponent<RoomCell>();
        roomCell.parentRoom = this;

        roomDimension = RoomDimension._Other;
        roomRole = RoomRole.SuperSecretRoom;

        roomGoals.Add(RoomGoalController.Instance.killAllEnemiesRoomGoal);
        SetRoomCenter();
        SetCameraBoundaries();
    }
    void SetRoomCenter()
    {
        // The center is the transform position plus half the collider's width and height: a room
        // at x 10 with width 24 gets center x 22.
        float roomCenter_X = transform.position.x + (myCollider2D.bounds.max.x - myCollider2D.bounds.min.x) / 2;
        float roomCenter_Y = transform.position.y + (myCollider2D.bounds.max.y - myCollider2D.bounds.min.y) / 2;
        roomCell.cellCenterPosition = new Vector3(roomCenter_X, roomCenter_Y, 0);
    }
    public override void SetCameraBoundaries()
    {
        roomTilemap = roomCell.GetComponent<CreativeSpore.SuperTilemapEditor.TilemapGroup>();
        
        // Limits are inset 11.5 horizontally and 6.5 vertically from the collider's edges: a box
        // spanning x 0 to 40 allows camera x from 11.5 to 28.5.
        Vector2 minCamPos = new Vector2(myCollider2D.bounds.center.x - myCollider2D.bounds.extents.x + 11.5f, myCollider2D.bounds.center.y - myCollider2D.bounds.extents.y + 6.5f);
        Vector2 maxCamPos = new Vector2(myCollider2D.bounds.center.x + (myCollider2D.bounds.extents.x - 11.5f), myCollider2D.bounds.center.y + (myCollider2D.bounds.extents.y - 6.5f));
        minCameraPosition = minCamPos;
        maxCameraPosition = maxCamPos;
    }

    public override void OnRoomEntered()
    {
        foreach (var cell in roomCells)
        {
            cell.GetComponent<RoomCell>().ShowEnemies();
        }


        StartCoroutine(AreAllRoomGoalsCompleteRoutine(1));
    }


}
