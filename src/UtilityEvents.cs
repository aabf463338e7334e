/*
 * Two public actions: swap the sprite on this object's SpriteRenderer, doing nothing without one,
 * or add an item to the current inventory as a pickup.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UtilityEvents : MonoBehaviour
{
    public void ChangeSprite(Sprite sprite)
	{
		var spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer == null) return;
		spriteRenderer.sprite = sprite;
	}

	public void AddItemToPlayer(Item item)
	{
		Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(item, -1, true, ItemSource.Pickup);
	}
}
