/*
 * Holds an item's display data, type, quality and durability, and wears it down when it is used.
 * HandleDurability costs one point per call when the item is breakable. For an owner tagged
 * "Player" it keeps the HUD durability bar and the item's slot in step. When durability reaches
 * zero, it drops the player's saved durability entry for the item, plays the break sound and
 * resets the HUD bar. It then removes the item through the owner's inventory system, or destroys
 * its game object directly when there is no such owner.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class Item : SerializedMonoBehaviour
{
    /// <summary>
    /// Set by ItemSlot.InsertItem; HandleDurability uses it to refresh the slot's durability bar,
    /// and it stays null while the item sits in no slot.
    /// </summary>
    [HideInInspector] public ItemSlot itemSlot;

    [BoxGroup("Item Info")] public SpriteRenderer mySpriteRenderer;
    [BoxGroup("Item Info")] public string sprite;
    [BoxGroup("Item Info")] public Collider2D myCollider2D;
    [BoxGroup("Item Info")] public ItemType itemType;
    [BoxGroup("Item Info")] public bool isSetItem;
    [BoxGroup("Item Info")] public ItemQuality itemQuality;
    [BoxGroup("Item Info")][Required] public string itemName;
    [BoxGroup("Item Info")][TextArea] public string itemDescription;
    [HideInInspector] public bool pickable;
    /// <summary>
    /// -1 marks an item outside any slot; InsertItem overwrites it with the slot's id.
    /// </summary>
    [HideInInspector] public int slotId = -1;
    [BoxGroup("General")] public bool breakable = default;
    [BoxGroup("General")][ShowIf("breakable", true)] public float maxDurability = default;
    /// <summary>
    /// The ratio currentDurability / maxDurability drives the HUD and slot sliders, so 7 of 10
    /// shows as 0.7.
    /// </summary>
    [BoxGroup("General")][ShowIf("breakable", true)] public float currentDurability = default;

    public virtual void HandleDurability(Character itemOwner)
    {
        if (!breakable) return;

        // One point per call, so an item with maxDurability 10 breaks on its tenth call.
        currentDurability--;

        if (itemOwner != null && itemOwner.CompareTag("Player"))
        {
            Singleton<HUDController>.Instance.UpdateItemDurabilitySlider(itemType, currentDurability / maxDurability);

            if(itemSlot != null)
            {
                itemSlot.UpdateSlotUI();
            }
        }

        if (currentDurability <= 0)
        {
            if (itemOwner != null && itemOwner.CompareTag("Player"))
            {
                // The player profile keys saved durability by itemName, so a broken item's entry
                // is removed and later lookups find nothing for it.
                if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.durabilityByItem.ContainsKey(itemName))
                {
                    Singleton<PlayerProfileController>.Instance.currentPlayerProfile.durabilityByItem.Remove(itemName);
                }
            }

            if (itemOwner != null && itemOwner.inventorySystem != null)
            {
                if (itemOwner.CompareTag("Player"))
                {
                    Singleton<HUDController>.Instance.UpdateItemDurabilitySlider(itemType, 1);
                    if(itemSlot != null)
                    {
                        itemSlot.UpdateSlotUI();
                    }
                    Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.itemBreak);
                    Singleton<HUDController>.Instance.UpdateItemDurabilitySlider(itemType, 1);
                }

                // An owner with an inventory system removes the item itself; without one, the else
                // branch destroys the game object.
                itemOwner.inventorySystem.DestroyItem(this);
            }
            else
            {
                if (itemOwner != null && itemOwner.CompareTag("Player"))
                {
                    Singleton<HUDController>.Instance.UpdateItemDurabilitySlider(itemType, 1);
                    if (itemSlot != null)
                    {
                        itemSlot.UpdateSlotUI();
                    }
                    Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.itemBreak);
                }

                Destroy(gameObject);
            }
        }
    }
}
