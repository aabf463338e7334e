using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public static class Utility
{
	/// <summary>
	/// Null, empty and all-whitespace strings all return true.
	/// </summary>
	public static bool IsNullOrWhiteSpace(string value)
	{
		if (value != null)
		{
			for (int i = 0; i < value.Length; i++)
			{
				if (!char.IsWhiteSpace(value[i]))
				{
					return false;
				}
			}
		}

		return true;
	}

	public static float RoundToClosestPixelPerfectPosition(float numberToRound)
	{
		// Snaps to the nearest multiple of 1/32. For example 1.02 becomes 32.64 steps, rounds to
		// 33, and 33 * 0.03125 gives 1.03125.
		var roundedAmount = Math.Round(numberToRound / 0.03125f) * 0.03125f;
		return (float)roundedAmount;
	}

	/// <summary>
	/// Compares horizontal distance only; radius is not used. Null entries in items are not
	/// skipped.
	/// </summary>
	public static GameObject GetNearestItem(GameObject searcher, List<GameObject> items, float radius = 100)
	{
		GameObject nearestItem = null;
		float nearestDistance = Mathf.Infinity;
		foreach (GameObject item in items)
		{
			float distance;
			var pos = searcher.transform.position;
			distance = Mathf.Abs(pos.x - item.transform.position.x);
			
			if (distance < nearestDistance)
			{
				nearestItem = item;
				nearestDistance = distance;
			}
		}
		return nearestItem;
	}

	/// <summary>
	/// Uses full 3D distance; radius is not used. Null entries are skipped, and a null or empty
	/// list returns null.
	/// </summary>
	public static GameObject GetNearestItem(Vector3 targetPosition, List<GameObject> items, float radius = 100)
	{
		if (items == null || items.Count <= 0)
		{
			return null;
		}

		GameObject nearestItem = null;
		float nearestDistance = Mathf.Infinity;
		foreach (GameObject item in items)
		{
			if (item == null)
			{
				continue;
			}
			float distance = Mathf.Abs((targetPosition - item.transform.position).magnitude);

			if (distance < nearestDistance)
			{
				nearestItem = item;
				nearestDistance = distance;
			}
		}
		return nearestItem;
	}

	/// <summary>
	/// Starting from negative infinity means any non-null item can win. Ties keep the earlier item.
	/// </summary>
	public static GameObject GetFurthestItem(Vector3 targetPosition, List<GameObject> items, float radius = 100)
	{
		if (items == null || items.Count <= 0)
		{
			return null;
		}

		GameObject furthestItem = null;
		float furthestDistance = Mathf.NegativeInfinity;
		foreach (GameObject item in items)
		{
			if (item == null)
			{
				continue;
			}
			float distance = Mathf.Abs((targetPosition - item.transform.position).magnitude);

			if (distance > furthestDistance)
			{
				furthestItem = item;
				furthestDistance = distance;
			}
		}
		return furthestItem;
	}

	/// <summary>
	/// Horizontal distance only, and null entries are skipped. A null list throws.
	/// </summary>
	public static GameObject GetNearestItem(float searcherPositionX, List<GameObject> items, float radius = 100)
	{
		GameObject nearestItem = null;
		float nearestDistance = Mathf.Infinity;
		foreach (GameObject item in items)
		{
			if (item == null)
			{
				continue;
			}
			float distance = Mathf.Abs(searcherPositionX - item.transform.position.x);

			if (distance < nearestDistance)
			{
				nearestItem = item;
				nearestDistance = distance;
			}
		}
		return nearestItem;
	}

	/// <summary>
	/// searcherPositionY is not used; the comparison is on x only.
	/// </summary>
	public static GameObject GetNearestItem(float searcherPositionX, float searcherPositionY, List<GameObject> items)
	{
		GameObject nearestItem = null;
		float nearestDistance = Mathf.Infinity;
		foreach (GameObject item in items)
		{
			float distance = Mathf.Abs(searcherPositionX - item.transform.position.x);
			if (distance < nearestDistance)
			{
				nearestItem = item;
				nearestDistance = distance;
			}
		}
		return nearestItem;
	}

	/// <summary>
	/// With &gt;=, ties go to the later item. A list of items all at distance zero still returns
	/// the last one.
	/// </summary>
	public static GameObject GetFurthestItem(float searcherPositionX, List<GameObject> items)
	{
		GameObject furthestItem = null;
		float furthestDistance = 0;
		foreach (GameObject item in items)
		{
			float distance = Mathf.Abs(searcherPositionX - item.transform.position.x);
			if (distance >= furthestDistance)
			{
				furthestItem = item;
				furthestDistance = distance;
			}
		}
		return furthestItem;
	}

	/// <summary>
	/// distance is positive for items left of the searcher, so with &gt;= and a start of 0 this
	/// keeps the item with the largest positive value, the one furthest to the left.
	/// </summary>
	public static GameObject GetFurthestItemOnLeft(float searcherPositionX, List<GameObject> items)
	{
		GameObject furthestItem = null;
		float furthestDistance = 0;
		foreach (GameObject item in items)
		{
			float distance = searcherPositionX - item.transform.position.x;
			if (distance >= furthestDistance)
			{
				furthestItem = item;
				furthestDistance = distance;
			}
		}
		return furthestItem;
	}

	/// <summary>
	/// With &lt;= and a start of 0 this keeps the most negative value, the item furthest to the
	/// right of the searcher.
	/// </summary>
	public static GameObject GetFurthestItemOnRight(float searcherPositionX, List<GameObject> items)
	{
		GameObject furthestItem = null;
		float furthestDistance = 0;
		foreach (GameObject item in items)
		{
			float distance = searcherPositionX - item.transform.position.x;
			if (distance <= furthestDistance)
			{
				furthestItem = item;
				furthestDistance = distance;
			}
		}
		return furthestItem;
	}

	/// <summary>
	/// Contains makes this a linear search, so building a list this way is quadratic.
	/// </summary>
	public static void AddToListIfNotAdded<T>(List<T> listOfExsistingItems, T item)
	{
		if (!listOfExsistingItems.Contains(item))
		{
			listOfExsistingItems.Add(item);
		}
	}

	public static void FlipGameObjectX(GameObject objectToFlip)
	{
		// Casting to Vector2 drops z, so the assigned scale has z set to 0.
		var flipVector = (Vector2)objectToFlip.transform.localScale;
		flipVector.x *= -1;
		objectToFlip.transform.localScale = flipVector;
	}

	// Used when the character have Children objects,
	// If you just run FilpGameObjectX, the character children object will have flipped too.
	public static void FlipGameObjectXWithoutFlippingChildren(ref GameObject objectToFlip, Transform[] unflipableChildObjects = null)
	{
		// If we didn't provide any unflipable child gameObjects,
		// all the children are treated as unflipable.
		if (unflipableChildObjects == null)
		{
			// GetComponentsInChildren includes objectToFlip's own Transform and all descendants,
			// inactive ones too.
			unflipableChildObjects = objectToFlip.GetComponentsInChildren<Transform>(true);
		}

		// Unparent the direct Canvas children temporarily (because FlipGameObject will also flip the children object)
		foreach (Transform item in unflipableChildObjects)
		{
			// Only direct children that carry a Canvas are detached, so text and UI do not mirror.
			if (item.parent == objectToFlip.transform)
			{
				if (item.GetComponent<Canvas>() != null)
					item.transform.SetParent(null);
			}
		}

		// Flip the objectToFlip Gameobject
		var flipVector = (Vector2)objectToFlip.transform.localScale;
		flipVector.x *= -1;
		objectToFlip.transform.localScale = flipVector;

		// Parent the unparented
		foreach (Transform item in unflipableChildObjects)
		{
			// Anything in the array with no parent gets parented to objectToFlip, including
			// objects that were already root-level before the call.
			if (item.parent == null)
			{
				item.transform.SetParent(objectToFlip.transform);
			}
		}
	}

	public static void AssignParentToGameObjects(GameObject parentGameObject, Transform[] childObjects)
	{
		foreach (var childObject in childObjects)
		{
			childObject.SetParent(parentGameObject.transform);
		}
	}

	public static void UnassignParentFromGameObjects(Transform[] childObjects)
	{
		foreach (var childObject in childObjects)
		{
			childObject.transform.SetParent(null);
		}
	}

	/// <summary>
	/// The clone only records gameObject1's original parent and position before they are
	/// overwritten. The clone is created under gameObject1's parent, so gameObject2 takes that
	/// parent.
	/// </summary>
	public static void SwapGameObjects(GameObject gameObject1, GameObject gameObject2)
	{
		// Create temporary gameobject for holding the transform
		var tempGameObject = GameObject.Instantiate(gameObject1, gameObject1.transform.parent);

		// Disable temporarily
		gameObject1.SetActive(false);
		gameObject2.SetActive(false);

		// Swap in parent transform
		gameObject1.transform.SetParent(gameObject2.transform.parent);
		gameObject2.transform.SetParent(tempGameObject.transform.parent);

		// Swap any position
		gameObject1.transform.position = gameObject2.transform.position;
		gameObject2.transform.position = tempGameObject.transform.position;

		// Enable them again
		gameObject1.SetActive(true);
		gameObject2.SetActive(true);

		// Destroy the temporary gameobject
		GameObject.Destroy(tempGameObject);
	}

	public static string SplitCamelCase(string input)
	{
		// \B skips the first letter, so "MyValue" becomes "My Value" and a leading capital gets no
		// space.
		return System.Text.RegularExpressions.Regex.Replace(input, @"(\B[A-Z])", @" $1");
	}

	// USAGE:
	// bomb.AddExplosionForce(20000, transform.position, 5);
	public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius)
	{
		var dir = (body.transform.position - explosionPosition);
		// Falls linearly from 1 at the centre to 0 at the radius. With radius 5 and distance 2,
		// wearoff is 0.6.
		float wearoff = 1 - (dir.magnitude / explosionRadius);
		// Outside the radius the force is zero, never reversed.
		body.AddForce(dir.normalized * (wearoff <= 0f ? 0f : explosionForce) * wearoff);
	}

	public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius, float upliftModifier)
	{
		var dir = (body.transform.position - explosionPosition);
		float wearoff = 1 - (dir.magnitude / explosionRadius);
		Vector3 baseForce = dir.normalized * (wearoff <= 0f ? 0f : explosionForce) * wearoff;
		body.AddForce(baseForce);

		// Within the radius, uplift scales by 1 - upliftModifier / radius whatever the body's
		// distance; outside it, as with the base force, there is none.
		float upliftWearoff = 1 - upliftModifier / explosionRadius;
		Vector3 upliftForce = Vector2.up * (wearoff <= 0f ? 0f : explosionForce) * upliftWearoff;
		body.AddForce(upliftForce);
	}

	public static Vector2 GetVectorDirection(Direction direction)
	{
		switch (direction)
		{
			case Direction.U:
				return new Vector2(0, 1);
			case Direction.UR:
				return new Vector2(1, 1);
			case Direction.R:
				return new Vector2(1, 0);
			case Direction.DR:
				return new Vector2(1, -1);
			case Direction.D:
				return new Vector2(0, -1);
			case Direction.DL:
				return new Vector2(-1, -1);
			case Direction.L:
				return new Vector2(-1, 0);
			case Direction.UL:
				return new Vector2(-1, 1);
			default:
				return Vector2.zero;
		}
	}

	public static void RotateTowards2D(GameObject target, Vector3 targetPosition)
	{
		// Treats targetPosition as a direction from the origin, not from the target's own
		// position.
		float angle = Mathf.Atan2(targetPosition.y, targetPosition.x) * Mathf.Rad2Deg;
		Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
		target.transform.rotation = q;
	}

	public static T RandomEnumValue<T>()
	{
		var v = Enum.GetValues(typeof(T));
		// A fresh System.Random per call can repeat values when called in quick succession.
		return (T)v.GetValue(new System.Random().Next(v.Length));
	}

	public static Color CombineColors(params Color[] aColors)
	{
		Color newColor = new Color(0, 0, 0, 0);
		foreach (var combinedColor in aColors)
		{
			newColor += combinedColor;
		}
		// An empty array divides by zero, so every channel becomes NaN.
		newColor /= aColors.Length;
		return newColor;
	}
	/// <summary>
	/// True when both lists hold the same items with the same counts, in any order. Null items
	/// throw when used as dictionary keys.
	/// </summary>
	public static bool CompareLists<T>(List<T> aListA, List<T> aListB)
	{
		if (aListA == null || aListB == null || aListA.Count != aListB.Count)
			return false;
		if (aListA.Count == 0)
			return true;
		Dictionary<T, int> lookUp = new Dictionary<T, int>();
		// create index for the first list
		for (int i = 0; i < aListA.Count; i++)
		{
			int count = 0;
			if (!lookUp.TryGetValue(aListA[i], out count))
			{
				lookUp.Add(aListA[i], 1);
				continue;
			}
			lookUp[aListA[i]] = count + 1;
		}
		for (int i = 0; i < aListB.Count; i++)
		{
			int count = 0;
			if (!lookUp.TryGetValue(aListB[i], out count))
			{
				// early exit as the current value in B doesn't exist in the lookUp (and not in ListA)
				return false;
			}
			count--;
			if (count <= 0)
				lookUp.Remove(aListB[i]);
			else
				lookUp[aListB[i]] = count;
		}
		// if there are remaining elements in the lookUp, that means ListA contains elements that do not exist in ListB
		return lookUp.Count == 0;
	}

	public static Stack<T> Shuffle<T>(this Stack<T> stack)
	{
		var rnd = new System.Random();
		// The Stack constructor pushes in enumeration order, so the element that comes first ends
		// up at the bottom.
		return new Stack<T>(stack.OrderBy(x => rnd.Next()));
	}
}
