public enum SpawnTarget
{
    Player,
    Companion
}
