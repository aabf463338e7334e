/*
 * Base class for usable items. Awake caches the sprite renderer and 2D collider and marks itemType
 * as Consumable. ConsumeItem does nothing until a subclass overrides it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Consumable : Item
{
    public UnityEvent OnConsume;

    private void Awake()
    {
        InitData();
    }

    private void InitData()
    {
        mySpriteRenderer = GetComponent<SpriteRenderer>();
        myCollider2D = this.GetComponent<Collider2D>();
        this.itemType = ItemType.Consumable;
    }

    public virtual void ConsumeItem(Character character)
    {
    }
}
