/*
 * Throws one pooled boomerang at a time along the last movement direction and brings it back to
 * its owner. UseRangedWeapon clears isBoomerangReady and starts ThrowBoomerang. That routine flies
 * the projectile out until it nears the range limit or OnTriggerEnter2D flags an obstacle. It then
 * steers the boomerang back toward the owner and sets the flag again. IsWeaponReadyToUse combines
 * that flag with the cooldown and stamina checks. The obstacle flag is static, so every Boomerang
 * instance reads and writes the same value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
    
public class Boomerang : Weapon
{
    private GameObject throwedBoomerang = null;
    private Vector3 startingPosition;
    private static bool collidedWithAnObstacle;
    public bool isBoomerangReady = true;
    
    [BoxGroup("Boomerang")]
    public float rotateSpeed = 200f;

    public override void UseRangedWeapon(float lastMoveX, float lastMoveY)
    {
        if (this.isBoomerangReady)
        {
            // Cleared before the coroutine starts, so further calls during a flight do nothing
            // until ThrowBoomerang sets it back.
            this.isBoomerangReady = false;
            // The coroutine runs on the player controller, not on this weapon.
            PlayerController.Instance.StartCoroutine(this.ThrowBoomerang(lastMoveX, lastMoveY));
        }
    }

    IEnumerator ThrowBoomerang(float lastMoveX, float lastMoveY)
    {
        // Captured once, so the outward target stays fixed even if the owner moves during the
        // throw.
        this.startingPosition = new Vector3(this.weaponOwner.transform.position.x, this.weaponOwner.transform.position.y, this.weaponOwner.transform.position.z);
        Vector3 projectileDirection = new Vector3(lastMoveX, lastMoveY).normalized;
        // A zero input, such as when there has been no movement yet, normalizes to zero; down is
        // used so the throw still has a direction.
        if (projectileDirection == Vector3.zero)
        {
            projectileDirection = Vector3.down;
        }

        this.throwedBoomerang = PoolController.Instance.GetFromPool(this.projectileGameObject, projectilePoolIdentifier);
        if (this.throwedBoomerang == null)
        {
            // Pool exhausted: nothing is thrown, and isBoomerangReady is restored.
            this.isBoomerangReady = true;
            yield break;
        }

        var throwedBoomerangRB = this.throwedBoomerang.GetComponent<Rigidbody2D>();
        collidedWithAnObstacle = false;
        this.throwedBoomerang.GetComponent<Animator>().enabled = true;

        this.throwedBoomerang.transform.right = projectileDirection;
        this.throwedBoomerang.transform.position = this.transform.position;
        // Example: range 5 and input (1, 1), normalized to (0.707, 0.707), give a target about
        // 3.54 units right and 3.54 up from the starting position.
        var targetPosition = this.startingPosition + projectileDirection * this.ProjectileRange;
        // The outward leg ends within 0.5 units of the target, or as soon as an obstacle trigger
        // sets the flag.
        while (Vector3.Distance(this.throwedBoomerang.transform.position, targetPosition) > 0.5f  && collidedWithAnObstacle == false)
        {
            this.throwedBoomerang.transform.position = Vector2.MoveTowards(
                this.throwedBoomerang.transform.position,
                targetPosition,
                this.ProjectileSpeed * Time.deltaTime);

            yield return null;
        }

        // The return leg aims at the owner's position as it is on each frame, so the boomerang
        // follows a moving owner until it is within 0.5 units.
        while (Mathf.Abs(Vector3.Distance(this.throwedBoomerang.transform.position, this.weaponOwner.transform.position)) > 0.5f)
        {
            this.throwedBoomerang.transform.position = Vector2.MoveTowards(
                this.throwedBoomerang.transform.position,
                this.weaponOwner.transform.position,
                this.ProjectileSpeed * Time.deltaTime);
            yield return null;
        }

        // Reset here as well, so an obstacle hit from this throw does not cut short the next one.
        collidedWithAnObstacle = false;
        this.throwedBoomerang.SetActive(false);
        this.isBoomerangReady = true;
    }

    public override bool IsWeaponReadyToUse()
    {
        var checkPositivesList = new List<bool>();
        if (this.hasCooldown)
        {
            checkPositivesList.Add(this.cooldownReached);
        }

        // With hasToHaveEnoughStamina set and too little stamina, false is added here, so this
        // check blocks use.
        if (this.hasToHaveEnoughStamina
            && this.weaponOwner != null
            && this.weaponOwner.staminaSystem != null)
        {
            checkPositivesList.Add(this.weaponOwner.staminaSystem.CurrentStamina >= this.StaminaCost);
        }

        checkPositivesList.Add(this.isBoomerangReady);

        // Any false check blocks use; with no cooldown or stamina check configured, the result is
        // just isBoomerangReady.
        return !checkPositivesList.Contains(false);
    }

    public override void OnTriggerEnter2D(Collider2D target)
    {
        if (this.itemType == ItemType.RangedWeapon)
        {
            // An obstacle hit only ends the outward leg; the return loop does not read the flag.
            if (GameController.Instance.config.obstacleLayers.Contains(target.gameObject.layer))
            {
                collidedWithAnObstacle = true;
            }
        }

        var enteredChar = target.GetComponent<Character>();
        // Inactive weapons, objects without a Character, special weapons and the weapon's own
        // owner take no damage.
        if (!this.isWeaponActive || enteredChar == null || this.itemType == ItemType.SpecialWeapon || this.weaponOwner == enteredChar)
        {
            return;
        }

        var healthSystem = enteredChar.healthSystem;
        if (healthSystem == null || healthSystem.isImmortal || this.hitCharacters.Contains(enteredChar))
        {
            return;
        }

        this.DealDamage(enteredChar);
        this.hitCharacters.Add(enteredChar);
        // Schedules ClearHitCharactersList 0.2 seconds later; while a character stays in
        // hitCharacters, the check above keeps it from being damaged again.
        Invoke("ClearHitCharactersList", 0.2f);
    }
}
