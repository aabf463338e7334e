/*
 * Stops a rigidbody by setting its velocity to zero and succeeds at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class SetVelocityToZeroAction : ActionTask{
    public BBParameter<Rigidbody2D> myRigidbody;

    protected override void OnExecute(){
        myRigidbody.value.velocity = Vector2.zero;
        EndAction(true);
    }
}
