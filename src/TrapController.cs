using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Definitions;

/// <summary>
/// This class serves for spawning traps or special game zones based on conditions that they should be enabled
/// </summary>
public class TrapController : Singleton<TrapController>
{
    //TrapSpawnerBoulderTrap - BoulderTrap
    //Foreshadowing which room is boulder trap gonna appear
    public bool isBoulderTrapActive;
    public GameObject fallingBoulderTrapPrefab;

    //SpecterTrap
    public bool isSpecterTrapActive;
    public GameObject specterPrefab;
    public GameObject specter;

    private void Start()
    {
        EnableTraps();
    }

    /// <summary>
    /// We will set the activeness of all traps, so we won't spawn, or spawn only certain traps
    /// </summary>
    private void EnableTraps()
    {
        //Check state of the game
        //We should spawn traps only in Dungeon
        if (Singleton<GameController>.Instance.currentGameState == GameState.Dungeon)
        {
            //Get DungeonController information
            //Start to "Enablify" traps
            //BoulderTrap
            this.isBoulderTrapActive = Singleton<DungeonController>.Instance.dungeonSO.isBoulderTrapActive;
            // Flags are set only in the Dungeon state. Elsewhere they keep their serialized
            // values.
            this.isSpecterTrapActive = Singleton<DungeonController>.Instance.dungeonSO.isSpecterTrapActive;
        }
    }

    /// <summary>
    /// Spawn certain trap prefab for player
    /// </summary>
    /// <param name="trapPrefab">Prefab of trap that will be spawned</param>
    public void SpawnTrapOnPlayer(GameObject trapPrefab)
    {
        // Any prefab passed here is gated by the boulder trap flag.
        if(!this.isBoulderTrapActive)
        {
            return;
        }

        //spawn on exact game object position
        GameObject trap = Instantiate(trapPrefab);
        // Placed at the player's position at spawn time. It does not follow the player afterwards.
        trap.transform.position = Singleton<PlayerController>.Instance.playerGO.transform.position;
    }

    public void SpawnTrap(GameObject trapPrefab, Vector3 positionToSpawn)
    {
        if (!this.isBoulderTrapActive)
        {
            return;
        }

        //spawn on exact game object position
        GameObject trap = Instantiate(trapPrefab);
        trap.transform.position = positionToSpawn;
    }

    /// <summary>
    /// Spawn and activate Sinister Entity (Specter Trap)
    /// </summary>
    public void SpawnSpecter()
    {
        if(!this.isSpecterTrapActive)
        {
            return;
        }

        // Instantiated before placement. Outside the dungeon, or if no room qualifies, it keeps
        // the prefab's position.
        specter = Instantiate(specterPrefab);

        if(Singleton<GameController>.Instance.currentGameState == GameState.Dungeon)
        {
            //find all rooms on generation
            if(Singleton<DungeonController>.Instance.generatedRooms != null)
            {
                //spawn specter in a random room (in self coded loop with required result)
                GameObject randomRandomRoom = null;
                bool foundSuitableRoom = false;

                // Up to 30 random picks, and rooms can repeat. If every pick is the player's room,
                // the specter is not moved.
                for (int i = 0; !foundSuitableRoom && i < 30;  i++)
                {
                    // Int Random.Range excludes the upper bound, so the index is 0..Count-1. The
                    // room list must not be empty.
                    randomRandomRoom = Singleton<DungeonController>.Instance.generatedRooms[Random.Range(0, Singleton<DungeonController>.Instance.generatedRooms.Count)];

                    //if specter is not spawned near player or on him
                    //spawn it in a different room and notify player about the Sinister Entity presence
                    if (randomRandomRoom != Singleton<PlayerLocationController>.Instance.CurrentRoom.gameObject)
                    {
                        specter.transform.position = randomRandomRoom.GetComponent<Room>().roomsCenterInWorldPosition;
                        foundSuitableRoom = true;
                    }
                }
            }
        }

        // Shown whether or not a room was found.
        Singleton<NotificationController>.Instance.ShowNotification(NotificationType.Alert, "Sinister entity appeared!", 3f, 0f);
    }

    ///<summary>
    ///used in boss fights for spawning npc along side boss
    ///</summary>
    public void SpawnEnemiesOnPosition(Vector3 spawnPosition, LootDropTableGameObject ldtEnemies, int numOfEnemiesToSpawn)
    {
        // Needs a table with items and a positive count, otherwise nothing spawns.
        if (ldtEnemies != null && ldtEnemies.lootDropItems != null && numOfEnemiesToSpawn > 0)
        {
            StartCoroutine(SpawnEnemiesOnPositionRoutine(spawnPosition, ldtEnemies, numOfEnemiesToSpawn));
        }
    }

    /// <summary>
    ///spawns enemies after N amount of seconds
    /// </summary>
    private IEnumerator SpawnEnemiesOnPositionRoutine(Vector3 spawnPosition, LootDropTableGameObject ldtEnemies, int numOfEnemiesToSpawn)
    {
        // The zone marks the spawn spot during the 2 s delay before enemies appear.
        var effectZone = Singleton<EffectZoneController>.Instance.GetEffectZone(EffectZoneDimension.dimension_2_2);

        effectZone.transform.position = spawnPosition;

        yield return new WaitForSeconds(2f);
        
        for (int i = 0; i < numOfEnemiesToSpawn; i++)
        {
            GameObject currentEnemy = Instantiate(ldtEnemies.PickLootDropItem().item);
            // Jitter of up to ±0.1 on each axis keeps spawns from stacking exactly. Example: zone
            // at (4, 2) gives points within (3.9..4.1, 1.9..2.1).
            currentEnemy.transform.position = new Vector2(effectZone.transform.position.x + Random.Range(-0.1f, 0.1f), effectZone.transform.position.y + Random.Range(-0.1f, 0.1f));
        }

        // Hidden, not destroyed, once all enemies are spawned.
        effectZone.SetActive(false);
    }
}
