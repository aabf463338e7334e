/*
 * Asset mapping each product item to its ingredient list; Odin's serialization stores the
 * dictionary.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Recipe Book")]
public class RecipeBookSO : SerializedScriptableObject
{
    [DictionaryDrawerSettings(KeyLabel = "Product", ValueLabel = "Ingredients")]
    public Dictionary<Item, List<Item>> recipes;
}
