/*
 * An editor asset that fills or reweights a loot drop table through inspector buttons. The import
 * buttons clear the table, load every GameObject under the Resources Items folder, and keep only
 * those whose Item type and quality are both in the allowed lists. Each kept entry gets either a
 * flat weight of 100 or a weight looked up by item quality for the chosen dungeon difficulty. The
 * other two buttons rewrite the weights of existing entries. Every button ends by asking the table
 * to validate itself, and inspector edits do the same through OnValidate.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Database/DatabaseLootDropTableGameObject")]
public class DatabaseLootDropTableGameObject : SerializedScriptableObject
{
    [FoldoutGroup("General")]
    public LootDropTableGameObject lootDropTableGameObject;

    [FoldoutGroup("Items")]
    public Difficulty dungeonDifficulty;

    [FoldoutGroup("Items")]
    public List<ItemType> allowedItemTypes = new List<ItemType>();

    [FoldoutGroup("Items")]
    public List<ItemQuality> allowedItemQuality = new List<ItemQuality>();

    [FoldoutGroup("General")]
    [Button]
    private void EqualizeDropChances()
    {
        if (lootDropTableGameObject == null)
        {
            Debug.Log("No lootDropTableGameObject assigned!");
            return;
        }

        foreach(var lootDropItem in lootDropTableGameObject.lootDropItems)
        {
            // A weight of 100 for every entry gives all entries the same chance.
            lootDropItem.probabilityWeight = 100;
        }
        Validate();
    }

    [FoldoutGroup("General")]
    [Button]
    private void RandomizeDropChances()
    {
        if (lootDropTableGameObject == null)
        {
            Debug.Log("No lootDropTableGameObject assigned!");
            return;
        }

        foreach (var lootDropItem in lootDropTableGameObject.lootDropItems)
        {
            // Integer Random.Range excludes its upper bound, so weights fall between 0 and 100 and
            // an entry can end up with weight 0.
            lootDropItem.probabilityWeight = Random.Range(0, 101);
        }
        Validate();
    }

    [FoldoutGroup("Items")]
    [Button]
    private void ImportAllItemsWithEqualWeights()
    {
        if (lootDropTableGameObject == null)
        {
            Debug.Log("No lootDropTableGameObject assigned!");
            return;
        }

        // Existing entries are discarded before import, so any hand-set weights are lost.
        lootDropTableGameObject.lootDropItems.Clear();
        GameObject[] allItems = Resources.LoadAll<GameObject>("Items/");
        LootDropItemGameObject lootDropItemGameObject;
        Item item;
        for (int i = 0; i < allItems.Length; i++)
        {
            lootDropItemGameObject = new LootDropItemGameObject();
            item = allItems[i].GetComponent<Item>();
            lootDropItemGameObject.item = allItems[i];
            // Prefabs without an Item component, or whose type or quality is not in the allowed
            // lists, are skipped.
            if (item != null && allowedItemTypes.Contains(item.itemType) && allowedItemQuality != null && allowedItemQuality.Contains(item.itemQuality))
            {
                lootDropItemGameObject.probabilityWeight = 100;
                lootDropTableGameObject.lootDropItems.Add(lootDropItemGameObject);
            }
        }
        Validate();
    }

    [FoldoutGroup("Items")]
    [Button]
    private void ImportAllItemsWithWeightsBasedOnItemQuality()
    {
        if (lootDropTableGameObject == null)
        {
            Debug.Log("No lootDropTableGameObject assigned!");
            return;
        }

        lootDropTableGameObject.lootDropItems.Clear();
        // Weights come from the NormalConfig resource, which has one dictionary per difficulty
        // keyed by item quality.
        ConfigSO config = (ConfigSO) Resources.Load("NormalConfig");
        GameObject[] allItems = Resources.LoadAll<GameObject>("Items/");
        LootDropItemGameObject lootDropItemGameObject;
        Item item;
        for (int i = 0; i < allItems.Length; i++)
        {
            lootDropItemGameObject = new LootDropItemGameObject();
            item = allItems[i].GetComponent<Item>();
            lootDropItemGameObject.item = allItems[i];
            if (item != null && allowedItemTypes.Contains(item.itemType) && allowedItemQuality != null && allowedItemQuality.Contains(item.itemQuality))
            {
                // A difficulty outside these four cases leaves the weight that the new entry was
                // created with.
                switch (dungeonDifficulty)
                {
                    case Difficulty.Easy:
                        lootDropItemGameObject.probabilityWeight = config.weightsByItemQualityEasyDungeon[item.itemQuality];
                        break;
                    case Difficulty.Normal:
                        lootDropItemGameObject.probabilityWeight = config.weightsByItemQualityNormalDungeon[item.itemQuality];
                        break;
                    case Difficulty.Hard:
                        lootDropItemGameObject.probabilityWeight = config.weightsByItemQualityHardDungeon[item.itemQuality];
                        break;
                    case Difficulty.Foxlike:
                        lootDropItemGameObject.probabilityWeight = config.weightsByItemQualityFoxLikeDungeon[item.itemQuality];
                        break;
                }
                
                lootDropTableGameObject.lootDropItems.Add(lootDropItemGameObject);
            }
        }
        Validate();
    }

    private void Validate()
    {
        lootDropTableGameObject.ValidateTable();
    }

    private void OnValidate()
    {
        lootDropTableGameObject.ValidateTable();
    }
}
