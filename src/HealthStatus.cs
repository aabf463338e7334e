// Only held in HealthSystem.currentHealthStatus, which nothing reads.
public enum HealthStatus
{
    Burning,
    Frozen,
    Poisoned,
    Slowed,
    Stunned
}
