/*
 * When the player enters this trigger, points the camera at an optional target and clamps its
 * movement to the collider's bounds.
 */
using UnityEngine;

public class CameraZone : MonoBehaviour
{
    public GameObject cameraTarget;
    public Collider2D myCollider2D;

    public void OnTriggerEnter2D(Collider2D target)
    {
        var character = target.GetComponent<Character>();
        if (character != null && character.gameObject.CompareTag("Player"))
        {
            SetZone();
        }
    }

    void SetZone()
    {
        if (cameraTarget != null)
        {
            Singleton<CameraController>.Instance.cameraTarget = cameraTarget.transform.position;
        }

        // A 40 by 20 zone at the origin gives camera limits of x 11.5 to 28.5 and y 6.5 to 13.5.
        var leftBoundary = myCollider2D.bounds.min.x + 11.5f;
        var bottomBoundary = myCollider2D.bounds.min.y + 6.5f;

        var rightBoundary = myCollider2D.bounds.max.x - 11.5f;
        var topBoundary = myCollider2D.bounds.max.y - 6.5f;

        Singleton<CameraController>.Instance.SetCameraBoundaries(new Vector2(leftBoundary, bottomBoundary), new Vector2(rightBoundary, topBoundary));
    }
}
