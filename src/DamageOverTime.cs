/*
 * Implements a timed damage effect placed under the target's health system and added to
 * currentDOTEffects by CreateDamageOverTimeEffect. Its Start schedules the first tick one second
 * in, repeats every repeatTime when that is positive, and ends after the duration. Each tick deals
 * damage of the stored type through TakeDamage and may pass a copy to nearby characters found by
 * the spread sensor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DamageOverTime : TimedEffect
{
    public float damage;
    public DamageType damageType;

    public DamageOverTime() { }

    public static void CreateDamageOverTimeEffect(Character target, DamageType damageType, float damage, float duration, bool spread, bool stackable)
    {
        GameObject gameObject = new GameObject();
        gameObject.name = "DOT-" + damageType + "-" + damage + "-" + duration + "s";
        gameObject.gameObject.transform.SetParent(target.healthSystem.transform);
        gameObject.AddComponent<DamageOverTime>();
        gameObject.GetComponent<DamageOverTime>().InitData(target, damage, damageType, duration, spread, stackable);
        target.healthSystem.currentDOTEffects.Add(gameObject.GetComponent<DamageOverTime>());
    }

    public void InitData(Character target, float damage, DamageType damageType, float duration, bool spread, bool stackable)
    {
        this.target = target;
        this.damage = damage;
        this.damageType = damageType;
        this.duration = duration;
        this.spread = spread;
        this.stackable = stackable;
    }
    public override void Start()
    {
        StartEffect();
        // With duration 3 and repeatTime 1, ticks fall at 1, 2 and 3 s; the extra 0.1 s puts
        // EndEffect at 3.1 s, so the tick at 3 s still runs.
        startTime = 1;
        duration += 0.1f;
        if (repeatTime > 0)
        {
            InvokeRepeating("ApplyEffect", startTime, repeatTime);
        }
        else
        {
            Invoke("ApplyEffect", startTime);
        }
        Invoke("EndEffect", duration);
    }
    protected override void StartEffect()
    {
        if (target.healthSystem.immuneTo.Contains(damageType))
        {
            EndEffect();
            return;
        }
        // The count includes this effect, added by the factory before it starts, so a duplicate
        // means a second effect of the same damage type.
        if (IsSimilarEffectAlreadyApplied() && stackable == false)
        {
            EndEffect();
            return;
        }
        base.StartEffect();
        if (target.particleEffectSystem != null)
        {
            target.particleEffectSystem.ActivateDamageParticle(damageType);
        }
    }
    protected override void ApplyEffect()
    {
        if (target == null)
        {
            return;
        }
        target.healthSystem.TakeDamage(damage, damageType, null, ItemType.MeleeWeapon, true);
        if (target.particleEffectSystem != null)
        {
            target.particleEffectSystem.ActivateDamageParticle(damageType);
        }
        // Spreading is tried on every tick, and copies carry spread too, so the effect can pass on
        // from character to character.
        if (spread)
        {
            Spread();
        }
    }

    private void ApplyEffectAfterSecond()
    {
        StartCoroutine(ApplyEffectAfterSecondRoutine());
    }

    IEnumerator ApplyEffectAfterSecondRoutine()
    {
        yield return new WaitForSeconds(1f);
        ApplyEffect();
    }


    private void Spread()
    {
        // Random.Range with ints excludes 101, giving 0 to 100; values 0 to 19 skip the pass,
        // about 20 out of 101 ticks.
        if (target == null || target.healthSystem == null || target.healthSystem.spreadDamagePerceptionSensor == null || Random.Range(0, 101) < 20)
        {
            return;
        }

        foreach (GameObject detectedCharacterGO in target.healthSystem.spreadDamagePerceptionSensor.currentValidTargets)
        {
            if (detectedCharacterGO == null)
            {
                continue;
            }

            Character targetCharacter = detectedCharacterGO.GetComponent<Character>();
            if (targetCharacter.healthSystem.currentDOTEffects.Count == 0)
            {
                // The pass ends as soon as a character that had no damage-over-time effect
                // receives a copy.
                CreateDamageOverTimeEffect(targetCharacter, damageType, damage, duration, spread, stackable);
                return;
            }
            else if (stackable == false)
            {
                // When not stackable, meeting any character that already has an effect ends the
                // whole pass, so characters later in the list get nothing this tick.
                return;
            }
            else
            {
                // One new effect is created when no existing effect has the same type.
                if (!targetCharacter.healthSystem.currentDOTEffects.Any(effect => effect.damageType == damageType))
                {
                    CreateDamageOverTimeEffect(targetCharacter, damageType, damage, duration, spread, stackable);
                }
            }
        }
    }
    protected override void EndEffect()
    {
        // The particle is kept when another effect of the same damage type has more time left.
        if (IsSimilarEffectGonnaLastLonger() == false && target.particleEffectSystem != null)
        {
            target.particleEffectSystem.DeactivateDamageParticle(damageType);
        }
        target.healthSystem.currentDOTEffects.Remove(this);
        base.EndEffect();
    }

    private bool IsSimilarEffectAlreadyApplied()
    {
        int alreadyApplied = target.healthSystem.currentDOTEffects.Where(effect => effect.damageType == this.damageType).Count();
        if (alreadyApplied > 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    private bool IsSimilarEffectGonnaLastLonger()
    {
        int alreadyApplied = target.healthSystem.currentDOTEffects.Where(
                effect => effect != this && effect.damageType == this.damageType && effect.timeLeft > this.timeLeft).Count();
        if (alreadyApplied > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
