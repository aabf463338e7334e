/*
 * Gives three medium health potions one frame after the perk is created. The scene-change routine
 * only waits a frame.
 */
using System.Collections;
using UnityEngine;

public class TravelerPerk : Perk
{
    override public IEnumerator OnPerkCreatedRoutine()
    {
        yield return null;
        
       // Add starting items
        GameObject mediumHealthPotion = Resources.Load<GameObject>("Items/Consumables/MediumHealthPotion");
        // The same prefab component is passed to AddItem three times. How the copies are stored is
        // left to the inventory system.
        Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(mediumHealthPotion.GetComponent<Consumable>());
        Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(mediumHealthPotion.GetComponent<Consumable>());
        Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(mediumHealthPotion.GetComponent<Consumable>());
    }

    override public IEnumerator OnSceneChangedRoutine()
    {
        yield return null;
    }
}
