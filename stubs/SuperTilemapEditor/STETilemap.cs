// Stand-in for CreativeSpore.SuperTilemapEditor.STETilemap, TilemapChunk and TilemapUtils (Super Tilemap
// Editor): a grid of cells, one packed TileData uint each (see TileData.cs), read and rewritten by the game.
// There is no mesh to build: UpdateMesh and Refresh keep the tile prefab objects in step with the cells,
// placing each tile's prefab at its cell and sending it OnTilePrefabCreation as the library's chunks do
// (a live tilemap makes them on Awake, so a prefab's JSON does not list them), and keep the tilemap's solid
// colliders on the cells whose tile has a collider (collData other than None), as the chunks' colliders.
// Cells in asset JSON: "m_cells": [ [x, y, data], ... ] (or { "x": 0, "y": 0, "data": 1 }); the cell size
// is one unit, cell (x, y) spans x..x+1, y..y+1 in the tilemap's local space.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;

namespace CreativeSpore.SuperTilemapEditor
{
    public class STETilemap : MonoBehaviour
    {
        [Serializable]
        struct Cell
        {
            public int x;
            public int y;
            public uint data;
        }

        [SerializeField] Tileset m_tileset;
        [SerializeField] Color m_tintColor = Color.white;
        [SerializeField] List<Cell> m_cells = new List<Cell>();

        // Runtime state: the cell index, the grid bounds, and the tile objects with the prefab each came from.
        Dictionary<(int, int), int> m_index;
        bool m_boundsValid;
        int m_minX, m_maxX, m_minY, m_maxY;
        readonly Dictionary<(int, int), (GameObject prefab, GameObject instance)> m_tileObjects = new Dictionary<(int, int), (GameObject, GameObject)>();
        readonly HashSet<(int, int)> m_dirty = new HashSet<(int, int)>();
        bool m_allDirty = true;
        readonly List<BoxCollider2D> m_colliders = new List<BoxCollider2D>();

        public Tileset Tileset
        {
            get { return m_tileset; }
            set
            {
                m_tileset = value;
                m_allDirty = true;
            }
        }

        public Color TintColor
        {
            get { return m_tintColor; }
            set { m_tintColor = value; }
        }

        public int MinGridX { get { UpdateBounds(); return m_minX; } }
        public int MaxGridX { get { UpdateBounds(); return m_maxX; } }
        public int MinGridY { get { UpdateBounds(); return m_minY; } }
        public int MaxGridY { get { UpdateBounds(); return m_maxY; } }

        public int GridWidth
        {
            get { return Index.Count == 0 ? 0 : MaxGridX - MinGridX + 1; }
        }

        public int GridHeight
        {
            get { return Index.Count == 0 ? 0 : MaxGridY - MinGridY + 1; }
        }

        void Awake()
        {
            UpdateMesh();
        }

        // The bounds of the cells that hold something (all 0 when none do).
        void UpdateBounds()
        {
            if (m_boundsValid) return;
            m_boundsValid = true;
            Dictionary<(int, int), int>.KeyCollection cells = Index.Keys;
            m_minX = m_minY = int.MaxValue;
            m_maxX = m_maxY = int.MinValue;
            foreach ((int x, int y) in cells)
            {
                m_minX = Math.Min(m_minX, x);
                m_maxX = Math.Max(m_maxX, x);
                m_minY = Math.Min(m_minY, y);
                m_maxY = Math.Max(m_maxY, y);
            }
            if (cells.Count == 0) m_minX = m_maxX = m_minY = m_maxY = 0;
        }

        Dictionary<(int, int), int> Index
        {
            get
            {
                if (m_index == null)
                {
                    // Built from the serialized cells; a cell listed twice keeps its last value.
                    var cells = new Dictionary<(int, int), uint>();
                    var order = new List<(int, int)>();
                    foreach (Cell c in m_cells)
                    {
                        if (!cells.ContainsKey((c.x, c.y))) order.Add((c.x, c.y));
                        cells[(c.x, c.y)] = c.data;
                    }
                    m_cells = new List<Cell>();
                    m_index = new Dictionary<(int, int), int>();
                    foreach (var key in order)
                    {
                        if (new TileData(cells[key]).IsEmpty) continue;
                        m_index[key] = m_cells.Count;
                        m_cells.Add(new Cell { x = key.Item1, y = key.Item2, data = cells[key] });
                    }
                }
                return m_index;
            }
        }

        public uint GetTileData(int gridX, int gridY)
        {
            return Index.TryGetValue((gridX, gridY), out int i) ? m_cells[i].data : TileData.Empty;
        }

        public void SetTileData(int gridX, int gridY, uint tileData)
        {
            if (new TileData(tileData).IsEmpty)
            {
                Erase(gridX, gridY);
                return;
            }
            var cell = new Cell { x = gridX, y = gridY, data = tileData };
            if (Index.TryGetValue((gridX, gridY), out int i))
            {
                m_cells[i] = cell;
            }
            else
            {
                m_index[(gridX, gridY)] = m_cells.Count;
                m_cells.Add(cell);
            }
            m_boundsValid = false;
            m_dirty.Add((gridX, gridY));
        }

        public void Erase(int gridX, int gridY)
        {
            if (!Index.TryGetValue((gridX, gridY), out int i)) return;
            // The last cell takes the erased one's place in the list.
            int last = m_cells.Count - 1;
            Cell moved = m_cells[last];
            m_cells[i] = moved;
            m_index[(moved.x, moved.y)] = i;
            m_cells.RemoveAt(last);
            m_index.Remove((gridX, gridY));
            m_boundsValid = false;
            m_dirty.Add((gridX, gridY));
        }

