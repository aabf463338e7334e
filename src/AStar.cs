/*
 * Reports whether the tile at grid cell gridX, gridY on tilemap index 4 is passable, logging the
 * result on Start: true only for a tile with no collider type whose prefab's BoxCollider2D is a
 * trigger.
 */
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

public class AStar : MonoBehaviour
{
    public TilemapGroup tilemap;
    public int gridX;
    public int gridY;

    private void Start()
    {
        Debug.Log(IsTilePassable());
    }

    public bool IsTilePassable()
    {
        Tile tile = tilemap[4].GetTile(gridX, gridY);

        if (tile != null)
        {
            if (tile.collData.type == eTileCollider.None)
            {
                if (tile.prefabData.prefab.GetComponent<BoxCollider2D>().isTrigger == true)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
