/*
 * Drops a timed bomb: a cooldown check gates the drop, DropBomb clones this weapon's GameObject
 * one unit from the owner in the last move direction, and the Explode coroutine counts down the
 * clone's timer. While counting down, an effect zone sized by effectZoneDimension follows the
 * clone. At zero the coroutine spawns the effect and fires the animation trigger if set, then
 * damages characters and pushes the rigidbodies in the zone. It then shakes the camera and plays a
 * sound, deactivates the zone and destroys the clone.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class Bomb : Weapon
{
	[BoxGroup("Bomb")]
	public float explosionForce;
	[BoxGroup("Bomb")]
	public float timeToExplode;
	[BoxGroup("Bomb")]
	public EffectZoneDimension effectZoneDimension;
	[BoxGroup("Bomb")]
	public float radius;
	[BoxGroup("Bomb")]
	public GameObject explosionEffect;
	[BoxGroup("Bomb")]
	public bool playAnimation;
	[ShowIf("playAnimation", true)]
	[BoxGroup("Bomb")]
	public float animationTime;
	[ShowIf("playAnimation", true)]
	[BoxGroup("Bomb")]
	public Animator myAnimator;
	[ShowIf("playAnimation", true)]
	[BoxGroup("Bomb")]
	public string triggerNameForAnimator;
	[BoxGroup("Bomb")]
	public bool shakeCamera = true;

	public override void UseSpecialWeapon(float lastMoveX, float lastMoveY)
	{
		// With hasCooldown false the drop happens on every call; StartCoolDown still runs
		// afterwards.
		if (hasCooldown && !cooldownReached) return;

		DropBomb(lastMoveX, lastMoveY);
		StartCoolDown();
	}

	/// <summary>
	/// Zero move values normalize to a zero offset, so the bomb lands on the owner. The countdown
	/// runs on the PlayerController singleton, so StopAllCoroutines in OnDestroy does not reach it.
	/// </summary>
	public void DropBomb(float lastMoveX, float lastMoveY)
	{
		// The clone carries its own copy of this component's fields, so the countdown spends the
		// clone's timeToExplode and leaves this weapon's value untouched.
		var droppedBombBasket = Instantiate(this.gameObject);

		// Drop based on the last direction of the character
		droppedBombBasket.transform.position = weaponOwner.transform.position + new Vector3(lastMoveX, lastMoveY, 0).normalized;

		// Reset the rotation of the dropped bomb, otherwise it'll appear weird.
		droppedBombBasket.transform.rotation = Quaternion.identity;

		// Start the explosion countdown.
		Singleton<PlayerController>.Instance.StartCoroutine(Explode(droppedBombBasket));
	}

	GameObject CastEffectZone(GameObject bombGO)
	{
		var bombEffectZoneGO = Singleton<EffectZoneController>.Instance.GetEffectZone(effectZoneDimension);
		EffectZone bombEffectZone = bombEffectZoneGO.GetComponent<EffectZone>();
		bombEffectZone.validTargetLayers = validTargetLayers;
		return bombEffectZoneGO;
	}

	public IEnumerator Explode(GameObject droppedBombGO)
	{
		// Wait one frame after the bomb basket is instantiated.
		yield return null;

		Bomb droppedBomb = droppedBombGO.GetComponent<Bomb>();
		var bombEffectZoneGO = CastEffectZone(droppedBombGO);
		// A timeToExplode of 2 at 60 fps loops about 120 frames.
		while (droppedBomb.timeToExplode >= 0)
		{
			droppedBomb.timeToExplode -= Time.deltaTime;

			// The effect zone follows the bomb basket
			bombEffectZoneGO.transform.position = droppedBombGO.transform.position;
			yield return null;
		}
		bombEffectZoneGO.transform.position = droppedBombGO.transform.position;
		if (droppedBomb.explosionEffect != null)
		{
			var effect = Instantiate(droppedBomb.explosionEffect);
			effect.transform.position = droppedBomb.transform.position;
			effect.SetActive(true);
			Destroy(effect, animationTime);
		}
		if (playAnimation && droppedBomb.myAnimator != null)
		{
			droppedBomb.myAnimator.SetTrigger(triggerNameForAnimator);
			yield return new WaitForSeconds(0.3f);
		}

		EffectZone effectZone = bombEffectZoneGO.GetComponent<EffectZone>();
		// Wait for our valid hittables to populate.
		yield return null;
		// A snapshot, so the loop is unaffected if the zone's list changes while damage is dealt.
		List<GameObject> currentValidTargets = new List<GameObject>(effectZone.currentValidTargets);
		if (effectZone != null)
		{
			foreach (var item in currentValidTargets)
			{
				if (item == null) continue;
				Rigidbody2D itemRigidbody2D = item.GetComponent<Rigidbody2D>();
				// Only targets with a Rigidbody2D are damaged or pushed. The force falls linearly
				// to none at radius: a body 1 unit away with radius 2 gets half of explosionForce.
				if (itemRigidbody2D != null)
				{
					// Deal Damage
					var character = itemRigidbody2D.gameObject.GetComponent<Character>();
					if (character != null)
					{

						DealDamage(character);
					}

					// Projectile Variables
					radius = Singleton<EffectZoneController>.Instance.radiusByEffectZoneDimension[effectZoneDimension];

					// Bomb thrust
					itemRigidbody2D.AddExplosionForce(explosionForce, droppedBomb.transform.position, radius);
				}
			}
		}
		if(shakeCamera)
		Singleton<CameraController>.Instance.NormalShakeCamera();
		Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.explosion);
		bombEffectZoneGO.SetActive(false);
		Destroy(droppedBomb.gameObject);
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}
}
