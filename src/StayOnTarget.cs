/*
 * Each frame copies the target's x and y onto this object, keeping its own z; nothing moves while
 * target is null.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StayOnTarget : MonoBehaviour
{
	public GameObject target;

    void Update()
    {
		if (target != null) gameObject.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, gameObject.transform.position.z);
	}
}
