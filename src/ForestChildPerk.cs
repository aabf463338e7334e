/*
 * Swaps the starting melee weapon for a bow: one frame after creation it adds the EntsBow item and
 * then destroys whatever is equipped in the melee slot. The scene-change routine only waits a
 * frame.
 */
using System.Collections;
using UnityEngine;

public class ForestChildPerk : Perk
{
    override public IEnumerator OnPerkCreatedRoutine()
    {
        yield return null;

        // Add starting items
        GameObject entsBow = Resources.Load<GameObject>("Items/Weapons/EntsBow");
        Singleton<InventoryController>.Instance.currentInventorySystem.AddItem(entsBow.GetComponent<Item>());

        // This needs a melee weapon to be equipped at this point, because GetComponent is called
        // on EquippedMeleeWeapon directly.
        Singleton<InventoryController>.Instance.currentInventorySystem.DestroyItem(Singleton<InventoryController>.Instance.currentInventorySystem.EquippedMeleeWeapon.GetComponent<Item>());
    }

    override public IEnumerator OnSceneChangedRoutine()
    {
        yield return null;
    }
}
