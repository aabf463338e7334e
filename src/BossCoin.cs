/*
 * Raises the boss coin count by one whenever an object tagged Player enters this trigger, and
 * plays the pickup sound if one is set.
 */
using UnityEngine;

public class BossCoin : MonoBehaviour
{
    public AudioClip pickupSound;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Singleton<BossCoinController>.Instance.BossCoins++;

            if (pickupSound != null)
            {
                Singleton<SoundController>.Instance.PlaySFX(pickupSound);
            }
        }
    }
}
