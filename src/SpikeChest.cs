/*
 * Chest whose opening multiplies the player's current health by damagePercent; with the default
 * 0.5, a player at 80 health drops to 40. The hit lands on the player controller's character, not
 * the interacting one, and only on the first interaction. Collecting the item then works as in the
 * base chest.
 */
using UnityEngine;

public class SpikeChest : Chest
{
    public float damagePercent = 0.5f;

    public override void Interact(Character character)
    {
        PlayerInteractionController.Instance.HideInteractCloud();
        if (!chestOpened)
        {
            PlayerController.Instance.playerCharacter.healthSystem.CurrentHealth *= damagePercent;
            GetComponent<SpriteRenderer>().sprite = openedChestSprite;
            CreateDecorationItem(chestsItem);
            chestOpened = true;
            StartCoroutine(ShowItemPreviewOnChestOpen());
        }
        else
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
        if (chestOpened && chestsItem != null || !chestOpened)
            return true;
        return false;
    }
}
