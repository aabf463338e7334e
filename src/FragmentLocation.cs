/// <summary>
/// Direction's eight values in the same order and positions, then C, ULS, URS, DRS and DLS.
/// </summary>
public enum FragmentLocation
{
    U,
    UR,
    R,
    DR,
    D,
    DL,
    L,
    UL,
    C,
    ULS,
    URS,
    DRS,
    DLS
}
