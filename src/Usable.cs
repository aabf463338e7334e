/*
 * An item whose Awake marks its type as Usable.
 */
using UnityEngine;

public class Usable : Item
{
    void Awake()
    {
        InitData();
    }

    void InitData()
    {
        itemType = ItemType.Usable;
    }
}
