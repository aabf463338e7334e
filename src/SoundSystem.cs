/*
 * Holds two assignable audio clips, for target and charge-attack hits.
 */
using UnityEngine;

public class SoundSystem : MonoBehaviour
{
    public AudioClip targetHit;
    public AudioClip chargeAttackHit;
}
