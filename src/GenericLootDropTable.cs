using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weighted table of loot entries. ValidateTable turns the weights into ranges and percentages;
/// PickLootDropItem picks by those ranges, so a table must be validated after its weights change.
/// </summary>
[System.Serializable]
public class GenericLootDropTable<T, U> where T : GenericLootDropItem<U>
{
    public List<T> lootDropItems = new List<T>();

    /// <summary>
    /// Lays the entries end to end: each one covers probabilityRangeFrom to probabilityRangeTo, as
    /// wide as its weight, so an entry with weight 0 covers nothing and can never be picked.
    /// </summary>
    public void ValidateTable()
    {
        float probabilityTotalWeight = 0f;

        foreach (T lootDropItem in lootDropItems)
        {
            lootDropItem.probabilityRangeFrom = probabilityTotalWeight;
            probabilityTotalWeight += lootDropItem.probabilityWeight;
            lootDropItem.probabilityRangeTo = probabilityTotalWeight;
        }

        foreach (T lootDropItem in lootDropItems)
        {
            lootDropItem.probabilityPercent = probabilityTotalWeight > 0 ? lootDropItem.probabilityWeight / probabilityTotalWeight * 100f : 0f;
        }
    }

    /// <summary>
    /// Returns the first entry whose range holds a random number between 0 and the end of the
    /// highest range. Tables merged from validated tables keep their entries' own ranges, so
    /// earlier entries win where ranges overlap. Returns null for an empty table or when every
    /// weight is 0.
    /// </summary>
    public T PickLootDropItem()
    {
        float rangesEnd = 0f;
        foreach (T lootDropItem in lootDropItems)
        {
            rangesEnd = Mathf.Max(rangesEnd, lootDropItem.probabilityRangeTo);
        }

        float pickedNumber = Random.Range(0f, rangesEnd);

        foreach (T lootDropItem in lootDropItems)
        {
            if (lootDropItem.probabilityRangeFrom < lootDropItem.probabilityRangeTo
                && pickedNumber >= lootDropItem.probabilityRangeFrom && pickedNumber <= lootDropItem.probabilityRangeTo)
            {
                return lootDropItem;
            }
        }

        return null;
    }
}
