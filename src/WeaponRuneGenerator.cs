/*
 * Builds a WeaponRune with random stats. GenerateItem validates both loot tables, loads the asset
 * that maps damage types to rune effects, and instantiates the rune template. It then rolls each
 * property in turn. Percent chances decide whether the rune is removable and whether it has
 * stamina or health costs. A damage type is picked from the table and chooses the sprite, the name
 * and the effect type. Per-type rules then adjust damage range, stacking, spread, effect power and
 * crit. Integer Random.Range excludes its max, so most integer rolls add 1. Float results are
 * rounded to two decimals through decimal.
 */
using System;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

class WeaponRuneGenerator : ItemGenerator
{
    [FoldoutGroup("General")] public bool removable = true;
    /// <summary>
    /// Percent chances are compared with a roll from 0 to 100 inclusive using &lt;=, so 100 always
    /// passes.
    /// </summary>
    [FoldoutGroup("General")] [MinValue(0)] [MaxValue(100)] public float chanceOfRemovable;
    
    [FoldoutGroup("Stamina")] [MinValue(0)] [MaxValue(100)] public float chanceOfStaminaCost;
    [FoldoutGroup("Stamina")] public float minStaminaCost;
    [FoldoutGroup("Stamina")] public float maxStaminaCost = 10;
    
    [FoldoutGroup("Health")] [MinValue(0)] [MaxValue(100)] public float chanceOfHealthCost;
    [FoldoutGroup("Health")] public float minHealthCost;
    [FoldoutGroup("Health")] public float maxHealthCost = 10;

    [FoldoutGroup("Damage")] public LootDropTableDamageType damageTypeLDT;
    [FoldoutGroup("Damage")] public float minDamage;
    [FoldoutGroup("Damage")] public float maxDamage = 10;
    [FoldoutGroup("Damage")] [MinValue(0)] [MaxValue(100)] public float chanceOfRandomDamage;
    [FoldoutGroup("Damage")] public float minRandomDamage;
    /// <summary>
    /// Upper bound of the Lightning minDamage roll.
    /// </summary>
    [FoldoutGroup("Damage")] public float maxMinRandomDamage = 10;
    [FoldoutGroup("Damage")] public float maxRandomDamage = 10;
    /// <summary>
    /// Overwritten by each Lightning roll from the rolled minDamage, so its inspector value is not
    /// used there.
    /// </summary>
    [FoldoutGroup("Damage")] public float minMaxRandomDamage = 10;
    [FoldoutGroup("Damage")] public float minChanceToDealDamage;
    [FoldoutGroup("Damage")] public float maxChanceToDealDamage = 100;
    [FoldoutGroup("Damage")] [MinValue(0)] [MaxValue(100)] public float chanceToDealDamage = 100;

    [FoldoutGroup("Rune effect")] public LootDropTableRuneEffectType runeEffectLDT;
    [FoldoutGroup("Rune effect")] [MinValue(0)] [MaxValue(100)] public float chanceOfStackable;
    [FoldoutGroup("Rune effect")] public bool stackable;
    [FoldoutGroup("Rune effect")] [MinValue(0)] [MaxValue(100)] public float chanceOfSpread;
    [FoldoutGroup("Rune effect")] public bool spread;
    [FoldoutGroup("Rune effect")] public float minRuneEffectPower;
    [FoldoutGroup("Rune effect")] public float maxRuneEffectPower;
    [FoldoutGroup("Rune effect")] public float minRuneEffectDuration;
    [FoldoutGroup("Rune effect")] public float maxRuneEffectDuration;
    [FoldoutGroup("Crit")] public float minChanceToCrit = 1;
    [FoldoutGroup("Crit")] public float maxChanceToCrit = 1;
    [HideInInspector] public float chanceToDealCriticalDamage = 0;
    [FoldoutGroup("Crit")] public float minCriticalKoeficient = 2;
    [FoldoutGroup("Crit")] public float maxCriticalKoeficient = 2;
    [HideInInspector] public float criticalKoeficient = 2;

