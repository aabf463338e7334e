public enum UnlockableType
{
    Achievement,
    Item
}
