public enum PressTypes
{
    Down,
    Up,
    Check
}
