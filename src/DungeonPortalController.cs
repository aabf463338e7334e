/*
 * Singleton that shows or hides one assigned portal object, hiding it as soon as it awakes.
 */
using UnityEngine;

public class DungeonPortalController : Singleton<DungeonPortalController>
{
    public GameObject spawnedDungeonPortal;

    private void Awake() {
        this.HidePortal();
    }

    public void ShowPortal()
    {
        this.spawnedDungeonPortal.SetActive(true);
    }
    public void HidePortal()
    {
        this.spawnedDungeonPortal.SetActive(false);
    }
}
