/*
 * Drives the character straight at a target with an impulse on each fixed update, ignoring
 * pathfinding. It stops once within distanceToStop or once the target's Character is invisible.
 * The live distance is written back to a blackboard variable each step. When rotateTowardsTarget
 * is set, the agent also turns to face the target every frame.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using ParadoxNotion.Services;
using UnityEngine;

[Category("✫ IXLANO")]
public class MoveTowardsTargetAction : ActionTask
{
    public BBParameter<Character> character;
    public BBParameter<GameObject> target;
    public BBParameter<Animator> myAnimator;
    public BBParameter<Rigidbody2D> myRigidBody2D;
    public BBParameter<float> speed;
    public BBParameter<float> distanceToStop;
    public BBParameter<float> distanceFromTarget;
    public BBParameter<bool> updateAnimatorMoveParameters;
    public BBParameter<bool> rotateTowardsTarget;
    /// <summary>
    /// When true, speed is overwritten from the character's MoveSpeed on every step, which also
    /// changes the blackboard value.
    /// </summary>
    public BBParameter<bool> getValuesFromCharacter = true;
    /// <summary>
    /// Cached once at start so the invisibility check does not repeat GetComponent on every step.
    /// </summary>
    private Character targetCharacter;

    protected override void OnExecute()
    {
        MonoManager.current.onFixedUpdate += OnFixedUpdate;

        if (updateAnimatorMoveParameters.value && myAnimator.value != null)
        {
            // Runs only once at start, so LastMove keeps the facing from before this move began.
            UpdateLastMoveParameters();
        }
        if(target.value != null)
        {
            // A target without a Character leaves this null, and then only distance can end the
            // action.
            targetCharacter = target.value.GetComponent<Character>();
        }
    }

    protected override void OnStop()
    {
        MonoManager.current.onFixedUpdate -= OnFixedUpdate;
    }

    void OnFixedUpdate()
    {
        // Movement runs on the physics step, while rotation runs in OnUpdate on each rendered
        // frame.
        Move();
    }
    protected override void OnUpdate()
    {
        RotateTowardsTarget();
    }

    void Move()
    {
        if (getValuesFromCharacter.value)
        {
            speed.value = character.value.movementSystem.MoveSpeed;
        }

        if (target.value == null)
        {
            EndAction(true);
            return;
        }

        Vector2 distance = new Vector2(target.value.transform.position.x - agent.transform.position.x, target.value.transform.position.y - agent.transform.position.y);
        Vector2 velocityTowardsTarget = distance.normalized * speed.value;
        character.value.movementSystem.isMovingByItsWill = true;
        if (updateAnimatorMoveParameters.value && myAnimator.value != null)
        {
            UpdateMoveParameters(velocityTowardsTarget.normalized);
        }
        // The full-speed impulse is applied before the stop check, so the final step still pushes
        // toward the target.
        myRigidBody2D.value.AddForce(velocityTowardsTarget, ForceMode2D.Impulse);
        distanceFromTarget.value = Mathf.Abs(Vector3.Distance(agent.transform.position, target.value.transform.position));
        character.value.movementSystem.FlipBasedOnTargetPosition(character.value.transform.position, target.value.transform.position);
        // && binds tighter than ||, so this reads as: close enough, or (target has a Character and
        // it is invisible).
        if (distanceFromTarget.value <= distanceToStop.value || targetCharacter != null && targetCharacter.isInvisible)
        {
            character.value.movementSystem.isMovingByItsWill = false;
            EndAction(true);
        }
    }

    void UpdateMoveParameters(Vector2 velocity)
    {
        myAnimator.value.SetFloat("MoveX", velocity.x);
        myAnimator.value.SetFloat("MoveY", velocity.y);
    }

    void UpdateLastMoveParameters()
    {
        myAnimator.value.SetFloat("LastMoveX", myAnimator.value.GetFloat("MoveX"));
        myAnimator.value.SetFloat("LastMoveY", myAnimator.value.GetFloat("MoveY"));
    }

    private void RotateTowardsTarget()
    {
        if(rotateTowardsTarget.value == false)
        {
            return;
        }

        // A null target ends the action and returns before the lines below.
        if (target.value == null)
        {
            EndAction(true);
            return;
        }

        float angle;
        // The cast to Vector2 drops the z offset, so height differences do not tilt the angle.
        Vector3 pos = (Vector2)(target.value.transform.position - agent.transform.position);
        // The angle is taken from the offset between agent and target.
        angle = Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg;
        // E.g. a target straight above gives Atan2(1,0) = 90 degrees, a rotation about the z axis.
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);

        agent.gameObject.transform.rotation = q;
    }
}