        /// <summary>The tile of the tileset with the cell's tile id, or null.</summary>
        public Tile GetTile(int gridX, int gridY)
        {
            if (m_tileset == null) return null;
            return m_tileset.FindTile(new TileData(GetTileData(gridX, gridY)).tileId);
        }

        /// <summary>The brush of the tileset with the cell's brush id, or null.</summary>
        public TilesetBrush GetBrush(int gridX, int gridY)
        {
            int brushId = new TileData(GetTileData(gridX, gridY)).brushId;
            if (m_tileset == null || brushId == 0) return null;
            return m_tileset.FindBrush(brushId);
        }

        /// <summary>refreshTileObjects brings every cell's tile object up to date, not just the changed cells.</summary>
        public void Refresh(bool refreshMesh = true, bool refreshMeshCollider = true, bool refreshTileObjects = false, bool invalidateBrushes = false)
        {
            if (refreshTileObjects) m_allDirty = true;
            UpdateMesh();
        }

        /// <summary>
        /// Brings the tile objects of the changed cells up to date: a cell whose tile has a prefab gets an
        /// instance of it, one whose tile or prefab changed loses the old instance. An instance that was
        /// destroyed from outside is not made again while its cell stays the same.
        /// </summary>
        public void UpdateMesh()
        {
            if (this == null || gameObject.m_isAsset) return;
            var cells = new List<(int, int)>(m_dirty);
            if (m_allDirty)
            {
                cells.AddRange(Index.Keys);
                cells.AddRange(m_tileObjects.Keys);
            }
            m_dirty.Clear();
            m_allDirty = false;
            foreach (var cell in cells)
            {
                GameObject prefab = GetTile(cell.Item1, cell.Item2)?.prefabData.prefab;
                if (m_tileObjects.TryGetValue(cell, out var tracked))
                {
                    if (tracked.prefab == prefab) continue;
                    m_tileObjects.Remove(cell);
                    if (tracked.instance != null) Destroy(tracked.instance);
                }
                if (prefab != null) CreateTileObject(prefab, cell.Item1, cell.Item2);
            }
            if (cells.Count > 0) UpdateColliders();
        }

        /// <summary>
        /// One solid box for each run of colliding cells along a row, grown over the same run in the rows above,
        /// so a wall is a few boxes; the tilemap's boxes are reused and the ones left over destroyed.
        /// </summary>
        void UpdateColliders()
        {
            var boxes = new List<(int x, int y, int width, int height)>();
            var below = new Dictionary<(int, int), int>();
            for (int y = MinGridY; y <= MaxGridY; y++)
            {
                var row = new Dictionary<(int, int), int>();
                for (int x = MinGridX; x <= MaxGridX; x++)
                {
                    if (!HasCollider(x, y)) continue;
                    int start = x;
                    while (x < MaxGridX && HasCollider(x + 1, y)) x++;
                    if (below.TryGetValue((start, x), out int box))
                    {
                        boxes[box] = (start, boxes[box].y, x - start + 1, boxes[box].height + 1);
                    }
                    else
                    {
                        box = boxes.Count;
                        boxes.Add((start, y, x - start + 1, 1));
                    }
                    row[(start, x)] = box;
                }
                below = row;
            }
            for (int i = 0; i < boxes.Count; i++)
            {
                if (i == m_colliders.Count) m_colliders.Add(gameObject.AddComponent<BoxCollider2D>());
                m_colliders[i].size = new Vector2(boxes[i].width, boxes[i].height);
                m_colliders[i].offset = new Vector2(boxes[i].x + boxes[i].width / 2f, boxes[i].y + boxes[i].height / 2f);
            }
            while (m_colliders.Count > boxes.Count)
            {
                Destroy(m_colliders[m_colliders.Count - 1]);
                m_colliders.RemoveAt(m_colliders.Count - 1);
            }
        }

        bool HasCollider(int gridX, int gridY)
        {
            Tile tile = GetTile(gridX, gridY);
            return tile != null && tile.collData.type != eTileCollider.None;
        }

        void CreateTileObject(GameObject prefab, int gridX, int gridY)
        {
            GameObject instance = Instantiate(prefab, TilemapUtils.GetGridWorldPos(this, gridX, gridY), transform.rotation);
            instance.transform.SetParent(transform, true);
            m_tileObjects[(gridX, gridY)] = (prefab, instance);
            var data = new TilemapChunk.OnTilePrefabCreationData { ParentTilemap = this, GridX = gridX, GridY = gridY };
            foreach (MonoBehaviour mb in instance.GetComponents<MonoBehaviour>())
            {
                Messages.Send(mb, "OnTilePrefabCreation", data);
            }
        }
    }

    // The library's chunk component builds the meshes; only its prefab-creation message data is used here.
    public static class TilemapChunk
    {
        public struct OnTilePrefabCreationData
        {
            public STETilemap ParentTilemap;
            public int GridX;
            public int GridY;
        }
    }

    public static class TilemapUtils
    {
        /// <summary>The world position of the centre of a cell.</summary>
        public static Vector3 GetGridWorldPos(STETilemap tilemap, int gridX, int gridY)
        {
            return tilemap.transform.TransformPoint(new Vector3(gridX + 0.5f, gridY + 0.5f, 0f));
        }
    }
}
