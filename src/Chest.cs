/*
 * Holds one item that a character opens and collects over two interactions. On Start, InitChest
 * makes an inactive child copy of either the assigned item or one drawn from the loot database,
 * running an ItemGenerator first when the prefab has one. The first Interact swaps to the opened
 * sprite and shows a fading, bobbing sprite of the item at startFloat. After half a second it also
 * shows the item preview. A later Interact adds the item to the character's inventory and, on
 * success, destroys the copy, its decoration and, if destroyOnPickup is set, the chest. The
 * trigger handlers reshow or hide the preview as the player enters or leaves an opened chest.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RAGE.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

public class Chest : InteractItem
{
    /// <summary>
    /// Anchor whose world position is where the floating decoration sprite is placed.
    /// </summary>
    public Transform startFloat;
    /// <summary>
    /// After InitChest this is the chest's own inactive child copy, not the assigned prefab; once
    /// destroyed after pickup it compares equal to null, which CanBeInteracted relies on.
    /// </summary>
    public Item chestsItem;
    public GameObject decorationItem;
    public Sprite openedChestSprite;
    /// <summary>
    /// Can be preset in the Inspector; Start then shows the chest as already open, with its
    /// decoration.
    /// </summary>
    public bool chestOpened = false;
    public bool destroyOnPickup = false;
    public bool spawnRandomItem = false;
    [Sirenix.OdinInspector.ShowIf("spawnRandomItem", true)]
    public DatabaseLootDropTableGameObject itemDatabase;
    public AudioClip openSFX;
    public float timeBeforeItemPreview = 1f;

    private void Start()
    {
        // InitChest runs before the opened check so CreateDecorationItem receives the spawned copy
        // rather than the assigned prefab.
        InitChest();

        if (chestOpened)
        {
            GetComponent<SpriteRenderer>().sprite = openedChestSprite;
            CreateDecorationItem(chestsItem);
            chestOpened = true;
        }
    }

    private void InitChest()
    {
        if (chestsItem != null)
        {
            var itemGameObject = chestsItem.gameObject;
            var item = itemGameObject.GetComponent<Item>();
            var itemGenerator = itemGameObject.GetComponent<ItemGenerator>();

            // generate item if item generator exists
            if (itemGenerator != null)
            {
                // The generator runs on a temporary instance rather than the prefab, and that
                // instance is destroyed after GenerateItem has returned the item.
                var itemGeneratorInstance = Instantiate(itemGameObject);
                item = itemGeneratorInstance.GetComponent<ItemGenerator>().GenerateItem();
                Destroy(itemGeneratorInstance);
            }

            SetChestsStartingItem(item);
        }
        else if (spawnRandomItem && itemDatabase != null)
        {
            // This branch runs only when no item was assigned; if spawnRandomItem is off or
            // itemDatabase is null the chest stays empty, and opening it only logs that the
            // decoration item is empty.
            var itemGameObject = itemDatabase.lootDropTableGameObject.PickLootDropItem().item;
            var item = itemGameObject.GetComponent<Item>();
            var itemGenerator = itemGameObject.GetComponent<ItemGenerator>();

            // generate item if item generator exists
            if (itemGenerator != null)
            {
                var itemGeneratorInstance = Instantiate(itemGameObject);
                item = itemGeneratorInstance.GetComponent<ItemGenerator>().GenerateItem();
                Destroy(itemGeneratorInstance);
            }

            SetChestsStartingItem(item);
        }
    }

    public override void Interact(Character character)
    {
        PlayerInteractionController.Instance.HideInteractCloud();

        // The first interaction only opens the chest; the item is handed over on a later one.
        if (!chestOpened)
        {
            GetComponent<SpriteRenderer>().sprite = openedChestSprite;
            if (openSFX != null)
            {
                SoundController.Instance.PlaySFX(openSFX, false, 1f, 1f);
            }
            CreateDecorationItem(chestsItem);
            chestOpened = true;
            StartCoroutine(ShowItemPreviewOnChestOpen());
        }
        else
        {
            // When AddItem returns false nothing is destroyed, so the player can try again on a
            // later interaction.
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

    public void SetChestsStartingItem(Item newItem)
    {
        // Works on a copy so destroying it after pickup never touches the source; Instantiate
        // appends (Clone) to the name, which the next line undoes.
        chestsItem = Instantiate(newItem);
        chestsItem.name = newItem.name;
        chestsItem.transform.SetParent(gameObject.transform);
        // Kept inactive as a child, so the item exists but is not shown in the scene until it is
        // given away.
        chestsItem.gameObject.SetActive(false);
    }

    public void CreateDecorationItem(Item newDecorationItem)
    {
        // Replaces any earlier decoration, so repeated calls leave only one floating sprite.
        if (decorationItem != null)
        {
            Destroy(decorationItem);
        }

        if (newDecorationItem == null)
        {
            Debug.Log("New decoration item is empty!");
            return;
        }

        Sprite generatedSprite = newDecorationItem.GetComponent<SpriteRenderer>().sprite;

        decorationItem = new GameObject();
        // Builds a new sprite from the same texture region with a centred pivot and 16 pixels per
        // unit, independent of the item's own pivot and scale.
        decorationItem.AddComponent<SpriteRenderer>().sprite = Sprite.Create(generatedSprite.texture, generatedSprite.rect, new Vector2(0.5f, 0.5f), 16f);

        decorationItem.name = newDecorationItem.name + " Decoration";
        decorationItem.transform.SetParent(gameObject.transform);
        decorationItem.SetActive(true);
        decorationItem.transform.SetParent(transform);
        decorationItem.transform.position = new Vector3(startFloat.position.x, startFloat.position.y, startFloat.position.z);
        decorationItem.transform.rotation = Quaternion.identity;
        // The fade tween below starts from alpha 0, set just before it. The move tween loops
        // forever (-1) between the starting local height and local Y 0.7, taking 2 seconds each
        // way.
        decorationItem.transform.localScale = new Vector3(1, 1, 1);

        //change decoration item to transparent
        decorationItem.GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, 0f);
        decorationItem.GetComponent<SpriteRenderer>().sortingLayerID = 898338333;
        //animation for fading item in
        decorationItem.GetComponent<SpriteRenderer>().DOFade(1f, 1f);
        //animation for going up and down
        decorationItem.transform.DOLocalMoveY(0.7f, 2f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
    }

    public bool GiveItemToCharacter(Character character)
    {
        // Returns false, changing nothing, when the item, the character or its inventory is
        // missing.
        if (chestsItem == null || character == null || character.inventorySystem == null)
        {
            return false;
        }

        return character.inventorySystem.AddItem(chestsItem, -1, true, ItemSource.Pickup);
    }

    public void HandleEquipmentSwap(Character character)
    {
        if (character == null || character.attackSystem == null || character.healthSystem == null)
        {
            return;
        }
    }

    public override bool CanBeInteracted()
    {
        // && binds tighter than ||, so a closed chest is always interactable and an opened one
        // only while it still holds its item; for example, opened and already picked up gives
        // false.
        if (chestOpened && chestsItem != null || !chestOpened)
            return true;
        return false;
    }

    public virtual IEnumerator ShowItemPreviewOnChestOpen()
    {
        // Waits 0.5 seconds, then shows the preview only if a player interact system is still
        // recorded and the item has not been taken in the meantime.
        yield return new WaitForSeconds(0.5f);

        if (interactSystem != null && chestsItem != null)
        {
            PlayerInteractionController.Instance.HideInteractCloud();
            ItemPreviewController.Instance.ShowItemPreview(chestsItem, transform.position, PaymentType.None, 0);
        }
    }

    public override void OnTriggerEnter2D(Collider2D target)
    {
        base.OnTriggerEnter2D(target);

        var detectedInteractSystem = target.GetComponent<InteractSystem>();

        // Beyond the base handler's work, nothing happens unless a Player-tagged character enters
        // an interactable, opened chest that still holds its item.
        if (!Interactable || detectedInteractSystem == null || detectedInteractSystem.character == null ||
            !detectedInteractSystem.character.gameObject.CompareTag("Player") || !chestOpened || chestsItem == null)
            return;

        // Recording the interact system is what lets ShowItemPreviewOnChestOpen proceed;
        // OnTriggerExit2D clears it, so a preview still pending when the player leaves is not
        // shown.
        interactSystem = detectedInteractSystem;
        StartCoroutine(ShowItemPreviewOnChestOpen());
    }

    public override void OnTriggerExit2D(Collider2D target)
    {
        base.OnTriggerExit2D(target);

        var detectedInteractSystem = target.GetComponent<InteractSystem>();

        if (detectedInteractSystem == null || detectedInteractSystem.character == null || !detectedInteractSystem.character.gameObject.CompareTag("Player"))
            return;

        ItemPreviewController.Instance.HideItemPreview();
        interactSystem = null;
    }
}
