/*
 * Tracks the last InteractItem whose trigger touched this object and, on InteractWithItem, lets
 * character interact with it if it is still interactable.
 */
using UnityEngine;

public class InteractSystem : MonoBehaviour
{
    public Character character;
    public InteractItem interactItem;
    public void InteractWithItem()
    {
        if (interactItem != null && interactItem.Interactable)
        {
            interactItem.Interact(character);
        }
    }
    private void OnTriggerEnter2D(Collider2D target)
    {
        InteractItem tmpInteractItem = target.GetComponent<InteractItem>();
        if (tmpInteractItem != null)
        {
            interactItem = target.GetComponent<InteractItem>();
        }
    }
    private void OnTriggerExit2D(Collider2D target)
    {
        InteractItem tmpInteractItem = target.GetComponent<InteractItem>();
        // The target is cleared only when the exiting item is the current one, so leaving an older
        // overlap keeps the newer target.
        if (tmpInteractItem != null && tmpInteractItem == interactItem)
        {
            interactItem = null;
        }
    }
}
