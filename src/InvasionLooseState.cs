/*
 * Ends the run on a loss: entering the state deletes saved games, switches to game-over music and
 * opens the run-end screen titled GAME OVER; exit and update do nothing.
 */
using IXLANO;
using UnityEngine;

public class InvasionLooseState : State
{
    InvasionFSM invasionFSM;
    Notification notification;

    public override void OnStateEnter(FSM fsm)
    {
        invasionFSM = fsm.GetComponent<InvasionFSM>();

        Singleton<SaveLoadController>.Instance.DeleteSaveGames();
        Singleton<SoundController>.Instance.PlayBackgroundMusic(Singleton<GameController>.Instance.config.sounds.gameoverMusic, fadeIn: false, fadeInDuration: 1f);
        Singleton<PauseController>.Instance.ShowRunEndScreen("GAME OVER", false);
    }

    public override void OnStateExit(FSM fsm)
    {
    }

    public override void OnStateUpdate(FSM fsm){}
}
