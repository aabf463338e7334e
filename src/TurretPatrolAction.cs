/*
 * Makes a turret cycle through a list of facing directions on a timer. For each direction it sets
 * the animator's target direction floats and turns the perception system to look the same way. A
 * coroutine started on execute does the cycling, and OnStop halts it, since the action never ends
 * by itself.
 */
using ParadoxNotion.Design;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NodeCanvas.Framework;

[Category("✫ IXLANO")]
public class TurretPatrolAction : ActionTask
{
    public BBParameter<Character> character;
    public BBParameter<Animator> myAnimator;
    public BBParameter<List<Direction>> patrolPattern;
    public BBParameter<float> patrolSpeed;

    /// <summary>
    /// Direction most recently applied by the patrol loop.
    /// </summary>
    Direction lastDirection;
    /// <summary>
    /// Handle to the running loop, kept so OnStop can stop it.
    /// </summary>
    Coroutine patrolRoutine;
    PerceptionSystem perceptionSystem;

    /// <summary>
    /// Position in the pattern. It is not reset on execute, so a restarted patrol resumes where it
    /// stopped.
    /// </summary>
    int currentIndex = 0;

    protected override void OnExecute()
    {
        // The perception system is cached before the loop starts, because each step rotates it.
        perceptionSystem = character.value.perceptionSystem;

        Patrol();
    }

    void RotatePerceptionSystem(Vector2 lookDirection)
    {
        // With no character or perception system, the step only logs the agent name and leaves the
        // rotation unchanged.
        if (character.value == null || perceptionSystem == null) { Debug.Log("No character assigned: " + agent.name); return; }

        Utility.RotateTowards2D(perceptionSystem.gameObject, lookDirection);
    }

    void Patrol()
    {
        patrolRoutine = StartCoroutine(PatrolRoutine());
    }

    IEnumerator PatrolRoutine()
    {
        while(true)
        {
            // Wraps around the pattern. With three directions the loop visits 0, 1 and 2, then 3
            // resets to 0.
            if (currentIndex >= patrolPattern.value.Count) { currentIndex = 0; }

            Vector2 direction = Utility.GetVectorDirection(patrolPattern.value[currentIndex]);

            myAnimator.value.SetFloat("TargetDirectionX", direction.x);
            myAnimator.value.SetFloat("TargetDirectionY", direction.y);

            RotatePerceptionSystem(direction);

            lastDirection = patrolPattern.value[currentIndex];

            currentIndex += 1;

            // Despite its name, patrolSpeed is the pause in seconds between direction changes.
            yield return new WaitForSeconds(patrolSpeed.value);
        }
    }

    protected override void OnStop()
    {
        StopCoroutine(patrolRoutine);
    }

}
