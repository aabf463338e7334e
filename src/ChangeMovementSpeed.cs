/*
 * Implements a timed movement-speed modifier placed as a child object of the target's movement
 * system. CreateChangeMovementSpeedEffect classifies the coefficient, builds the object,
 * initializes it and adds it to currentMovementEffects, returning early when the target or its
 * movement system is null. StartEffect, ApplyEffect and EndEffect override the TimedEffect hooks
 * to check immunity and duplicates, write the speed coefficient, and manage the movement particle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChangeMovementSpeed : TimedEffect
{
    public float speedChangeK;
    public MovementManipulationType movementManipulationType;

    public static void CreateChangeMovementSpeedEffect(Character target, float speedChangeK, float duration)
    {
        if (target == null || target.movementSystem == null)
        {
            return;
        }

        // Classification example: 0 gives Stun, 0.75 gives Slow, 1.1 gives Haste; a negative value
        // matches no test and keeps the Haste default.
        MovementManipulationType movementManipulationType = MovementManipulationType.Haste;

        if (speedChangeK == 0)
        {
            movementManipulationType = MovementManipulationType.Stun;
        }
        if (speedChangeK < 1f && speedChangeK > 0)
        {
            movementManipulationType = MovementManipulationType.Slow;
        }
        if (speedChangeK >= 1f)
        {
            movementManipulationType = MovementManipulationType.Haste;
        }

        GameObject gameObject = new GameObject();
        // Names the object after type, coefficient and duration, for example SLOW-0.75-0.5s.
        gameObject.name = movementManipulationType.ToString().ToUpper() + "-" + speedChangeK + "-" + duration + "s";
        gameObject.gameObject.transform.SetParent(target.movementSystem.transform);
        gameObject.AddComponent<ChangeMovementSpeed>();
        gameObject.GetComponent<ChangeMovementSpeed>().InitData(target, movementManipulationType, speedChangeK, duration);
        target.movementSystem.currentMovementEffects.Add(gameObject.GetComponent<ChangeMovementSpeed>());
    }


    protected void InitData(Character target, MovementManipulationType movementManipulationType, float speedChangeK, float duration)
    {
        this.target = target;
        this.movementManipulationType = movementManipulationType;
        this.speedChangeK = speedChangeK;
        this.duration = duration;
    }
    protected override void StartEffect()
    {
        if (target.movementSystem.immuneTo.Contains(movementManipulationType))
        {
            EndEffect();
            return;
        }
        // The count includes this effect, already added by the factory, so only a second effect of
        // the same type counts as a duplicate.
        if (IsSimilarEffectAlreadyApplied() && stackable == false)
        {
            EndEffect();
            return;
        }
        base.StartEffect();
        if (target.particleEffectSystem != null)
        {
            target.particleEffectSystem.ActivateMovementParticle(movementManipulationType);
        }
        if (spread)
        {
            // Spreading is attempted every second, starting one second after the effect begins.
            InvokeRepeating("Spread", 1f, 1f);
        }
    }
    protected override void ApplyEffect()
    {
        if (target == null || target.movementSystem.immuneTo.Contains(movementManipulationType))
        {
            EndEffect();
            return;
        }
        // The coefficient is written directly, so the target's speed multiplier holds whatever the
        // most recently applied effect wrote.
        target.movementSystem.m_moveSpeedK = speedChangeK;
        if (target.particleEffectSystem != null)
        {
            target.particleEffectSystem.ActivateMovementParticle(movementManipulationType);
        }
    }

    private void Spread()
    {
        // As with the DOT and HOT, only characters carrying no movement effect receive a copy.
        target.healthSystem.spreadDamagePerceptionSensor.currentValidTargets.ForEach(detectedCharacterGO =>
        {
            Character targetCharacter = detectedCharacterGO.GetComponent<Character>();
            if (targetCharacter.movementSystem.currentMovementEffects.Count == 0)
            {
                // Copies take the full duration and the same coefficient, but the factory sets
                // neither spread nor stackable on them.
                CreateChangeMovementSpeedEffect(targetCharacter, speedChangeK, duration);
            }
        });
    }
    protected override void EndEffect()
    {
        if (target != null)
        {
            // The particle stays active when another effect of the same type has more time left.
            if (IsSimilarEffectGonnaLastLonger() == false)
            {
                if (target.particleEffectSystem != null)
                {
                    target.particleEffectSystem.DeactivateMovementParticle(movementManipulationType);
                }
            }

            target.movementSystem.currentMovementEffects.Remove(this);
            target.movementSystem.m_moveSpeedK = 1f;
        }
        base.EndEffect();
    }

    private bool IsSimilarEffectAlreadyApplied()
    {
        int alreadyApplied = target.movementSystem.currentMovementEffects.Where(effect => effect.movementManipulationType == this.movementManipulationType).Count();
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
        // Adding Time.time to both sides cancels out, so this compares timeLeft values; with 0.2 s
        // left here and 0.5 s on another Slow, it returns true.
        int alreadyApplied = target.movementSystem.currentMovementEffects.Where(
                effect => effect != this && effect.movementManipulationType == this.movementManipulationType && Time.time + effect.timeLeft > (Time.time + this.timeLeft)).Count();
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
