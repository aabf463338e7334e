/*
 * Holds the data shared by runes: removal and cost settings, the rune type, and effect parameters
 * that derived runes read when triggered.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class Rune : Item
{
    [BoxGroup("Rune")]
    public bool removable = true;
    [BoxGroup("Rune")]
    public float staminaCost;
    [BoxGroup("Rune")]
    public float healthCost;
    [BoxGroup("Rune")]
    public RuneType runeType;

    [BoxGroup("Rune Effect")]
    public RuneEffect effectType;
    [BoxGroup("Rune Effect")]
    public float chanceOfEffect;
    [BoxGroup("Rune Effect")]
    public bool stackable;
    [BoxGroup("Rune Effect")]
    public bool spread;
    [BoxGroup("Rune Effect")]
    public float runeEffectPower;
    [BoxGroup("Rune Effect")]
    public float runeEffectDuration;


    /// <summary>
    /// Does nothing here; ArmorRune overrides it to start slow or damage-over-time effects.
    /// </summary>
    public virtual void ApplyEffect(Character targetCharacter)
    {
        
    }
}
