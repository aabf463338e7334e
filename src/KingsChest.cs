/*
 * Chest that, once its item has been taken, starts a Countdown on the same object instead of
 * finishing straight away. With destroyOnPickup it hides the sprite and disables every collider,
 * so the chest can no longer be seen or touched. SpawnTrap, when called, places the trap prefab at
 * the player's position and then destroys the chest if destroyOnPickup is set.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class KingsChest : Chest
{
    public GameObject trapPrefab;

    public override void Interact(Character character)
    {
        PlayerInteractionController.Instance.HideInteractCloud();

        // Unlike the base chest, opening here plays no sound even when openSFX is set.
        if (!chestOpened)
        {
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
                    GetComponent<SpriteRenderer>().enabled = false;
                    foreach (Collider2D chestCollider in GetComponents<Collider2D>())
                    {
                        chestCollider.enabled = false;
                    }
                }

                ItemPreviewController.Instance.HideItemPreview();
                // This needs a Countdown component; with destroyOnPickup the chest is only hidden here
                // and is destroyed once the trap has been spawned.
                gameObject.GetComponent<Countdown>().StartCountdown();
            }
        }
    }

    public void SpawnTrap()
    {
        GameObject kingsChestTrap = Instantiate(trapPrefab);
        // Uses the player's position at the moment of the call, not the chest's.
        kingsChestTrap.transform.position = PlayerController.Instance.playerGO.transform.position;

        if (destroyOnPickup)
        {
            Destroy(gameObject);
        }
    }

}
