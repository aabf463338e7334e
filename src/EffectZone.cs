/*
 * A PerceptionSensor that empties its list of sensed targets when disabled.
 */
using UnityEngine;

public class EffectZone : PerceptionSensor
{
    private EffectZoneDimension effectZoneDimension;

    private void OnDisable()
    {
        currentValidTargets.Clear();
    }
}
