using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drops lootObjectsToDrop where its object dies: each one is instantiated at this position, the
/// way HealthSystem spawns onNoHealthSpawnItem. Objects with no HealthSystem never drop.
/// </summary>
public class LootDropper : MonoBehaviour
{
    public List<GameObject> lootObjectsToDrop = new List<GameObject>();

    private bool lootDropped;

    private void Awake()
    {
        HealthSystem healthSystem = GetComponentInChildren<HealthSystem>();
        if (healthSystem != null)
        {
            healthSystem.noHealthLeftEvent += DropLoot;
        }
    }

    /// <summary>
    /// The death event fires on every health change at or below zero, so loot drops only once.
    /// </summary>
    public void DropLoot()
    {
        if (lootDropped)
        {
            return;
        }
        lootDropped = true;

        foreach (GameObject lootObject in lootObjectsToDrop)
        {
            if (lootObject != null)
            {
                Instantiate(lootObject, transform.position, Quaternion.identity);
            }
        }
    }
}
