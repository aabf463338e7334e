/// <summary>
/// Orders for spawning enemies; FurthestAwayFromPlayer is the only one, with value 0.
/// </summary>
public enum EnemySpawnOrder
{
    FurthestAwayFromPlayer
}
