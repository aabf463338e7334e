/*
 * Picks an aim direction from one of three sources: the animator's last move, the direction to a
 * target object, or a fixed vector. It turns the character's perception system toward that
 * direction and writes it to the animator's target-direction parameters, finishing in one update.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class SetAimDirectionAction : ActionTask{
    public BBParameter<Character> character;
    public BBParameter<Animator> myAnimator;
    public BBParameter<GameObject> targetObject;
    public BBParameter<ProjectileDirection> projectileDirection = ProjectileDirection.LastMovementDirection;
    public BBParameter<Vector2> projectileDirectionVector;

    private PerceptionSystem perceptionSystem;

    protected override void OnExecute(){
        // The perception system is cached on each execute, so a change of character between runs
        // is picked up.
        perceptionSystem = character.value.perceptionSystem;
    }

    protected override void OnUpdate(){
        RotateTowardsTarget();
    }

    private void RotateTowardsTarget(){
        Vector3 lookDirection = Vector3.zero;
        float distance = 0;
        Vector3 normalizedDirection = Vector3.zero;

        if (projectileDirection.value == ProjectileDirection.LastMovementDirection){
            // The last-move values are used as stored in the animator, not normalized again here.
            normalizedDirection = new Vector3(myAnimator.value.GetFloat("LastMoveX"), myAnimator.value.GetFloat("LastMoveY"));
        }

        if (projectileDirection.value == ProjectileDirection.LastTargetPosition){
            lookDirection = targetObject.value.transform.position - agent.transform.position;
            distance = lookDirection.magnitude;
            // Dividing by the length gives a unit vector: an offset of (3,4) has distance 5 and
            // becomes (0.6,0.8).
            normalizedDirection = lookDirection / distance;
        }

        if (projectileDirection.value == ProjectileDirection.PreasignedVector){
            normalizedDirection = projectileDirectionVector.value;
        }

        // Turning the perception system happens before the animator is written, and its guard only
        // skips the rotation, not the animator update below.
        RotatePerceptionSystem(normalizedDirection);

        myAnimator.value.SetFloat("TargetDirectionX", normalizedDirection.x);
        myAnimator.value.SetFloat("TargetDirectionY", normalizedDirection.y);

        EndAction(true);
    }

    private void RotatePerceptionSystem(Vector2 lookDirection){
        // Logs the agent's name instead of rotating when no character or perception system is set.
        if (character.value == null || perceptionSystem == null){
            Debug.Log("No character assigned: " + agent.name);
            return;
        }

        Utility.RotateTowards2D(perceptionSystem.gameObject, lookDirection);
    }
}
