/*
 * Makes the tutorial camera glide toward a chosen focus object each frame and reports through
 * readyToFollowPlayer whether it has arrived.
 */
using UnityEngine;

public class TutorialCameraController : CameraController
{
    //Privates
    private GameObject currentCameraFocusPoint;

    //Properties
    public GameObject CurrentCameraFocusPoint
    {
        get
        {
            return currentCameraFocusPoint;
        }
        set
        {
            currentCameraFocusPoint = value;
        }
    }

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Runs after all Update calls, so the camera chases the focus point's position for the current
    /// frame.
    /// </summary>
    private void LateUpdate()
    {
        if (CurrentCameraFocusPoint != null)
        {
            FocusCameraOnCellCenter(CurrentCameraFocusPoint.transform.position);
        }
    }

    /// <summary>
    /// Focusing camera on non room camera focus point (cell that will be centered)
    /// </summary>
    /// <param name="cellCenter"></param>
    private void FocusCameraOnCellCenter(Vector2 cellCenter)
    {
        // Each axis is damped on its own using the inherited velocity and smooth times, and z is
        // kept unchanged.
        float xPosition = Mathf.SmoothDamp(cameraParent.transform.position.x, cellCenter.x, ref velocity.x, smoothTimeX);
        float yPosition = Mathf.SmoothDamp(cameraParent.transform.position.y, cellCenter.y, ref velocity.y, smoothTimeY);
        cameraParent.transform.position = new Vector3(xPosition, yPosition, cameraParent.transform.position.z);

        // Arrival means being within 0.1 units in x and y, because the Vector2 conversion drops z.
        // For example, a gap of 0.05 sets the flag and a gap of 0.2 clears it.
        if (Vector2.Distance(new Vector3(xPosition, yPosition, cameraParent.transform.position.z), cellCenter) < 0.1f)
        {
            readyToFollowPlayer = true;
        }
        else
        {
            readyToFollowPlayer = false;
        }
    }    
}
