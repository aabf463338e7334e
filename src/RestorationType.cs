public enum RestorationType
{
    Health,
    Stamina
}
