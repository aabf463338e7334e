/*
 * These tests check buying and selling: a gold mini shop in the hub, a floor's shop room paid for
 * with enemy gold, the merchant's rolled stock and panel, and the pawn that buys dropped items.
 * Each test moves gold with GoldController, drives input through a GameRun, and checks the wallet,
 * the inventory slots, UI text lines in run.Output, profile counters and the engine's exception
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;
using static HubTests;

public class ItemShopTests
{
    [Fact]
    public void AMiniShopShowsItsPriceRefusesTooLittleGoldAndSellsForItsPrice()
    {
        using GameRun run = HubTests.InHub();
        GameObject spawned = Object.Instantiate(Resources.Load<GameObject>("Chests/GoldMiniShop"));
        spawned.transform.position = Hero.transform.position;
        var shop = spawned.GetComponent<MiniShop>();
        // The hero starts one gold short of the price, so the first Interact must refuse.
        GoldController.Instance.AddGold(shop.itemPrice - 1, false);
        run.Run("wait 2");
        string item = shop.chestsItem.itemName;

        Assert.InRange(shop.itemPrice, 10, 19);
        // The price text is split over lines as "Cost", a blank line, then the price followed by "
        // - Gold".
        Assert.Contains("text _Canvas/ItemPreview/ItemInfoPanel/ItemPriceWrapper/ItemPrice/ItemPriceText: Cost\n\n" + shop.itemPrice + " - Gold", run.Output);
        run.Run("press Interact", "wait 1");
        Assert.Equal(shop.itemPrice - 1, GoldController.Instance.GetGold());
        Assert.DoesNotContain(Hero.inventorySystem.inventorySlots, s => s.currentItem != null && s.currentItem.itemName == item);

        // Adding 11 leaves exactly 10 after paying. For example, with a price of 14: 13 + 11 = 24,
        // and 24 − 14 = 10.
        GoldController.Instance.AddGold(11, false);
        run.Run("press Interact", "wait 1");
        Assert.Equal(10, GoldController.Instance.GetGold());
        Assert.Contains(Hero.inventorySystem.inventorySlots, s => s.currentItem != null && s.currentItem.itemName == item);
        Assert.False(shop.Interactable);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheGoldAFloorsEnemiesPayBuysAtItsShopRoomsMiniShopAndMerchantAndTheMiniShopRefusesWithout()
    {
        Room ShopRoom()
        {
            return DungeonTests.Rooms.Single(room => room.roomRole == RoomRole.ShopRoom);
        }
        // A shop room beside the starting room.
        using GameRun run = DungeonTests.InDungeonWhere(13, () => DungeonTests.WayTo(ShopRoom())?.Count == 1 && DungeonTests.WayTo(DungeonTests.Rooms[1]) != null);
        Room shopRoom = ShopRoom();
        // This picks the shop that always takes gold, not one with a random payment type.
        MiniShop shop = shopRoom.GetComponentsInChildren<MiniShop>().Single(s => s.paymentType == PaymentType.Gold && !s.randomPaymentType);
        string item = shop.chestsItem.itemName;
        DungeonTests.WalkThroughADoor(run, DungeonRoomClearTests.Doors(DungeonTests.Rooms[0]).Single(door => door.targetRoom == shopRoom).GetComponent<DoorTransitioner>());
        // The enemies are killed but their loot is not taken, so the hero still has 0 gold and the
        // purchase is refused.
        DungeonRoomClearTests.Kill(DungeonRoomClearTests.Enemies(shopRoom));
        Hero.transform.position = shop.transform.position;
        run.Run("wait 2", "press Interact", "wait 1");
        Assert.Equal(0, GoldController.Instance.GetGold());
        Assert.DoesNotContain(Hero.inventorySystem.inventorySlots, s => s.currentItem != null && s.currentItem.itemName == item);

        // After the loot is taken, the hero walks to Rooms[1] and back before buying.
        DungeonRoomClearTests.TakeTheLoot(run, shopRoom);
        DungeonTests.WalkTo(run, DungeonTests.Rooms[1]);
        DungeonTests.WalkTo(run, shopRoom);
        int gold = GoldController.Instance.GetGold();
        Hero.transform.position = shop.transform.position;
        run.Run("wait 2", "press Interact", "wait 1");

        Assert.Equal(gold - shop.itemPrice, GoldController.Instance.GetGold());
        Assert.Contains(Hero.inventorySystem.inventorySlots, s => s.currentItem != null && s.currentItem.itemName == item);

        // The room's merchant sells for the floor's gold too: the hero goes along its slots to the first item it can pay for.
        gold = GoldController.Instance.GetGold();
        List<ShopItem> stock = Resources.Load<ShopDatabaseGO>("DBs/Merchant").shopItems;
        // FindIndex gives the first affordable slot. The test needs at least one such slot,
        // because -1 would make stock[slot] throw.
        int slot = stock.FindIndex(i => i.purchasePrice <= gold);
        Hero.transform.position = shopRoom.GetComponentInChildren<Merchant>().transform.position;
        run.Run("wait 2", "press Interact", "wait 1");
        // The panel opens on the first slot, so slot is also the number of steps to the right.
        run.Run(ItemInventoryTests.Steps("Horizontal", slot));
        run.Run("press Interact", "wait 1");

        Assert.Equal(gold - stock[slot].purchasePrice, GoldController.Instance.GetGold());
        Assert.Contains(Hero.inventorySystem.inventorySlots, s => s.currentItem != null && s.currentItem.itemName == stock[slot].itemName);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheMerchantRollsItsStockFromItsPoolAndSellsForGold()
    {
        using GameRun run = HubTests.InHub();
        ShopDatabaseGO stock = Resources.Load<ShopDatabaseGO>("DBs/Merchant");
        var pool = Resources.Load<DatabaseLootDropTableGameObject>("DBs/MerchantItemPool").lootDropTableGameObject.lootDropItems.Select(i => i.item).ToList();
        // The stock size is 3 to 5. Each item must come from the pool and cost between the x and y
        // bounds set for its quality.
        Assert.InRange(stock.shopItems.Count, 3, 5);
        Assert.All(stock.shopItems, i => Assert.Contains(i.itemPrefab, pool));
        var prices = Object.FindObjectOfType<Merchant>().rangePricesByItemQuality;
        Assert.All(stock.shopItems, i => Assert.InRange(i.purchasePrice, prices[i.itemPrefab.GetComponent<Item>().itemQuality].x, prices[i.itemPrefab.GetComponent<Item>().itemQuality].y));

        // Walking up and left for 60 frames reaches the merchant, and Interact opens its panel.
        run.Run("hold Horizontal -1", "hold Vertical 1", "wait 60", "release Horizontal", "release Vertical", "press Interact");
        Assert.True(HeadlessGame.Find("_Canvas/ShopPanel").activeSelf);
        // The panel's first slot is the item with the lowest unlockPrice; OrderBy keeps list order
        // when prices tie.
        ShopItem first = stock.shopItems.OrderBy(i => i.unlockPrice).First();
        Assert.Contains("text _Canvas/ShopPanel/ShopUI/Content/Info/ItemName/ItemNameText: " + first.itemName, run.Output);
        // Right, then Left back to the first slot: navigation passes the HUD's sliders and the shop's scrollbars by.
        run.Run(ItemInventoryTests.Steps("Horizontal", 1));
        run.Run(ItemInventoryTests.Steps("Horizontal", -1));

        // Paying for the first item from price + 3 leaves exactly 3.
        GoldController.Instance.AddGold(first.purchasePrice + 3, false);
        run.Run("press Interact", "wait 1");
        Assert.Equal(3, GoldController.Instance.GetGold());
        Assert.Contains(Hero.inventorySystem.inventorySlots, s => s.currentItem != null && s.currentItem.itemName == first.itemName);
        // RangedAttack closes the shop panel.
        run.Run("press RangedAttack", "wait 1");
        Assert.False(HeadlessGame.Find("_Canvas/ShopPanel").activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ThePawnBuysWhatIsDroppedOnItByItsQuality()
    {
        using GameRun run = HubTests.InHub();
        ItemInventoryTests.PickUp(run, "Items/Consumables/SmallHealthPotion", "Items/Consumables/LargeHealthPotion");
        // Walking up and right for 75 frames reaches the pawn. Cancel drops the selected item, the
        // small potion, and the pawn buys it.
        run.Run("hold Horizontal 1", "hold Vertical 1", "wait 75", "release Horizontal", "release Vertical", "wait 1", "press ToggleInventory", "press Cancel", "wait 2");
        int poor = GoldController.Instance.GetGold();
        run.Run(ItemInventoryTests.Steps("Horizontal", 1));
        run.Run("press Cancel", "wait 2");
        // The second sale is measured as the gain over the first: 16 to 24 for the large potion
        // against 4 to 6 for the small one.
        int rare = GoldController.Instance.GetGold() - poor;

        Assert.InRange(poor, 4, 6);
        Assert.InRange(rare, 16, 24);
        // The pawn takes what it buys, so nothing is left lying around and both sales are counted.
        Assert.Empty(Object.FindObjectsOfType<PickableItem>());
        Assert.Equal(2, PlayerProfileController.Instance.currentPlayerProfile.totalItemsSold);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheSwordDroppedFromItsSlotOnThePawnIsSold()
    {
        using GameRun run = HubTests.InHub();
        run.Run("hold Horizontal 1", "hold Vertical 1", "wait 75", "release Horizontal", "release Vertical", "wait 1", "press ToggleInventory");
        // Six steps to the right from where the inventory opens reach slot 10, which holds the
        // sword.
        run.Run(ItemInventoryTests.Steps("Horizontal", 6));
        Assert.Equal("Sword", ItemInventoryTests.Slot(10).currentItem.itemName);
        run.Run("press Cancel", "wait 2");

        Assert.Null(ItemInventoryTests.Slot(10).currentItem);
        Assert.InRange(GoldController.Instance.GetGold(), 1, 1000);
        Assert.Empty(Object.FindObjectsOfType<PickableItem>());
        Assert.Empty(Engine.Exceptions);
    }
}
