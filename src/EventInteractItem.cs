/*
 * Item that always reports itself interactable, so interaction is never blocked.
 */
using UnityEngine;

public class EventInteractItem : InteractItem
{
    public override bool CanBeInteracted()
    {
        return true;
    }
}
