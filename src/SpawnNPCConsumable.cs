/*
 * Spawns copies of NPCPrefab when consumed: either quantity copies in total, or quantity copies
 * for each current companion. spawnTarget places each copy at the player, at a companion, or
 * leaves it where Instantiate put it. isCompanion adds each copy to the character's companion
 * list. killCurrentCompanions destroys each original companion once its copies are placed.
 */
using UnityEngine;

public class SpawnNPCConsumable : Consumable
{
    public GameObject NPCPrefab;
    public bool isCompanion;
    public int quantity;
    public bool spawnQuantityBasedOnCurrentCompanions;
    public SpawnTarget spawnTarget;
    public bool killCurrentCompanions;

    public override void ConsumeItem(Character character)
    {
        if (spawnQuantityBasedOnCurrentCompanions)
        {
            SpawnBasedOnCurrentCompanions(character);
        }
        else
        {
            Spawn(character);
        }
    }
    
    private void Spawn(Character character)
    {
        // A quantity of zero or less spawns nothing.
        for (int i= 0; i < quantity; i++)
        {
            GameObject clone = Instantiate(NPCPrefab);

            switch (spawnTarget)
            {
                case SpawnTarget.Companion:
                    // Uses index i into the companion list, wrapping around when the list has
                    // fewer entries than quantity; with none, the clone stays where it was made.
                    if (character.companionSystem.currentCompanions.Count > 0)
                    {
                        clone.transform.position = character.companionSystem.currentCompanions[i % character.companionSystem.currentCompanions.Count].transform.position;
                    }
                    break;
                case SpawnTarget.Player:
                    clone.transform.position = character.transform.position;
                    break;
                default:
                    break;
            }

            if (isCompanion)
            {
                // New clones join the list that the modulo above indexes, so later passes can pick
                // an earlier clone. With one companion and a quantity of 3, the second clone goes
                // to the first clone's spot, which is the companion's position anyway.
                character.companionSystem.currentCompanions.Add(clone);
            }
        }
    }

    private void SpawnBasedOnCurrentCompanions(Character character)
    {
        // The count is read once before the loop, so clones added during it are not looped over,
        // and indices 0 to count-1 still point to the original companions.
        int numOfCurrentCompanions = character.companionSystem.currentCompanions.Count;
        for (int i= 0; i < numOfCurrentCompanions; i++)
        {
            // For example, 2 companions and a quantity of 3 make 6 clones, and with isCompanion
            // set the list grows to 8.
            for (int j = 0; j < quantity; j++)
            {
                GameObject clone = Instantiate(NPCPrefab);

                switch (spawnTarget)
                {
                    case SpawnTarget.Companion:
                        clone.transform.position = character.companionSystem.currentCompanions[i].transform.position;
                        break;
                    case SpawnTarget.Player:
                        clone.transform.position = character.transform.position;
                        break;
                    default:
                        break;
                }

                if (isCompanion)
                {
                    character.companionSystem.currentCompanions.Add(clone);
                }
            }

            // Comes after the inner loop, so the companion's position has already been used to
            // place its clones.
            if (killCurrentCompanions )
            {
                if (character.companionSystem.currentCompanions[i] != null)
                {
                    Destroy(character.companionSystem.currentCompanions[i]);
                }
            }
        }
    }
    
}
