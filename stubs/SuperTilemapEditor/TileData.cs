// Stand-in for CreativeSpore.SuperTilemapEditor.TileData (Super Tilemap Editor): the tile id, brush id and
// flags of one cell, packed into the uint that STETilemap stores per cell.
namespace CreativeSpore.SuperTilemapEditor
{
    // Packed layout: bits 0-15 hold tileId + 1 (0: no tile), bits 16-27 brushId (0: no brush), bits 28-31
    // the flip/rotation flags, carried through unchanged. The empty cell is 0: tileId -1, brushId 0.
    public struct TileData
    {
        internal const uint Empty = 0u;

        public int tileId;
        public int brushId;
        uint m_flags;

        public TileData(uint tileData)
        {
            tileId = (int)(tileData & 0xFFFF) - 1;
            brushId = (int)((tileData >> 16) & 0xFFF);
            m_flags = tileData >> 28;
        }

        public bool IsEmpty
        {
            get { return tileId < 0 && brushId == 0; }
        }

        public uint BuildData()
        {
            if (IsEmpty) return Empty;
            return ((uint)(tileId + 1) & 0xFFFF) | (((uint)brushId & 0xFFF) << 16) | (m_flags << 28);
        }
    }
}
