/*
 * Fires the equipped ranged weapon in a direction taken from the animator's last move, from the
 * weapon mount toward a target, or from a fixed vector. Firing happens only when a ranged weapon
 * is equipped and reports itself ready. The action then ends with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class ShootWeaponProjectileAction : ActionTask{
    public BBParameter<Character> character;
    public BBParameter<GameObject> target;
    public BBParameter<ProjectileDirection> projectileDirection = ProjectileDirection.LastMovementDirection;
    public BBParameter<Vector2> projectileDirectionVector;

    protected override void OnExecute(){
        ShootWeaponProjectile();
        // Success is reported even when the guard below skips the shot.
        EndAction(true);
    }

    private void ShootWeaponProjectile(){
        // The short-circuit check means IsWeaponReadyToUse is only called when a ranged weapon is
        // equipped.
        if (character.value.attackSystem.equipedRangedWeapon == null || !character.value.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().IsWeaponReadyToUse()){
            return;
        }

        switch (projectileDirection.value){
            case ProjectileDirection.LastMovementDirection:
                // The animator's last-move values are passed as stored, without normalizing.
                character.value.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().UseRangedWeapon(character.value.animationSystem.myAnimator.GetFloat("LastMoveX"), character.value.animationSystem.myAnimator.GetFloat("LastMoveY"));

                break;

            case ProjectileDirection.LastTargetPosition:
                if (target.value == null){
                    EndAction(false);
                    return;
                }

                // The direction is measured from the ranged weapon's parent, not the character's
                // root. An offset of (0,−2) becomes (0,−1).
                Vector3 direction = target.value.transform.position - character.value.attackSystem.rangedWeaponParent.transform.position;
                float distance = direction.magnitude;
                Vector3 normalizedDirection = direction / distance;

                character.value.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().UseRangedWeapon(normalizedDirection.x, normalizedDirection.y);
                break;

            case ProjectileDirection.PreasignedVector:
                // The fixed vector is passed through without normalizing.
                character.value.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().UseRangedWeapon(projectileDirectionVector.value.x, projectileDirectionVector.value.y);
                break;
        }
    }
}
