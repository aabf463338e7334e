/*
 * An asset made from the Difficulty/WeaknessSystem menu that gathers weakness data: a default
 * weakness table, particle sprite lists per effect, and Odin-serialized dictionaries giving each
 * health type a weakness table and color, and each damage type a color and rune effect.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Difficulty/WeaknessSystem")]
public class WeaknessSystemSO : SerializedScriptableObject
{
    public WeaknessTableSO defaultWeaknessTable;

    public List<Sprite> fireParticles;

    public List<Sprite> iceParticles;

    public List<Sprite> acidParticles;

    public List<Sprite> poisonParticles;

    public List<Sprite> healParticles;

    public List<Sprite> hasteParticles;

    public List<Sprite> slowParticles;

    public List<Sprite> stunParticles;

    public List<Sprite> staminaRestoreParticles;

    public List<Sprite> chargeParticles;

    [DictionaryDrawerSettings(DisplayMode = DictionaryDisplayOptions.OneLine, KeyLabel = "Health Type", ValueLabel = "Has Weakness Table")]
    public Dictionary<HealthType, WeaknessTableSO> weaknessTableByHealthType = new Dictionary<HealthType, WeaknessTableSO>();

    [DictionaryDrawerSettings(DisplayMode = DictionaryDisplayOptions.OneLine, KeyLabel = "Health Type", ValueLabel = "Has Color")]
    public Dictionary<HealthType, Color> colorByHealthType = new Dictionary<HealthType, Color>();

    [DictionaryDrawerSettings(DisplayMode = DictionaryDisplayOptions.OneLine, KeyLabel = "Damage Type", ValueLabel = "Has Color")]
    public Dictionary<DamageType, Color> colorByDamageType = new Dictionary<DamageType, Color>();

    [DictionaryDrawerSettings(DisplayMode = DictionaryDisplayOptions.OneLine, KeyLabel = "Name", ValueLabel = "Of Rune Effect")]
    public Dictionary<DamageType, RuneEffect> runeEffectByDamageType = new Dictionary<DamageType, RuneEffect>();
}
