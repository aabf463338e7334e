/*
 * Reports the movement system's knockback flag as the condition result.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;

[Category("✫ IXLANO")]
public class IsUnderKnockbackEffect : ConditionTask
{
    public BBParameter<Character> character;

    protected override bool OnCheck()
    {
        return character.value.movementSystem.isUnderKnockbackEffect;
    }

}
