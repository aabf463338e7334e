public enum RoomCreationDirection
{
    UpRight,
    UpLeft,
    DownRight,
    DownLeft
}
