/// <summary>
/// Scenes.PricesByQuality walks these in declared order and doubles the price at each step, so with
/// a base of 10, Poor costs 10 to 15, Common 20 to 30 and Foxlike 320 to 480.
/// </summary>
public enum ItemQuality
{
    Poor,
    Common,
    Rare,
    Epic,
    Unique,
    Foxlike
}
