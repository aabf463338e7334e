/*
 * When an object on one of tauntingTargetLayers enters this trigger and has a Character, its
 * "targetToAttack" variable is set or created to point at this GameObject.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TauntEffect : MonoBehaviour
{
	public List<int> tauntingTargetLayers = new List<int>();

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!tauntingTargetLayers.Contains(other.gameObject.layer))
			return;
		Character character = other.gameObject.GetComponent<Character>();
		if (character == null) return;
		character.SetOrCreateBBVar<GameObject>("targetToAttack", gameObject);
	}
}
