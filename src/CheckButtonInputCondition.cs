/*
 * Tests one named input button on the character's own player input for a pressed, released or held
 * state. The result lets the behaviour graph branch on that input.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

[Category("✫ IXLANO")]
public class CheckButtonInputCondition : ConditionTask
{
    public PressTypes pressType;
    public BBParameter<Character> myCharacter;

    [RequiredField]
    public BBParameter<string> buttonName = "Fire1";

    /// <summary>
    /// Text shown for the node in the graph editor, such as "Down Fire1".
    /// </summary>
    protected override string info
    {
        get
        {
            return pressType.ToString() + " " + buttonName;
        }

    }

    protected override bool OnCheck()
    {
        // Without a character there is no player input to query, so the check logs a message and
        // fails.
        if(myCharacter.value == null) { UnityEngine.Debug.Log("No character detected"); return false; }

        // Down and Up report only the frame the button changes state, while Check reports every
        // frame it is held.
        if (pressType == PressTypes.Down)
            return myCharacter.value.player.GetButtonDown(buttonName.value);

        if (pressType == PressTypes.Up)
            return myCharacter.value.player.GetButtonUp(buttonName.value);

        if (pressType == PressTypes.Check)
            return myCharacter.value.player.GetButton(buttonName.value);

        return false;
    }
}
