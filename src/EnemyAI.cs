global using Difficulty = EnemyAI.Difficulty;

// Home of the Difficulty enum. IXLANOServerController names it EnemyAI.Difficulty, the other
// scripts use the global alias above. Chat.SetGameDifficulty maps 0..3 to these in order.
public static class EnemyAI
{
    public enum Difficulty
    {
        Easy,
        Normal,
        Hard,
        Foxlike
    }
}
