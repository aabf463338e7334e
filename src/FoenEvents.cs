/*
 * On Awake, lets each date-specific object enable itself if its condition holds. On Start, fires
 * OnGameAlreadyWon when the current player profile has at least one win.
 */
using System.Collections.Generic;
using UnityEngine;
using static Definitions;
using PixelCrushers.DialogueSystem;
using UnityEngine.Events;

public class FoenEvents : MonoBehaviour
{
    public UnityEvent OnGameAlreadyWon;

    public List<EnableOnDate> dateSpecificGOs;

    private void Start()
    {
        if(Singleton<PlayerProfileController>.Instance.currentPlayerProfile.wins > 0)
        {
            this.OnGameAlreadyWon.Invoke();
        }
    }

    private void Awake()
    {
        if (dateSpecificGOs != null && dateSpecificGOs.Count > 0)
        {
            dateSpecificGOs.ForEach(go => go.EnableIfConditionMet());
        }
    }
}
