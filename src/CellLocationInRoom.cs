/// <summary>
/// Nine places of a three-by-three room grid, row by row, then three narrow and three wide ones.
/// </summary>
public enum CellLocationInRoom
{
    UpLeft,
    UpCenter,
    UpRight,
    CenterLeft,
    CenterCenter,
    CenterRight,
    BottomLeft,
    BottomCenter,
    BottomRight,
    UpNarrow,
    CenterNarrow,
    BottomNarrow,
    LeftWide,
    CenterWide,
    RightWide
}
