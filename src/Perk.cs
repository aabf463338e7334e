/*
 * Base perk that carries inspector-set data and applies it to the player in two coroutines. On
 * creation it waits a frame, adds starting items, applies max health and stamina multipliers from
 * buffs and then debuffs, and destroys equipped weapons named by penalties. On each scene change
 * it sets gold and score coefficients and the companion cap, and turns on fog. OnPerkCreated
 * separately spawns companions on the profile's first run. SerializedMonoBehaviour is needed so
 * the Odin serializer can store the dictionaries.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Perk : SerializedMonoBehaviour
{
    public string perkName;
    [TextArea]
    public string perkDescription;

    public Sprite perkSprite;

    public List<Item> startingItems;
    public List<PerkPenalty> perkPenalties;

    public Dictionary<PerkBoost, float> perkBuffs;   // The value is how much of a boost it's supposed to be. Ex: Max health boosted by 15 will be 1.15
    public Dictionary<PerkBoost, float> perkDebuffs;

    public bool spawnCompanionsOnRunStart;
    public List<GameObject> companions = new List<GameObject>();

    /// <summary>
    /// Runs only when anyDungeonTimesPlayed is exactly 1, so companions spawn on the first run and
    /// never again.
    /// </summary>
    virtual public void OnPerkCreated()
    {
        // Only if this is the first time the player has started a run
        if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.anyDungeonTimesPlayed == 1)
        {
            ApplyOnRunStart();
        }
    }

    virtual public void OnSceneChanged()
    {

    }

    virtual public IEnumerator OnPerkCreatedRoutine()
    {
        yield return null;

        AddStartingItems();
        // Buffs are applied before debuffs, and each multiplies the value the previous step left.
        // For example, a max health of 100 with a buff of 1.2 and a debuff of 0.5 becomes 120 and
        // then 60.
        ApplyOnCreatePerkBoosts(perkBuffs);
        ApplyOnCreatePerkBoosts(perkDebuffs);
        ApplyOnCreatePenalties();
    }

    virtual public IEnumerator OnSceneChangedRoutine()
    {
        yield return null;

        ApplyOnSceneChangePerkBoosts(perkBuffs);
        ApplyOnSceneChangePerkBoosts(perkDebuffs);
        ApplyOnSceneChangedPenalties();
    }

    private void AddStartingItems()
    {
        if (startingItems == null)
        {
            return;
        }

        for (int i = 0; i < startingItems.Count; i++)
        {
            Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(startingItems[i]);
        }
    }

    private void ApplyOnCreatePenalties()
    {
        if (perkPenalties == null)
        {
            return;
        }

        // Each penalty is checked separately, so a perk can remove several equipped weapons. Each
        // one requires an item in the named slot.
        if (perkPenalties.Contains(PerkPenalty.NoStartingMeleeWeapon))
        {
            Singleton<InventoryController>.Instance.currentInventorySystem.DestroyItem(Singleton<InventoryController>.Instance.currentInventorySystem.EquippedMeleeWeapon.GetComponent<Item>());
        }
        
        if (perkPenalties.Contains(PerkPenalty.NoStartingRangedWeapon))
        {
            Singleton<InventoryController>.Instance.currentInventorySystem.DestroyItem(Singleton<InventoryController>.Instance.currentInventorySystem.EquippedRangedWeapon.GetComponent<Item>());
        }
        
        if (perkPenalties.Contains(PerkPenalty.NoStartingSpecialWeapon))
        {
            Singleton<InventoryController>.Instance.currentInventorySystem.DestroyItem(Singleton<InventoryController>.Instance.currentInventorySystem.EquippedSpecialWeapon.GetComponent<Item>());
        }
    }

    private void ApplyOnCreatePerkBoosts(Dictionary<PerkBoost, float> perkBoosts)
    {
        if (perkBoosts == null)
        {
            return;
        }

        // Example: startingMaxHealth 100 and a value of 1.15 give a MaxHealth of 115. Health is
        // refilled to 115.
        Character player =  Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>();

        if (perkBoosts.ContainsKey(PerkBoost.MaxHealth))
        {
            player.healthSystem.MaxHealth = player.healthSystem.startingMaxHealth * perkBoosts[PerkBoost.MaxHealth];
            // startingMaxHealth is overwritten, so another pass compounds: a second 1.15 turns 115
            // into 132.25.
            player.healthSystem.startingMaxHealth = player.healthSystem.MaxHealth;
            player.healthSystem.DiscretelySetHealth(player.healthSystem.startingMaxHealth);
        }

        if (perkBoosts.ContainsKey(PerkBoost.MaxStamina))
        {
            player.staminaSystem.MaxStamina = player.staminaSystem.startingMaxStamina * perkBoosts[PerkBoost.MaxStamina];
            player.staminaSystem.startingMaxStamina = player.staminaSystem.MaxStamina;
            player.staminaSystem.CurrentStamina = player.staminaSystem.startingMaxStamina;
        }
    }

    private void ApplyOnSceneChangePerkBoosts(Dictionary<PerkBoost, float> perkBoosts)
    {
        if (perkBoosts == null)
        {
            return;
        }

        Character player =  Singleton<PlayerController>.Instance.playerCharacter;

        // These values are assigned, not multiplied. If both buffs and debuffs contain the same
        // key, the debuff runs second and its value wins.
        if (perkBoosts.ContainsKey(PerkBoost.Gold))
        {
            Singleton<GoldController>.Instance.goldKoeficient = perkBoosts[PerkBoost.Gold];
        }

        if (perkBoosts.ContainsKey(PerkBoost.Score))
        {
            Singleton<ScoreController>.Instance.scoreKoeficient = perkBoosts[PerkBoost.Score];
        }

        if (perkBoosts.ContainsKey(PerkBoost.Companion))
        {
            // The cast truncates, so 2.9 becomes 2 companions.
            player.companionSystem.MaxCompanions = (int)perkBoosts[PerkBoost.Companion];
        }
    }

    private void ApplyOnSceneChangedPenalties()
    {
        if (perkPenalties == null)
        {
            return;
        }

        if (perkPenalties.Contains(PerkPenalty.FogOfWar))
        {
            // Activate big fog
            Singleton<FogOfWarController>.Instance.ActivateFogOfWar(LightSize.Big, false, 1f, 0f);
        }
    }

    /// <summary>
    /// Creates each non-null companion prefab at the player's current position and registers it
    /// with the player's companion system. Null entries are skipped.
    /// </summary>
    private void ApplyOnRunStart() 
    {
        if (spawnCompanionsOnRunStart)
        {
            companions.ForEach(companion => {
                if (companion != null)
                {
                    GameObject spawnedCompanion = Instantiate(companion);
                    spawnedCompanion.transform.position = Singleton<PlayerController>.Instance.playerGO.transform.position;
                    Singleton<PlayerController>.Instance.playerCharacter.companionSystem.AddCompanion(spawnedCompanion);
                }
            });
        }
    }
}
