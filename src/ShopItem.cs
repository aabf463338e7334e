using UnityEngine;


/// <summary>
/// One shop entry; payed builds up toward unlockPrice for non-gold shops.
/// </summary>
[System.Serializable]
public class ShopItem
{
    public int id;
    public string itemName;
    public string itemDescription;
    public Sprite itemSprite;

    // Price to unlock ability to buy it.
    public int unlockPrice;
    // Price to buy.
    public int purchasePrice;
    // Payed amount.
    public int payed;
    // Item prefab.
    public GameObject itemPrefab;
}
