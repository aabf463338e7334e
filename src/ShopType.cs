public enum ShopType
{
    Perk,
    Blueprint,
    Item
}
