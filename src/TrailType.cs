public enum TrailType
{
    TimeBased,
    MovementBased,
    TimeAndMovementBased
}
