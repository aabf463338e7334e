/*
 * While the dynamic Rigidbody2D of a Character is inside this trigger, its mass, drag, angular
 * drag and gravity scale are zero. The originals are saved in dataByRigidbody2D on enter, then
 * written back and removed on exit.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class SliperySurface : SerializedMonoBehaviour
{
	public Dictionary<Rigidbody2D, RigidBody2DFrame> dataByRigidbody2D = new Dictionary<Rigidbody2D, RigidBody2DFrame>();

	private void OnTriggerEnter2D(Collider2D other)
	{
		Character character = other.GetComponent<Character>();
		if (character == null)
			return;
		Rigidbody2D rigidbody2D = character.gameObject.GetComponent<Rigidbody2D>();
		if (rigidbody2D == null || rigidbody2D.bodyType != RigidbodyType2D.Dynamic)
			return;
		// A second enter without an exit is ignored, so the saved originals are never overwritten
		// with the zeros set below.
		if (dataByRigidbody2D.ContainsKey(rigidbody2D))
			return;
		RigidBody2DFrame rigidBody2DFrame = new RigidBody2DFrame();
		rigidBody2DFrame.mass = rigidbody2D.mass;
		rigidBody2DFrame.linearDrag = rigidbody2D.drag;
		rigidBody2DFrame.angularDrag = rigidbody2D.angularDrag;
		rigidBody2DFrame.gravityScale = rigidbody2D.gravityScale;
		rigidbody2D.mass = 0.0f;
		rigidbody2D.drag = 0.0f;
		rigidbody2D.angularDrag = 0.0f;
		rigidbody2D.gravityScale = 0.0f;
		dataByRigidbody2D.Add(rigidbody2D, rigidBody2DFrame);
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		Character character = other.GetComponent<Character>();
		if (character == null)
			return;
		Rigidbody2D rigidbody2D = character.gameObject.GetComponent<Rigidbody2D>();
		if (rigidbody2D == null || rigidbody2D.bodyType != RigidbodyType2D.Dynamic)
			return;
		// A body with no saved entry, for example one that was not dynamic when it entered, is
		// left as it is.
		if (!dataByRigidbody2D.ContainsKey(rigidbody2D))
			return;
		if (dataByRigidbody2D[rigidbody2D] == null)
		{
			dataByRigidbody2D.Remove(rigidbody2D);
		}
		rigidbody2D.mass = dataByRigidbody2D[rigidbody2D].mass;
		rigidbody2D.drag = dataByRigidbody2D[rigidbody2D].linearDrag;
		rigidbody2D.angularDrag = dataByRigidbody2D[rigidbody2D].angularDrag;
		rigidbody2D.gravityScale = dataByRigidbody2D[rigidbody2D].gravityScale;
		dataByRigidbody2D.Remove(rigidbody2D);
	}
}
