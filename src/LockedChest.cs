/*
 * Chest that costs one silver key to open. The first interaction succeeds only when the player
 * holds at least one key; it spends that key and clears isLocked. With no key, nothing happens
 * beyond hiding the prompt. Once opened, it hands over its item like the base chest.
 */
using UnityEngine;

public class LockedChest : Chest
{
    public bool isLocked = true;

    public override void Interact(Character character)
    {
        PlayerInteractionController.Instance.HideInteractCloud();

        if (!chestOpened && PlayerKeyController.Instance.NumOfSilverKeys >= 1)
        {
            PlayerKeyController.Instance.NumOfSilverKeys -= 1;
            isLocked = false;
            GetComponent<SpriteRenderer>().sprite = openedChestSprite;
            CreateDecorationItem(chestsItem);
            chestOpened = true;
            StartCoroutine(ShowItemPreviewOnChestOpen());
        }
        else if (chestOpened)
        {
            if (GiveItemToCharacter(character))
            {
                Destroy(chestsItem.gameObject);
                Destroy(decorationItem);

                if (destroyOnPickup)
                {
                    Destroy(gameObject);
                }

                ItemPreviewController.Instance.HideItemPreview();
            }
        }
    }

    public override bool CanBeInteracted()
    {
        // Closed chests stay interactable even when the player has no key.
        if (chestOpened && chestsItem != null && !isLocked || !chestOpened)
            return true;
        return false;
    }
}
