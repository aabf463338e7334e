/*
 * Wraps a tilemap Tile with a settable grid position; the tile reference is fixed at construction.
 */
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

public class Node
{
    public Node(Tile tileRef)
    {
        TileRef = tileRef;
    }

    public Vector2 GridPosition { get; set; }
    public Tile TileRef { get; private set; }
}
