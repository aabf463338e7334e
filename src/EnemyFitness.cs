/*
 * Scores an enemy's difficulty from its four trait categories and, when the component starts,
 * applies random stat boosts for each buff in its list. GetEnemyDifficulty reads the per-trait
 * scores from the EnemyDifficutlySO in the GameController config and adds them. ApplyEnemyBuffs
 * draws each boost from minAndMaxBuffBoostPerBuffType and writes it straight into the sibling
 * Character's health, attack or movement systems. RecolorEnemyBasedOnItsBuffs tints the
 * SpriteRenderer with a blend of the configured colour for each buff.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using static Definitions;

public class EnemyFitness : SerializedMonoBehaviour
{
    /// <summary>
    /// Holds the last sum computed by GetEnemyDifficulty and is overwritten on every read of
    /// EnemyDifficulty.
    /// </summary>
    int enemyDifficulty = default;
    /// <summary>
    /// Recomputes on each access, so changes to the trait fields or the config show up at once.
    /// </summary>
    public int EnemyDifficulty => GetEnemyDifficulty();
    public int bonusDifficulty = default;

    public EnemyHealthType enemyHealthType;
    public EnemyMovementType enemyMovementType;
    public EnemyMovementSpeedType enemyMovementSpeedType;
    public EnemyBehaviourType enemyBehaviourType;

    /// <summary>
    /// Applied in list order. A type listed twice is processed twice: health, damage and speed
    /// boosts stack, but the regeneration rate is replaced.
    /// </summary>
    public List<EnemyBuffType> enemyBuffs;

    /// <summary>
    /// For each buff, x is the lower bound and y the upper bound passed to Random.Range. A buff
    /// type missing here throws KeyNotFoundException when that buff is applied.
    /// </summary>
    public Dictionary<EnemyBuffType, Vector2> minAndMaxBuffBoostPerBuffType = new Dictionary<EnemyBuffType, Vector2>
    {
        { EnemyBuffType.DamageBuff, new Vector2(0, 1f) },
        { EnemyBuffType.MaxHealthBuff, new Vector2(0, 1f) },
        { EnemyBuffType.RegenHealthBuff, new Vector2(0, 1f) },
        { EnemyBuffType.MovementSpeedBuff, new Vector2(0, 1f) },
    };

    /// <summary>
    /// Buffs are applied once, at Start. Each further call to ApplyEnemyBuffs adds another round of
    /// boosts.
    /// </summary>
    private void Start()
    {
        ApplyEnemyBuffs();
    }

    /// <summary>
    /// Starts enemyBuffs as an empty list so a fresh component has no buffs rather than a null
    /// list.
    /// </summary>
    public EnemyFitness()
    {
        enemyBuffs = new List<EnemyBuffType>();
    }

    public int GetEnemyDifficulty()
    {
        // Each dictionary must contain the enemy's current value or the indexer throws. For
        // example, scores of 2, 1, 3 and 4 give a difficulty of 10.
        enemyDifficulty = Singleton<GameController>.Instance.config.enemyDifficutlySO.difficultyByEnemyHealthType[enemyHealthType] +
            Singleton<GameController>.Instance.config.enemyDifficutlySO.difficultyByEnemyMovementType[enemyMovementType] +
            Singleton<GameController>.Instance.config.enemyDifficutlySO.difficultyByEnemyMovementSpeedType[enemyMovementSpeedType] +
            Singleton<GameController>.Instance.config.enemyDifficutlySO.difficultyByEnemyBehaviourType[enemyBehaviourType];

        return enemyDifficulty;
    }

    public void ApplyEnemyBuffs()
    {
        // With no buffs there is nothing to do, so the Character lookup is skipped as well.
        if(enemyBuffs == null || enemyBuffs.Count <= 0)
        {
            return;
        }
        //Here prepare attribute refrence

        Character enemyCharacter = this.GetComponent<Character>();

        // Without a Character there are no systems to boost, so the whole list is ignored.
        if(enemyCharacter == null)
        {
            return;
        }

        for (int i = 0; i < enemyBuffs.Count; i++)
        {
            switch(enemyBuffs[i])
            {
                // When a case finds its system missing, it returns from the whole method rather
                // than just leaving the case, so buffs later in the list are left unapplied.
                case EnemyBuffType.MaxHealthBuff:
                    //Make sure that enemy have healthSystem to boost
                    //If not cancel this.
                    if(enemyCharacter.healthSystem == null)
                    {
                        return;
                    }

                    //Generate boost, and add it to the enemy
                    float generatedMaxHealthBoost = UnityEngine.Random.Range(minAndMaxBuffBoostPerBuffType[EnemyBuffType.MaxHealthBuff].x, minAndMaxBuffBoostPerBuffType[EnemyBuffType.MaxHealthBuff].y);

                    // For example, MaxHealth 10 and a roll of 0.4 give 10.4, and CurrentHealth is
                    // then set to 10.4, so the boost also refills health.
                    enemyCharacter.healthSystem.MaxHealth += generatedMaxHealthBoost;

                    //Restore updated health
                    enemyCharacter.healthSystem.CurrentHealth = enemyCharacter.healthSystem.MaxHealth;

                    break;

                case EnemyBuffType.RegenHealthBuff:
                    //Make sure that enemy have healthSystem to boost
                    //If not cancel this.
                    if (enemyCharacter.healthSystem == null)
                    {
                        return;
                    }

                    //Generate boost, and add it to the enemy
                    float generatedRegenHealthBoost = UnityEngine.Random.Range(minAndMaxBuffBoostPerBuffType[EnemyBuffType.RegenHealthBuff].x, minAndMaxBuffBoostPerBuffType[EnemyBuffType.RegenHealthBuff].y);

                    // Regeneration is switched on with a one-second tick, and the rolled value
                    // replaces any earlier rate instead of adding to it.
                    enemyCharacter.healthSystem.canAutoRegenerateHealth = true;
                    enemyCharacter.healthSystem.healthRegenerationTick = 1f;
                    enemyCharacter.healthSystem.healthRegenerationPerSecond = generatedRegenHealthBoost;
                    break;

                case EnemyBuffType.DamageBuff:
                    //Make sure that enemy have attackSystem to boost
                    //If not cancel this.
                    if (enemyCharacter.attackSystem == null)
                    {
                        return;
                    }

                    //Generate boost, and add it to the enemy
                    float generatedDamageBoost = UnityEngine.Random.Range(minAndMaxBuffBoostPerBuffType[EnemyBuffType.DamageBuff].x, minAndMaxBuffBoostPerBuffType[EnemyBuffType.DamageBuff].y);

                    //Add damage boost on different type of enemies (we don't cover void damage because it's special)
                    if(enemyCharacter.attackSystem.equipedMeleeWeapon != null)
                    {
                        if(enemyCharacter.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>() != null)
                        {
                            // Only the first rune slot gets the boost, so each weapon needs at
                            // least one entry in baseWeaponRunesSlots. The same roll goes to the
                            // melee, ranged and special weapons alike.
                            enemyCharacter.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].m_damage += generatedDamageBoost;

                            // When randomDamage is set, minDamage and maxDamage shift by the same
                            // amount, so the range keeps its width: 3–5 with a 0.5 boost becomes
                            // 3.5–5.5.
                            if(enemyCharacter.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].randomDamage)
                            {
                                enemyCharacter.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].minDamage += generatedDamageBoost;
                                enemyCharacter.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].maxDamage += generatedDamageBoost;
                            }

                        }
                    }

                    // A missing weapon, or one without a Weapon component, is skipped while the
                    // other weapons are still boosted.
                    if (enemyCharacter.attackSystem.equipedRangedWeapon != null)
                    {
                        if (enemyCharacter.attackSystem.equipedRangedWeapon.GetComponent<Weapon>() != null)
                        {
                            enemyCharacter.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].m_damage += generatedDamageBoost;

                            if (enemyCharacter.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].randomDamage)
                            {
                                enemyCharacter.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].minDamage += generatedDamageBoost;
                                enemyCharacter.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].maxDamage += generatedDamageBoost;
                            }
                        }
                    }

                    if (enemyCharacter.attackSystem.equipedSpecialWeapon != null)
                    {
                        if (enemyCharacter.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>() != null)
                        {
                            enemyCharacter.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].m_damage += generatedDamageBoost;

                            if (enemyCharacter.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].randomDamage)
                            {
                                enemyCharacter.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].minDamage += generatedDamageBoost;
                                enemyCharacter.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0].maxDamage += generatedDamageBoost;
                            }
                        }
                    }


                    break;

                case EnemyBuffType.MovementSpeedBuff:
                    //Make sure that enemy have movementSystem to boost
                    //If not cancel this.
                    if (enemyCharacter.movementSystem == null)
                    {
                        return;
                    }

                    //Generate boost, and add it to the enemy
                    float generatedMovementSpeedBoost = UnityEngine.Random.Range(minAndMaxBuffBoostPerBuffType[EnemyBuffType.MovementSpeedBuff].x, minAndMaxBuffBoostPerBuffType[EnemyBuffType.MovementSpeedBuff].y);

                    // The boost is added to the current m_moveSpeed, so with the default bounds
                    // the speed rises by at most 1.
                    enemyCharacter.movementSystem.m_moveSpeed += generatedMovementSpeedBoost;

                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Collects one colour per buff from the config's colorByEnemyBuff and sets their blend from
    /// Utility.CombineColors as the sprite tint.
    /// </summary>
    private void RecolorEnemyBasedOnItsBuffs()
    {
        if(enemyBuffs == null)
        {
            return;
        }
        
        SpriteRenderer enemySpriteRenderer = this.GetComponent<SpriteRenderer>();

        if(enemySpriteRenderer == null)
        {
            return;
        }

        List<Color> buffColors = new List<Color>();

        // A buff with no entry in colorByEnemyBuff throws here.
        enemyBuffs.ForEach(buff => buffColors.Add(Singleton<GameController>.Instance.config.colorByEnemyBuff[buff]));
        //Recolor enemy with spriteRenderer
        enemySpriteRenderer.color = Utility.CombineColors(buffColors.ToArray());
    }
}
