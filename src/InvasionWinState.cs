/*
 * Ends an invasion in victory: entry shows two achievement notices, unblocks the path to the next
 * level and calls SellAllBuildings; exit and update do nothing.
 */
using IXLANO;

public class InvasionWinState : State
{
    Notification notification;

    public override void OnStateEnter(FSM fsm)
    {
        notification = Singleton<NotificationController>.Instance.ShowNotification(NotificationType.Achivement, "You've defeated all the enemies!", 5f, 0f);
        // Overwrites the field, so only the second notice is kept.
        notification = Singleton<NotificationController>.Instance.ShowNotification(NotificationType.Achivement, "Proceed to next area!", 5f, 5.5f);

        SingletonOdin<InvasionController>.Instance.UnblockThePathToNextLevel();
        Singleton<BuildController>.Instance.SellAllBuildings();
    }

    public override void OnStateExit(FSM fsm) { }

    public override void OnStateUpdate(FSM fsm) { }
}
