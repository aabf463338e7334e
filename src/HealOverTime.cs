/*
 * Implements a timed heal effect, placed under the target's health system and added to
 * currentHOTEffects by CreateHealOverTimeEffect. ApplyEffect heals by a fixed amount through
 * HealForAmount, and when spread is set a copy is offered to nearby characters every second,
 * starting one second after the effect begins. Unlike the damage and movement effects, StartEffect
 * has no immunity check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HealOverTime : TimedEffect
{
    public float healAmount;
    public HealOverTime() { }

    public static void CreateHealOverTimeEffect(Character target, float healAmount, float duration, bool spread, bool stackable)
    {
        GameObject gameObject = new GameObject();
        // Appending the instance id makes each object's name distinct even for equal amount and
        // duration.
        gameObject.name = "HOT-" + healAmount + "-" + duration + "s_" + gameObject.GetInstanceID();
        gameObject.gameObject.transform.SetParent(target.healthSystem.transform);
        gameObject.AddComponent<HealOverTime>();
        gameObject.GetComponent<HealOverTime>().InitData(target, healAmount, duration, spread, stackable);
        target.healthSystem.currentHOTEffects.Add(gameObject.GetComponent<HealOverTime>());
    }

    public void InitData(Character target, float healAmount, float duration, bool spread, bool stackable)
    {
        this.target = target;
        this.healAmount = healAmount;
        this.duration = duration;
        this.spread = spread;
        this.stackable = stackable;
    }
    protected override void StartEffect()
    {
        // The count includes this effect, already added by the factory, so a duplicate is a second
        // heal with the same amount and duration.
        if (IsSimilarEffectAlreadyApplied() && stackable == false)
        {
            EndEffect();
            return;
        }
        base.StartEffect();
        target.particleEffectSystem.ActivateRestorationParticle(RestorationType.Health);
        if (spread)
        {
            // Copies carry spread as well, so healing can keep passing on each second.
            InvokeRepeating("Spread", 1f, 1f);
        }
    }
    protected override void ApplyEffect()
    {
        target.healthSystem.HealForAmount(healAmount);
        target.particleEffectSystem.DeactivateRestorationParticle(RestorationType.Health);
    }

    private void Spread()
    {
        target.healthSystem.spreadDamagePerceptionSensor.currentValidTargets.ForEach(detectedCharacterGO =>
        {
            Character targetCharacter = detectedCharacterGO.GetComponent<Character>();
            if (targetCharacter.healthSystem.currentHOTEffects.Count == 0)
            {
                // Every character with no heal effect gets a copy, with no limit per pass.
                CreateHealOverTimeEffect(targetCharacter, healAmount, duration, spread, stackable);
            }
            else if (stackable == false)
            {
                // Returning from the lambda skips only the current character; ForEach still visits
                // the rest.
                return;
            }
            else
            {
                // This match uses heal amount alone, unlike the duplicate checks, which also
                // compare duration.
                if (!targetCharacter.healthSystem.currentHOTEffects.Any(effect => effect.healAmount == healAmount))
                {
                    CreateHealOverTimeEffect(targetCharacter, healAmount, duration, spread, stackable);
                }
            }
        });
    }
    protected override void EndEffect()
    {
        // The particle is kept when another heal with equal amount and duration has more time
        // left.
        if (IsSimilarEffectGonnaLastLonger() == false)
        {
            target.particleEffectSystem.DeactivateRestorationParticle(RestorationType.Health);
        }
        target.healthSystem.currentHOTEffects.Remove(this);
        base.EndEffect();
    }

    private bool IsSimilarEffectAlreadyApplied()
    {
        // Names carry the instance id, so effects are matched by heal amount and duration.
        int alreadyApplied = target.healthSystem.currentHOTEffects.Where(effect => effect.healAmount == this.healAmount && effect.duration == this.duration).Count();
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
        int alreadyApplied = target.healthSystem.currentHOTEffects.Where(
                effect => effect != this && effect.healAmount == this.healAmount && effect.duration == this.duration && effect.timeLeft > this.timeLeft).Count();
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
