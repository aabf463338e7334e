/*
 * Destroys any object on one of the sensor's valid layers that touches this trigger, and makes the
 * invasion controller lose a life if one exists in the scene.
 */
using UnityEngine;

public class Base : MonoBehaviour
{
    private PerceptionSensor perceptionSensor;
    private InvasionFSM invasionFSM;

    void Awake()
    {
        perceptionSensor = GetComponent<PerceptionSensor>();
        invasionFSM = FindObjectOfType<InvasionFSM>();
    }

    private void OnTriggerEnter2D(Collider2D target)
    {
        if (!perceptionSensor.validTargetLayers.Contains(target.gameObject.layer)) { return; }
        Destroy(target.gameObject);

        if (invasionFSM != null)
        {
            invasionFSM.LooseLife();
        }
    }
}
