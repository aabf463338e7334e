/*
 * Opens an invasion: entry locks build slots and sets a stamina regeneration bonus of 100. It also
 * starts a scripted sequence that shows two notices, refreshes the wave display and then hands
 * over to the Build state.
 */
using IXLANO;
using UnityEngine;
using System.Collections;

public class InvasionStartState : State
{
    InvasionFSM invasionFSM;
    Notification notification;

    public override void OnStateEnter(FSM fsm)
    {
        invasionFSM = fsm.GetComponent<InvasionFSM>();

        invasionFSM.StartCoroutine(TextStuff());
        Singleton<BuildController>.Instance.LockBuildSlots();
        Singleton<PlayerController>.Instance.playerCharacter.staminaSystem.staminaRegenerationPerSecondBonus = 100;
    }

    public override void OnStateUpdate(FSM fsm){}
    public override void OnStateExit(FSM fsm){}

    IEnumerator TextStuff()
    {
        yield return new WaitForSeconds(3.5f);
        Singleton<NotificationController>.Instance.ShowNotification(NotificationType.Info, invasionFSM.waves.Count + " Waves of Enemies are invading!", 3f, 0f);
        invasionFSM.UpdateWaveUI();
        yield return new WaitForSeconds(4);
        Singleton<NotificationController>.Instance.ShowNotification(NotificationType.Info, "Defend the exit at all costs!", 3f, 0f);
        yield return new WaitForSeconds(4);
        // The three waits add up to 11.5 seconds from entry before the Build state begins.
        invasionFSM.ChangeState(invasionFSM.stateByName[InvasionState.Build]);
    }
}
