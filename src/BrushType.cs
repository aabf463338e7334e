// Cast to int and compared with TileData.brushId (Room.cs); the values must match the brush ids of
// the tilesets. Simple explicit values: EmptyTile is 0, the biome brushes follow.
public enum BrushType
{
    EmptyTile = 0,
    BasementPlain = 1,
    DesertPlain = 2,
    WinterPlain = 3
}
