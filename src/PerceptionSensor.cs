/*
 * Keeps a list of GameObjects on chosen layers that are inside this object's collider, optionally
 * only those with a HealthSystem on themselves or a child. Awake caches the collider, moves the
 * object to layer 18 and sets the trigger flag; the trigger callbacks then add and remove targets
 * and raise UnityEvents and C# events. The target properties scan the list anew on every read to
 * pick the nearest, furthest, weakest or healthiest entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

public class PerceptionSensor : MonoBehaviour
{
    /// <summary>
    /// Applied only in Awake, so changing it later does not change the collider.
    /// </summary>
    public bool sensorWorksAsTrigger = true;

    /// <summary>
    /// When true, objects with no HealthSystem on them or a child are skipped on enter, though
    /// exits on a valid layer still raise events for them.
    /// </summary>
    public bool canSenseOnlyTargetsWithHealth = true;

    /// <summary>
    /// Matched against the layer index of the entering or leaving GameObject.
    /// </summary>
    public List<int> validTargetLayers;

    public List<int> obstacleLayers = new List<int> { 12, 13, 14 };

    /// <summary>
    /// Holds each target at most once, added on enter and removed on exit; subclasses such as
    /// EffectZone clear it on disable.
    /// </summary>
    public List<GameObject> currentValidTargets = new List<GameObject>();

    /// <summary>
    /// Invoked only when an object is first added to the list, while collidedWithValidTargetEvent
    /// is raised on every valid enter.
    /// </summary>
    public UnityEvent CollidedWithValidTargetUE;
    public UnityEvent CollidingWithValidTargetUE;
    public UnityEvent EndedCollidingWithValidTargetUE;

    public Collider2D myCollider;

    #region Delegates
    public delegate void OnCollidedWithValidTarget(GameObject target);
    public event OnCollidedWithValidTarget collidedWithValidTargetEvent;

    public delegate void OnCollidingWithValidTarget(GameObject target);
    public event OnCollidingWithValidTarget collidingWithValidTargetEvent;

    public delegate void OnEndedCollidingWithValidTarget(GameObject target);
    public event OnEndedCollidingWithValidTarget endedCollidingWithValidTargetEvent;
    #endregion

    #region Properties

    public bool areThereAnyValidTargetsDetected
    {
        get { return currentValidTargets.Count > 0; }
    }
    /// <summary>
    /// Computed on each read by Utility.GetNearestItem from this transform's position and the
    /// current list, with 100 as the third argument.
    /// </summary>
    public GameObject CurrentNearestTarget
    {
        get { return Utility.GetNearestItem(transform.position, currentValidTargets, 100f); }
    }
    public GameObject CurrentFurthestTarget
    {
        get { return GetFurthestTarget(currentValidTargets); }
    }
    /// <summary>
    /// Each read collects HealthSystems for all listed targets; returns null when none has one.
    /// </summary>
    public GameObject CurrentWeakestTarget
    {
        get { return GetWeakestTarget(currentValidTargets); }
    }
    public GameObject CurrentHealthiestTarget
    {
        get { return GetHealthiestTarget(currentValidTargets); }
    }

    #endregion

    /// <summary>
    /// Subclasses that override this must call base.Awake, or the collider is never cached and the
    /// trigger flag never set.
    /// </summary>
    public virtual void Awake()
    {
        GetReferences();
        SetSensorCollisionType();
    }

    private void GetReferences()
    {
        myCollider = GetComponent<Collider2D>();
    }

    private void SetSensorCollisionType()
    {
        // Moves the sensor onto layer 18 whatever layer it was given in the scene.
        gameObject.layer = 18;

        // With no Collider2D on this object, the trigger flag is left unset in both branches.
        if (sensorWorksAsTrigger)
        {
            if (myCollider != null)
            {
                myCollider.isTrigger = true;
            }

        }
        else
        {
            if (myCollider != null)
            {
                myCollider.isTrigger = false;
            }
        }
    }

    /// <summary>
    /// Checks run in order: layer, then the optional health lookup on the object and then its
    /// children, then a duplicate check before adding.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D target)
    {
        if (validTargetLayers.Contains(target.gameObject.layer))
        {
            if (canSenseOnlyTargetsWithHealth)
            {
                HealthSystem healthSystem = target.GetComponent<HealthSystem>();

                if(healthSystem == null)
                {
                    healthSystem = target.GetComponentInChildren<HealthSystem>();
                }

                if (healthSystem == null) return;
            }
        
            // The duplicate check keeps one entry per object when several of its colliders enter,
            // and the UnityEvent fires only on that first add.
            if (currentValidTargets.Contains(target.gameObject) == false)
            {
                currentValidTargets.Add(target.gameObject);
                CollidedWithValidTargetUE.Invoke();
            }

            // Raised on every valid enter, including repeat enters of an object already listed.
            if (collidedWithValidTargetEvent != null)
            {
                collidedWithValidTargetEvent(target.gameObject);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D target)
    {
        if (!validTargetLayers.Contains(target.gameObject.layer)) return;

        // Removal happens on the first exit of any collider of that object, even if another of its
        // colliders is still inside.
        if (currentValidTargets.Contains(target.gameObject))
        {
            currentValidTargets.Remove(target.gameObject);
        }

        // Both events fire even for objects never listed, such as ones without health.
        if (endedCollidingWithValidTargetEvent != null)
        {
            endedCollidingWithValidTargetEvent(target.gameObject);
        }
        EndedCollidingWithValidTargetUE.Invoke();
    }

    private GameObject GetNearestTarget(List<GameObject> targets)
    {
        return Utility.GetNearestItem(gameObject.transform.position.x, currentValidTargets, 100f);
    }

    private GameObject GetFurthestTarget(List<GameObject> targets)
    {
        // Passes this object's x coordinate and currentValidTargets to Utility.GetFurthestItem.
        return Utility.GetFurthestItem(gameObject.transform.position.x, currentValidTargets);
     }

    /// <summary>
    /// Takes a HealthSystem from each target or else its children, then returns the healthOwner
    /// GameObject of the first with the highest CurrentHealth; healths 5, 8, 8 pick the second
    /// target's owner.
    /// </summary>
    private GameObject GetHealthiestTarget(List<GameObject> targets)
    {
        List<HealthSystem> targetsHealthSystems = new List<HealthSystem>();
        GameObject healthiestTarget = null;

        foreach (GameObject target in targets)
        {
            HealthSystem healthSystemObject = target.GetComponent<HealthSystem>();
            if (healthSystemObject != null)
            {
                targetsHealthSystems.Add(healthSystemObject);
            }
            else
            {
                healthSystemObject = target.GetComponentInChildren<HealthSystem>();

                if (healthSystemObject != null)
                {
                    targetsHealthSystems.Add(healthSystemObject);
                }
            }
        }

        // A list with no HealthSystem found yields null rather than a target.
        if (targetsHealthSystems == null || targetsHealthSystems.Count <= 0)
            return null;

        healthiestTarget = targetsHealthSystems.Where(x => x.CurrentHealth == targetsHealthSystems.Max(y => y.CurrentHealth))
            .First().healthOwner.gameObject;

        return healthiestTarget;

    }

    /// <summary>
    /// Same search as the healthiest target but with the lowest CurrentHealth; healths 4, 2, 2 pick
    /// the second target's owner.
    /// </summary>
    private GameObject GetWeakestTarget(List<GameObject> targets)
    {
        List<HealthSystem> targetsHealthSystems = new List<HealthSystem>();
        GameObject weakestTarget = null;

        foreach (GameObject target in targets)
        {
            HealthSystem healthSystemObject = target.GetComponent<HealthSystem>();
            if (healthSystemObject != null)
            {
                targetsHealthSystems.Add(healthSystemObject);
            }
            else
            {
                healthSystemObject = target.GetComponentInChildren<HealthSystem>();

                if (healthSystemObject != null)
                {
                    targetsHealthSystems.Add(healthSystemObject);
                }
            }
        }

        if (targetsHealthSystems == null || targetsHealthSystems.Count <= 0)
            return null;

        weakestTarget = targetsHealthSystems.Where(x => x.CurrentHealth == targetsHealthSystems.Min(y => y.CurrentHealth))
            .First().healthOwner.gameObject;

        return weakestTarget;
    }

}
