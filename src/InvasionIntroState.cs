/*
 * Placeholder state whose enter, update and exit hooks all do nothing.
 */
using IXLANO;

public class InvasionIntroState:State
{
    public override void OnStateEnter(FSM fsm){}
    public override void OnStateExit(FSM fsm){}
    public override void OnStateUpdate(FSM fsm){}
}
