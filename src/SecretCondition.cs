public enum SecretCondition
{
    StartPerk
}
