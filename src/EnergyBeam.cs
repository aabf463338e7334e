/*
 * Fires a pooled beam from the owner's ranged weapon parent, keeps it active for beamDuration
 * seconds, then hides it. Both UseRangedWeapon overloads check the cooldown, start ShootBeam on
 * the player controller and start the cooldown at once. As a result, the cooldown runs while the
 * beam is still shown. ShootBeam can parent the beam to this weapon for its lifetime, and it
 * detaches the beam before deactivating it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class EnergyBeam : Weapon
{
    [BoxGroup("Energy Beam")]
    public float beamDuration;
    
    [BoxGroup("Energy Beam")]
    public bool spawnAsAWeaponsChild = false;

    [BoxGroup("Energy Beam")]
    public bool randomDirection = false;
    [BoxGroup("Energy Beam")]
    public List<Vector3> directions = null;
    
    public override void UseRangedWeapon(float lastMoveX, float lastMoveY)
    {
        if (this.hasCooldown && this.cooldownReached == false)
        {
            return;
        }

        PlayerController.Instance.StartCoroutine(this.ShootBeam(lastMoveX, lastMoveY));
        this.StartCoolDown();
    }

    public void UseRangedWeapon(Vector2 direction)
    {
        if (this.hasCooldown && this.cooldownReached == false)
        {
            return;
        }

        PlayerController.Instance.StartCoroutine(this.ShootBeam(direction.x, direction.y));
        this.StartCoolDown();
    }

    private IEnumerator ShootBeam(float lastMoveX, float lastMoveY)
    {
        GameObject beamFromPoolGO = PoolController.Instance.GetFromPool(this.projectileGameObject, projectilePoolIdentifier);
        Beam beamFromPool = beamFromPoolGO.GetComponent<Beam>();
        // A pool object without a Beam component ends the routine before it is activated.
        if (beamFromPool == null)
        {
            yield break;
        }

        beamFromPoolGO.SetActive(true);

        if (spawnAsAWeaponsChild == true)
        {
            beamFromPoolGO.transform.SetParent(this.gameObject.transform);
        }
        UpdatePoolProjectile(beamFromPoolGO.GetComponent<Weapon>());
        var startingPosition = this.weaponOwner.attackSystem.rangedWeaponParent.transform.position;
        beamFromPoolGO.transform.position = startingPosition;
        Vector3 projectileDirection = new Vector3(lastMoveX, lastMoveY).normalized;
        if (projectileDirection == Vector3.zero)
        {
            projectileDirection = Vector3.down;
        }

        // With randomDirection set, one random entry of directions is applied as Euler angles,
        // replacing the movement-based direction.
        if (randomDirection == true && directions != null)
        {
            projectileDirection = directions[Random.Range(0, directions.Count)];
            beamFromPool.transform.eulerAngles = projectileDirection;
        }
        else
        {
            beamFromPool.transform.right = projectileDirection;
        }

        float timePassed = 0;
        // Accumulates frame time until beamDuration has passed; a duration of zero or less skips
        // the loop, so the beam is deactivated in the same frame.
        while (timePassed < this.beamDuration)
        {
            timePassed += Time.deltaTime;
            yield return null;
        }

        if (spawnAsAWeaponsChild == true)
        {
            // Detached before deactivation, so the pooled beam does not stay under this weapon.
            beamFromPoolGO.transform.SetParent(null);
        }
        beamFromPoolGO.SetActive(false);
        yield return null;
    }

    private IEnumerator DisableBeamRoutine(float beamDuration)
    {
        yield return new WaitForSeconds(beamDuration);
    }
}
