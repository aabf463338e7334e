/*
 * Treats the character as having no health when its current health drops below 0.01.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;

[Category("✫ IXLANO")]
public class HasNoHealthLeft : ConditionTask
{
    public BBParameter<Character> character;

    protected override bool OnCheck()
    {
        // The small threshold counts tiny leftovers as empty, so 0.005 health gives true while
        // 0.02 gives false.
        return character.value.healthSystem.CurrentHealth < 0.01f;
    }

}
