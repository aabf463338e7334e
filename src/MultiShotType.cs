public enum MultiShotType
{
    Cone
}
