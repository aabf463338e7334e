/*
 * Calls an empty rotation method on execute and never calls EndAction, so the action keeps running
 * until something else stops it.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class RotateTowardsLastAnimationMoveAction : ActionTask{
    public BBParameter<GameObject> targetObject;


    protected override void OnExecute(){
        RotateTowardsMovement();
    }

    private void RotateTowardsMovement(){
    }
}
