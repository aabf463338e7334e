/*
 * Chest that may spawn enemies on the player when opened, as well as showing its item. A roll
 * below chanceOfSpawningEnemies starts a coroutine that places a 2x2 effect zone at the player's
 * position and waits timeBetweenEnemySpawn seconds. It then spawns enemies from the loot table
 * around the zone and deactivates the zone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PandoraChest : Chest
{
    public LootDropTableGameObject ldtEnemies;
    public int minNumOfEnemiesToSpawn;
    public int maxNumOfEnemiesToSpawn;
    [Sirenix.OdinInspector.MinValue(0), Sirenix.OdinInspector.MaxValue(100)]
    public int chanceOfSpawningEnemies = 50;
    public float timeBetweenEnemySpawn = 1.5f;

    public override void Interact(Character character)
    {
        PlayerInteractionController.Instance.HideInteractCloud();

        if (!chestOpened)
        {
            GetComponent<SpriteRenderer>().sprite = openedChestSprite;
            CreateDecorationItem(chestsItem);
            chestOpened = true;
            StartCoroutine(ShowItemPreviewOnChestOpen());

            // Range(0, 101) yields 0 to 100, so the default 50 spawns on rolls 0 to 49, 50 of 101
            // outcomes; a chance of 0 never spawns and 100 spawns on every roll but 100.
            if (UnityEngine.Random.Range(0, 101) < chanceOfSpawningEnemies)
            {
                SpawnEnemiesOnPlayer();
            }
        }
        else
        {
            if (GiveItemToCharacter(character))
            {
                Destroy(chestsItem.gameObject);
                Destroy(decorationItem);

                if (destroyOnPickup)
                {
                    Destroy(gameObject);
                }

                ItemPreviewController.Instance.HideItemPreview();
            }
        }
    }

    private void SpawnEnemiesOnPlayer()
    {
        if (ldtEnemies == null || ldtEnemies.lootDropItems == null)
        {
            return;
        }

        StartCoroutine(SpawnEnemiesOnPlayerRoutine());
    }

    private IEnumerator SpawnEnemiesOnPlayerRoutine()
    {
        // The int overload excludes its upper bound, hence the +1; for example, min 2 and max 4
        // gives 2, 3 or 4.
        int numOfEnemiesToSpawn = UnityEngine.Random.Range(minNumOfEnemiesToSpawn, maxNumOfEnemiesToSpawn + 1);

        GameObject effectZone = EffectZoneController.Instance.GetEffectZone(EffectZoneDimension.dimension_2_2);

        // The zone is placed once, so enemies appear where the player stood when the chest opened,
        // not where they are after the wait.
        effectZone.transform.position = PlayerController.Instance.playerGO.transform.position;

        yield return new WaitForSeconds(timeBetweenEnemySpawn);

        for (int i = 0; i < numOfEnemiesToSpawn; i++)
        {
            GameObject newEnemy = Instantiate(ldtEnemies.PickLootDropItem().item);
            // Each enemy is offset by at most 0.1 units on each axis from the zone's centre.
            newEnemy.transform.position = new Vector2(effectZone.transform.position.x + UnityEngine.Random.Range(-0.1f, 0.1f), effectZone.transform.position.y + UnityEngine.Random.Range(-0.1f, 0.1f));
        }

        effectZone.SetActive(false);
    }

    private void OnValidate()
    {
        ldtEnemies.ValidateTable();
    }

}
