/*
 * Selects build slots through triggers: entering a collider that has a BuildSlot selects it, and
 * leaving that same slot unselects it and clears the reference.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildSystem : MonoBehaviour
{
    public Collider2D myCollider;

    public BuildSlot selectedBuildSlot;

    private void OnTriggerEnter2D(Collider2D target)
    {
        selectedBuildSlot = target.GetComponent<BuildSlot>();
        if (selectedBuildSlot == null)
        {
            return;
        }
        selectedBuildSlot.SelectSlot(null);
    }

    private void OnTriggerExit2D(Collider2D target)
    {
        // Exits from any other collider are ignored, so only the slot being left is unselected.
        if (selectedBuildSlot != null && selectedBuildSlot == target.GetComponent<BuildSlot>())
        {
            selectedBuildSlot.UnselectSlot();
            selectedBuildSlot = null;
        }
    }
}
