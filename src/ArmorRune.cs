/*
 * Defines an armor-bound rune that, when triggered with an attacker, starts a movement-speed or
 * damage-over-time effect on either that attacker or the armor's owner, chosen by effectTarget.
 * Its resistance, knockback and reflection values are set on the instance, for example by
 * ArmorRuneGenerator. Awake and OnValidate both fill in the sprite renderer and item type, so
 * these are set during play and also while editing in the inspector.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class ArmorRune : Rune
{
    //General info
    [BoxGroup("Armor Rune")]
    public Armor parentArmor;
    [BoxGroup("Armor Rune")]
    public Target effectTarget;
    [BoxGroup("Armor Rune")]
    public DamageType damageTypeResistance;
    [BoxGroup("Armor Rune")]
    public float resistanceKoeficient;
    [BoxGroup("Armor Rune")]
    public float knockbackReductionKoeficient;
    [BoxGroup("Armor Rune")]
    public float flatKnockbackReduction;

    //Reflect
    [BoxGroup("Reflection")]
    public bool canReflectDamage;
    [BoxGroup("Reflection")]
    public float chanceOfReflectingDamage;
    [BoxGroup("Reflection")]
    public Dictionary<DamageType, float> damageReflectionByDamageType = new Dictionary<DamageType, float>();

    /// <summary>
    /// Cases other than Slow and DamageOverTime, and targets other than Attacker and Self, start
    /// nothing; a missing attacker, armor or armor owner also skips that branch silently.
    /// </summary>
    public override void ApplyEffect(Character attacker)
    {
        float effectPower = runeEffectPower;
        float effectDuration = runeEffectDuration;

        switch (effectType)
        {
            case RuneEffect.Slow:
                if (effectTarget == Target.Attacker && attacker != null)
                {
                    ChangeMovementSpeed.CreateChangeMovementSpeedEffect(attacker, effectPower, effectDuration);
                }
                if (effectTarget == Target.Self && parentArmor != null && parentArmor.armorOwner != null)
                {
                    ChangeMovementSpeed.CreateChangeMovementSpeedEffect(parentArmor.armorOwner, effectPower, effectDuration);
                }
                break;
            case RuneEffect.DamageOverTime:
                if (effectTarget == Target.Attacker && attacker != null)
                {
                    // The rune's resistance type doubles as the damage type of the effect it
                    // deals, and this damage-over-time path passes spread and stackable while the
                    // slow path does not.
                    DamageOverTime.CreateDamageOverTimeEffect(attacker, damageTypeResistance, effectPower, effectDuration, spread, stackable);
                }
                if (effectTarget == Target.Self && parentArmor != null && parentArmor.armorOwner != null)
                {
                    DamageOverTime.CreateDamageOverTimeEffect(parentArmor.armorOwner, damageTypeResistance, effectPower, effectDuration, spread, stackable);
                }
                break;
        }

    }

    void Awake()
    {
        InitData();
    }

    void InitData()
    {
        mySpriteRenderer = GetComponent<SpriteRenderer>();
        itemType = ItemType.ArmorRune;
    }

    void OnValidate()
    {
        InitData();
    }
}
