/*
 * Turns a weapon rune hit on a character into knockback, a rune effect and damage. Attack checks
 * the target and its health system, rolls whether the hit lands, applies knockback and the effect,
 * and then computes damage in DamageAttack. That damage is the base value scaled by the parent
 * weapon's runePowerAbsorption, cut when the owner lacks stamina, multiplied on a critical roll
 * and adjusted by the player's active perk. It is rounded to two decimals before TakeDamage. The
 * same absorption factor also scales knockback, effect power and effect duration.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;
using Random = UnityEngine.Random;


[Serializable]
public class WeaponRune : Rune
{
    #region Attribute Getters

    [BoxGroup("Weapon Rune")]
    [SerializeField]
    public float Damage
    {
        get
        {
            // With randomDamage, min and max are truncated to ints and the upper bound gets +1
            // because integer Random.Range excludes it, so min 2 and max 5 give 2 to 5 inclusive.
            if (randomDamage)
            {
                return Random.Range((int)minDamage, (int)maxDamage + 1);
            }

            return m_damage;
        }
    }
    #endregion

    #region Attributes

    [BoxGroup("Weapon Rune")]
    public Weapon parentWeapon;
    [BoxGroup("Weapon Rune")]
    public DamageType damageType;
    [BoxGroup("Weapon Rune")]
    [DisableIf("randomDamage")]
    public float m_damage;
    [BoxGroup("Weapon Rune")]
    public bool randomDamage = false;
    [BoxGroup("Weapon Rune")]
    [ShowIf("randomDamage", true)]
    public float minDamage = 0;
    [BoxGroup("Weapon Rune")]
    [ShowIf("randomDamage", true)]
    public float maxDamage;
    /// <summary>
    /// Percent from 0 to 100, compared against a roll of 0 to 99 in HitValid.
    /// </summary>
    [MinValue(0)]
    [MaxValue(100)]
    [BoxGroup("Weapon Rune")]
    public float chanceToDealDamage = 100f;
    /// <summary>
    /// Same percent scale, rolled by HitCritical once per DamageAttack.
    /// </summary>
    [MinValue(0)]
    [MaxValue(100)]
    [BoxGroup("Weapon Rune")]
    public float chanceToDealCriticalDamage = 0f;
    /// <summary>
    /// Multiplier applied on a critical hit, after which damage is rounded to a whole number.
    /// </summary>
    [BoxGroup("Weapon Rune")]
    public float criticalKoeficient = 2f;
    [BoxGroup("Weapon Rune")]
    public float projectileSpeed;
    [BoxGroup("Weapon Rune")]
    public float projectileRange;
    [BoxGroup("Weapon Rune")]
    public float knockbackPower = 10f;
    #endregion

    #region Initialization

    private void Awake()
    {
        // Caches the sprite renderer and stamps the item type before the rune is used.
        mySpriteRenderer = GetComponent<SpriteRenderer>();

        InitData();
    }

    void InitData()
    {
        itemType = ItemType.WeaponRune;
    }
    #endregion

    /// <summary>
    /// Returns 0, with no knockback or effect, when the target or its health system is missing or
    /// the hit roll fails. Otherwise it returns the rounded value that TakeDamage gives back.
    /// </summary>
    public float Attack(Character targetCharacter)
    {
        if (targetCharacter == null)
        {
            return 0;
        }

        var targetCharacterHealth = targetCharacter.healthSystem;
        if (targetCharacterHealth == null)
        {
            return 0;
        }

        if (!HitValid())
        {
            return 0;
        }

        // Knockback comes before damage, and only for targets whose movement system allows it.
        if (targetCharacter.movementSystem != null && targetCharacter.movementSystem.canGetKnockedback)
        {
            Knockback(targetCharacter, knockbackPower);
        }

        ApplyEffect(targetCharacter);

        // An owner is passed only when a parent weapon exists; without one, damage is dealt with
        // no attacker.
        if (parentWeapon != null)
        {
            return DamageAttack(targetCharacter, parentWeapon.weaponOwner);
        }
        
        return DamageAttack(targetCharacter, null);
    }

    /// <summary>
    /// Roll is 0 to 99 (100 values), so 100 always hits and 50 hits on 50 of 100 rolls.
    /// </summary>
    public bool HitValid()
    {
        return Random.Range(0, 100) < chanceToDealDamage;
    }

    public bool HitCritical()
    {
        // Uses the same 0 to 99 scale as HitValid, drawn independently.
        return Random.Range(0, 100) < chanceToDealCriticalDamage;
    }

    private void Knockback(Character targetCharacter, float knockbackPower)
    {
        float knockback = knockbackPower * Weapon.KNOCKBACK_MULTIPLIER;

        // If the attacking owner has no stamina left, the target's accumulated knockback is reset
        // to 0 instead of being increased.
        if (parentWeapon != null
            && parentWeapon.weaponOwner != null
            && parentWeapon.weaponOwner.staminaSystem != null
            && parentWeapon.weaponOwner.staminaSystem.CurrentStamina <= 0)
        {
            targetCharacter.movementSystem.knockbackPower = 0;
            return;
        }

        if (parentWeapon != null)
        {
            knockback *= parentWeapon.runePowerAbsorption;
        }

        // Knockback accumulates on the target: power 10 with absorption 0.5 adds 5 times
        // KNOCKBACK_MULTIPLIER.
        targetCharacter.movementSystem.knockbackPower += knockback;
    }

    private float DamageAttack(Character targetCharacter, Character weaponOwnerCharacter)
    {
        // Damage 8 with absorption 0.5 gives 4, and a critical with koeficient 2 then gives 8.
        float damage = this.Damage;
        float targetCharacterHealth = 0;

        if (parentWeapon != null)
        {
            damage *= parentWeapon.runePowerAbsorption;
        }

        // The penalty applies when the weapon's StaminaCost exceeds the owner's current stamina,
        // and the result is rounded to a whole number.
        if (parentWeapon != null
            && weaponOwnerCharacter != null
            && weaponOwnerCharacter.staminaSystem != null
            && parentWeapon.StaminaCost > weaponOwnerCharacter.staminaSystem.CurrentStamina)
        {
            damage *= weaponOwnerCharacter.attackSystem.noStaminaPenaltyKoeficient;
            damage = Mathf.RoundToInt(damage);
        }

        if (HitCritical())
        {
            damage *= criticalKoeficient;
            damage = Mathf.RoundToInt(damage);
        }

        // Perk adjustments apply only to a player-tagged owner with an active perk.
        if (weaponOwnerCharacter != null && weaponOwnerCharacter.CompareTag("Player") && parentWeapon != null && PerkController.Instance.activePerk != null)
        {
            damage = HandlePlayerDamageBuffsAndDebuffs(damage);
        }

        damage = (float)Math.Round((decimal)damage, 2);

        // weaponOwnerCharacter is non-null only when Attack found a parent weapon, so parentWeapon
        // is set here. Without an owner, the hit is reported as a melee weapon with no attacker.
        if (targetCharacter != null && targetCharacter.healthSystem != null && weaponOwnerCharacter != null)
        {
            targetCharacterHealth = targetCharacter.healthSystem.TakeDamage
            (
                damage,
                damageType, weaponOwnerCharacter,
                parentWeapon.itemType,
                false
            );

            if (targetCharacter.healthSystem.immuneTo.Contains(damageType))
            {
                damage = 0;
            }
        }
        else
        {
            targetCharacterHealth = targetCharacter.healthSystem.TakeDamage(damage, damageType, null, ItemType.MeleeWeapon, false);

            if (targetCharacter.healthSystem.immuneTo.Contains(damageType))
            {
                damage = 0;
            }
        }

        // The caller gets the rounded return value of TakeDamage, not the damage computed above.
        return Mathf.RoundToInt(targetCharacterHealth);
    }

    private float HandlePlayerDamageBuffsAndDebuffs(float damage)
    {
        // The weapon category's multipliers come first, then the general Damage ones, with buffs
        // before debuffs. For example, 10 melee damage with a 1.5 melee buff and a 0.8 Damage
        // debuff gives 12.
        switch (parentWeapon.itemType)
        {
            case ItemType.MeleeWeapon:
                if (PerkController.Instance.activePerk.perkBuffs != null
                && PerkController.Instance.activePerk.perkBuffs.ContainsKey(PerkBoost.MeleeAttackDamage))
                {
                    damage *= PerkController.Instance.activePerk.perkBuffs[PerkBoost.MeleeAttackDamage];
                }

                if (PerkController.Instance.activePerk.perkDebuffs != null
                && PerkController.Instance.activePerk.perkDebuffs.ContainsKey(PerkBoost.MeleeAttackDamage))
                {
                    damage *= PerkController.Instance.activePerk.perkDebuffs[PerkBoost.MeleeAttackDamage];
                }
                break;
            case ItemType.RangedWeapon:
                if (PerkController.Instance.activePerk.perkBuffs != null
                && PerkController.Instance.activePerk.perkBuffs.ContainsKey(PerkBoost.RangedAttackDamage))
                {
                    damage *= PerkController.Instance.activePerk.perkBuffs[PerkBoost.RangedAttackDamage];
                }

                if (PerkController.Instance.activePerk.perkDebuffs != null
                && PerkController.Instance.activePerk.perkDebuffs.ContainsKey(PerkBoost.RangedAttackDamage))
                {
                    damage *= PerkController.Instance.activePerk.perkDebuffs[PerkBoost.RangedAttackDamage];
                }
                break;
            case ItemType.SpecialWeapon:
                if (PerkController.Instance.activePerk.perkBuffs != null
                && PerkController.Instance.activePerk.perkBuffs.ContainsKey(PerkBoost.SpecialAttackDamage))
                {
                    damage *= PerkController.Instance.activePerk.perkBuffs[PerkBoost.SpecialAttackDamage];
                }

                if (PerkController.Instance.activePerk.perkDebuffs != null
                && PerkController.Instance.activePerk.perkDebuffs.ContainsKey(PerkBoost.SpecialAttackDamage))
                {
                    damage *= PerkController.Instance.activePerk.perkDebuffs[PerkBoost.SpecialAttackDamage];
                }
                break;
        }

        if (PerkController.Instance.activePerk.perkBuffs != null
                && PerkController.Instance.activePerk.perkBuffs.ContainsKey(PerkBoost.Damage))
        {
            damage *= PerkController.Instance.activePerk.perkBuffs[PerkBoost.Damage];
        }

        if (PerkController.Instance.activePerk.perkDebuffs != null
        && PerkController.Instance.activePerk.perkDebuffs.ContainsKey(PerkBoost.Damage))
        {
            damage *= PerkController.Instance.activePerk.perkDebuffs[PerkBoost.Damage];
        }

        // Rounding here keeps perk-adjusted damage whole before the two-decimal round in
        // DamageAttack.
        return Mathf.RoundToInt(damage);
    }

    public override void ApplyEffect(Character targetCharacter)
    {
        // Power 4 and duration 3 with absorption 0.5 become 2 and 1.5.
        float effectPower = runeEffectPower;
        float effectDuration = runeEffectDuration;

        if (parentWeapon != null)
        {
            effectPower *= parentWeapon.runePowerAbsorption;
            effectDuration *= parentWeapon.runePowerAbsorption;
        }

        switch (effectType)
        {
            case RuneEffect.None:
                break;
            case RuneEffect.DamageOverTime:
                // Damage over time and heal over time use a whole-number power, while slow keeps
                // the fractional value.
                effectPower = Mathf.RoundToInt(effectPower);
                DamageOverTime.CreateDamageOverTimeEffect(targetCharacter, damageType, effectPower, effectDuration, spread, stackable);
                break;
            case RuneEffect.HealOverTime:
                effectPower = Mathf.RoundToInt(effectPower);
                HealOverTime.CreateHealOverTimeEffect(targetCharacter, effectPower, effectDuration, spread, stackable);
                break;
            case RuneEffect.Slow:
                ChangeMovementSpeed.CreateChangeMovementSpeedEffect(targetCharacter, effectPower, effectDuration);
                break;
            case RuneEffect.LifeSteal:
                break;
            case RuneEffect.GoldSteal:
                // Gold steal uses the unscaled runeEffectPower truncated to int. A non-player
                // owner hitting the player removes that much gold, and a player owner gains it
                // whenever this effect runs.
                if (parentWeapon != null && parentWeapon.weaponOwner != null && !parentWeapon.weaponOwner.CompareTag("Player") && targetCharacter != null && targetCharacter.CompareTag("Player"))
                {
                    GoldController.Instance.RemoveGold((int)runeEffectPower);
                }

                if (parentWeapon != null && parentWeapon.weaponOwner != null && parentWeapon.weaponOwner.CompareTag("Player"))
                {
                    GoldController.Instance.AddGold((int)runeEffectPower, true);
                }
                break;
        }
    }
    private void OnValidate()
    {
        // Editor validation reruns InitData, so the item type stays WeaponRune when inspector
        // values change.
        InitData();
    }
}
