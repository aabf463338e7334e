/// <summary>
/// Two kinds of key, Gold and Silver.
/// </summary>
public enum KeyType
{
    Gold,
    Silver
}
