/*
 * Runs the build phase between invasion waves: on entry it unlocks build slots, shows a standing
 * notice and plays the build music. When the next wave is flagged to start after time, it runs a
 * countdown that switches to the Wave state when it expires. Pressing Cancel with the inventory
 * and build shop closed skips straight to the Wave state. Leaving the state locks the slots again
 * and hides the notice.
 */
using IXLANO;
using UnityEngine;
using System.Collections;

public class InvasionBuildState:State
{
    InvasionFSM invasionFSM;
    Notification notification;
    Character player;

    public override void OnStateEnter(FSM fsm)
    {
        player = Singleton<PlayerController>.Instance.playerCharacter;
        invasionFSM = fsm.GetComponent<InvasionFSM>();

        notification = Singleton<NotificationController>.Instance.ShowNotification(NotificationType.Info, "Prepare defense...", 0, 0);

        Singleton<BuildController>.Instance.UnlockBuildSlots();
        Singleton<SoundController>.Instance.PlayBackgroundMusic(Singleton<GameController>.Instance.config.sounds.invasionBuildModeBackgroundMusic, fadeIn: false, fadeInDuration: 1f);
        // Reads waves[0], so the FSM must still hold at least one wave when this state is entered;
        // without the flag, only the Cancel input in this state moves on to the wave.
        if (invasionFSM.waves[0].startAfterTime)
        {
            StartCoroutine(StartCountdownToNextWave(invasionFSM.waves[0].timeBeforeWaveStart));
        }
    }

    public override void OnStateExit(FSM fsm)
    {
        Singleton<BuildController>.Instance.LockBuildSlots();
        Singleton<NotificationController>.Instance.HideNotification(notification);
    }

    public override void OnStateUpdate(FSM fsm)
    {
        if(player != null)
        {
            if (player.player.GetButton("Cancel") && !Singleton<InventoryController>.Instance.isInventoryOpened && !Singleton<BuildController>.Instance.isBuildShopOpened)
            {
                // Stops the countdown first so it cannot call ChangeState a second time later.
                StopAllCoroutines();
                Singleton<TimerController>.Instance.HideUI();
                invasionFSM.ChangeState(invasionFSM.stateByName[InvasionState.Wave]);
            }
        }
    }

    IEnumerator StartCountdownToNextWave(float timeTillNextWave)
    {
        Singleton<TimerController>.Instance.ShowUI();
        while (timeTillNextWave > 0)
        {
            timeTillNextWave -= Time.deltaTime;
            // Math.Round uses banker's rounding by default, so 3.4 shows as 3 and 2.5 shows as 2.
            Singleton<TimerController>.Instance.SetTimerText(System.Math.Round(timeTillNextWave, 0).ToString());
            yield return null;
        }
        Singleton<TimerController>.Instance.HideUI();
        invasionFSM.ChangeState(invasionFSM.stateByName[InvasionState.Wave]);
    }

    void StopCountdownToNextWave()
    {
        StopCoroutine("StartCountdownToNextWave");
        Singleton<TimerController>.Instance.HideUI();
    }
}
