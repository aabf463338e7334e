/*
 * Chooses a target for the character and keeps it in the blackboard target. Outside the Invasion
 * game state, a target that is already set is kept and only revalidated. Otherwise the skin, eye
 * and ear sensors are asked in that order for a nearest target. During Invasion the nearest target
 * across all sensors replaces the stored one on every check. Each route ends in
 * IsDetectedTargetValid, which can clear the target again.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine;

[Category("✫ IXLANO")]
public class IsDetectingTargetCondition : ConditionTask
{
    public BBParameter<Character> character;
    public BBParameter<GameObject> target;

    /// <summary>
    /// Character component of the latest target, cached by the validity check.
    /// </summary>
    Character targetCharacter;

    protected override bool OnCheck()
    {
        return IsDetectingTarget();
    }

    bool IsDetectingTarget()
    {
        if(Singleton<GameController>.Instance.currentGameState != GameState.Invasion)
        {
            if(target.value != null)
            {
                return IsDetectedTargetValid();
            }

            // The first sensor with a nearest target wins, so a skin contact is used even when the
            // eye sensor sees something else.
            if (character.value.perceptionSystem.skinSensor.CurrentNearestTarget != null)
            {
                target.value = character.value.perceptionSystem.skinSensor.CurrentNearestTarget;

                return IsDetectedTargetValid();
            }

            if (character.value.perceptionSystem.eyeSensor.CurrentNearestTarget != null)
            {
                target.value = character.value.perceptionSystem.eyeSensor.CurrentNearestTarget;

                return IsDetectedTargetValid();
            }

            if (character.value.perceptionSystem.earSensor.CurrentNearestTarget != null)
            {
                target.value = character.value.perceptionSystem.earSensor.CurrentNearestTarget;

                return IsDetectedTargetValid();
            }
        }
        else
        {
            target.value = character.value.perceptionSystem.NearestTargetFromAllSensors;
        }

        // Reached when no sensor found anything, or during Invasion. With a null target this
        // returns false.
        return IsDetectedTargetValid();
    }

    /// <summary>
    /// A target whose Character is marked invisible is dropped, and the check fails. A target with
    /// no Character component stays valid, because targetCharacter is then null.
    /// </summary>
    bool IsDetectedTargetValid()
    {
        if(target.value != null) { targetCharacter = target.value.GetComponent<Character>(); }

        if(target.value != null && targetCharacter != null && targetCharacter.isInvisible)
        {
            target.value = null;

            return false;
        }

        if(target.value != null)
        {
            return true;
        }
        else
        {
            target.value = null;

            return false;
        }
    }
}
