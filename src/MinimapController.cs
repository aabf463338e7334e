/*
 * Moves the minimap camera to the centre of the player's current cell each time
 * PlayerLocationController raises cellChangedEvent.
 */
using UnityEngine;

public class MinimapController : SingletonOdin<MinimapController>
{
    public GameObject minimapCamera;

    private void Start()
    {
        // Subscribing in Start rather than Awake gives PlayerLocationController.Instance time to
        // be set up first.
        SubscribeToEvents();
    }

    private void OnDestroy()
    {
        UnsubscribeFromEvents();
    }

    private void SubscribeToEvents()
    {
        PlayerLocationController.Instance.cellChangedEvent += UpdateMinimapCameraPosition;
    }
    
    private void UnsubscribeFromEvents()
    {
        // The null check covers a PlayerLocationController destroyed before this object, for
        // example at scene unload.
        if(PlayerLocationController.Instance != null)
            PlayerLocationController.Instance.cellChangedEvent -= UpdateMinimapCameraPosition;
    }

    public void UpdateMinimapCameraPosition()
    {
        // Z is forced to 0, whatever depth the camera had.
        minimapCamera.transform.position =
            new Vector3(PlayerLocationController.Instance.CurrentCell.cellCenterPosition.x,
                PlayerLocationController.Instance.CurrentCell.cellCenterPosition.y, 0);
    }
}