    /// <summary>
    /// Knockback uses integer Random.Range, so max is exclusive: 0 to 300 gives 0 to 299, and equal
    /// bounds return min.
    /// </summary>
    [FoldoutGroup("Knockback")] public int minKnockbackPower = 0;
    [FoldoutGroup("Knockback")] public int maxKnockbackPower = 0;
    [FoldoutGroup("Projectile")] public float minProjectileSpeed = 0;
    [FoldoutGroup("Projectile")] public float maxProjectileSpeed = 0;
    [FoldoutGroup("Projectile")] public float minProjectileRange = 0;
    [FoldoutGroup("Projectile")] public float maxProjectileRange = 0;

    WeaknessSystemSO weaknessSystem;

    [FoldoutGroup("Knockback")]
    public int knockbackPower = 300;

    [HideInInspector] public float projectileSpeed = 3;

    [HideInInspector] public float projectileRange = 3;

    /// <summary>
    /// Instantiates the generator prefab found at that Resources path and returns the clone.
    /// </summary>
    public static GameObject GenerateWeaponRuneGenerator()
    {
        return Instantiate((GameObject)Resources.Load("ItemTemplates/WeaponRuneGenerator_Poor"));
    }

    [Button]
    public override Item GenerateItem()
    {
        // Both tables are validated before any pick is made from them.
        ValidateLDTs();

        weaknessSystem = (WeaknessSystemSO)Resources.Load("NormalWeaknessSystem");

        GameObject itemObject = Instantiate((GameObject)Resources.Load("ItemTemplates/WeaponRuneTemplate"));
        WeaponRune weaponRune = itemObject.GetComponent<WeaponRune>();

        // General Rune Properties
        weaponRune.removable = Random.Range(0f, 100f) <= chanceOfRemovable ? true : false;

        // On success, the cost is an integer roll with both ends included, for example 2 to 10. On
        // failure, the template's value stays.
        if(Random.Range(0f, 100f) <= chanceOfStaminaCost)
        {
            weaponRune.staminaCost = Random.Range((int)minStaminaCost, (int)maxStaminaCost + 1);
        }

        if (Random.Range(0f, 100f) <= chanceOfHealthCost)
        {
            weaponRune.healthCost = Random.Range((int)minHealthCost, (int)maxHealthCost + 1);
        }

        // The damage type is picked first because the sprite, name and effect type below all
        // depend on it.
        weaponRune.damageType = damageTypeLDT.PickLootDropItem().item;
        Sprite[] sprites = Resources.LoadAll<Sprite>("Runes");
        // Looks for a sprite named quality_damageType_Rune; FirstOrDefault gives null when none
        // matches.
        weaponRune.GetComponent<SpriteRenderer>().sprite = sprites.Where(sprite => sprite.name == itemQuality.ToString() + "_" + weaponRune.damageType.ToString() + "_Rune").FirstOrDefault<Sprite>();
        weaponRune.itemName = itemQuality.ToString() + " " + weaponRune.damageType.ToString() + " Weapon Rune";
        weaponRune.itemQuality = itemQuality;

        weaponRune.m_damage = Random.Range((int)minDamage, (int)maxDamage + 1);
        // The effect type comes from the runeEffectByDamageType table of the asset loaded above.
        weaponRune.effectType = weaknessSystem.runeEffectByDamageType[weaponRune.damageType];

        if (weaponRune.damageType == DamageType.Lightning)
        {
                weaponRune.randomDamage = true;
                // Lightning trace: minRandomDamage 1 and maxMinRandomDamage 4 roll minDamage in
                // 1..4, say 3. The lower bound for maxDamage then becomes 4, so with
                // maxRandomDamage 10 maxDamage rolls 4..10 and stays above minDamage.
                weaponRune.minDamage = Random.Range((int)minRandomDamage, (int)maxMinRandomDamage + 1);
                minMaxRandomDamage = weaponRune.minDamage + 1;
                if (maxRandomDamage < minMaxRandomDamage)
                {
                    minMaxRandomDamage = minMaxRandomDamage + 1;
                    minMaxRandomDamage = Mathf.RoundToInt(minMaxRandomDamage);
                }

                minMaxRandomDamage = Mathf.RoundToInt(minMaxRandomDamage);
                weaponRune.maxDamage = Random.Range((int)minMaxRandomDamage, (int)maxRandomDamage + 1);
        }

        // Float roll rounded to two decimals, e.g. 57.3189 becomes 57.32.
        weaponRune.chanceToDealDamage = (float) Math.Round((decimal)Random.Range(minChanceToDealDamage, maxChanceToDealDamage), 2);

        // None runes become stackable and Fire runes spread; other types keep the template's
        // values.
        if (weaponRune.damageType == DamageType.None)
        {
            weaponRune.stackable = true;
        }

        // Fire Rune Property
        if (weaponRune.damageType == DamageType.Fire)
        {
            weaponRune.spread = true;
        }

        // General power roll; over-time effects and Necrotic runes replace it below.
        weaponRune.runeEffectPower = (float)Math.Round((decimal)Random.Range(minRuneEffectPower, maxRuneEffectPower), 2);
        float minEffectPower = minRuneEffectPower;
        float maxEffectPower = maxRuneEffectPower;

        // Healthy and Toxic Runes
        if(weaponRune.effectType == RuneEffect.DamageOverTime || weaponRune.effectType == RuneEffect.HealOverTime)
        {
            // A whole-number duration clamped to 1..5, so a roll of 7 from 2..8 becomes 5.
            weaponRune.runeEffectDuration = Mathf.RoundToInt(Mathf.Clamp(Random.Range((int)minRuneEffectDuration, (int)maxRuneEffectDuration + 1), 1f, 5f));
            if(minEffectPower < 1)
            {
                // Fractional power settings are scaled up to whole numbers, so 0.5 becomes 5.
                // The scaling works on copies, so the configured fields keep their values for
                // the next generation.
                minEffectPower = minEffectPower * 10;
            }

            // The max is scaled only when below 5. For example, 0.5 and 3 become 5 and 30, giving
            // a power of 5..30.
            if (maxEffectPower < 5)
            {
                maxEffectPower = maxEffectPower * 10;
            }

            weaponRune.runeEffectPower = Mathf.RoundToInt(Random.Range((int)minEffectPower, (int)maxEffectPower + 1));
        }
        else
        {
            weaponRune.runeEffectDuration = (float)Math.Round((decimal)Random.Range(minRuneEffectDuration, maxRuneEffectDuration), 2);
        }

        // Necrotic Rune Property
        if (weaponRune.damageType == DamageType.Necrotic)
        {
            // Reuses the local bounds, which earlier scaling may already have raised above these
            // thresholds. Unscaled bounds of 0.2 and 2 become 2 and 10, giving a power of 2..10.
            if (minEffectPower < 1)
            {
                minEffectPower = minEffectPower * 10;
            }

            if (maxEffectPower < 5)
            {
                maxEffectPower = maxEffectPower * 5;
            }

            weaponRune.runeEffectPower = Mathf.RoundToInt(Random.Range((int)minEffectPower, (int)maxEffectPower + 1));
        }

        // Crit chance and multiplier are float rolls rounded to two decimals.
        weaponRune.chanceToDealCriticalDamage = (float)Math.Round((decimal)Random.Range(minChanceToCrit, maxChanceToCrit), 2);
        weaponRune.criticalKoeficient = (float)Math.Round((decimal)Random.Range(minCriticalKoeficient, maxCriticalKoeficient), 2);

        if (weaponRune.damageType == DamageType.Chaotic)
        {
            // Chaotic runes re-roll crit chance with both bounds doubled, so defaults of 1..1 give
            // 2.00. The multiplier is re-rolled within the same bounds.
            weaponRune.chanceToDealCriticalDamage = (float)Math.Round((decimal)Random.Range(minChanceToCrit * 2, maxChanceToCrit * 2), 2);
            weaponRune.criticalKoeficient = (float)Math.Round((decimal)Random.Range(minCriticalKoeficient, maxCriticalKoeficient), 2);
        }

        weaponRune.knockbackPower = Random.Range(minKnockbackPower, maxKnockbackPower);
        // Float ranges include both ends.
        weaponRune.projectileSpeed = Random.Range(minProjectileSpeed, maxProjectileSpeed);
        weaponRune.projectileRange = Random.Range(minProjectileRange, maxProjectileRange);

        Destroy(itemObject);

        return weaponRune;
    }

    void ValidateLDTs()
    {
        damageTypeLDT.ValidateTable();
        runeEffectLDT.ValidateTable();
    }

    /// <summary>
    /// Unity calls this in the editor when inspector values change, so the tables are revalidated
    /// during editing.
    /// </summary>
    private void OnValidate()
    {
        ValidateLDTs();
    }
}
