/*
 * Throws a pooled hook along the last movement direction, then pulls the owner to where it
 * stopped. ThrowGrapplingHook moves the hook toward a target placed ProjectileRange away from the
 * owner's position. When the hook touches an obstacle layer, OnTriggerEnter2D replaces that target
 * with the hook's current position, which ends the outward leg. The owner is then moved toward the
 * shared targetPosition field until within 0.5 units. After that the hook is deactivated and
 * isGrapplingHookReady is set again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class GrapplingHook : Weapon
{
    private GameObject throwedGrapplingHook = null;
    private static GameObject collidedObstacle = null;
    private Vector3 startingPosition;
    private Vector3 targetPosition;
    public bool isGrapplingHookReady = true;

    
    public override void UseRangedWeapon(float lastMoveX, float lastMoveY)
    {
        if (this.isGrapplingHookReady)
        {
            // Cleared first, so repeated presses during a throw are ignored.
            this.isGrapplingHookReady = false;
            PlayerController.Instance.StartCoroutine(this.ThrowGrapplingHook(lastMoveX, lastMoveY));
        }
    }

    IEnumerator ThrowGrapplingHook(float lastMoveX, float lastMoveY)
    {
        // The owner's position is captured at throw time, so the target does not follow later
        // movement.
        this.startingPosition = new Vector3(this.weaponOwner.transform.position.x, this.weaponOwner.transform.position.y, this.weaponOwner.transform.position.z);
        Vector3 projectileDirection = new Vector3(lastMoveX, lastMoveY).normalized;
        if (projectileDirection == Vector3.zero)
        {
            projectileDirection = Vector3.down;
        }

        this.throwedGrapplingHook = PoolController.Instance.GetFromPool(this.projectileGameObject, projectilePoolIdentifier);
        if (this.throwedGrapplingHook == null)
        {
            // Pool exhausted: no throw happens, and the hook is ready again at once.
            this.isGrapplingHookReady = true;
            yield break;
        }

        var throwedGrapplingHookRB = this.throwedGrapplingHook.GetComponent<Rigidbody2D>();
        GameObject collidedObstacle = null;

        this.throwedGrapplingHook.transform.right = projectileDirection;
        this.throwedGrapplingHook.transform.position = this.transform.position;
        // Stored in a field rather than a local so that OnTriggerEnter2D can move it mid-flight.
        targetPosition = this.startingPosition + projectileDirection * this.ProjectileRange;
        while (Vector3.Distance(this.throwedGrapplingHook.transform.position, targetPosition) > 0.5f && collidedObstacle == null)
        {
            this.throwedGrapplingHook.transform.position = Vector2.MoveTowards(
                this.throwedGrapplingHook.transform.position,
                targetPosition,
                this.ProjectileSpeed * Time.deltaTime);

            yield return null;
        }

        // The owner, not the hook, moves here at ProjectileSpeed; the hook stays where the outward
        // leg left it.
        while (Mathf.Abs(Vector3.Distance(targetPosition, this.weaponOwner.transform.position)) > 0.5f)
        {
            this.weaponOwner.transform.position = Vector2.MoveTowards(
                this.weaponOwner.transform.position,
                targetPosition,
                this.ProjectileSpeed * Time.deltaTime);
            yield return null;
        }

        this.throwedGrapplingHook.SetActive(false);
        this.isGrapplingHookReady = true;
    }

        public override void OnTriggerEnter2D(Collider2D target)
        {
            if (this.itemType == ItemType.RangedWeapon)
            {
                if (GameController.Instance.config.obstacleLayers.Contains(target.gameObject.layer))
                {
                    // Setting the target to the hook's own position puts the hook at distance zero
                    // from it. The outward loop therefore stops on its next check, and the owner
                    // is pulled to the contact point.
                    targetPosition = new Vector3(
                        throwedGrapplingHook.transform.position.x,
                        throwedGrapplingHook.transform.position.y,
                        throwedGrapplingHook.transform.position.z);
                }
            }
    
            var enteredChar = target.GetComponent<Character>();
            // Inactive weapons, objects without a Character, special weapons and the owner itself
            // take no damage.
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
            // Schedules ClearHitCharactersList 0.2 seconds later; until then the hitCharacters
            // check above blocks a second hit on the same character.
            Invoke("ClearHitCharactersList", 0.2f);
        }

}
