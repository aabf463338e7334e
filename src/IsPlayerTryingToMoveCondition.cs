/*
 * Reports whether the player is pushing a movement axis past half deflection. It also records that
 * answer on the movement system.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("✫ IXLANO")]
public class IsPlayerTryingToMoveCondition : ConditionTask
{
    public BBParameter<Character> character;
    protected override bool OnCheck()
    {
        return CheckIfAnyMovementKeyPressed();
    }

    bool CheckIfAnyMovementKeyPressed()
    {
        // A raw axis reading beyond 0.5 in either direction counts, so 0.6 horizontal moves while
        // 0.3 on both axes does not.
        if(character.value.player.GetAxisRaw("Horizontal") > 0.5f || character.value.player.GetAxisRaw("Horizontal") < -0.5f || character.value.player.GetAxisRaw("Vertical") > 0.5f || character.value.player.GetAxisRaw("Vertical") < -0.5f)
        {
            // The flag is written on every check, so it follows the latest input.
            character.value.movementSystem.isMovingByItsWill = true;

            return true;
        }
        else
        {
            character.value.movementSystem.isMovingByItsWill = false;

            return false;
        }
    }
}
