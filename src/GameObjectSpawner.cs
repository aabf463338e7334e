/*
 * Creates one object from a prefab, a drop table or a database asset's drop table when the scene
 * starts, and then deletes itself. Placement matches the enemy spawner: the object goes under the
 * spawner's parent, at the spawner's x and y with z set to 0. Table and database picks also copy
 * the prefab's name onto the instance. There is no room registration. In the editor, OnValidate
 * shows the sprite of the chosen prefab, or of the table's first entry, and renames the spawner to
 * match.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class GameObjectSpawner : MonoBehaviour
{
    public SpriteRenderer mySpriteRenderer;

    public SpawnSource spawnSource;
    [ShowIf("spawnSource", SpawnSource.Direct)] [AssetsOnly] public GameObject spawnableGameObject;
    [ShowIf("spawnSource", SpawnSource.DropTable)] public LootDropTableGameObject spawnableGameObjectsDT;
    [ShowIf("spawnSource", SpawnSource.Database)] [AssetsOnly] public DatabaseLootDropTableGameObject spawnableGameObjectsDB;

    /// <summary>
    /// Each spawn method handles its own empty source, so Start always ends by destroying the
    /// spawner.
    /// </summary>
    private void Start()
    {
        switch (spawnSource)
        {
            case SpawnSource.Direct:
                SpawnDirect();
                break;
            case SpawnSource.DropTable:
                SpawnRandomFromTable();
                break;
            case SpawnSource.Database:
                SpawnFromDB();
                break;
        }

        // Unity defers Destroy until the end of the frame. Spawned objects are parented to the
        // spawner's parent, not to the spawner itself, so they survive its removal.
        Destroy(gameObject);
    }

    private void SpawnDirect()
    {
        if (spawnableGameObject == null)
        {
            return;
        }

        // Unlike the table paths, this path does not reset the name, so the instance carries
        // Unity's "(Clone)" suffix.
        var b = Instantiate(spawnableGameObject);

        if (gameObject.transform.parent != null)
        {
            b.transform.SetParent(gameObject.transform.parent);
        }

        b.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }
    
    private void SpawnRandomFromTable() {
        
        if (spawnableGameObjectsDT == null) {
            return;
        }

        if (spawnableGameObjectsDT != null)
        {
            // Unlike the enemy spawner, this validates the table again at runtime, just before
            // picking.
            spawnableGameObjectsDT.ValidateTable();
        }
        
        var go = spawnableGameObjectsDT.PickLootDropItem().item;

        if (go == null) {
            return;
        }

        
        // This local variable hides the component's own name property inside this method. Reading
        // it from the prefab and assigning it to the instance drops the "(Clone)" suffix, so Chest
        // stays Chest.
        var name = go.name;
        
        var b = Instantiate(go);

        b.name = name;
        
        if (gameObject.transform.parent != null)
        {
            b.transform.SetParent(gameObject.transform.parent);
        }

        // Set after SetParent, so the instance lands at the spawner's world x and y with z set to
        // 0.
        b.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }
    
    private void SpawnFromDB() {
        
        if (spawnableGameObjectsDB == null) {
            return;
        }
        
        // Picks from the drop table held inside the database asset. A null asset or a null item
        // spawns nothing.
        var go = spawnableGameObjectsDB.lootDropTableGameObject.PickLootDropItem().item;

        if (go == null) {
            return;
        }
        
        var name = go.name;
        
        var b = Instantiate(go);

        b.name = name;
        
        if (gameObject.transform.parent != null)
        {
            b.transform.SetParent(gameObject.transform.parent);
        }

        b.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }

    /// <summary>
    /// Declared virtual so subclasses can extend the editor preview. Empty sources clear the sprite
    /// and keep the current name, while a first entry named Crate renames the spawner to
    /// Crate_DT_Spawner.
    /// </summary>
    public virtual void OnValidate()
    {
        if (spawnableGameObjectsDT != null)
        {
            spawnableGameObjectsDT.ValidateTable();
        }
        
        mySpriteRenderer = GetComponent<SpriteRenderer>();

        switch (spawnSource)
        {
            case SpawnSource.Direct: {
                if (spawnableGameObject == null) {
                    mySpriteRenderer.sprite = null;
                    return;
                }

                SpriteRenderer tempSpriteRenderer = spawnableGameObject.GetComponent<SpriteRenderer>();
                
                if (tempSpriteRenderer != null)
                {
                    mySpriteRenderer.sprite = tempSpriteRenderer.sprite;
                }
        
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

                
                SpriteRenderer tempSpriteRenderer = spawnableGameObjectsDT.lootDropItems[0].item.GetComponent<SpriteRenderer>();
                
                if (tempSpriteRenderer != null)
                {
                    mySpriteRenderer.sprite = tempSpriteRenderer.sprite;
                }
        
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
