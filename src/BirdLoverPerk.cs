using System.Collections;
using UnityEngine;

public class BirdLoverPerk : Perk
{
    /// <summary>
    /// Empty override so the base scene change behaviour does not run.
    /// </summary>
    public override void OnSceneChanged()
    {
    }

    // These 2 are coroutines cause there is this one problem with having to wait one frame. 
    override public IEnumerator OnPerkCreatedRoutine()
    {
        yield return null;

        // Add egg at the start
        GameObject chirpyEgg = Resources.Load<GameObject>("Items/Weapons/ChirpyEgg");
        Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(chirpyEgg.GetComponent<Weapon>());

        // Waits another frame so the egg's health increase has applied before health is halved
        // below.
        yield return null;
        
        // Have to set the health again because the item immediately increases health--- startingMaxHealth is too low
        Character player =  Singleton<PlayerController>.Instance.playerCharacter;
        // Halves the starting maximum and resets health to it. Example: 100 becomes a maximum and
        // current health of 50.
        player.healthSystem.MaxHealth = player.healthSystem.startingMaxHealth / 2;
        player.healthSystem.startingMaxHealth = player.healthSystem.MaxHealth;
        player.healthSystem.DiscretelySetHealth(player.healthSystem.startingMaxHealth);
    }

    override public IEnumerator OnSceneChangedRoutine()
    {
        // Two frames of waiting with no effect on the scene.
        yield return null;
        yield return null;
    }
}
