using UnityEngine;

/// <summary>
/// Plain data form of an item for saving. The prefab and sprite are stored by name and reloaded
/// from Resources.
/// </summary>
[System.Serializable]
public class SerializedItem
{
    public int slotId;

    // Just name for item object in game (Resources / Itens / Name)
    public string prefabName;

    // Just name for item sprite in game (Resources / Sprites / Itens / Name)
    public string spriteName;

    public ItemType itemType;

    public string itemName;

    public string itemDescription;

    public bool pickable;

    public bool breakable;

    public float maxDurability;

    public float currentDurability;

    public bool isArmorActive;

    public float m_staminaCost;

    public float m_healthCost;

    public float armorRunesLimit;

    public float hasCooldown;

    public float cooldown;

    public float cooldownReached;
}
