/*
 * Places one spawned object per spawner when the scene starts, and keeps an editor preview in step
 * with the chosen source. At Start, the value of spawnSource picks a prefab: either the direct
 * prefab, a pick from a drop table, or a pick from a database asset's drop table. The prefab is
 * instantiated beside the spawner, under the spawner's parent, and is added to the enclosing
 * RoomCell's spawnedEnemies when there is one. The spawner then hides its own sprite but stays in
 * the scene. In the editor, OnValidate copies the sprite of the direct prefab, or of the table's
 * first entry, onto the spawner and renames the spawner after it.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public enum SpawnSource {
    Direct, DropTable, Database
}

public class EnemySpawner : MonoBehaviour
{
    public SpriteRenderer mySpriteRenderer;

    /// <summary>
    /// Start reads only the field that matches this value. ShowIf hides the other two fields in the
    /// inspector, but their values stay serialized.
    /// </summary>
    public SpawnSource spawnSource;
    [ShowIf("spawnSource", SpawnSource.Direct)] [AssetsOnly] public GameObject spawnableGameObject;
    [ShowIf("spawnSource", SpawnSource.DropTable)] public LootDropTableGameObject spawnableGameObjectsDT;
    [ShowIf("spawnSource", SpawnSource.Database)] [AssetsOnly] public DatabaseLootDropTableGameObject spawnableGameObjectsDB;

    /// <summary>
    /// Set at Start from this object or one of its ancestors. It is null when the spawner is not
    /// under a RoomCell, and then the spawned enemy is not tracked anywhere.
    /// </summary>
    private RoomCell roomCell;
    
    private void Start()
    {
        roomCell = GetComponentInParent<RoomCell>();
        
        GameObject temp = null;

        switch (spawnSource)
        {
            case SpawnSource.Direct:
                temp = SpawnDirect();
                break;
            case SpawnSource.DropTable:
                temp = SpawnRandomFromTable();
                break;
            case SpawnSource.Database:
                temp = SpawnFromDB();
                break;
        }

        // Registers only an object that was actually created. An empty field, or a table pick with
        // no item, leaves spawnedEnemies unchanged.
        if (temp != null && roomCell != null)
        {
            roomCell.spawnedEnemies.Add(temp);
        }

        // The sprite serves only as an editor marker. Hiding it leaves the spawner object alive
        // but invisible at runtime.
        mySpriteRenderer.enabled = false;
    }
    /// <summary>
    /// Returns the new instance, or null when no prefab is assigned. Start uses that null to skip
    /// room registration.
    /// </summary>
    private GameObject SpawnDirect()
    {
        if (spawnableGameObject == null)
        {
            return null;
        }

        var b = Instantiate(spawnableGameObject);

        // The instance becomes a sibling of the spawner rather than its child. Position is set
        // after parenting, so it ends at the spawner's world x and y with z forced to 0: a spawner
        // at (3, -2, 5) gives (3, -2, 0).
        if (gameObject.transform.parent != null)
        {
            b.transform.SetParent(gameObject.transform.parent);
        }

        b.transform.position = new Vector3(transform.position.x, transform.position.y, 0);

        return b;
    }
    
    /// <summary>
    /// Takes the item from the drop table's PickLootDropItem and then follows the same placement as
    /// SpawnDirect. A missing table or a pick whose item is null returns null.
    /// </summary>
    private GameObject SpawnRandomFromTable() {
        
        if (spawnableGameObjectsDT == null) {
            return null;
        }
        
        var go = spawnableGameObjectsDT.PickLootDropItem().item;

        if (go == null) {
            return null;
        }

        var b = Instantiate(go);
        
        if (gameObject.transform.parent != null)
        {
            b.transform.SetParent(gameObject.transform.parent);
        }

        b.transform.position = new Vector3(transform.position.x, transform.position.y, 0);

        return b;
    }
    
    private GameObject SpawnFromDB() {
        
        if (spawnableGameObjectsDB == null) {
            return null;
        }
        
        // The database asset wraps an ordinary drop table, and the pick goes through that inner
        // table.
        var go = spawnableGameObjectsDB.lootDropTableGameObject.PickLootDropItem().item;

        if (go == null) {
            return null;
        }

        var b = Instantiate(go);
        
        if (gameObject.transform.parent != null)
        {
            b.transform.SetParent(gameObject.transform.parent);
        }

        b.transform.position = new Vector3(transform.position.x, transform.position.y, 0);

        return b;
    }

    /// <summary>
    /// Runs in the editor. ValidateTable runs on the drop table whenever one is assigned, even when
    /// another source is selected.
    /// </summary>
    private void OnValidate()
    {
        if (spawnableGameObjectsDT != null)
        {
            spawnableGameObjectsDT.ValidateTable();
        }
        
        mySpriteRenderer = GetComponent<SpriteRenderer>();

        switch (spawnSource)
        {
            // When the source is empty the preview sprite is cleared and the method returns early,
            // so the spawner keeps its old name.
            case SpawnSource.Direct: {
                if (spawnableGameObject == null) {
                    mySpriteRenderer.sprite = null;
                    return;
                }

                SpriteRenderer tempSpriteRenderer = spawnableGameObject.GetComponent<SpriteRenderer>();
                
                // A prefab without a SpriteRenderer leaves whatever sprite the spawner already
                // showed.
                if (tempSpriteRenderer != null)
                {
                    mySpriteRenderer.sprite = tempSpriteRenderer.sprite;
                }
        
                // A prefab named Slime gives a spawner named Slime_Spawner.
                name = spawnableGameObject.name + "_Spawner";
                    break;
            }
                
            case SpawnSource.DropTable: {
                if (spawnableGameObjectsDT == null || spawnableGameObjectsDT.lootDropItems == null || spawnableGameObjectsDT.lootDropItems.Count <= 0) {
                    mySpriteRenderer.sprite = null;
                    return;
                }
                
                if (spawnableGameObjectsDT.lootDropItems[0] == null || spawnableGameObjectsDT.lootDropItems[0].item == null) {
                    mySpriteRenderer.sprite = null;
                    return;
                }

                
                // The preview always shows the first table entry, not a random pick, so it can
                // differ from what actually spawns.
                SpriteRenderer tempSpriteRenderer = spawnableGameObjectsDT.lootDropItems[0].item.GetComponent<SpriteRenderer>();
                
                if (tempSpriteRenderer != null)
                {
                    mySpriteRenderer.sprite = tempSpriteRenderer.sprite;
                }
        
                // The suffix tells which source a spawner uses. _DB_Spawner below marks the
                // database case.
                name = spawnableGameObjectsDT.lootDropItems[0].item.name + "_DT_Spawner";
                    break;
            }

            case SpawnSource.Database: {
                if (spawnableGameObjectsDB == null || spawnableGameObjectsDB.lootDropTableGameObject.lootDropItems == null || spawnableGameObjectsDB.lootDropTableGameObject.lootDropItems.Count <= 0) {
                    mySpriteRenderer.sprite = null;
                    return;
                }
                
                if (spawnableGameObjectsDB.lootDropTableGameObject.lootDropItems[0] == null || spawnableGameObjectsDB.lootDropTableGameObject.lootDropItems[0].item == null) {
                    mySpriteRenderer.sprite = null;
                    return;
                }

                
                SpriteRenderer tempSpriteRenderer = spawnableGameObjectsDB.lootDropTableGameObject.lootDropItems[0].item.GetComponent<SpriteRenderer>();
                
                if (tempSpriteRenderer != null)
                {
                    mySpriteRenderer.sprite = tempSpriteRenderer.sprite;
                }
        
                name = spawnableGameObjectsDB.lootDropTableGameObject.lootDropItems[0].item.name + "_DB_Spawner";
                    break;
            }
        }
    }
}
