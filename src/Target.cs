public enum Target
{
    Self,
    Attacker
}
