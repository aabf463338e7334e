/*
 * Makes the owner invisible for a limited time as a special weapon. UseSpecialWeapon computes the
 * duration, applies durability, starts InvisibleRoutine on the player controller and starts the
 * cooldown. The routine fades the owner's sprite to half alpha and counts time until the duration
 * runs out or the owner holds either attack button. It then restores full alpha and clears
 * isInvisible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;

public class LunasCloakWeapon : Weapon
{
    public float invisibilityDuration;
    private float currentMaxInvisibilityDuration;
    private float currentInvisibilityDuration;
    private bool invisibleAttackUsed;
    
    public override void Awake()
    {
        base.Awake();
        this.OnEquip.AddListener(Init);
    }

    private void Init()
    {
    }

    public override void UseSpecialWeapon(float lastMoveX, float lastMoveY)
    {
        if (this.hasCooldown && this.cooldownReached == false || this.weaponOwner == null)
        {
            return;
        }

        // Each rune slot holding a WeaponRune item adds one second: a base of 3 with two runes
        // gives 5.
        this.currentMaxInvisibilityDuration = this.invisibilityDuration;

        this.weaponRunesSlots.ForEach(slot =>
        {
            if (slot.itemSlot.currentItem != null && slot.itemSlot.currentItem.itemType == ItemType.WeaponRune)
            {
                this.currentMaxInvisibilityDuration += 1;
            }
        });

        this.HandleDurability(this.weaponOwner);
        PlayerController.Instance.StartCoroutine(InvisibleRoutine());

        if (this.hasCooldown)
        {
            this.StartCoolDown();
        }
    }

    IEnumerator InvisibleRoutine()
    {
        this.weaponOwner.isInvisible = true;
        this.weaponOwner.animationSystem.mySpriteRenderer.DOColor(new Color(255, 255, 255, 0.5f), 0.5f);
        // Holding MeleeAttack or RangedAttack ends invisibility early.
        while (this.currentInvisibilityDuration < this.currentMaxInvisibilityDuration && this.weaponOwner.player.GetButton("MeleeAttack") == false && this.weaponOwner.player.GetButton("RangedAttack") == false)
        {
            this.currentInvisibilityDuration += Time.deltaTime;
            yield return null;
        }
        this.weaponOwner.animationSystem.mySpriteRenderer.DOColor(new Color(255, 255, 255, 1), 0.5f);
        // Reset so the next use counts up from zero.
        this.currentInvisibilityDuration = 0;
        this.weaponOwner.isInvisible = false;
    }
}
