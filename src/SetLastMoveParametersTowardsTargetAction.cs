/*
 * Faces a character toward a target in one step. The normalized direction to the target goes into
 * both the last-move and move parameters of the animator, and the movement system flips the sprite
 * toward the target. With no target it fails.
 */
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class SetLastMoveParametersTowardsTargetAction : ActionTask{
    public BBParameter<Character> myCharacter;
    public BBParameter<Animator> myAnimator;
    public BBParameter<GameObject> targetObject;

    protected override void OnUpdate(){
        SetLastMoveXandYTowardsTarget();
    }

    private void SetLastMoveXandYTowardsTarget() {
        if (targetObject.value == null) {
            EndAction(false);
            return;
        }

        // Assigning to a Vector2 drops the Z component, so depth never changes the facing.
        Vector2 lookDirection = targetObject.value.transform.position - agent.transform.position;

        myAnimator.value.SetFloat("LastMoveX", lookDirection.normalized.x);
        myAnimator.value.SetFloat("LastMoveY", lookDirection.normalized.y);

        // MoveX/MoveY get the same values as LastMoveX/LastMoveY, so both parameter pairs point at
        // the target.
        myAnimator.value.SetFloat("MoveX", lookDirection.normalized.x);
        myAnimator.value.SetFloat("MoveY", lookDirection.normalized.y);

        if(myCharacter.value.movementSystem != null) {
            // The flag is raised only for the duration of the flip call and cleared right after,
            // so the flip sees it set while the movement system is left as it was.
            myCharacter.value.movementSystem.isMovingByItsWill = true;
            myCharacter.value.movementSystem.FlipBasedOnLastPosition(targetObject.value.transform.position, myCharacter.value.gameObject.transform.position);
            myCharacter.value.movementSystem.isMovingByItsWill = false;
        }

        EndAction(true);
    }
}
