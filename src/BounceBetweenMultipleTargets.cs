/*
 * Moves this object from target to target among those a perception sensor reports, visiting each
 * at most once. Update picks the first unreached target when none is set, and FollowTarget moves
 * toward it. On arrival, Bounce counts the hit, records the target and clears it, so the next
 * Update picks another. Enabling or disabling resets the count, the reached list and the sensor's
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BounceBetweenMultipleTargets : MonoBehaviour
{
    public PerceptionSensor sensor;
    public AudioClip bounceSound;

    GameObject lastTarget;
    GameObject currentTarget;

    public float followSpeed;
    public float distanceToStop = 0.1f;

    public float bounceAcceleration = 1;

    public int maxNumOfBounces;
    int currentNumOfBounces;

    List<GameObject> reachedTargets = new List<GameObject>();
    
    public GameObject Target
    {
        get
        {
            return currentTarget;
        }

        set
        {
            lastTarget = currentTarget;
            currentTarget = value;
        }
    }
    
    void Update()
    {
        // Picking continues while the count is at most maxNumOfBounces, so with a max of 2 targets
        // are chosen at counts 0, 1 and 2, giving up to three bounces.
        if (Target == null && currentNumOfBounces <= maxNumOfBounces && sensor != null && sensor.currentValidTargets != null && sensor.currentValidTargets.Count > 0)
        {
            // FirstOrDefault yields null once every reported target has been reached, which leaves
            // the object still.
            Target = sensor.currentValidTargets.Where(target => target != currentTarget && !reachedTargets.Contains(target)).FirstOrDefault();
        }

        if (Target != null)
        {
            FollowTarget();
        }
            
    }

    void FollowTarget()
    {
        if (Target != null && Mathf.Abs(Vector3.Distance(transform.position, Target.transform.position)) > distanceToStop)
        {
            transform.position = Vector2.MoveTowards(transform.position, Target.transform.position, followSpeed * bounceAcceleration * Time.deltaTime);
        }
        else
        {
            if(bounceSound != null)
            {
                Singleton<SoundController>.Instance.PlaySFX(bounceSound, true, 0.9f, 1.1f, false, 0f);
            }

            // The final target is counted too, so no further target is picked after it.
            Bounce();
        }
    }

    void Bounce()
    {
        currentNumOfBounces++;
        reachedTargets.Add(Target);
        Target = null;
    }

    void Reset()
    {
        sensor.currentValidTargets.Clear();
        reachedTargets.Clear();
        Target = null;
        lastTarget = null;
        currentNumOfBounces = 0;
    }

    void OnEnable()
    {
        Reset();
    }

    void OnDisable()
    {
        Reset();
    }
}
