/*
 * Spawns an illusion of the owner as a special weapon. It instantiates a Resources prefab at this
 * weapon's position and copies the owner's current sprite onto it. Use is refused while cooling
 * down, without an owner or companion system, or when the owner already has MaxCompanions
 * companions.
 */
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;

public class LunasMirrorWeapon : Weapon
{
    public bool tauntingIllusion;

    public override void UseSpecialWeapon(float lastMoveX, float lastMoveY)
    {
        if (this.hasCooldown && this.cooldownReached == false || this.weaponOwner == null || this.weaponOwner.companionSystem == null ||
            this.weaponOwner.companionSystem.currentCompanions.Count >= this.weaponOwner.companionSystem.MaxCompanions)
        {
            return;
        }

        GameObject companionGOPrefab;
        if (this.tauntingIllusion == true)
        {
            companionGOPrefab = Instantiate(Resources.Load<GameObject>("TauntingIllusion"));
            // The taunting variant aims its taunt at this weapon's valid target layers.
            companionGOPrefab.GetComponent<TauntEffect>().tauntingTargetLayers = this.validTargetLayers;
        }
        else
        {
            companionGOPrefab = Instantiate(Resources.Load<GameObject>("Illusion"));
        }
        companionGOPrefab.GetComponent<SpriteRenderer>().sprite = this.weaponOwner.GetComponent<SpriteRenderer>().sprite;
        companionGOPrefab.transform.position = this.gameObject.transform.position;

        this.HandleDurability(this.weaponOwner);
        if (this.hasCooldown)
        {
            this.StartCoolDown();
        }
    }
}
