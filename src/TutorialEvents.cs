/*
 * Exposes tutorial milestones as inspector events and keeps flags recording whether the player has
 * charged an attack or crafted an item. The Check methods subscribe to the attack system's and the
 * forge's events, so a flag can only turn true after its Check method has been called. EndTutorial
 * fades the camera out and then uses the portal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TutorialEvents : MonoBehaviour
{
    public UnityEvent OnReynardWakeUpEvent;
    public UnityEvent OnCombatRoomEnteredEvent;
    public UnityEvent OnRatDefeatedEvent;
    public UnityEvent OnCraftingRoomEnteredEvent;
    public UnityEvent OnShrineWeaponPickedUpEvent;
    public UnityEvent OnExitRoomEnteredEvent;
    public UnityEvent OnPlayerDefeatedEvent;

    #region references
    public Character reynard;
    public AttackSystem reynardsAttackSystem;
    public Forge forge;
    public Portal portal;
    #endregion
    
    private bool reynardKilledRat = false;
    public bool ReynardKilledRat
    {
        get => reynardKilledRat;
        set => reynardKilledRat = value;
    }

    public bool ReynardChargedAttack { get; set; }

    public void CheckIfReynardChargedAttack()
    {
        // Calling this twice adds the listener twice, which has no extra effect because the
        // listener only sets a flag.
        reynardsAttackSystem.OnAttackChargedEvent.AddListener(ReynardSuccessfullyChargedAttack);
    }

    private void ReynardSuccessfullyChargedAttack()
    {
        ReynardChargedAttack = true;
    }

    public bool ReynardItemCraftedSuccesfully { get; set; }

    public void CheckIfReynardCraftedAnItem()
    {
        forge.OnItemSuccessfullyCraftedEvent.AddListener(ReynardSuccessfullyCraftedAnItem);
    }

    private void ReynardSuccessfullyCraftedAnItem()
    {
        ReynardItemCraftedSuccesfully = true;
    }

    public void EndTutorial()
    {
        StartCoroutine(EndTutorialRoutine());
    }

    private IEnumerator EndTutorialRoutine()
    {
        yield return new WaitForSeconds(1f);
        // Yielding the fade routine waits for it to finish before the portal is used.
        yield return Singleton<CameraController>.Instance.FadeOutRoutine();
        portal.Interact(reynard);
    }
}
