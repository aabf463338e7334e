/*
 * Combines up to three perception sensors (eyes, ears, skin) into one view for a character. It
 * subscribes to each assigned sensor's enter, stay and exit events on Awake and unsubscribes on
 * destroy. It raises one shared event whenever any sensor gains or loses a target. It can also
 * report the closest of the sensors' current nearest targets, measured from this object's
 * position.
 */
using System.Collections.Generic;
using UnityEngine;


public class PerceptionSystem : MonoBehaviour
{
    public Character character;

    [Sirenix.OdinInspector.BoxGroup("Eyes", showLabel:false)]
    public PerceptionSensor eyeSensor;

    [Sirenix.OdinInspector.BoxGroup("Ears", showLabel:false)]
    public PerceptionSensor earSensor;

    [Sirenix.OdinInspector.BoxGroup("Skin", showLabel:false)]
    public PerceptionSensor skinSensor;

    /// <summary>
    /// Defaults to the order touched, seen, heard.
    /// </summary>
    public List<SensorDetectPriority> sensorDetectPriority = new List<SensorDetectPriority>{SensorDetectPriority.FirstTouched, SensorDetectPriority.FirstSeen, SensorDetectPriority.FirstHeard};
    
    /// <summary>
    /// Raised when a sensor starts or stops detecting a target, but not while detection continues,
    /// so listeners react only to changes in who is detected.
    /// </summary>
    public delegate void OnDetectedTargetQuantityChanged();
    public event OnDetectedTargetQuantityChanged detectedTargetQuantityChangedEvent;

    /// <summary>
    /// Recomputed on every read, with no cached value.
    /// </summary>
    public GameObject NearestTargetFromAllSensors { get { return GetNearestTargetFromAllSensors(); } }

    /// <summary>
    /// Subscribes only to sensors that are already assigned at Awake. A sensor assigned later
    /// receives no handlers.
    /// </summary>
    void Awake() 
    {
        SubscribeToEvents();
    }

    /// <summary>
    /// Removes the same handlers from the sensors that are assigned at destroy time.
    /// </summary>
    void OnDestroy() 
    {
        UnsubscribeFromEvents();
    }

    /// <summary>
    /// Collects each non-null sensor's current nearest target, so the list holds zero to three
    /// entries, and lets Utility.GetNearestItem choose the one closest to this transform.
    /// </summary>
    public GameObject GetNearestTargetFromAllSensors() 
    {
        List<GameObject> detectedObjects = new List<GameObject>();

        if (eyeSensor != null && eyeSensor.CurrentNearestTarget != null)
        {
            detectedObjects.Add(eyeSensor.CurrentNearestTarget);
        }

        if (earSensor != null && earSensor.CurrentNearestTarget != null)
        {
            detectedObjects.Add(earSensor.CurrentNearestTarget);
        }

        if (skinSensor != null && skinSensor.CurrentNearestTarget != null)
        {
            detectedObjects.Add(skinSensor.CurrentNearestTarget);
        }

        return Utility.GetNearestItem(transform.position, detectedObjects);
    }

    /// <summary>
    /// Unassigned sensors are skipped, so a character can use any subset of eyes, ears and skin.
    /// </summary>
    private void SubscribeToEvents()
    {
        if (eyeSensor != null)
        {
            eyeSensor.collidedWithValidTargetEvent += OnEyeSensorDetectedTarget;
            eyeSensor.collidingWithValidTargetEvent += OnEyeSensorStillDetectingTarget;
            eyeSensor.endedCollidingWithValidTargetEvent += OnEyeSensorNotDetectingTargetAnymore;
        }

        if (earSensor != null)
        {
            earSensor.collidedWithValidTargetEvent += OnEarSensorDetectedTarget;
            earSensor.collidingWithValidTargetEvent += OnEarSensorStillDetectingTarget;
            earSensor.endedCollidingWithValidTargetEvent += OnEarSensorNotDetectingTargetAnymore;
        }

        if (skinSensor != null)
        {
            skinSensor.collidedWithValidTargetEvent += OnSkinSensorDetectedTarget;
            skinSensor.collidingWithValidTargetEvent += OnSkinSensorStillDetectingTarget;
            skinSensor.endedCollidingWithValidTargetEvent += OnSkinSensorNotDetectingTargetAnymore;
        }
    }

    private void UnsubscribeFromEvents()
    {
        if (eyeSensor != null)
        {
            eyeSensor.collidedWithValidTargetEvent -= OnEyeSensorDetectedTarget;
            eyeSensor.collidingWithValidTargetEvent -= OnEyeSensorStillDetectingTarget;
            eyeSensor.endedCollidingWithValidTargetEvent -= OnEyeSensorNotDetectingTargetAnymore;
        }

        if (earSensor != null)
        {
            earSensor.collidedWithValidTargetEvent -= OnEarSensorDetectedTarget;
            earSensor.collidingWithValidTargetEvent -= OnEarSensorStillDetectingTarget;
            earSensor.endedCollidingWithValidTargetEvent -= OnEarSensorNotDetectingTargetAnymore;
        }

        if (skinSensor != null)
        {
            skinSensor.collidedWithValidTargetEvent -= OnSkinSensorDetectedTarget;
            skinSensor.collidingWithValidTargetEvent -= OnSkinSensorStillDetectingTarget;
            skinSensor.endedCollidingWithValidTargetEvent -= OnSkinSensorNotDetectingTargetAnymore;
        }
    }

    /// <summary>
    /// The handlers are virtual so that subclasses can add behaviour per sensor. The null check
    /// avoids invoking an event that has no subscribers, which would throw.
    /// </summary>
    public virtual void OnEyeSensorDetectedTarget(GameObject target)
    {
        if (detectedTargetQuantityChangedEvent != null)
        {
            detectedTargetQuantityChangedEvent();
        }
    }

    /// <summary>
    /// Continuing detection does not change how many targets are detected, so nothing is raised.
    /// </summary>
    public virtual void OnEyeSensorStillDetectingTarget(GameObject target)
    {
        return;
    }

    public virtual void OnEyeSensorNotDetectingTargetAnymore(GameObject target)
    {
        if (detectedTargetQuantityChangedEvent != null)
        {
            detectedTargetQuantityChangedEvent();
        }
    }

    public virtual void OnEarSensorDetectedTarget(GameObject target)
    {
        if (detectedTargetQuantityChangedEvent != null)
        {
            detectedTargetQuantityChangedEvent();
        }
    }

    public virtual void OnEarSensorStillDetectingTarget(GameObject target)
    {
        return;
    }

    public virtual void OnEarSensorNotDetectingTargetAnymore(GameObject target)
    {
        if (detectedTargetQuantityChangedEvent != null)
        {
            detectedTargetQuantityChangedEvent();
        }
    }

    public virtual void OnSkinSensorDetectedTarget(GameObject target)
    {
        if (detectedTargetQuantityChangedEvent != null)
        {
            detectedTargetQuantityChangedEvent();
        }
    }

    public virtual void OnSkinSensorStillDetectingTarget(GameObject target)
    {
        return;
    }

    public virtual void OnSkinSensorNotDetectingTargetAnymore(GameObject target)
    {
        if (detectedTargetQuantityChangedEvent != null)
        {
            detectedTargetQuantityChangedEvent();
        }
    }
}
