/*
 * An asset holding a list of unlockables, with inspector buttons to sort it, renumber it and
 * rebuild it from item prefabs. Import loads every prefab under Resources Items, orders them by
 * quality and keeps those of an allowed type. Common items cost 0 points, and each other kept item
 * costs one more than the previous one.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using System.Linq;

[CreateAssetMenu(menuName = "UnlockableDB")]
public class UnlockableSO : SerializedScriptableObject
{
    public List<Unlockable> unlockables;

    public List<ItemType> allowedItemTypes = new List<ItemType>();

    [ButtonGroup("Sorting", -1), Button]
    public void SortById()
    {
        if(unlockables == null)
        {
            return;
        }

        unlockables = unlockables.OrderBy(unl => unl.id).ToList();
    }

    [ButtonGroup("Sorting", -1), Button]
    public void SortByPointsToUnlock()
    {
        if (unlockables == null)
        {
            return;
        }

        unlockables = unlockables.OrderBy(unl => unl.pointsToUnlock).ToList();
    }

    [ButtonGroup("Sorting", -1), Button]
    public void AssingIdBasedOnThePositionInTheList()
    {
        if (unlockables == null)
        {
            return;
        }

        // Ids start at 1, so three entries get 1, 2 and 3.
        int currentIndex = 1;
        for(int i = 0; i < unlockables.Count; i++)
        {
            unlockables[i].id = currentIndex;

            currentIndex++;
        }
    }

    [ButtonGroup("Importing", -2), Button]
    void ImportAllItemsForUnlocking()
    {
        if(unlockables == null)
        {
            Debug.Log("No unlockables declared!");
            return;
        }

        unlockables.Clear();

        var configSO = (ConfigSO)Resources.Load("NormalConfig");

        // Every prefab there must carry an Item, since the sort reads itemQuality from each one.
        var gos = Resources.LoadAll<GameObject>("Items/").OrderBy(item => item.GetComponent<Item>().itemQuality).ToArray();

        int currentPoint = 0;
        for(int i = 0; i < gos.Length; i++)
        {
            var item = gos[i].GetComponent<Item>();

            if(item != null && allowedItemTypes.Contains(item.itemType))
            {
                Unlockable unl = new Unlockable();

                // The id is the index among all loaded prefabs, so skipped prefabs leave gaps,
                // which the renumber button turns into 1-based ids.
                unl.id = i;
                unl.name = item.name;
                unl.description = item.itemDescription;

                if(item.itemQuality == ItemQuality.Common)
                {
                    unl.pointsToUnlock = 0;
                }
                else
                {
                    // For kept items of Common followed by three non-common ones, the costs are 0,
                    // 0, 1 and 2.
                    unl.pointsToUnlock = currentPoint;
                    currentPoint++;
                }

                unlockables.Add(unl);
            }
        }
    }
}
