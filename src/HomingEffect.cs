/*
 * Extends the perception sensor so that the first valid target it reports becomes the one the
 * homing object turns to face. A coroutine eases the rotation toward that target every frame until
 * the two are within 0.01 units. Disabling clears the sensor's targets and the current target and
 * stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomingEffect : PerceptionSensor
{
    public GameObject homingGO;
    public GameObject currentTarget;

    void Awake()
    {
        base.Awake();

        homingGO = (homingGO == null) ? this.gameObject : homingGO;

        collidedWithValidTargetEvent += RotateTowardsTarget;
    }

    void RotateTowardsTarget(GameObject target)
    {
        // Later targets are ignored while one is held, and only OnDisable clears it.
        if (currentTarget != null)
        {
            return;
        }

        currentTarget = target;
        StartCoroutine(RotateTowardsTargetRoutine(target));
    }

    IEnumerator RotateTowardsTargetRoutine(GameObject target)
    {
        var vectorToTarget = currentTarget.transform.position - homingGO.transform.position;
        float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
        var q = Quaternion.AngleAxis(angle, Vector3.forward);

        while (Vector3.Distance(homingGO.transform.position, target.transform.position) > 0.01f)
        {
            vectorToTarget = currentTarget.transform.position - homingGO.transform.position;
            angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
            q = Quaternion.AngleAxis(angle, Vector3.forward);

            // Slerp with a factor of deltaTime times 10 closes part of the remaining angle each
            // frame, so the turn slows as it nears the facing.
            homingGO.transform.rotation = Quaternion.Slerp(homingGO.transform.rotation, q, Time.deltaTime * 10);
            yield return null;
        }
    }

    void OnDisable()
    {
        currentValidTargets.Clear();
        currentTarget = null;

        StopAllCoroutines();
    }
}
