/*
 * Succeeds when the player presses Interact this frame while an interactable item is available and
 * no cutscene is playing.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("✫ IXLANO")]
public class IsPlayerTryingToInteractWithAnItem : ConditionTask
{
    public BBParameter<Character> character;
    protected override bool OnCheck()
    {
        return CheckIfInteractionIsAvailable();
    }

    bool CheckIfInteractionIsAvailable()
    {
        // The interact item is checked for null before its Interactable flag is read. The button
        // press and cutscene state are tested only after both item checks pass.
        if (character.value.interactSystem.interactItem != null && character.value.interactSystem.interactItem.Interactable && character.value.player.GetButtonDown("Interact") && !Singleton<CutsceneController>.Instance.IsPlayingCutscene)
        {
            return true;
        }

        return false;
    }
}
