// Enemy traits, each keyed to a difficulty value in EnemyDifficutlySO. No member is named in code.
public static class Definitions
{
    public enum EnemyHealthType
    {
        Low,
        Medium,
        High,
        VeryHigh
    }

    public enum EnemyMovementType
    {
        Static,
        Walking,
        Flying,
        Teleporting
    }

    public enum EnemyMovementSpeedType
    {
        Slow,
        Normal,
        Fast
    }

    public enum EnemyBehaviourType
    {
        Passive,
        Melee,
        Ranged,
        MeleeAndRanged
    }
}
