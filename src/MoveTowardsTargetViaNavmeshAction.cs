/*
 * Moves the character to a target through the A* Pathfinding components on it. AIDestinationSetter
 * gets the target, AIPath is enabled and given a speed, and the animator and sprite flip follow
 * the path's velocity and next steering point. Each frame it waits while knockback is active, ends
 * with failure if the target or the starting target has gone, and ends with success on arrival or
 * when the target turns invisible. Stopping or pausing disables AIPath.
 */
using NodeCanvas.Framework;
using Pathfinding;
using ParadoxNotion.Design;
using ParadoxNotion.Services;
using UnityEngine;

[Category("✫ IXLANO")]
public class MoveTowardsTargetViaNavmeshAction : ActionTask
{
    public BBParameter<Character> character;
    public BBParameter<GameObject> target;
    public BBParameter<Animator> myAnimator;
    public BBParameter<Rigidbody2D> myRigidBody2D;
    public BBParameter<float> speed;
    public BBParameter<float> distanceToStop;
    public BBParameter<float> distanceFromTarget;
    public BBParameter<bool> updateAnimatorMoveParameters;
    public BBParameter<bool> getValuesFromCharacter = true;
    private AIPath aIPath;
    private Seeker seeker;
    private AIDestinationSetter aIDestinationSetter;
    /// <summary>
    /// Remembers the target at start, so the action fails once that original object is destroyed
    /// even if the blackboard points elsewhere.
    /// </summary>
    private GameObject firstTarget;
    private Character targetCharacter;

    protected override void OnExecute()
    {
        if (target.value == null)
        {
            EndAction(true);
        }
        firstTarget = target.value;
        if (updateAnimatorMoveParameters.value && myAnimator.value != null)
        {
            UpdateLastMoveParameters();
        }
        // AIPath, Seeker and AIDestinationSetter are looked up on the character, not the agent.
        aIPath = character.value.gameObject.GetComponent<AIPath>();
        seeker = character.value.gameObject.GetComponent<Seeker>();
        aIDestinationSetter = character.value.gameObject.GetComponent<AIDestinationSetter>();
        if (target.value != null)
        {
            aIDestinationSetter.target = target.value.transform;
            targetCharacter = target.value.GetComponent<Character>();
        }
    }

    protected override void OnUpdate()
    {
        Move();
    }

    void Move()
    {
        // While knockback is active, the action waits without ending or steering, so AIPath stays
        // off after KnockbackAction disables it.
        if (character.value.movementSystem.isUnderKnockbackEffect) return;
        if (target.value == null || firstTarget == null)
        {
            EndAction(false);
            return;
        }
        aIDestinationSetter.target = target.value.transform;
        if (getValuesFromCharacter.value)
        {
            speed.value = character.value.movementSystem.MoveSpeed;
            aIPath.enabled = true;
            // The blackboard speed is divided by ten for AIPath, e.g. a speed of 30 gives a
            // maxSpeed of 3.
            aIPath.maxSpeed = speed.value / 10;
        }
        else
        {
            aIPath.enabled = true;
            aIPath.maxSpeed = speed.value / 10;
        }
        Vector2 distance = new Vector2(target.value.transform.position.x - agent.transform.position.x, target.value.transform.position.y - agent.transform.position.y);
        // The animator direction comes from AIPath's own velocity, so it follows the path's turns
        // rather than the straight line to the target.
        Vector2 velocityTowardsTarget = aIPath.velocity;
        character.value.movementSystem.isMovingByItsWill = true;
        if (updateAnimatorMoveParameters.value && myAnimator.value != null)
        {
            UpdateMoveParameters(velocityTowardsTarget.normalized);
        }
        distanceFromTarget.value = Mathf.Abs(Vector3.Distance(agent.transform.position, target.value.transform.position));
        // Flipping uses the next steering point on the path, not the target itself.
        character.value.movementSystem.FlipBasedOnTargetPosition(character.value.transform.position, aIPath.steeringTarget);
        if (distanceFromTarget.value <= distanceToStop.value || targetCharacter != null && targetCharacter.isInvisible)
        {
            character.value.movementSystem.isMovingByItsWill = false;
            // On arrival, the destination is cleared and AIPath disabled, so the character does
            // not keep walking after success.
            aIDestinationSetter.target = null;
            aIPath.enabled = false;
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

    protected override void OnStop()
    {
        aIPath.enabled = false;
    }
    protected override void OnPause()
    {
        aIPath.enabled = false;
    }
}
