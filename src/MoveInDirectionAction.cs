/*
 * Pushes the character along a fixed direction on each physics step until a time limit runs out or
 * a short raycast along the current velocity hits one of the obstacle layers. The per-step handler
 * is hooked into MonoManager's fixed update when the action starts and removed in OnStop. When
 * motion ends, it can optionally zero the velocity, leaves the animator's Move values matching the
 * final velocity, and clears isMovingByItsWill.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using ParadoxNotion.Services;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Category("✫ IXLANO")]
public class MoveInDirectionAction : ActionTask
{
    public BBParameter<Character> character;
    public BBParameter<Vector2> direction;
    public BBParameter<bool> moveInOppositeDirection;
    public BBParameter<Rigidbody2D> rigidBody2D;
    public BBParameter<bool> moveForCertainAmountOfTime;
    public BBParameter<float> secondsToMove;
    public BBParameter<bool> updateAnimatorMoveParameters;
    public BBParameter<Animator> myAnimator;
    public BBParameter<bool> stopOnEnd;

    /// <summary>
    /// Default set of layer indices treated as obstacles by IsCollidingWithAnObstacle.
    /// </summary>
    public BBParameter<List<int>> obstacleLayers = new List<int>() {  12, 17, 14, 13 };
    /// <summary>
    /// Length of the obstacle probe ray.
    /// </summary>
    public BBParameter<float> rayLength = 0.3f;
    protected override void OnExecute()
    {
        MonoManager.current.onFixedUpdate += OnFixedUpdate;
    }

    protected override void OnStop()
    {
        // Unsubscribing here stops the physics callback once the action has ended or been
        // interrupted. Without it, the rigidbody would keep being pushed.
        MonoManager.current.onFixedUpdate -= OnFixedUpdate;
    }

    void OnFixedUpdate()
    {
        Movement();
    }

    private void Movement()
    {
        if (updateAnimatorMoveParameters.value && myAnimator.value != null)
        {
            // Runs before Move, so LastMove holds the Move values from the previous physics step.
            UpdateLastMoveParameters();
        }
        // When moveForCertainAmountOfTime is false the action keeps moving until it meets an
        // obstacle.
        if ((!moveForCertainAmountOfTime.value || elapsedTime < secondsToMove.value) && !IsCollidingWithAnObstacle())
        {
            Move();
        }
        else
        {
            if(stopOnEnd.value == true)
            {
                rigidBody2D.value.velocity = Vector2.zero;
            }
            UpdateMoveParameters(rigidBody2D.value.velocity);
            character.value.movementSystem.isMovingByItsWill = false;
            EndAction(true);
            return;
        }
    }

    void Move()
    {
        // The direction is normalized, so only its angle matters, e.g. (3,4) with MoveSpeed 5
        // gives (3,4), and (-3,-4) when reversed.
        Vector2 velocity = (Vector3.Normalize(direction.value) * character.value.movementSystem.MoveSpeed);
        if (moveInOppositeDirection.value)
        {
            velocity *= -1;
        }

        character.value.movementSystem.isMovingByItsWill = true;
        character.value.movementSystem.FlipBasedOnVelocity();
        UpdateMoveParameters(velocity);
        rigidBody2D.value.AddForce(velocity, ForceMode2D.Impulse);
    }

    private bool IsCollidingWithAnObstacle()
    {
        // The ray starts at the character and follows the movement system's rigidbody velocity,
        // which may be a different body from rigidBody2D, so it probes where the body is currently
        // heading.
        List<RaycastHit2D> hits = Physics2D.RaycastAll(character.value.transform.position, character.value.movementSystem.myRigidbody2D.velocity, rayLength.value).ToList();
        Debug.DrawRay(character.value.transform.position, character.value.movementSystem.myRigidbody2D.velocity, Color.red);
        if(hits != null)
        {
            foreach (RaycastHit2D hit in hits)
            {
                // Any hit on a listed layer counts as an obstacle, including the first one found.
                if(obstacleLayers.value.Contains((hit.collider.gameObject.layer)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    void UpdateMoveParameters(Vector2 velocity)
    {
        // Normalizing means a zeroed velocity writes zero Move values.
        velocity = velocity.normalized;
        myAnimator.value.SetFloat("MoveX", velocity.x);
        myAnimator.value.SetFloat("MoveY", velocity.y);
    }

    void UpdateLastMoveParameters()
    {
        myAnimator.value.SetFloat("LastMoveX", myAnimator.value.GetFloat("MoveX"));
        myAnimator.value.SetFloat("LastMoveY", myAnimator.value.GetFloat("MoveY"));
    }
}
