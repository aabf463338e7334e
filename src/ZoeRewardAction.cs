/*
 * Gives the player a reward of the configured type. Item rewards are drawn from a loot table kept
 * in Resources and added to the inventory. A companion reward spawns a randomly chosen companion
 * prefab at the player.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class ZoeRewardAction : ActionTask
{
    public BBParameter<PressurePlateType> rewardType;

    protected override void OnExecute()
    {
        Character playerCharacter = Singleton<PlayerController>.Instance.playerCharacter;
        // Without a player character nothing is given, and the action still ends with success.
        if (playerCharacter == null) { EndAction(true); return; }

        switch (rewardType.value)
        {
            case PressurePlateType.Armor:
                // Each item case loads its loot table database from Resources and picks one entry.
                // The item is added only when the pick returned an object.
                GameObject rewardArmor = Resources.Load<DatabaseLootDropTableGameObject>("DBs/AllArmors").lootDropTableGameObject.PickLootDropItem().item;

                if(rewardArmor != null) { playerCharacter.inventorySystem.AddItem(rewardArmor.GetComponent<Item>(), -1, true, ItemSource.Pickup); }

                break;

            case PressurePlateType.Companion:

                // Names of the companion prefabs under the Companions resources folder.
                string[] allCompanionNames = { "Chewy", "Fairy", "Judy", "Max" };

                // The integer Random.Range excludes its upper bound, so the index is 0 to 3 and
                // always falls inside the array.
                GameObject rewardCompanion = GameObject.Instantiate(Resources.Load<GameObject>("Companions/" + allCompanionNames[Random.Range(0, allCompanionNames.Length)]));

                rewardCompanion.transform.position = playerCharacter.transform.position;

                break;

            case PressurePlateType.Relic:
                GameObject rewardRelic = Resources.Load<DatabaseLootDropTableGameObject>("DBs/LibraryRelics").lootDropTableGameObject.PickLootDropItem().item;

                if (rewardRelic != null) { playerCharacter.inventorySystem.AddItem(rewardRelic.GetComponent<Item>(), -1, true, ItemSource.Pickup); }

                break;

            case PressurePlateType.Rune:
                GameObject rewardRune = Resources.Load<DatabaseLootDropTableGameObject>("DBs/AbdulRunes").lootDropTableGameObject.PickLootDropItem().item;

                if (rewardRune != null) { playerCharacter.inventorySystem.AddItem(rewardRune.GetComponent<Item>(), -1, true, ItemSource.Pickup); }

                break;

            case PressurePlateType.Weapon:
                GameObject rewardWeapon = Resources.Load<DatabaseLootDropTableGameObject>("DBs/AllWeapons").lootDropTableGameObject.PickLootDropItem().item;

                if (rewardWeapon != null) { playerCharacter.inventorySystem.AddItem(rewardWeapon.GetComponent<Item>(), -1, true, ItemSource.Pickup); }

                break;
        }

        // Reward types without a case give nothing but still reach this point and end the action.
        EndAction();
    }
}
