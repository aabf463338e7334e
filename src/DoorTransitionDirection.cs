/// <summary>
/// The four sides of a door transition, in CellDoorLocation's order: Up, Right, Down, Left.
/// </summary>
public enum DoorTransitionDirection
{
    Up,
    Right,
    Down,
    Left
}
