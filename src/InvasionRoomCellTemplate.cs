/// <summary>
/// Nine cell templates of a three-by-three invasion room, read row by row from the upper left.
/// </summary>
public enum InvasionRoomCellTemplate
{
    Cell_UL,
    Cell_UC,
    Cell_UR,
    Cell_CL,
    Cell_CC,
    Cell_CR,
    Cell_BL,
    Cell_BC,
    Cell_BR
}
