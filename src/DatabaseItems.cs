/*
 * An asset listing item prefabs. The inspector shows an error box while any prefab lacks an Item
 * component, and null entries are removed on each edit.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Database/Items")]
public class DatabaseItems : SerializedScriptableObject
{
    [InfoBox("Contains GameObject which is not an ITEM!", InfoMessageType.Error, "IsNotAnItem")]
    [AssetsOnly]
    public List<GameObject> items;

    /// <summary>
    /// Odin calls this by name as the InfoBox condition; it logs only the first prefab without an
    /// Item and stops there.
    /// </summary>
    private static bool IsNotAnItem(List<GameObject> items)
    {
        foreach(var item in items)
        {
            if (item.GetComponent<Item>() == null)
            {
                Debug.LogError(item.name + " Gameobject in item database has no Item attached to it");
                return true;
            }
        }
        return false;
    }

    private void OnValidate()
    {
        items.RemoveAll(item => item == null);
    }
}
