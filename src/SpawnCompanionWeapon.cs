/*
 * Instantiates the companion prefab at the owner's position and registers it with the owner's
 * companion system. This is subject to the cooldown and the MaxCompanions limit; afterwards it
 * applies durability and starts the cooldown.
 */
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

public class SpawnCompanionWeapon : Weapon
{
    [BoxGroup("Companion")]
    public GameObject companion = null;


    public override void UseSpecialWeapon(float lastMoveX, float lastMoveY)
    {
        if (this.weaponOwner != null && this.weaponOwner.companionSystem != null)
        {
            // Destroyed companions compare equal to null in Unity, so pruning them first keeps
            // dead companions from counting toward MaxCompanions.
            this.weaponOwner.companionSystem.currentCompanions = this.weaponOwner.companionSystem.currentCompanions
                .Where(cmp => cmp != null).ToList();
        }
        
        if (this.hasCooldown && this.cooldownReached == false || this.weaponOwner == null || this.weaponOwner.companionSystem == null ||
            this.weaponOwner.companionSystem.currentCompanions.Count >= this.weaponOwner.companionSystem.MaxCompanions)
        {
            return;
        }
            
        var companionGO = Instantiate(this.companion);
        companionGO.transform.position = this.weaponOwner.transform.position;
        this.weaponOwner.companionSystem.AddCompanion(companionGO);

        this.HandleDurability(this.weaponOwner);
        if (this.hasCooldown)
        {
            this.StartCoolDown();
        }
    }
}
