/*
 * An already-open chest that wraps the Item on its own object and is flagged for destruction on
 * pickup; instances come from a Resources prefab.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class PickableItem : Chest
{
    public static GameObject GeneratePickableItem()
    {
        return (GameObject)Instantiate(Resources.Load("PickableItem"));
    }

    private void Awake()
    {
        myCollider2D = GetComponent<Collider2D>();
        chestOpened = true;
        destroyOnPickup = true;
        chestsItem = GetComponent<Item>();
    }
}
