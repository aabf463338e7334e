/*
 * Builds a randomized ArmorRune from a prefab template: it picks a damage type from a loot drop
 * table, rolls resistance, stamina and health penalties, then configures a per-type effect for
 * Chaotic, Lightning and Ice. The min and max effect ranges are generator fields that GenerateItem
 * fills with per-type defaults when they are zero and sets back to zero before returning. The loot
 * table is validated before each generation and on every inspector change.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;


public class ArmorRuneGenerator : ItemGenerator
{
    [FoldoutGroup("General")]
    public bool removable = true;
    [FoldoutGroup("General")]
    [MinValue(0), MaxValue(100)]
    public float chanceOfRemovable = 0;
    [FoldoutGroup("Defense Type")]
    public LootDropTableDamageType damageTypeLDT;
    [FoldoutGroup("Defense Type")]
    public float minResistanceKoeficient = 0;
    [FoldoutGroup("Defense Type")]
    public float maxResistanceKoeficient = 0;
    [FoldoutGroup("Stamina")]
    [MinValue(0), MaxValue(100)]
    public float chanceOfStaminaPenalty = 0;
    [FoldoutGroup("Stamina")]
    public float minStaminaPenalty = 0;
    [FoldoutGroup("Stamina")]
    public float maxStaminaPenalty = 1f;
    [FoldoutGroup("Health")]
    [MinValue(0), MaxValue(100)]
    public float chanceOfHealthPenalty = 0;
    [FoldoutGroup("Health")]
    public float minHealthPenalty = 0;
    [FoldoutGroup("Health")]
    public float maxHealthPenalty = 1f;
    [FoldoutGroup("Knockback")]
    public float chanceOfKnockbackReduction = 0;
    [FoldoutGroup("Knockback")]
    public float minKnockbackReduction = 0f;
    [FoldoutGroup("Knockback")]
    public float maxKnockbackReduction = 0.2f;
    [FoldoutGroup("Knockback")]
    public float knockbackReduction = 300f;
    [FoldoutGroup("Reflect")]
    public float minReflectDamage = 0.1f;
    [FoldoutGroup("Reflect")]
    public float maxReflectDamage = 0.1f;
    [FoldoutGroup("Rune effect")]
    public float minRuneEffectPower = 0.0f;
    [FoldoutGroup("Rune effect")]
    public float maxRuneEffectPower = 0.0f;
    [FoldoutGroup("Rune effect")]
    public float minRuneEffectDuration = 0.0f;
    [FoldoutGroup("Rune effect")]
    public float maxRuneEffectDuration = 0.0f;



    public static GameObject GenerateArmorRuneGenerator()
    {
        return Instantiate(Resources.Load("ItemTemplates/ArmorRuneGenerator_Poor")) as GameObject;
    }


    [Button]
    public override Item GenerateItem()
    {
        ValidateLDTs();
        WeaknessSystemSO normalWeakness = Resources.Load("NormalWeaknessSystem") as WeaknessSystemSO;
        GameObject gameObject = Instantiate(Resources.Load("ItemTemplates/ArmorRuneTemplate")) as GameObject;
        ArmorRune armorRune = gameObject.GetComponent<ArmorRune>();

        // Makes the rune removable with roughly chanceOfRemovable percent probability; with the
        // default of 0 the roll almost always exceeds it, so the rune ends up not removable.
        armorRune.removable = (Random.Range(0.0f, 100.0f) > chanceOfRemovable) ? false : true;

        armorRune.damageTypeResistance = damageTypeLDT.PickLootDropItem().item;

        armorRune.resistanceKoeficient = (Random.Range(minResistanceKoeficient, maxResistanceKoeficient));

        Sprite[] sprites = Resources.LoadAll<Sprite>("Runes");
        // Sprites are matched by the name pattern quality_damageType_Rune; when no sprite matches,
        // FirstOrDefault leaves the sprite null.
        armorRune.GetComponent<SpriteRenderer>().sprite = sprites.Where(sprite => sprite.name == itemQuality.ToString() + "_" +
            armorRune.damageTypeResistance.ToString() + "_Rune").FirstOrDefault();

        // Each penalty is rolled independently against its own percentage and rounded to two
        // decimals; when the roll fails the template's value is kept.
        if (Random.Range(0.0f, 100.0f) <= chanceOfStaminaPenalty)
        {
            armorRune.staminaCost = (float)System.Math.Round(Random.Range(minStaminaPenalty, maxStaminaPenalty), 2);
        }
        if (Random.Range(0.0f, 100.0f) <= chanceOfHealthPenalty)
        {
            armorRune.healthCost = (float)System.Math.Round(Random.Range(minHealthPenalty, maxHealthPenalty), 2);
        }

        // Damage types without a case here keep the template's effect settings.
        switch (armorRune.damageTypeResistance)
        {

            case DamageType.Chaotic:
                if (minRuneEffectPower == 0 || maxRuneEffectPower == 0)
                {
                    minRuneEffectPower = 1f;
                    maxRuneEffectPower = 2f;
                    minRuneEffectDuration = 0f;
                    maxRuneEffectDuration = 0f;
                }
                armorRune.effectTarget = Target.Attacker;
                armorRune.canReflectDamage = true;
                armorRune.damageReflectionByDamageType = new Dictionary<DamageType, float>();
                // The int casts truncate fractional bounds and select the int overload of
                // Random.Range, whose maximum is exclusive: the defaults give Random.Range(1, 2),
                // which always yields 1, while bounds of 1.5 and 3.9 give 1 or 2.
                armorRune.damageReflectionByDamageType.Add(DamageType.Chaotic, Random.Range((int)minRuneEffectPower, (int)maxRuneEffectPower));
                break;
            case DamageType.Lightning:
                // If any one of the four bounds is zero, all four are replaced, so a partly filled
                // range from the inspector is discarded.
                if (minRuneEffectPower == 0 || maxRuneEffectPower == 0 || minRuneEffectDuration == 0 || maxRuneEffectDuration == 0)
                {
                    minRuneEffectPower = 1.1f;
                    maxRuneEffectPower = 1.25f;
                    minRuneEffectDuration = 0.5f;
                    maxRuneEffectDuration = 0.75f;
                }
                // A power of 1.1 to 1.25 is at least 1, so ChangeMovementSpeed classifies it as
                // Haste and speeds up the wearer even though effectType is Slow.
                armorRune.effectTarget = Target.Self;
                armorRune.effectType = RuneEffect.Slow;
                armorRune.chanceOfEffect = (float)System.Math.Round(Random.Range(0f, 20f), 2);
                armorRune.runeEffectDuration = (float)System.Math.Round(Random.Range(minRuneEffectDuration, maxRuneEffectDuration), 2);
                armorRune.runeEffectPower = (float)System.Math.Round(Random.Range(minRuneEffectPower, maxRuneEffectPower), 2);
                break;
            case DamageType.Ice:
                if (minRuneEffectPower == 0 || maxRuneEffectPower == 0 || minRuneEffectDuration == 0 || maxRuneEffectDuration == 0)
                {
                    minRuneEffectPower = 0.7f;
                    maxRuneEffectPower = 0.8f;
                    minRuneEffectDuration = 0.5f;
                    maxRuneEffectDuration = 0.75f;
                }
                // A power of 0.7 to 0.8 lies between 0 and 1, so ChangeMovementSpeed classifies it
                // as Slow and applies it to the attacker.
                armorRune.effectTarget = Target.Attacker;
                armorRune.effectType = RuneEffect.Slow;
                armorRune.chanceOfEffect = (float)System.Math.Round(Random.Range(0f, 20f), 2);
                armorRune.runeEffectDuration = (float)System.Math.Round(Random.Range(minRuneEffectDuration, maxRuneEffectDuration), 2);
                armorRune.runeEffectPower = (float)System.Math.Round(Random.Range(minRuneEffectPower, maxRuneEffectPower), 2);
                break;

        }

        armorRune.itemQuality = itemQuality;
        armorRune.runeType = RuneType.Armor;
        armorRune.itemName = itemQuality.ToString() + " " + armorRune.damageTypeResistance.ToString() + " Armor Rune";

        // Zeroing the ranges makes the next call fall back to the defaults of its own damage type,
        // so one type's defaults never carry over to another type; it also clears any ranges
        // entered in the inspector.
        minRuneEffectPower = 0;
        maxRuneEffectPower = 0;
        minRuneEffectDuration = 0;
        maxRuneEffectDuration = 0;

        // Unity defers Destroy until the end of the current frame, so the caller can still read
        // the returned component within this frame.
        Destroy(gameObject);
        return armorRune;
    }

    void ValidateLDTs()
    {
        damageTypeLDT.ValidateTable();
    }
    void OnValidate()
    {
        ValidateLDTs();
    }
}
