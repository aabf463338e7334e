// DoorController names only NORMAL; LOCKED and BOSS are the doors of LockedDoor and BossDoor.
public enum DoorType
{
    NORMAL,
    LOCKED,
    BOSS
}
