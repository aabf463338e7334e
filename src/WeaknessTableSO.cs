/*
 * A weakness table asset for one health type that maps each damage type to a damage multiplier. On
 * each editor validation, damage types missing from the map are added with 1.0, so a new enum
 * member starts at normal damage.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Difficulty/WeaknessTable")]
public class WeaknessTableSO : SerializedScriptableObject
{
    public HealthType healthType;

    [InfoBox(" 1 = normal \n 1.1 = 10%+ \n 0.9 = 10%-", InfoMessageType.Info)]
    [DictionaryDrawerSettings(KeyLabel = "Damage Type", ValueLabel = "Damage koeficient", DisplayMode = DictionaryDisplayOptions.OneLine, IsReadOnly = false)]
    public Dictionary<DamageType, float> damageByDamageType = new Dictionary<DamageType, float>(); 

    private void OnValidate()
    {
        InitWeaknessElements();
    }

    private void InitWeaknessElements()
    {
        // Existing entries are left untouched: a value of 1.5 stays, and only absent damage types
        // get 1.0.
        foreach (DamageType damageType in System.Enum.GetValues(typeof(DamageType)))
        {
            if (damageByDamageType.ContainsKey(damageType))
            {
                continue;
            }
            damageByDamageType.Add(damageType, 1.0f);
        }
    }
}

/// <summary>
/// Pairs one damage type with a multiplier kept between 0 and 2 in the inspector; the constructor
/// sets only the type, so the multiplier starts at 1.0.
/// </summary>
[System.Serializable]
public class WeaknessElement
{
    [DisableInEditorMode]
    public DamageType weakAgainstDamageType;

    [MinValue(0), MaxValue(2)]
    public float damageMultiplier = 1.0f;

    public WeaknessElement(DamageType damageType)
    {
        weakAgainstDamageType = damageType;
    }
}
