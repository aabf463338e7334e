/*
 * Spawns a prefab, or one drawn from a loot drop table, when the special weapon is used, either at
 * once or after a delay marked by an effect zone. UseSpecialWeapon prunes destroyed objects from
 * listOfSpawnedObjects. It refuses use while a delayed spawn is pending, on cooldown, without an
 * owner, or at spawnLimit, and otherwise calls SpawnObject directly or through SpawnObjectRoutine.
 * SpawnObject places the new object, strips its loot and score rewards, and applies durability and
 * the cooldown. The effectZoneGO field marks a pending delayed spawn; it is cleared when the spawn
 * completes and hidden if this weapon is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

public class SpawnOnUseWeapon : Weapon
{
    public enum SpawnLocation
    {
        Caster,
        Player
    }

    [HideInInspector]
    public List<GameObject> listOfSpawnedObjects = new List<GameObject>();

    public bool spawnFromLDT;
    
    [ShowIf("spawnFromLDT", true)]
    public LootDropTableGameObject spawnableObjectsLDT = new LootDropTableGameObject();

    [HideIf("spawnFromLDT", true)]
    public GameObject objectToSpawnPrefab;
    
    public SpawnLocation spawnLocation;
    public float delay = 0;
    public int spawnLimit;

    private GameObject effectZoneGO;
    public override void UseSpecialWeapon(float lastMoveX, float lastMoveY)
    {
        // Destroyed objects compare equal to null, so pruning first lets spawnLimit count only
        // live objects. With a limit of 2 and one of two spawned objects destroyed, another spawn
        // is allowed. A spawnLimit of 0 refuses every use.
        this.listOfSpawnedObjects = this.listOfSpawnedObjects.Where(obj => obj != null).ToList();

        // Only one delayed spawn may be pending at a time.
        if (this.delay > 0 && this.effectZoneGO != null)
        {
            return;
        }

        if (this.spawnFromLDT == false)
        {
            if (this.objectToSpawnPrefab == null || (this.hasCooldown && this.cooldownReached == false) || this.weaponOwner == null 
                || this.listOfSpawnedObjects.Count >= this.spawnLimit)
            {
                return;
            }
        }
        else
        {
            if (this.spawnableObjectsLDT == null || this.spawnableObjectsLDT.lootDropItems == null
                || this.spawnableObjectsLDT.lootDropItems.Count == 0 ||
                (this.hasCooldown && this.cooldownReached == false) || this.weaponOwner == null
                || this.listOfSpawnedObjects.Count >= this.spawnLimit)
            {
                return;
            }

            // The drawn item overwrites objectToSpawnPrefab, so the field holds the last drawn
            // prefab.
            this.objectToSpawnPrefab = spawnableObjectsLDT.PickLootDropItem().item;

        }

        if (this.delay > 0)
        {
            // While a delayed spawn is pending, the cooldown has not started yet, so repeated use
            // is refused until the pending spawn appears.
            this.StartCoroutine(SpawnObjectRoutine());

        }
        else
        {
            this.SpawnObject();
        }
    }

    private void SpawnObject(GameObject effectZoneGO = null)
    {
        var newSpawnedObject = Instantiate(this.objectToSpawnPrefab);
        this.listOfSpawnedObjects.Add(newSpawnedObject);
        if (this.weaponOwner != null)
        {
            // A delayed spawn lands where the effect zone was placed, and the zone is deactivated
            // once it has served as the marker.
            if (effectZoneGO != null)
            {
                newSpawnedObject.transform.position = effectZoneGO.transform.position;
                effectZoneGO.SetActive(false);
            }
            else
            {
                switch (spawnLocation)
                {
                    case SpawnLocation.Caster:
                        newSpawnedObject.transform.position = this.weaponOwner.transform.position;
                        break;
                    case SpawnLocation.Player:
                        newSpawnedObject.transform.position = PlayerController.Instance.playerCharacter.gameObject.transform.position;
                        break;
                }
            }
        }
        else
        {
            // Without an owner, spawnLocation is ignored and the object appears at this weapon.
            newSpawnedObject.transform.position = this.gameObject.transform.position;
        }

        var newSpawnedObjectLootDropper = newSpawnedObject.GetComponent<LootDropper>();
        var newSpawnedObjectScoreChanger = newSpawnedObject.GetComponent<ScoreChanger>();

        // An emptied drop list and zero score and experience mean the spawned object yields no
        // loot, score or experience through these components.
        if (newSpawnedObjectLootDropper != null)
        {
            newSpawnedObjectLootDropper.lootObjectsToDrop = new List<GameObject>();
        }
        if (newSpawnedObjectScoreChanger != null)
        {
            newSpawnedObjectScoreChanger.scoreWorth = 0;
            newSpawnedObjectScoreChanger.experienceWorth = 0;
        }

        // Durability and cooldown are applied when the object appears, not when the weapon is
        // used; this is what keeps a pending delayed spawn off cooldown.
        this.HandleDurability(this.weaponOwner);
        if (this.hasCooldown)
        {
            this.StartCoolDown();
        }
        
    }
    
    
    private IEnumerator SpawnObjectRoutine()
    {
        // Stored in the field right away so that the pending check in UseSpecialWeapon sees it
        // during the wait.
        this.effectZoneGO = Singleton<EffectZoneController>.Instance.GetEffectZone(EffectZoneDimension.dimension_2_2);
        // Without an owner the zone keeps the position the controller gave it.
        if (this.weaponOwner != null)
        {
            switch (this.spawnLocation)
            {
                case SpawnLocation.Caster:
                    this.effectZoneGO.transform.position = this.weaponOwner.transform.position;
                    break;
                case SpawnLocation.Player:
                    this.effectZoneGO.transform.position = PlayerController.Instance.playerCharacter.gameObject.transform.position;
                    break;
            }
        }
        yield return new WaitForSeconds(this.delay);

        this.SpawnObject(effectZoneGO);
        // Clearing the field allows the next delayed use.
        this.effectZoneGO = null;

    }

    private void OnDestroy()
    {
        // Hides a zone still pending when this weapon is destroyed, since the routine stops with
        // the object and cannot do it.
        if (this.effectZoneGO != null)
        {
            this.effectZoneGO.SetActive(false);
        }
    }
}
