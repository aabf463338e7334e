/*
 * When a collider tagged Player enters the trigger, worth is added as gold and pickupSound plays
 * if set. The object is then deactivated rather than destroyed, so it can be reactivated.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Collider2D))]
public class Valuable : MonoBehaviour, IPoolable
{
	public int worth;
	public AudioClip pickupSound;

	public void OnGetFromPool()
	{
	}

	private void OnTriggerEnter2D(Collider2D target)
	{
		if (target.CompareTag("Player"))
		{
			Singleton<GoldController>.Instance.AddGold(worth, true);
			if (pickupSound != null) Singleton<SoundController>.Instance.PlaySFX(pickupSound, false, 1f, 1f, false, 0f);
			gameObject.SetActive(false);
		}
	}
}
