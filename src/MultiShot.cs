/*
 * Fires several pooled projectiles at once in a fan around the last movement direction. When
 * numberOfProjectiles is above one, UseRangedWeapon starts one RadiusShot coroutine per
 * projectile; otherwise it falls back to the base ranged attack. The cooldown starts in both
 * cases. Each RadiusShot sets its projectile's position, rotation and velocity before its first
 * yield, so all shots launch within the calling frame. Each projectile's angle is offset by its
 * index inside totalAngle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class MultiShot : Weapon
{
    private Vector3 startingPosition;
    private static bool collidedWithAnObstacle;

    [BoxGroup("Multi Shot")]
    public MultiShotType multiShotType;
    
    [BoxGroup("Multi Shot")]
    public float totalAngle = 45;
    
    [BoxGroup("Multi Shot")]
    public float spaceBetweenProjectiles = 0.1f;
    
    [BoxGroup("Multi Shot")]
    public int numberOfProjectiles = 3;

    public override void UseRangedWeapon(float lastMoveX, float lastMoveY)
    {
        if (this.hasCooldown && this.cooldownReached == false)
        {
            return;
        }
            
        // The fan math divides by numberOfProjectiles minus one, so a single projectile takes the
        // base path instead.
        if (this.numberOfProjectiles > 1)
        {
            for (var i = 0; i < this.numberOfProjectiles; i++)
            {
                // Only the Cone type starts shots in this loop.
                if (this.multiShotType == MultiShotType.Cone)
                {
                    PlayerController.Instance.StartCoroutine(this.RadiusShot(lastMoveX, lastMoveY, i));
                }            
            }
        }
        else
        {
            base.UseRangedWeapon(lastMoveX, lastMoveY);
        }

        this.StartCoolDown();
    }

    public IEnumerator RadiusShot(float lastMoveX, float lastMoveY, int projectileNumber)
    {
        var projectileFromPool = PoolController.Instance.GetOrCreateFromPool(this.projectileGameObject, projectilePoolIdentifier);
        var projectileFromPoolRB = projectileFromPool.GetComponent<Rigidbody2D>();
        var projectileFromPoolWeapon = projectileFromPool.GetComponent<Weapon>();
        
        projectileFromPool.SetActive(true);
        UpdatePoolProjectile(projectileFromPool.GetComponent<Weapon>());
        this.startingPosition = this.weaponOwner.attackSystem.rangedWeaponParent.transform.position;
        projectileFromPool.transform.position = this.startingPosition;
        Vector3 projectileDirection = new Vector3(lastMoveX, lastMoveY).normalized;
        if (projectileDirection == Vector3.zero)
        {
            projectileDirection = Vector3.down;
        }
        
        var targetPosition = this.startingPosition + projectileDirection * ProjectileRange;

        Vector3 vectorToTarget = targetPosition - projectileFromPoolRB.transform.position;


        // Example: totalAngle 45 and three projectiles give 22.5 degrees of spacing. Projectile
        // numbers 0, 1 and 2 then get offsets of -22.5, 0 and 22.5.
        float angleBetweenProjectiles = this.totalAngle / (numberOfProjectiles - 1);
        float angleToTarget = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
       
        float projectileAngle;
        // The -135 degree base only changes the visual rotation; the velocity below adds the 135
        // back, so diagonal and straight sprites fly in the same directions.
        if (isProjectileSpriteDrawedDiagonaly)
        {
            projectileAngle = -135f;
        }
        else
        {
            projectileAngle = 0;
        }
       
        projectileAngle = projectileAngle - this.totalAngle / 2f + angleBetweenProjectiles * projectileNumber;

        var q = Quaternion.AngleAxis(angleToTarget + projectileAngle, Vector3.forward);
        projectileFromPool.transform.rotation = q;
        if (isProjectileSpriteDrawedDiagonaly)
        {
            projectileDirection = Quaternion.AngleAxis(projectileAngle + 135f, Vector3.forward) * projectileDirection;
        }
        else
        {
            projectileDirection = Quaternion.AngleAxis(projectileAngle, Vector3.forward) * projectileDirection;
        }
        // Velocity follows the rotated direction, not the sprite rotation, at ProjectileSpeed.
        projectileFromPoolRB.velocity = projectileDirection * ProjectileSpeed;
        
        
        targetPosition = this.startingPosition + projectileDirection * ProjectileRange;
        
        if (projectileFromPoolWeapon != null && projectileFromPoolWeapon.utilityProjectileSensor != null)
        {
            projectileFromPoolWeapon.utilityProjectileSensor.validTargetLayers = validTargetLayers;
        }
        
        // Both routines are started on the projectile's own Weapon component, so they run on that
        // object rather than on this weapon.
        projectileFromPool.GetComponent<Weapon>().StartCoroutine(this.DestroyAfterDistanceReachedRoutine(projectileFromPool, ProjectileRange));
        projectileFromPool.GetComponent<Weapon>().StartCoroutine(this.FollowTarget(projectileFromPool, isProjectileSpriteDrawedDiagonaly));
       
        yield return null;
    }

}
