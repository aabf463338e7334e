/*
 * A perception sensor whose valid target layers are replaced at Awake by the game config's
 * damage-spreader layers, unless overrideDamageSpreadLayers keeps the inspector value.
 */
using UnityEngine;


public class SpreadDamageSensor : PerceptionSensor
{  
    public bool overrideDamageSpreadLayers;

    public override void Awake()
    {
        // base.Awake runs first, so the config layers replace whatever it set up.
        base.Awake();

        if (!overrideDamageSpreadLayers)
        {
            SetTheDamageSpreadLayers();
        }
    }

    private void SetTheDamageSpreadLayers()
    {
        validTargetLayers = Singleton<GameController>.Instance.config.damageSpreaderLayers;
    }
}
