/*
 * Marks a cutscene as playing and fires OnCutsceneTriggered the first time an object tagged Player
 * enters this trigger collider.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Can start and trigger cutscenes
/// </summary>
public class Cutscene : MonoBehaviour
{
    public UnityEvent OnCutsceneTriggered;

    public bool cutsceneAlreadyTriggerd;

    private void OnTriggerEnter2D(Collider2D target)
    {
        if (target.CompareTag("Player"))
        {
            TriggerCutscene();
        }
    }

    /// <summary>
    /// Starts cutscene
    /// </summary>
    private void TriggerCutscene()
    {
        if (!this.cutsceneAlreadyTriggerd)
        {
            Singleton<CutsceneController>.Instance.IsPlayingCutscene = true;
            this.OnCutsceneTriggered.Invoke();
        }

        // The flag is set after the check, so later entries do nothing; setting it in the
        // inspector beforehand stops the cutscene from ever firing.
        this.cutsceneAlreadyTriggerd = true;
    }
}
