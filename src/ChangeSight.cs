/*
 * When the player enters this trigger, asks the fog-of-war controller to switch to the set light
 * size, fading over duration.
 */
using UnityEngine;

public class ChangeSight : MonoBehaviour
{
    public LightSize lightSize;
    public bool fadeIn = true;

    public float duration = 1;

    private void OnTriggerEnter2D(Collider2D target)
    {
        if (target.CompareTag("Player"))
        {
            Singleton<FogOfWarController>.Instance.ActivateFogOfWar(lightSize, fadeIn, 0.5f, duration);
        }
    }
}
