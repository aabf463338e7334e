// Stand-in for the Tileset asset of Super Tilemap Editor (CreativeSpore.SuperTilemapEditor): the tiles and
// brushes a tilemap's cells refer to by id, with each tile's collider kind and the prefab placed on it.
// Asset JSON: { "type": "Tileset", "fields": { "tiles": [ { "collData": ["Full"],
// "prefabData": { "prefab": "Prefabs/Rock" } }, ... ], "brushes": [ { "id": 1, "brush": "Brushes/X" } ] } }
// collData is written as an array (["Full"]): the asset loader reads a "type" key as a class name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    public enum eTileCollider
    {
        None,
        Full,
        Polygon
    }

    [Serializable]
    public struct TileColliderData
    {
        public eTileCollider type;
    }

    [Serializable]
    public struct TilePrefabData
    {
        public GameObject prefab;
    }

    [Serializable]
    public class Tile
    {
        public TileColliderData collData;
        public TilePrefabData prefabData;
    }

    public abstract class TilesetBrush : ScriptableObject
    {
    }

    public class Tileset : ScriptableObject
    {
        [Serializable]
        public struct BrushEntry
        {
            public int id;
            public TilesetBrush brush;
        }

        // A tile's id is its index here; an entry may be null (no tile with that id).
        public List<Tile> tiles = new List<Tile>();
        public List<BrushEntry> brushes = new List<BrushEntry>();

        internal Tile FindTile(int tileId)
        {
            return tileId >= 0 && tileId < tiles.Count ? tiles[tileId] : null;
        }

        internal TilesetBrush FindBrush(int brushId)
        {
            foreach (BrushEntry entry in brushes)
            {
                if (entry.id == brushId) return entry.brush;
            }
            return null;
        }
    }
}
