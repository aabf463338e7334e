public enum RelicType
{
    MaxHealthIncrease,
    HealthRegenerationBoost,
    MaxStaminaIncrease,
    StaminaRegenerationBoost,
    GoldBoost,
    ScoreBoost,
    CompanionBoost
}
