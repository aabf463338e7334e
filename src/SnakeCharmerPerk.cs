/*
 * Adds a SizzleEgg weapon one frame after creation, waits one more frame, then halves the player's
 * max health and max stamina. Each is refilled to its new maximum. The scene-change routine only
 * waits a frame.
 */
using System.Collections;
using UnityEngine;

public class SnakeCharmerPerk : Perk
{
    override public IEnumerator OnPerkCreatedRoutine()
    {
        yield return null;

        GameObject tunic = Resources.Load<GameObject>("Items/Weapons/SizzleEgg");
        Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(tunic.GetComponent<Weapon>());

        // The extra frame lets the new weapon finish its own change to health before halving.
        yield return null;

        // Have to set the health again because the item immediately increases healthstartingMaxHealth is too low
        Character player =  Singleton<PlayerController>.Instance.playerCharacter;

        player.healthSystem.MaxHealth = player.healthSystem.startingMaxHealth / 2;
        player.healthSystem.startingMaxHealth = player.healthSystem.MaxHealth;
        player.healthSystem.DiscretelySetHealth(player.healthSystem.startingMaxHealth);

        // startingMaxStamina 80 gives 40, and current stamina is set to 40.
        player.staminaSystem.MaxStamina = player.staminaSystem.startingMaxStamina / 2;
        player.staminaSystem.startingMaxStamina = player.staminaSystem.MaxStamina;
        player.staminaSystem.CurrentStamina = player.staminaSystem.startingMaxStamina;
    }

    override public IEnumerator OnSceneChangedRoutine()
    {
        yield return null;
    }
}
