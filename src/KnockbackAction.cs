/*
 * Applies a one-off knockback impulse and keeps the action running until the recovery time has
 * passed. Then it clears the knockback state on the movement system.
 */
using NodeCanvas.Framework;
using Pathfinding;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class KnockbackAction : ActionTask
{
    public BBParameter<Character> character;

    protected override void OnExecute()
    {
        // Pathfinding is switched off first so AIPath steering does not fight the impulse. This
        // action does not switch it back on.
        if(character.value.GetComponent<AIPath>() != null)
        {
            character.value.GetComponent<AIPath>().enabled = false;
        }
        // The force is knockDirection scaled by knockbackPower, applied once as an impulse.
        character.value.movementSystem.myRigidbody2D.AddForce((character.value.movementSystem.knockDirection * character.value.movementSystem.knockbackPower), ForceMode2D.Impulse);
    }

    protected override void OnUpdate()
    {
        // The deadline is measured from knockedBackTime, set elsewhere, not from when this action
        // started. E.g. knocked at 10.0 with a 0.5 recovery, it ends on the first frame at or
        // after 10.5.
        if (Time.time >= character.value.movementSystem.knockedBackTime + character.value.movementSystem.knockbackRecoveryDuration)
        {
            // Zeroing the power and clearing the flag let other actions, such as the navmesh
            // mover, resume.
            character.value.movementSystem.knockbackPower = 0;
            character.value.movementSystem.isUnderKnockbackEffect = false;
            EndAction(true);
        }
    }
}
