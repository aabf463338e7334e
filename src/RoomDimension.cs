// SMALL is named only by DungeonCameraController; rooms are given the _NxM and _Other values.
public enum RoomDimension
{
    _1x1,
    _1x2,
    _1x3,
    _2x1,
    _2x2,
    _2x3,
    _3x1,
    _3x2,
    _3x3,
    _Other,
    SMALL
}
