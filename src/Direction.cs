/// <summary>
/// Eight directions clockwise from U, each diagonal lying between its two sides.
/// </summary>
public enum Direction
{
    U,
    UR,
    R,
    DR,
    D,
    DL,
    L,
    UL
}
