/*
 * Adds a MumuEgg weapon one frame after creation, then halves the player's max health and max
 * stamina. Both are refilled to their new maximum. The scene-change routine only waits a frame.
 */
using System.Collections;
using UnityEngine;

public class ShepherdPerk : Perk
{
    override public IEnumerator OnPerkCreatedRoutine()
    {
        yield return null;
        
        // Add starting items
        GameObject mumuEgg = Resources.Load<GameObject>("Items/Weapons/MumuEgg");
        Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(mumuEgg.GetComponent<Weapon>());

        // Have to set the health again because the item immediately increases healthstartingMaxHealth is too low
        Character player =  Singleton<PlayerController>.Instance.playerCharacter;

        // The new value also becomes startingMaxHealth. For example, 100 becomes 50 and health is
        // set to 50.
        player.healthSystem.MaxHealth = player.healthSystem.startingMaxHealth / 2;
        player.healthSystem.startingMaxHealth = player.healthSystem.MaxHealth;
        player.healthSystem.DiscretelySetHealth(player.healthSystem.startingMaxHealth);

        // Stamina follows the same steps, so 80 becomes 40 and current stamina becomes 40.
        player.staminaSystem.MaxStamina = player.staminaSystem.startingMaxStamina / 2;
        player.staminaSystem.startingMaxStamina = player.staminaSystem.MaxStamina;
        player.staminaSystem.CurrentStamina = player.staminaSystem.startingMaxStamina;
    }

    override public IEnumerator OnSceneChangedRoutine()
    {
        yield return null;
    }
}
