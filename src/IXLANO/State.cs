using UnityEngine;

namespace IXLANO
{
    /// <summary>
    /// Basic HFSM state, everything extends this
    /// </summary>
    public abstract class State : MonoBehaviour
    {
        /// <summary>
        /// Called by the owning FSM on entry, on each update and on exit.
        /// </summary>
        public abstract void OnStateEnter (FSM fsm);
        public abstract void OnStateUpdate (FSM fsm);
        public abstract void OnStateExit (FSM fsm);
    }
}
