/*
 * Remembers which tilemap cell spawned this tile prefab, from the tile-creation callback, and
 * erases that cell and rebuilds the mesh when destroyed.
 */
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

public class DestroyableTile : MonoBehaviour
{
    public STETilemap parentTilemap;
    public int gridX;
    public int gridY;

    void OnTilePrefabCreation(TilemapChunk.OnTilePrefabCreationData data)
    {
        parentTilemap = data.ParentTilemap;
        gridX = data.GridX;
        gridY = data.GridY;
    }

    private void OnDestroy()
    {
        parentTilemap.Erase(gridX, gridY);
        parentTilemap.UpdateMesh();
    }
}
