/*
 * Passes camera shake requests, normal or mini, to the CameraController singleton.
 */
using UnityEngine;


public class SFXSystem : MonoBehaviour
{
    public Character sfxOwner;


    #region System Handling

    public void ShakeCamera()
    {
        CameraController.Instance.NormalShakeCamera();
    }

    public void MiniShakeCamera()
    {
        CameraController.Instance.MiniShakeCamera();
    }
    #endregion
}
