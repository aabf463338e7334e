/// <summary>
/// Where an item came from: picked up, or bought from a merchant.
/// </summary>
public enum ItemSource
{
    Pickup,
    Merchant
}
