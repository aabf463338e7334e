using UnityEngine;

/// <summary>
/// Base for every loot entry; T is the carried value. Only item and probabilityWeight are meant to
/// be set by hand.
/// </summary>
public abstract class GenericLootDropItem<T>
{
    public T item;
    //Relative weight.
    //For example if item 1 has probabilityWeight = 3 and item 2 probabilityWeight = 4 we can say that item 1 has 3 / 7 probability and item 2 has 4 / 7 probability
    public float probabilityWeight;
    //We calculate this automatically based on probabilityWeight and write it to this field
    public float probabilityPercent;
    //This is the range in which random number must fall in order for this item to be picked up
    //This field is also calculated autmatically
    [HideInInspector]
    public float probabilityRangeFrom;
    [HideInInspector]
    public float probabilityRangeTo;
}
