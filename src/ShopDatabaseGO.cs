using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;

/// <summary>
/// Asset listing the items the shop can offer.
/// </summary>
[CreateAssetMenu(menuName = "ShopDB")]
public class ShopDatabaseGO : SerializedScriptableObject
{
    public List<ShopItem> shopItems = new List<ShopItem>();
}
