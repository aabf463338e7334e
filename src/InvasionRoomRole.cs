/// <summary>
/// Roles a room can take in the invasion map, from starting room to exit.
/// </summary>
public enum InvasionRoomRole
{
    StartingRoom,
    NeutralRoom,
    EnemySpawnRoom,
    StructureRoom,
    ExitRoom
}
