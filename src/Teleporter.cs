/*
 * Moves a player who interacts with it to another object's position, hidden behind a camera fade.
 * The player's NodeCanvas blackboard value transitionToArea is true from the moment of interaction
 * until the move has happened. The camera's smoothing times are set to zero for the fade-in and
 * restored afterwards.
 */
using System.Collections;
using NodeCanvas.Framework;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Teleporter : InteractItem {

	public Collider2D collider2D;
	public GameObject teleportDestination;

	private void Start() {

	}

	public override void Interact(Character character) {
		base.Interact(character);
		
		// Characters that are not tagged Player, or that have no Blackboard, get only the base
		// interaction.
		if (character.CompareTag("Player"))
		{
			Blackboard temp = character.gameObject.GetComponent<Blackboard>();
			
			if (temp == null) {
				return;
			}

			temp.SetValue("transitionToArea", true);

			StartCoroutine(StartTeleportation(character.gameObject, temp));
		}
	}

	private IEnumerator StartTeleportation(GameObject target, Blackboard targetBlackBoard)
	{
		yield return CameraController.Instance.FadeOutRoutine();

		target.transform.position = teleportDestination.transform.position;
		
		float smX = CameraController.Instance.smoothTimeX;
		float smY = CameraController.Instance.smoothTimeY;

		// The previous smoothing values are kept in smX and smY so they can be put back after the
		// fade-in.
		CameraController.Instance.smoothTimeX = 0f;
		CameraController.Instance.smoothTimeY = 0f;

		targetBlackBoard.SetValue("transitionToArea", false);

		yield return CameraController.Instance.FadeInRoutine();

		CameraController.Instance.smoothTimeX = smX;
		CameraController.Instance.smoothTimeY = smY;
	}
	
	public override bool CanBeInteracted() {
		return true;
	}
}
