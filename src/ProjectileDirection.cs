public enum ProjectileDirection
{
    LastMovementDirection,
    LastTargetPosition,
    PreasignedVector
}
