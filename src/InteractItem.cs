/*
 * Base for trigger-driven interactables. When a collider carrying an InteractSystem whose
 * character is tagged Player enters, the item stores that system and asks the
 * PlayerInteractionController singleton to show the interact cloud; the player leaving or the item
 * being destroyed hides it. Subclasses decide availability through CanBeInteracted, which
 * Interactable forwards to. Interact fires OnInteract and then hides the cloud on the controller's
 * cloudBulb.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
[RequireComponent(typeof(Collider2D))]
public abstract class InteractItem : SerializedMonoBehaviour
{
    public UnityEvent OnInteract;
    public Collider2D myCollider2D;
    [HideInInspector]
    public InteractSystem interactSystem;

    public abstract bool CanBeInteracted();

    private void Start()
    {
        // A collider assigned in the inspector is kept; otherwise the one required by
        // RequireComponent is used.
        if (myCollider2D == null)
        {
            myCollider2D = GetComponent<Collider2D>();
        }
    }

    public bool Interactable => CanBeInteracted();

    public virtual void Interact(Character character)
    {
        OnInteract.Invoke();
        Singleton<PlayerInteractionController>.Instance.cloudBulb.GetComponent<InteractCloud>().HideCloud();
    }

    public virtual void OnTriggerEnter2D(Collider2D target)
    {
        InteractSystem tmpInteractSystem = target.GetComponent<InteractSystem>();
        // Availability is checked only on entry, so an item that becomes interactable while the
        // player is inside shows no cloud until the player enters again.
        if (Interactable && tmpInteractSystem != null && tmpInteractSystem.character != null && tmpInteractSystem.character.gameObject.CompareTag("Player"))
        {
            interactSystem = tmpInteractSystem;
            Singleton<PlayerInteractionController>.Instance.ShowInteractCloud();
        }
    }

    public virtual void OnTriggerExit2D(Collider2D target)
    {
        InteractSystem tmpInteractSystem = target.GetComponent<InteractSystem>();
        if (tmpInteractSystem == null || tmpInteractSystem.character == null || !tmpInteractSystem.character.gameObject.CompareTag("Player"))
        {
        }
        else
        {
            interactSystem = null;
            // Instance is null-checked here and in OnDestroy, unlike in OnTriggerEnter2D.
            if (Singleton<PlayerInteractionController>.Instance != null)
            {
                Singleton<PlayerInteractionController>.Instance.HideInteractCloud();
            }
        }
    }

    private void OnDestroy()
    {
        if (Singleton<PlayerInteractionController>.Instance != null)
        {
            Singleton<PlayerInteractionController>.Instance.HideInteractCloud();
        }
    }
}
