/*
 * Writes a random unit direction to a blackboard vector and succeeds. Both components are drawn
 * from −1 to 1 and then normalized.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class SetRandomMoveDirectionAction : ActionTask{
    public BBParameter<Vector2> direction;

    protected override void OnExecute(){
        direction.value = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
        EndAction(true);
    }
}
