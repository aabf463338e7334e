/*
 * Spins a target, or this object when none is set, around the z axis at rotateSpeed degrees per
 * second, turning clockwise when rotateRight is set and counterclockwise otherwise.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public GameObject target;
    public float rotateSpeed = 1000;

    public bool rotateRight = true;

    // Start is called before the first frame update
    void Start()
    {
        if (target == null)
        {
            target = gameObject;
        }
    }
    
    void Update()
    {
        if (rotateRight)
        {
            target.transform.Rotate(Vector3.forward * Time.deltaTime * -rotateSpeed);
        }
        else
        {
            target.transform.Rotate(Vector3.forward * Time.deltaTime * rotateSpeed);
        }
    }
}
