public enum ProfileSlot
{
    A,
    B,
    C
}
