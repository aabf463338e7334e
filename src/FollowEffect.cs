/*
 * Each frame, moves this object in a straight line toward a target at followSpeed units per
 * second, stopping once it is within distanceToStop.
 */
using UnityEngine;

public class FollowEffect : MonoBehaviour
{
    public GameObject target;
    public float distanceToStop;

    public float followSpeed;

    void Update()
    {
        if (target != null && Mathf.Abs(Vector3.Distance(transform.position, target.transform.position)) > distanceToStop)
        {
            transform.position = Vector2.MoveTowards(transform.position, target.transform.position, followSpeed * Time.deltaTime);
        }
    }
}
