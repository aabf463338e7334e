/*
 * Checks a list of button names on the character's player input and succeeds if any one of them
 * matches the chosen press type. Several bindings can therefore trigger the same branch.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using System.Collections.Generic;
using UnityEngine;

[Category("✫ IXLANO")]
public class CheckMultipleButtonInputCondition : ConditionTask
{
    public PressTypes pressType;
    public BBParameter<Character> myCharacter;
    [RequiredField] public BBParameter<List<string>> buttons;

    protected override bool OnCheck()
    {
        // A missing character or a missing button list makes the check fail. An empty list also
        // ends in false, because no loop body runs.
        if (myCharacter.value == null || buttons.value == null) { return false; }

        if (pressType == PressTypes.Down)
        {
            // Each loop returns at the first match. With buttons Fire1 and Fire2 and Down
            // selected, pressing Fire2 this frame gives true even when Fire1 is idle.
            foreach (string btn in buttons.value)
            {
                if (myCharacter.value.player.GetButtonDown(btn)) return true;
            }
        }

        if (pressType == PressTypes.Up)
        {
            foreach (string btn in buttons.value)
            {
                if (myCharacter.value.player.GetButtonUp(btn)) return true;
            }
        }

        if (pressType == PressTypes.Check)
        {
            foreach (string btn in buttons.value)
            {
                if (myCharacter.value.player.GetButton(btn)) return true;
            }
        }

        return false;
    }
}
