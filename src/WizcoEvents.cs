/*
 * Fires OnGameAlreadyWon at Start when the current player profile records at least one win.
 */
using UnityEngine;
using static Definitions;
using PixelCrushers.DialogueSystem;
using UnityEngine.Events;

public class WizcoEvents : MonoBehaviour
{
    public UnityEvent OnGameAlreadyWon;

    private void Start()
    {
        if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.wins > 0)
        {
            this.OnGameAlreadyWon.Invoke();
        }
    }
}
