/*
 * Turns a target object so its up axis points along a rigidbody's current velocity, then succeeds
 * after a single update.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class RotateTowardsMovementDirectionAction : ActionTask{
    public BBParameter<Rigidbody2D> myRigidbody2D;
    public BBParameter<GameObject> targetObject;

    protected override void OnUpdate(){
        RotateTowardsMovement();
    }

    private void RotateTowardsMovement(){
        Vector2 velocity = myRigidbody2D.value.velocity;

        // A zero velocity is skipped, so a body at rest keeps its last facing instead of taking a
        // zero up vector.
        if (velocity.x != 0 || myRigidbody2D.value.velocity.y != 0)
        {
            targetObject.value.transform.up = myRigidbody2D.value.velocity;
        }

        EndAction(true);
    }
}
