using UnityEngine;

// Classes from here need to be initialized trough CreateEffect methods
public enum MovementManipulationType
{
    /// <summary>
    /// Kinds of movement change. CreateChangeMovementSpeedEffect only assigns Stun, Slow and Haste.
    /// </summary>
    PartialMovePrevent,
    CompleteMovePrevent,
    Slow,
    Haste,
    Stun
}
