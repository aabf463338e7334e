/*
 * Gives the player a tunic and medium health, stamina and energy potions when the perk is created,
 * and turns on a big fog of war after each scene change. Both routines wait one frame before
 * acting. They replace the base Perk routines without calling them, so the inspector-set starting
 * items, boosts and penalties are not applied for this perk.
 */
using System.Collections;
using UnityEngine;

public class BlindMonkPerk : Perk
{
    override public IEnumerator OnPerkCreatedRoutine()
    {
        yield return null;
        
        // Add starting items
        GameObject tunic = Resources.Load<GameObject>("Items/Armors/Tunic");
        Debug.Log(tunic.GetComponent<Armor>());
        Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(tunic.GetComponent<Armor>());
        
        GameObject mediumHealthPotion = Resources.Load<GameObject>("Items/Consumables/MediumHealthPotion");
        Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(mediumHealthPotion.GetComponent<Consumable>());
        
        GameObject mediumStaminaPotion = Resources.Load<GameObject>("Items/Consumables/MediumStaminaPotion");
        Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(mediumStaminaPotion.GetComponent<Consumable>());

        GameObject mediumEnergyPotion = Resources.Load<GameObject>("Items/Consumables/MediumEnergyPotion");
        Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(mediumEnergyPotion.GetComponent<Consumable>());
    }

    override public IEnumerator OnSceneChangedRoutine()
    {
        // Waits a frame before turning on the fog. The arguments are the same ones Perk passes for
        // its FogOfWar penalty.
        yield return null;

        // Activate big fog
        Singleton<FogOfWarController>.Instance.ActivateFogOfWar(LightSize.Big, false, 1f, 0f);
    }
}
