/// <summary>
/// The four sides of a cell a door can be on, clockwise from Up.
/// </summary>
public enum CellDoorLocation
{
    Up,
    Right,
    Down,
    Left
}
