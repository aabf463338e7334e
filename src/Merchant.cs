/*
 * Fills the inherited shop item list with a random draw from a loot table when the object wakes.
 * Awake calls PopulateItems, which clears the list, validates the table and then draws items.
 * Duplicates are rerolled, and each item is priced from a range keyed by its quality.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;

public class Merchant : ShopSystem
{
    #region Attributes

    [BoxGroup("Merchant")]
    public DatabaseLootDropTableGameObject merchantsItemPool;
    [BoxGroup("Merchant")]
    [UnityEngine.SerializeField]
    public Dictionary<ItemQuality, Vector2> rangePricesByItemQuality;
    [BoxGroup("Merchant")]
    [MinValue(1)]
    public int minNumItems = 1;
    [BoxGroup("Merchant")]
    [MaxValue(16)]
    public int maxNumItems = 10;
    #endregion
    #region Initialization

    private void Awake() {
        PopulateItems();
    }

    private void PopulateItems() {
        this.shopItemsDB.shopItems.Clear();
        merchantsItemPool.lootDropTableGameObject.ValidateTable();
        // Integer Random.Range excludes the max, so with 1 and 10 the shop gets 1 to 9 items.
        int numberOfItemsToPopulate = Random.Range(minNumItems, maxNumItems);
        // The counter is shared across all slots, so after 20 rerolls in total, later duplicates
        // are kept as drawn.
        int attemptCount = 0;
        for (int i = 0; i < numberOfItemsToPopulate; i++) {
            var selectedItemGO = merchantsItemPool.lootDropTableGameObject.PickLootDropItem().item;
            while (this.shopItemsDB.shopItems.Where(item => item.itemPrefab == selectedItemGO).FirstOrDefault() != null && attemptCount < 20) {
                selectedItemGO = merchantsItemPool.lootDropTableGameObject.PickLootDropItem().item;
                attemptCount++;
            }
            Item selectedItem = selectedItemGO.GetComponent<Item>();

            ShopItem shopItem = new ShopItem();
            // Ids start at 1, in draw order.
            shopItem.id = i + 1;
            shopItem.itemName = selectedItem.itemName;
            shopItem.itemDescription = selectedItem.itemDescription;
            shopItem.itemSprite = selectedItemGO.GetComponent<SpriteRenderer>().sprite;
            // The float Random.Range includes both ends and the cast truncates, so a range of (10,
            // 20) yields 10 to 20. A quality missing from the dictionary throws.
            shopItem.purchasePrice = (int)Random.Range(rangePricesByItemQuality[selectedItem.itemQuality].x, rangePricesByItemQuality[selectedItem.itemQuality].y);
            shopItem.itemPrefab = selectedItemGO;
            this.shopItemsDB.shopItems.Add(shopItem);
        }

    }
    #endregion
}
