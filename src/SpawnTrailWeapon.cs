/*
 * Drops pooled trail objects behind the weapon's owner when the special attack is used.
 * UseSpecialWeapon checks the cooldown, raises the flame cap by two for each fire rune, and starts
 * one of three coroutines on the player controller according to trailType. One trail mode spawns
 * on a timer and one on distance moved; the third spawns on distance moved but only for a fixed
 * duration. The movement-based mode shares currentNumOfFlames with later uses and clears it when
 * it ends.
 */
using System.Collections;
using UnityEngine;
using Sirenix.OdinInspector;

public class SpawnTrailWeapon : Weapon
{
    [BoxGroup("Trail", true, false, 0)]
    public TrailType trailType;
    [BoxGroup("Trail", true, false, 0)]
    public GameObject trailPrefab;
    [BoxGroup("Trail", true, false, 0)]
    public int maxNumOfFlames;
    [BoxGroup("Trail", true, false, 0)]
    private int currentMaxNumOfFlames;
    [BoxGroup("Trail", true, false, 0)]
    private int currentNumOfFlames;
    [BoxGroup("Trail", true, false, 0)]
    public float trailDuration;
    [BoxGroup("Trail", true, false, 0)]
    public float tickTime;
    [BoxGroup("Trail", true, false, 0)]
    public float distanceToSpawn;
    [BoxGroup("Trail", true, false, 0)]
    public Vector2 spawnOffset = new Vector2(0, 0);


    public override void UseSpecialWeapon(float lastMoveX, float lastMoveY)
    {
        // Returns before StartCoolDown, so a blocked use costs no cooldown and no durability.
        if ((hasCooldown && !cooldownReached) || weaponOwner == null || trailPrefab == null)
            return;

        if (hasCooldown)
            StartCoolDown();

        // currentMaxNumOfFlames is rebuilt only when rune slots exist; without them it keeps its
        // last value.
        if (weaponRunesSlots != null)
        {
            currentMaxNumOfFlames = maxNumOfFlames;

            weaponRunesSlots.ForEach((slot) => {

                // Only fire runes count here. For example, maxNumOfFlames 3 with two fire runes
                // gives a cap of 7.
                if (slot.itemSlot.currentItem != null && slot.itemSlot.currentItem.itemType == ItemType.WeaponRune && slot.itemSlot.currentItem.GetComponent<WeaponRune>().damageType == DamageType.Fire)
                {
                    currentMaxNumOfFlames += 2;
                }
            });
        }

        switch (trailType)
        {
            case TrailType.TimeBased:
                // The coroutines run on the player controller, so they keep running independently
                // of this component.
                PlayerController.Instance.StartCoroutine(SpawnTimeBasedTrailRoutine());
                    break;
            case TrailType.MovementBased:
                PlayerController.Instance.StartCoroutine(MovementBasedTrailRoutine());
                    break;
            case TrailType.TimeAndMovementBased:
                PlayerController.Instance.StartCoroutine(SpawnTimeAndMovementBasedTrailRoutine());
                    break;
        }

        // Durability is charged once per use, whatever trail mode runs.
        HandleDurability(weaponOwner);
    }

    IEnumerator SpawnTimeBasedTrailRoutine()
    {
        float timePassed = 0;
        float tickPassed = 0;
        WaitForSeconds tickTimeSeconds = new WaitForSeconds(tickTime);

        while (timePassed < trailDuration)
        {
            timePassed += Time.deltaTime;
            tickPassed += Time.deltaTime;

            // Time is summed per frame, so a spawn comes on the first frame past tickTime. With
            // tickTime 0.2 and 0.016 s frames, the 13th frame (0.208 s) spawns one and the counter
            // restarts.
            if (tickPassed > tickTime)
            {
                GameObject trail = PoolController.Instance.GetOrCreateFromPool(trailPrefab);

                // The owner position is converted to a Vector2, so the trail's z is set to 0 and
                // only x and y take the offset.
                trail.transform.position = new Vector2(weaponOwner.transform.position.x + spawnOffset.x, weaponOwner.transform.position.y + spawnOffset.y);

                tickPassed = 0;
            }

            yield return null;
        }
    }

    IEnumerator MovementBasedTrailRoutine()
    {
        float distanceTraveled = 0;
        Vector3 startingPosition = weaponOwner.transform.position;
        WaitForSeconds tickTimeSeconds = new WaitForSeconds(tickTime);

     
        // Runs until the flame cap is met or cooldownReached turns true, with no time limit of its
        // own.
        while (currentNumOfFlames < currentMaxNumOfFlames && !cooldownReached)
        {
            // Distance is measured only while the owner moves by its own will; other movement
            // neither spawns flames nor moves the reference point.
            if (weaponOwner.movementSystem.isMovingByItsWill)
            {
                distanceTraveled = Vector3.Distance(weaponOwner.transform.position, startingPosition);

                if (distanceTraveled > distanceToSpawn)
                {
                    GameObject trail = PoolController.Instance.GetOrCreateFromPool(trailPrefab);

                    trail.transform.position = new Vector2(weaponOwner.transform.position.x + spawnOffset.x, weaponOwner.transform.position.y + spawnOffset.y);
                    // The next flame needs another distanceToSpawn measured from this spot, so
                    // flames are spaced at least that far apart.
                    startingPosition = weaponOwner.transform.position;
                    distanceTraveled = 0;
                    currentNumOfFlames++;
                }
            }

            yield return null;
        }

        // Clearing the shared count here lets the next use start from zero flames.
        currentNumOfFlames = 0;
    }

    IEnumerator SpawnTimeAndMovementBasedTrailRoutine()
    {
        float timePassed = 0;
        float distanceTraveled = 0;
        Vector3 startingPosition = weaponOwner.transform.position;
        WaitForSeconds tickTimeSeconds = new WaitForSeconds(tickTime);

        // Spawns the same way as the movement-based trail, but ends after trailDuration with no
        // cap on the flame count.
        while (timePassed < trailDuration)
        {
            timePassed += Time.deltaTime;

            if (weaponOwner.movementSystem.isMovingByItsWill)
            {
                distanceTraveled = Vector3.Distance(weaponOwner.transform.position, startingPosition);


                if (distanceTraveled > distanceToSpawn)
                {
                    GameObject trail = PoolController.Instance.GetOrCreateFromPool(trailPrefab);

                    trail.transform.position = new Vector2(weaponOwner.transform.position.x + spawnOffset.x, weaponOwner.transform.position.y + spawnOffset.y);
                    startingPosition = weaponOwner.transform.position;
                    distanceTraveled = 0;
                }
            }

            yield return null;
        }
    }
}
