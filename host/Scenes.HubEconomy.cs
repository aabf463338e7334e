using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hub economy: the notifications and the shop panel shared by every scene's canvas, with the perk shop
/// right of the hero's spawn and the blueprint machine left of it.
/// </summary>
static partial class Scenes
{
    static void HubEconomy(GameObject canvas)
    {
        Shop("PerkShop", 7f, ShopType.Perk, "Perks");
        Shop("BlueprintMachine", -7f, ShopType.Blueprint, "Blueprints");
    }

    /// <summary>The notifications and the shop panel that every shop shows.</summary>
    static void ShopPanel(GameObject canvas)
    {
        At(canvas, "NotificationPanel");
        GameObject shop = At(canvas, "ShopPanel");
        Text("ShopNameText", At(shop, "ShopName"));
        foreach (string element in new[] { "SelectElement", "AssignCoinElement", "CloseElement" })
        {
            Text("InfoText", At(shop, "ShopUI/ControlInfo/" + element));
        }
        GameObject slots = At(shop, "ShopUI/Content/ShopItems/ShopItemSlots");
        slots.AddComponent<RectTransform>();
        // The slots lie in rows of four, the groups ShopController scrolls by.
        GridLayoutGroup grid = slots.AddComponent<GridLayoutGroup>();
        grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        grid.constraintCount = 4;
        At(shop, "ShopUI/Content/Scrollbar").AddComponent<Scrollbar>();
        foreach (string text in new[] { "ItemName/ItemNameText", "ItemDescription/ItemDescriptionText", "ItemPrice/ItemPriceText" })
        {
            At(shop, "ShopUI/Content/Info/" + text).AddComponent<TextMeshProUGUI>();
        }
        At(shop, "ShopUI/Content/Info/ItemDescription/Scrollbar").AddComponent<Scrollbar>();
        At(shop, "ShopUI/Content/Info/ItemPrice/ProgressSlider").AddComponent<Slider>();
        At(shop, "ShopUI/Content/Info/ItemCurrency/ItemCurrency").AddComponent<Image>();
        Make("NotificationController").AddComponent<NotificationController>();
        Make("ShopController").AddComponent<ShopController>();
    }

    static void Shop(string name, float x, ShopType type, string items)
    {
        var shop = Board<ShopSystem>(name, x);
        shop.shopType = type;
        shop.shopName = items;
        shop.shopItemsDB = Resources.Load<ShopDatabaseGO>("DBs/" + items);
    }
}
