/*
 * Drives the camera in LateUpdate, choosing FollowPlayer or FollowTarget each frame from the
 * followPlayer flag. SmoothMoveFocusCameraOnTarget eases the camera parent toward a 2D point with
 * a separate SmoothDamp per axis, keeps its z, and reports arrival through readyToFollowPlayer.
 */
using UnityEngine;
using DG.Tweening;

public class AreaCameraController : CameraController
{
    public AreaCameraController() : base() { }

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame, so the camera moves after whatever it
    /// tracks has already moved.
    /// </summary>
    private void LateUpdate()
    {
        if (followPlayer)
        {
            FollowPlayer();
        }
        else if (!followPlayer)
        {
            FollowTarget();
        }
    }

    private void SmoothMoveFocusCameraOnTarget(Vector2 targetPosition)
    {
        float cameraPosSmoothedX;
        var cameraPos = cameraParent.transform.position;
        // The velocity components are carried between calls by ref, as SmoothDamp needs, and x and
        // y each use their own smooth time.
        cameraPosSmoothedX = Mathf.SmoothDamp(cameraPos.x, targetPosition.x, ref velocity.x, smoothTimeX);
        float cameraPosSmoothedY;
        var cameraPos1 = cameraParent.transform.position;
        cameraPosSmoothedY = Mathf.SmoothDamp(cameraPos1.y, targetPosition.y, ref velocity.y, smoothTimeY);

        cameraParent.transform.position = new Vector3(cameraPosSmoothedX, cameraPosSmoothedY, cameraParent.transform.position.z);

        // Counts as arrived within 0.1 units, so 0.05 away sets the flag true and 0.2 away sets it
        // false. The Vector2 conversion drops z.
        if (Vector2.Distance(new Vector3(cameraPosSmoothedX, cameraPosSmoothedY, cameraParent.transform.position.z),
                    targetPosition) < 0.1f)
        {
            readyToFollowPlayer = true;
        }
        else
        {
            readyToFollowPlayer = false;

        }
    }
}
